/*
 * Walks the organization login screens by feeding QR strings through Example.Host.ShowQrCode and
 * tapping through confirmation, the class list and the final popup until the Download scene. A
 * full code carrying organization, affiliation and login id leads to registration. A code with
 * only a login id leads to a start button or, from the QR start scene, straight to the list. Some
 * tests put values into PlayData first and load a scene directly, skipping the QR step. Each test
 * pauses a second after a screen appears before its first tap there.
 */
using Project.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OrganizationRegistTests
    {
        /// <summary>
        /// The QR login from the OrganizationRegist scene: confirm, register, choose the class, log in
        /// (it ends on the Download screen).
        /// </summary>
        internal static void LogInByQr(GameHost game)
        {
            // The full code form leads to the confirmation screen with the register button.
            Example.Host.ShowQrCode("omtnc/ORG001/AFF01/student01");
            Assert.True(game.Until(() => game.Scene == "OrganizationRegistConf" && game.Shows("1年A組")));
            Assert.Contains("さくら英語スクール", game.Screen);
            game.Wait(1f);

            Assert.True(game.Tap("bt_regist"));
            Assert.True(game.Until(() => game.Shows("登録に成功しました。")));
            // The popup's OK is tapped without asserting, and the next wait checks where it leads.
            game.Tap("bt_ok");
            Assert.True(game.Until(() => game.Scene == "OrganizationRegistList" && game.Shows("1年B組")));
            game.Wait(1f);

            // Choosing a class opens a popup naming the group mode, and its OK performs the login.
            Assert.True(game.Tap("m_button"));
            Assert.True(game.Until(() => game.Shows("GROUP MODE")));
            Assert.True(game.Tap("bt_ok"));
            Assert.True(game.Until(() => game.Scene == "Download"));
        }

        [Fact]
        public void QrLoginConfirmsRegistersAndLogsIn()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                LogInByQr(game);
                Assert.Equal("student01", PlayData.Instance.LoginId);
                Assert.False(string.IsNullOrEmpty(WebApiManager.Instance.sessionId));
            }
        }

        [Fact]
        public void ForeignQrShowsPopupAndScanningGoesOnAfterOk()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                // A string outside the expected form shows a popup and leaves the scene unchanged.
                Example.Host.ShowQrCode("hello");
                Assert.True(game.Until(() => game.Shows("おもてなCityのQRコードでは")));
                Assert.Equal("OrganizationRegist", game.Scene);

                // The valid code is already shown before OK is tapped, so reaching the
                // confirmation screen proves scanning resumes after the popup closes.
                Example.Host.ShowQrCode("omtnc/ORG001/AFF01/student01");
                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistConf" && game.Shows("1年A組")));
            }
        }

        [Fact]
        public void QrStartLogsInWithTheLoginIdOnlyCode()
        {
            using (var game = new GameHost("OrganizationRegistQR"))
            {
                // Organization and affiliation are empty; from the QR start scene this goes
                // straight to the class list with no confirmation.
                Example.Host.ShowQrCode("omtnc///student01");
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistList" && game.Shows("1年B組")));
                game.Wait(1f);

                Assert.True(game.Tap("m_button"));
                // The doubled backslashes match a literal backslash-n in the screen text, not a
                // line break.
                Assert.True(game.Until(() => game.Shows("さくら英語スクール\\n1年A組\\nGROUP MODE")));
                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "Download"));
                Assert.Equal("student01", PlayData.Instance.LoginId);
                // The account type is stored as a string, so it is compared with the enum's name.
                Assert.Equal(PlayData.LoginAccountType.SharedTerminalPersonal.ToString(), PlayData.Instance.IsLoginAccountType);
                Assert.Equal(11, PlayData.Instance.isAffiliationID);
                Assert.False(string.IsNullOrEmpty(WebApiManager.Instance.sessionId));
            }
        }

        [Fact]
        public void LoginIdOnlyQrIsConfirmedWithStartNotRegister()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                Example.Host.ShowQrCode("omtnc///student01");
                // Shows is given a button's object name here, so the check is that the start
                // button exists and, below, that the register button does not.
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistConf" && game.Shows("bt_start")));
                Assert.False(game.Shows("bt_regist"));
                game.Wait(1f);

                Assert.True(game.Tap("bt_start"));
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistList" && game.Shows("1年B組")));
            }
        }

        [Fact]
        public void ListStartLogsInWithTheStoredAccount()
        {
            using (var game = new GameHost())
            {
                // A stored organization code and login id replace the QR scan before the list
                // scene loads.
                PlayData.Instance.OrganizationCode = "ORG001";
                PlayData.Instance.LoginId = "student01";
                UnityEngine.SceneManagement.SceneManager.LoadScene("OrganizationRegistList");
                Assert.True(game.Until(() => game.Shows("1年A組") && game.Shows("1年B組")));
                game.Wait(1f);

                Assert.True(game.Tap("m_button"));
                Assert.True(game.Until(() => game.Shows("1年A組\\nGROUP MODE")));
                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "Download"));
                Assert.Equal(11, PlayData.Instance.isAffiliationID);
                Assert.True(PlayData.Instance.isOrganization);
                Assert.False(string.IsNullOrEmpty(WebApiManager.Instance.sessionId));
            }
        }

        [Fact]
        public void TitleStartConfirmsOnlyInGeneralMode()
        {
            using (var game = new GameHost("OrganizationRegistTitle"))
            {
                Example.Host.ShowQrCode("omtnc/ORG001/AFF01/student01");
                // Outside general mode, a valid code returns to Title instead of opening
                // confirmation.
                Assert.True(game.Until(() => game.Scene == "Title"));
            }
            using (var game = new GameHost())
            {
                // With general mode chosen, the same code opens the confirmation screen.
                PlayData.Instance.isTitleSelectedPlayMode = PlayData.TttleSelectedPlayMode.GeneralMode;
                UnityEngine.SceneManagement.SceneManager.LoadScene("OrganizationRegistTitle");
                game.Wait(1f);
                Example.Host.ShowQrCode("omtnc/ORG001/AFF01/student01");
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistConf" && game.Shows("1年A組")));
            }
        }

        [Fact]
        public void CameraChangeMovesTheReaderToTheChosenCamera()
        {
            using (var game = new GameHost())
            {
                // The first device listed is the one selected when the scene opens, as the Select
                // path below shows.
                WebCamTexture.SetDevices("Back Camera", "Front Camera");
                UnityEngine.SceneManagement.SceneManager.LoadScene("OrganizationRegist");
                game.Wait(1f);

                Assert.True(game.Tap("CameraChangeButton(Clone)"));
                Assert.Contains("bt_camera/Select/Name : \"Back Camera\"", game.Screen);
                Assert.Contains("bt_camera(Clone)/NoSelect/Name : \"Front Camera\"", game.Screen);

                Assert.True(game.Tap("bt_camera(Clone)"));
                Assert.Contains("bt_camera(Clone)/Select/Name : \"Front Camera\"", game.Screen);
                // Switching cameras must leave exactly one reader, and it must use the chosen
                // device.
                var readers = Object.FindObjectsOfType<Project.OrganizationRegist.QRReaderController>();
                Assert.Single(readers);
                Assert.Equal("Front Camera", readers[0]._deviceName);

                // The reader on the new camera still completes a scan.
                Example.Host.ShowQrCode("omtnc/ORG001/AFF01/student01");
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistConf" && game.Shows("1年A組")));
            }
        }
    }
}
