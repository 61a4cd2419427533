/*
 * Holds the restore purchases button. The object hides itself as soon as it starts. Its handler
 * plays a sound, writes a log line and asks IAPManager to restore purchases.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using Project.Common;
    using UnityEngine;
    using ToolSystem.Gfx;

    /// <summary>
    /// 「プレミアム購入」初期生成する各ボタン制御用のコントローラー
    /// </summary>
    public class ChargesRestoreButton : PrefabObjectBase {


        [SerializeField]
        private LayoutUGUIButton m_btnRestore = null;

        /// <summary>
        /// Deactivates the whole object, so the button is not visible once the screen is running.
        /// </summary>
        private void Start() {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// リストアボタンのコード
        /// </summary>
        private void RestoreButton_OnClick() {
            // サウンド再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

            // リストア処理
            Debug.Log("リストアボタン押下");
            IAPManager.Instance.RestorePurchases();
        }
    }
}
