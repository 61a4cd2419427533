/*
 * Fills a Text once, at Start, with the purchase note that DataManager returns for the IapIosNote
 * dialog text type.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using Project.Common;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 「プレミアム購入」初期生成する購入説明テキスト用のコントローラー
    /// </summary>
    public class ChargesTextObjectController : MonoBehaviour {

        [SerializeField]
        private Text m_text = null;


        private void Start() {
            // The text type is fixed with no branching, so every run shows this same note.
            DataManager.IapDialogTextType textType;
            textType = DataManager.IapDialogTextType.IapIosNote;

            // 対象テキストを取得
            var referenceData = DataManager.Instance.GetIapDialogText(textType);

            // テキスト情報の設定
            m_text.text = referenceData.text;
        }
    }
}
