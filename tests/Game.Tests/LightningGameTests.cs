/*
 * Drives the LightningGame scene through GameHost and checks both what is on screen and what the
 * fake server records. Each test taps the start layout, then waits for every question to be fully
 * dealt before it taps a card. It answers right, taps a wrong card, or lets the timer run out.
 * Once the Result or Home scene is reached, the test reads the recorded request for an API path
 * and compares it with the values kept in PlayData. The broken-data test builds its own data
 * folder from copies of the item's CSV files and deletes it in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Project.Common;
using Project.LightningGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Lightning game of the example's item lightning/5001: four questions, three cards each
    /// (りんご→apple, バナナ→banana, ぶどう→grape, レモン→lemon, the last one without a voice).
    /// </summary>
    public class LightningGameTests
    {
        /// <summary>
        /// The start layout is looked up by the name of its prefab clone; StartGame and the
        /// broken-data test both depend on this exact name.
        /// </summary>
        const string Start = "root_touch_to_start_layout_root(Clone)";

        /// <summary>
        /// Cards are found by clone name plus their English text in brackets, so Card("apple")
        /// gives "CarutaButton(Clone)[apple]".
        /// </summary>
        static string Card(string text) { return "CarutaButton(Clone)[" + text + "]"; }

        static void StartGame(GameHost game)
        {
            Assert.True(game.Until(() => PlayerLoop.FindActive(Start) != null));
            Assert.True(game.Tap(Start));
        }

        /// <summary>
        /// All three conditions must hold in the same check: the question text is shown, the right
        /// card exists, and the controller is in Main. A tap made right after this returns then
        /// lands on the current question's cards. It returns false if Until times out.
        /// </summary>
        static bool Asks(GameHost game, string question, string answer)
        {
            return game.Until(() => game.Shows("\"" + question + "\"") && PlayerLoop.FindActive(Card(answer)) != null
                && Object.FindObjectOfType<LightningGameButtonController>().State == LightningGameButtonController.LightningGameStateBase.GameState.Main);
        }

        /// <summary>
        /// Single throws when the path was sent zero times or more than once, so each use also
        /// checks that the request went out exactly once.
        /// </summary>
        static JsonNode Sent(GameHost game, string path)
        {
            return game.Server.Results.Single(r => r.Key == path).Value;
        }

        [Fact]
        public void DealsCardsScoresComboAndMissesAndSendsTheEnd()
        {
            using (var game = new GameHost("LightningGame"))
            {
                StartGame(game);
                Assert.True(Asks(game, "りんご", "apple"));
                Assert.True(game.Logged("音声データあり: q1"));
                Assert.True(game.Tap(Card("apple")));

                Assert.True(Asks(game, "バナナ", "banana"));
                Assert.True(game.Logged("音声データあり: q2"));
                Assert.True(game.Tap(Card("banana")));

                Assert.True(Asks(game, "ぶどう", "grape"));
                // Tapping apple while grape is asked records a miss; the orgPlayError entry at
                // index 2 checked at the end comes from this tap.
                Assert.True(game.Tap(Card("apple")));

                // the last question has no voice: nothing is tapped until its time runs out
                Assert.True(Asks(game, "レモン", "lemon"));
                Assert.True(game.Logged("LDataManager: 指定なし終了"));

                // The longer limit leaves room for the unanswered last question's timer to run out
                // before the Result scene loads.
                Assert.True(game.Until(() => game.Scene == "Result", 60f));
                JsonNode end = Sent(game, "/minigame/end");
                MiniGameEnd result = PlayData.Instance.MiniGameEnd;
                Assert.Equal(result.totalScore, (int)end["totalScore"]);
                // There is one entry per question in order: 1 for each right answer and 0 for the
                // miss and the time-up.
                Assert.Equal(new[] { 1, 1, 0, 0 }, end["request"]["gameInfo"].AsArray().Select(g => (int)g["Count"]).ToArray());
                Assert.Equal(10000, (int)end["request"]["gameInfo"][3]["timeUp"]);
                Assert.Equal(5001, (int)end["request"]["id"]);
                // the second right answer in a row carries one combo bonus (200 at level 1)
                Assert.Equal(1, result.comboCount);
                Assert.Equal(200, result.comboScore);
                // The total sent to the server is the sum of the three parts, for example score
                // plus lighningScore plus the 200 combo.
                Assert.Equal(result.totalScore, result.score + result.lighningScore + result.comboScore);
                Assert.Equal("grape", PlayData.Instance.GameResult.orgPlayError[2].answerEn);
                Assert.Equal("apple", PlayData.Instance.GameResult.orgPlayError[2].errorEn);
            }
        }

        [Fact]
        public void RetireFromTheMenuSendsMiniGameRetireAndGoesHome()
        {
            using (var game = new GameHost("LightningGame"))
            {
                StartGame(game);
                Assert.True(Asks(game, "りんご", "apple"));
                // Retiring goes through the menu toggle, then the retire button, then the
                // confirmation popup's OK.
                Assert.True(game.Tap("menuToggle"));
                Assert.True(game.Tap("m_retireButton"));
                Assert.True(game.Until(() => game.Shows("リタイアしますか？")));
                Assert.True(game.Tap("bt_ok"));

                Assert.True(game.Until(() => game.Scene == "Home"));
                Assert.Equal(5001, (int)Sent(game, "/minigame/retire")["id"]);
                // A retire must not also send the normal end request.
                Assert.DoesNotContain(game.Server.Results, r => r.Key == "/minigame/end");
            }
        }

        [Fact]
        public void ThirdMissEndsTheGameBeforeTheLastQuestion()
        {
            using (var game = new GameHost("LightningGame"))
            {
                StartGame(game);
                Assert.True(Asks(game, "りんご", "apple"));
                // The first miss is a wrong card (banana on the apple question), and the second is
                // cherry on the banana question.
                Assert.True(game.Tap(Card("banana")));
                Assert.True(Asks(game, "バナナ", "banana"));
                Assert.True(game.Tap(Card("cherry")));
                // the third miss is a time-up
                Assert.True(Asks(game, "ぶどう", "grape"));

                Assert.True(game.Until(() => game.Scene == "Result", 60f));
                // The absent question log shows that the game ended without asking the fourth
                // question.
                Assert.False(game.Logged("QuestionLightningGameState :レモン"));
                // Every count is zero, including the entry for the question that was never asked.
                Assert.Equal(new[] { 0, 0, 0, 0 }, Sent(game, "/minigame/end")["request"]["gameInfo"].AsArray().Select(g => (int)g["Count"]).ToArray());
                Assert.Equal(0, PlayData.Instance.MiniGameEnd.totalScore);
            }
        }

        [Fact]
        public void BrokenQuestionsShowTheErrorAndGoHome()
        {
            // The process id keeps the folder separate from other test runs.
            string data = Path.Combine(Path.GetTempPath(), "lightning-broken-" + System.Environment.ProcessId);
            string item = Path.Combine(data, "lightning", "5001");
            Directory.CreateDirectory(item);
            // All CSV files are copied first, so only Questions.csv differs from the normal data.
            foreach (string file in Directory.GetFiles(Path.Combine(GameHost.DataDirectory, "lightning", "5001"), "*.csv"))
            {
                File.Copy(file, Path.Combine(item, Path.GetFileName(file)), true);
            }
            // four cards asked for, but only two wrong words listed
            File.WriteAllText(Path.Combine(item, "Questions.csv"), "\"1\",\"りんご\",\"apple\",\"\",\"4\",\"1\",\"2\",\"3\",\"\"\n");
            try
            {
                using (var game = new GameHost("LightningGame", data))
                {
                    Assert.True(game.Until(() => game.Shows("データの取得に失敗しました。")));
                    // The error is shown instead of the start layout, so play never begins.
                    Assert.Null(PlayerLoop.FindActive(Start));
                    Assert.True(game.Tap("bt_ok"));
                    Assert.True(game.Until(() => game.Scene == "Home"));
                    // No API request is made when the question data cannot be loaded.
                    Assert.Empty(game.Server.Results);
                }
            }
            finally
            {
                // Runs in finally so the temporary folder is removed even when an assertion fails.
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void OrganizationLessonSendsOrganizationEndAndOpensResultOrg()
        {
            using (var game = new GameHost())
            {
                // what the organization login and the lesson start (content 1003, Lightning) leave
                PlayData.Instance.StartCoroutine(WebApiManager.Instance.OrganizationLoginSequence("ORG001", "student01", () => { }, e => { }));
                Assert.True(game.Until(() => !string.IsNullOrEmpty(WebApiManager.Instance.sessionId)));
                // These values are set before the scene loads so that the scene starts in
                // organization mode for content 1003.
                PlayData.Instance.isOrganization = true;
                PlayData.Instance.PlayGameId = 1003;
                PlayData.Instance.PlayGameInfo.isOrgCase = WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING;
                PlayData.Instance.PlayGameInfo.smallItem = new SmallItem { id = 1003 };
                SceneManager.LoadScene("LightningGame");

                StartGame(game);
                Assert.True(Asks(game, "りんご", "apple"));
                Assert.True(game.Logged("LDataManager: 指定あり: 団体"));
                Assert.True(game.Tap(Card("apple")));
                Assert.True(Asks(game, "バナナ", "banana"));
                // Grape is tapped on the banana question, the only miss, which is why the second
                // count below is 0.
                Assert.True(game.Tap(Card("grape")));
                Assert.True(Asks(game, "ぶどう", "grape"));
                Assert.True(game.Tap(Card("grape")));
                Assert.True(Asks(game, "レモン", "lemon"));
                Assert.True(game.Tap(Card("lemon")));

                Assert.True(game.Until(() => game.Scene == "ResultORG", 60f));
                JsonNode end = Sent(game, "/organization/end");
                Assert.Equal(1003, (int)end["contentID"]);
                Assert.Equal(new[] { 1, 0, 1, 1 }, end["gameInfo"].AsArray().Select(g => (int)g["Count"]).ToArray());
                // Index 1 is the second question, where grape was tapped instead of banana.
                Assert.Equal("grape", (string)end["questionInfo"][1]["answerText"]);
                // An organization lesson sends its own end request in place of the minigame one.
                Assert.DoesNotContain(game.Server.Results, r => r.Key == "/minigame/end");
            }
        }
    }
}
