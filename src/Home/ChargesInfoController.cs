/*
 * Opens the legal information popup when the detail button is pressed. The button sound plays on
 * every press, but the popup opens only when HomeManager reports that no popup is already shown.
 * The popup's close callback releases it through PopupManager.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using Project.Common;
    using ToolSystem.Gfx;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// 「プレミアム購入」初期生成する情報表示用のコントローラー
    /// </summary>
    public class ChargesInfoController : PrefabObjectBase {
        /// <summary>
        /// Assigned in the inspector. Start throws if this is left null, because it adds the
        /// listener directly.
        /// </summary>
        [SerializeField]
        private LayoutUGUIButton m_detailButton = null;

        /// <summary>
        /// Start
        /// </summary>
        private void Start() {
            // 詳しくはこちらボタン押下イベント
            m_detailButton.onClick.AddListener(DetailButton_OnClick);
        }

        /// <summary>
        /// 詳しくはこちらボタン押下イベント
        /// </summary>
        private void DetailButton_OnClick() {
            // サウンド再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

            // ポップアップ未表示時のみ
            if (!HomeManager.Instance().IsExistPopUp()) {
                // ポップアップを表示
                HomeManager.Instance().GetPopupLarge().GetComponent<PopupL_Controller>().SetLawPopup(() => {
                    // ポップアップを閉じる
                    PopupManager.ReleasePopup();
                });
            }
        }
    }
}
