using Project.Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OrganizationRegistTests
    {
        [Fact]
        public void QrLoginConfirmsRegistersAndLogsIn()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                Example.Host.ShowQrCode("omtnc/ORG001/AFF01/student01");
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistConf" && game.Shows("1年A組")));
                Assert.Contains("さくら英語スクール", game.Screen);
                game.Wait(1f);

                Assert.True(game.Tap("bt_regist"));
                Assert.True(game.Until(() => game.Shows("登録に成功しました。")));
                game.Tap("bt_ok");
                Assert.True(game.Until(() => game.Scene == "OrganizationRegistList" && game.Shows("1年B組")));
                game.Wait(1f);

                Assert.True(game.Tap("m_button"));
                Assert.True(game.Until(() => game.Shows("GROUP MODE")));
                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "Download"));
                Assert.Equal("student01", PlayData.Instance.LoginId);
                Assert.False(string.IsNullOrEmpty(WebApiManager.Instance.sessionId));
            }
        }
    }
}
