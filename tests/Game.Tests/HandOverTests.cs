/*
 * Drives the account hand-over popup on the Title scene through GameHost. Each test seeds
 * PlayData, opens the popup through Example.Host with a user code, password, name and level, taps
 * bt_handover, and then checks the show dump, the Debug log and PlayData. With pass0001 the
 * account moves in and the terminal-related fields are reset. With "wrong" nothing changes.
 */
using Project.Common;
using Xunit;

namespace Game.Tests
{
    public class HandOverTests
    {
        [Fact]
        public void HandOverMovesTheAccountAndReloadsBoot()
        {
            using (var game = new GameHost("Title"))
            {
                // These values are set beforehand so that the later asserts can show each one was
                // replaced or cleared: login id, organization, account type and store number 2.
                PlayData.Instance.LoginId = "student01";
                PlayData.Instance.OrganizationCode = "ORG001";
                PlayData.Instance.IsLoginAccountType = PlayData.LoginAccountType.DedicatedTerminal.ToString();
                PlayData.Instance.isStoreNo = 2;

                Example.Host.OpenHandOverPopup("HANA0001", "pass0001", "Hanako", 12);
                // The show dump prints each field as name : "value", so this waits until both the
                // name and the level have reached the popup.
                Assert.True(game.Until(() => game.Shows("txt_name : \"Hanako\"") && game.Shows("num_level : \"12\"")));

                Assert.True(game.Tap("bt_handover"));
                Assert.True(game.Until(() => game.Shows("引き継ぎが完了しました。")));
                Assert.Equal("HANA0001", PlayData.Instance.UserCode);
                // The new login id is not fixed by the test; it is read back from PlayData and
                // must appear in the logged line.
                Assert.NotEqual("student01", PlayData.Instance.LoginId);
                Assert.True(game.Logged("新しいログインIDは" + PlayData.Instance.LoginId));
                Assert.True(PlayData.Instance.LoginStatus);
                Assert.Equal("", PlayData.Instance.OrganizationCode);
                Assert.Equal(PlayData.LoginAccountType.None.ToString(), PlayData.Instance.IsLoginAccountType);
                Assert.Equal((int)StoreNo.StoreO, PlayData.Instance.isStoreNo);

                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "Boot"));
            }
        }

        [Fact]
        public void WrongPasswordKeepsThePopupAndTheAccount()
        {
            using (var game = new GameHost("Title"))
            {
                PlayData.Instance.LoginId = "student01";
                Example.Host.OpenHandOverPopup("HANA0001", "wrong", "Hanako", 12);
                Assert.True(game.Until(() => game.Shows("Hanako")));

                Assert.True(game.Tap("bt_handover"));
                // Nothing should happen here, so there is no condition for Until to wait on; two
                // seconds of frames pass and the state is then checked as it stands.
                game.Wait(2f);
                Assert.True(game.Shows("txt_name : \"Hanako\""));
                Assert.False(game.Shows("引き継ぎが完了しました。"));
                Assert.Equal("student01", PlayData.Instance.LoginId);
                Assert.Equal("", PlayData.Instance.UserCode);
                Assert.Equal("Title", game.Scene);
            }
        }
    }
}
