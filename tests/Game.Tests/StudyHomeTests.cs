/*
 * Drives the study home screens through GameHost, using the text dump of the screen and taps on
 * named objects. LogInToStudyHome is shared by every test: it logs in by QR, loads StudyHome
 * directly, and waits for the fade-in log plus one second. The tests cover the header and the unit
 * → lesson → content flow up to starting a game, a seed with no units, SubStudyHome's voice setup,
 * and renaming and logging out. State is read from and written to the PlayData.Instance singleton,
 * which is how the tests see what the scene did.
 */
using System.IO;
using System.Text.Json.Nodes;
using Project.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StudyHomeTests
    {
        const string Home = "uGuiCanvas/Main/root_home_2_layout_root(Clone)/";

        /// <summary>
        /// The player's way to the study home: the QR login (organization, class, login id) and,
        /// after the Download screen (not in src/), the StudyHome scene.
        /// </summary>
        internal static GameHost LogInToStudyHome(string dataDirectory = null)
        {
            var game = new GameHost("OrganizationRegist", dataDirectory);
            OrganizationRegistTests.LogInByQr(game);

            // The scene is loaded by name right after the QR login, without going through any
            // screens in between.
            SceneManager.LoadScene("StudyHome");
            // Waiting for the fade-in log and then one second lets the home finish filling in
            // before a test reads the screen.
            Assert.True(game.Until(() => game.Logged("FadeManager.FadeIn()")));
            game.Wait(1f);
            return game;
        }

        [Fact]
        public void ShowsHeaderUnitsAndLessonsAndStartsALesson()
        {
            using (var game = LogInToStudyHome())
            {
                string screen = game.Screen;
                Assert.Contains("organizationName : \"さくら英語スクール\"", screen);
                Assert.Contains("affiliationName : \"1年A組\"", screen);
                Assert.Contains("userName : \"Taro\"", screen);
                Assert.Contains("buttonLabel : \"Unit 1\"", screen);

                // 単元 → レッスン一覧（進み具合のゲージ）→ レッスンの内容
                Assert.True(game.Tap("bt_group_list_l_layout_root(Clone)/m_button"));
                // The gauge text appears only once the lesson list has arrived, so the test waits
                // for it before reading the list.
                Assert.True(game.Until(() => game.Shows("gaugeLabel : \"0/2\"")));
                game.Wait(1f);
                Assert.Contains("smallTitle : \"Unit 1\"", game.Screen);
                Assert.Contains("buttonLabel : \"At school\"", game.Screen);
                Assert.True(game.Tap("bt_group_list_m_layout_root(Clone)/m_button"));
                Assert.True(game.Until(() => game.Shows("buttonLabel : \"Self introduction\"")));
                // The count checks that the contents of the chosen lesson were stored in PlayData,
                // not only drawn on screen.
                Assert.Equal(3, PlayData.Instance.isOrganizationLessonLists.contens.Count);

                // 内容の詳細ポップアップ → スタートで学習開始を送り、その内容のシーンへ
                Assert.True(game.Tap("bt_group_list_s_layout_root(Clone)/m_button"));
                Assert.True(game.Until(() => game.Shows("txt_title : \"Lightning\"")));
                Assert.True(game.Tap("bt_start"));
                Assert.True(game.Until(() => game.Scene == "LightningGame"));
                // Starting a content stores its id both as the game id and in the game info,
                // together with the content's case.
                Assert.Equal(1003, PlayData.Instance.PlayGameId);
                Assert.Equal(WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING, PlayData.Instance.PlayGameInfo.isOrgCase);
                Assert.Equal(1003, PlayData.Instance.PlayGameInfo.smallItem.id);
            }
        }

        [Fact]
        public void NoUnitsShowsOnlyTheNotices()
        {
            // The directory name includes the process id, so runs in parallel processes don't
            // write to the same seed.
            string data = Path.Combine(Path.GetTempPath(), "studyhome-empty-" + System.Environment.ProcessId);
            Directory.CreateDirectory(data);
            // The default seed is copied and then changed: an empty units list and a single
            // notification.
            JsonObject seed = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(GameHost.DataDirectory, "seed.json")));
            seed["units"] = new JsonArray();
            seed["notifications"] = new JsonArray(new JsonObject
            {
                ["Type"] = 1, ["Title"] = "休校のお知らせ", ["Body"] = "明日は休校です。", ["DataTime"] = "2026-04-01 09:00:00",
            });
            File.WriteAllText(Path.Combine(data, "seed.json"), seed.ToJsonString());

            using (var game = LogInToStudyHome(data))
            {
                Assert.True(game.Until(() => game.Shows("明日は休校です。")));
                Assert.Contains("休校のお知らせ", game.Screen);
                // With no units, no unit button layout is created and only the notice is shown.
                Assert.DoesNotContain("bt_group_list_l_layout_root", game.Screen);
                Assert.Contains("organizationName : \"さくら英語スクール\"", game.Screen);
            }
        }

        [Fact]
        public void SubStudyHomeLoadsTheVoiceDatabaseThenGoesHome()
        {
            using (var game = LogInToStudyHome())
            {
                // 学習終了の応答が運ぶユーザー情報（課金済み）で合成音声が使えるようになる
                VoiceText.VoiccTextInitStartText = false;
                VoiceText.VoiccTextInitStartTextStatus = false;
                // The user info marks the player as having paid, which is what enables the voice.
                PlayData.Instance.ResponseDataToPlayData(new UserInfo { userId = PlayData.Instance.UserID, name = "Taro", isIAP = true });

                SceneManager.LoadScene("SubStudyHome");
                // 団体のプレイヤーのホームは学習ホーム
                Assert.True(game.Until(() => game.Scene == "StudyHome" && game.Shows("buttonLabel : \"Unit 1\"")));
                Assert.True(VoiceText.VoiccTextInitStartText);
                Assert.True(VoiceText.VoiccTextInitStartTextStatus);
            }
        }

        [Fact]
        public void RenamesAndLogsOut()
        {
            using (var game = LogInToStudyHome())
            {
                Assert.True(game.Tap("userNameButton"));
                Assert.True(game.Until(() => game.Shows("ニックネームを入力してください。")));
                Assert.True(PlayerLoop.TypeText("input_name", "Jiro"));
                // The result of this tap is not checked; the wait that follows checks that the
                // rename was confirmed.
                game.Tap("bt_ok");
                Assert.True(game.Until(() => game.Shows("ニックネームを変更しました。")));
                Assert.Contains("userName : \"Jiro\"", game.Screen);
                Assert.Equal("Jiro", PlayData.Instance.isOrganizationLoginResponse.isName);
                game.Tap("bt_ok");

                Assert.True(game.Tap("logoutButton"));
                Assert.True(game.Until(() => game.Shows("GROUP MODE を終了して")));
                game.Tap("bt_ok");
                Assert.True(game.Until(() => game.Scene == "Title"));
                // Logging out clears the organization flag and the stored login response, so a
                // later Home request no longer leads to the study home.
                Assert.False(PlayData.Instance.isOrganization);
                Assert.Null(PlayData.Instance.isOrganizationLoginResponse);
            }
        }
    }
}
