/*
 * Drives the popups of the organization registration scene through PopupManager and through the
 * taps a player makes. It checks what each popup shows under the canvas and what its buttons run.
 * The cases share one host in sequence, so each closes or releases its popup before the next
 * opens, with IsExistPopUp as the check between them. Count looks only at the canvas's direct
 * children with the given name.
 */
using Project;
using Project.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PopupTests
    {
        const string SmallPopup = "uGuiCanvas/root_popup_s_layout_root(Clone)";

        static int Count(string name)
        {
            int count = 0;
            foreach (Transform child in GameObject.Find("uGuiCanvas").transform)
            {
                if (child.name == name) { count++; }
            }
            return count;
        }

        [Fact]
        public void PopupsOpenUnderTheCanvasWithTheirTextAndRunTheirButtons()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                // the login screen's popup for a QR code of another app; OK closes it
                Example.Host.ShowQrCode("hello");
                // The message is matched with its line break written as the escaped text that the
                // screen dump shows.
                Assert.True(game.Until(() => game.Shows("おもてなCityのQRコードでは\\nございません")));
                Assert.NotNull(GameObject.Find(SmallPopup));
                WebCamTexture.Frame = null;
                Assert.True(game.Tap("bt_ok"));
                Assert.False(PopupManager.IsExistPopUp());
                Assert.Null(GameObject.Find(SmallPopup));

                // small OK/Cancel with a localized message: each button runs its own action
                int ok = 0, cancel = 0;
                PopupManager.GetOkCancelPopupSmall(LanguageTextManager.Instance.GetString(MultilingualString.StringType.error_systemerror), () => ok++, () => cancel++);
                Assert.Contains(SmallPopup + "/txt_message : \"ネットワークに\\n接続されていません\"", game.Screen);
                game.Wait(0.1f);
                Assert.Equal("FOT-UDKakugo_SmallPr6-R", GameObject.Find(SmallPopup + "/txt_message").GetComponent<UnityEngine.UI.Text>().font.name);
                // Both taps succeed, so a button with its own action leaves the popup open; each
                // action runs once, and ReleasePopup then closes it.
                Assert.True(game.Tap("bt_cancel"));
                Assert.True(game.Tap("bt_ok"));
                Assert.Equal(1, ok);
                Assert.Equal(1, cancel);
                PopupManager.ReleasePopup();
                game.Wait(0.1f);
                Assert.False(PopupManager.IsExistPopUp());

                // without actions a button releases the popups
                PopupManager.GetOkCancelPopupSmall("よろしいですか？", null, null);
                // With null actions, the cancel tap alone leaves no popup, and no wait is needed
                // before the check.
                Assert.True(game.Tap("bt_cancel"));
                Assert.False(PopupManager.IsExistPopUp());

                // medium: the retry popup takes cancel before ok, and closes itself
                int retry = 0, stop = 0;
                // Its actions come cancel first, then retry: tapping OK counts only retry, and the
                // popup is gone without a release.
                PopupManager.ShowConnectRetryPopup(MultilingualString.GetString(MultilingualString.StringType.error_timeout), () => stop++, () => retry++);
                Assert.True(game.Shows("root_popup_m_layout_root(Clone)/txt_message : \"タイムアウト\""));
                Assert.True(game.Shows("bt_ok/Text : \"再接続\""));
                Assert.True(game.Tap("bt_ok"));
                Assert.Equal(1, retry);
                Assert.Equal(0, stop);
                Assert.False(PopupManager.IsExistPopUp());

                // large: a notice with its close button
                bool closed = false;
                // The close action here releases the popup itself, so the popup's closing relies
                // on that action.
                PopupManager.GetPopupLarge().GetComponent<PopupL_Controller>().NoticePopup("本日はメンテナンスがあります", null, () => { closed = true; PopupManager.ReleasePopup(); });
                Assert.True(game.Shows("root_popup_l_layout_root(Clone)/txt_message : \"本日はメンテナンスがあります\""));
                Assert.True(game.Tap("bt_close"));
                Assert.True(closed);
                Assert.False(PopupManager.IsExistPopUp());

                // error: a second error refills the same popup; OK releases it and the next error makes a new one
                PopupManager.ShowErrorPopup(MultilingualString.GetString(MultilingualString.StringType.error_timeout));
                GameObject error = PopupManager.GetErrorPopup();
                PopupManager.ShowErrorPopup(MultilingualString.GetString(MultilingualString.StringType.error_servermaintenance));
                // The second message goes into the same object, and the canvas still holds a
                // single small popup.
                Assert.Same(error, PopupManager.GetErrorPopup());
                Assert.Equal(1, Count("root_popup_s_layout_root(Clone)"));
                Assert.True(game.Shows(SmallPopup + "/txt_title : \"エラー\""));
                Assert.True(game.Shows(SmallPopup + "/txt_message : \"メンテナンス中です。\""));
                Assert.True(PopupManager.IsExistErrorPopUp());
                Assert.True(game.Tap("bt_ok"));
                Assert.False(PopupManager.IsExistErrorPopUp());
                Assert.Null(GameObject.Find(SmallPopup));
                PopupManager.ShowErrorPopup("エラー2");
                // After OK has released the error popup, GetErrorPopup hands back a new object.
                Assert.NotSame(error, PopupManager.GetErrorPopup());
                PopupManager.ReleasePopup();
                game.Wait(0.1f);

                // how to play: shown once on its own, closing marks it seen; forced it opens again
                Assert.True(PopupManager.GetHowToPlayPopup((int)PlayData.HelpType.Mic));
                Assert.True(game.Shows("root_popup_full_layout_root(Clone)/txt_title : \"Mic\""));
                Assert.True(game.Tap("bt_close"));
                Assert.False(PopupManager.IsExistPopUp());
                Assert.False(PopupManager.GetHowToPlayPopup((int)PlayData.HelpType.Mic));
                Assert.False(PopupManager.IsExistPopUp());
                Assert.True(PopupManager.GetHowToPlayPopup((int)PlayData.HelpType.Mic, true));
                Assert.True(PopupManager.IsExistPopUp());
            }
        }
    }
}
