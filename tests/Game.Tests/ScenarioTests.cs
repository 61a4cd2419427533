/*
 * Runs the talk scenes Story, Special and RolePlay with speech supplied through
 * Julius.JuliusEngine, from the opening choices to the Result, ResultORG or Home scene.
 * StartScenario loads a scene the way the lesson choice does, closes the how-to popup and waits
 * until the mic awaits a push. Say then answers, and End reads the single request the test server
 * got on a path. Tests check branches through the screen and log, scores through
 * PlayData.Instance, and what was sent, down to the header of the phoneme recording.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Live2D;
using Project.Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class ScenarioTests
    {
        /// <summary>
        /// The scenario scene as the lesson choice leaves it (Example.Scenes.SelectPlay), up to the
        /// first Switch: its choices show, the how-to popup is closed and the mic waits for a push.
        /// </summary>
        static void StartScenario(GameHost game, string scene, int id, string lastChoiceJp)
        {
            Julius.JuliusEngine.Clear();
            Example.Scenes.SelectPlay(scene, id);
            SceneManager.LoadScene(scene);
            // Seeing both the last choice's Japanese and the popup's close button means the first
            // Switch is up; only then is the popup closed.
            Assert.True(game.Until(() => game.Shows(lastChoiceJp) && game.Shows("root_popup_full_layout_root(Clone)/bt_close")));
            game.Tap("bt_close");
            // Waiting for push keeps a later Say from tapping before the mic takes input.
            Assert.True(game.Until(() => MicStatus() == ScenarioController.MicStatus.push));
        }

        static ScenarioController.MicStatus MicStatus()
        {
            ScenarioController ctrl = UnityEngine.Object.FindObjectOfType<ScenarioController>();
            // Between scenes there may be no controller, and the status then reads non.
            return ctrl == null ? ScenarioController.MicStatus.non : ctrl.GetMicStatus();
        }

        /// <summary>Push to talk: say the text, then the mic button.</summary>
        static void Say(GameHost game, string text)
        {
            Julius.JuliusEngine.Say(text);
            Assert.True(game.Tap("m_pushButton"));
        }

        static JsonNode End(GameHost game, string path)
        {
            // Single fails when the path was sent zero times or several times, so each use also
            // checks that exactly one request was sent.
            return game.Server.Results.Single(r => r.Key == path).Value;
        }

        [Fact]
        public void StorySwitchAnsweredByVoiceTakesTheChoicesBranchAndRecordsItsScore()
        {
            using (var game = new GameHost())
            {
                StartScenario(game, "Story", 3001, "お水をください。");
                Assert.Contains("Hello! What would you like?", game.Screen);

                Say(game, "Water, please.");
                // the choice said is kept whole, the others are hidden
                Assert.True(game.Until(() => game.Shows("Water, please.") && !game.Shows("紅茶をください。")));
                Assert.True(game.Until(() => game.Shows("Water. Here you are.")));
                Assert.True(game.Until(() => game.Scene == "Result"));

                // Neither of the other choices' replies is logged, so only the said branch ran.
                // talkEval 50 is kept in PlayData and sent with the other three evaluations.
                Assert.False(game.Logged("Coffee. Here you are.") || game.Logged("Tea. Here you are."));
                Assert.Equal(50f, PlayData.Instance.QuestEndRequest.talkEval);
                JsonNode end = End(game, "/story/end");
                Assert.Equal(3001, (int)end["id"]);
                Assert.Equal(50f, (float)end["talkEval"]);
                Assert.True((float)end["pronunciationEval"] > 0f && (float)end["impressionEval"] > 0f && (float)end["fluencyEval"] > 0f);
            }
        }

        [Fact]
        public void MissesPlayTheFailureMotionAndListenAgainAndSkipTakesTheDefault()
        {
            using (var game = new GameHost())
            {
                StartScenario(game, "Special", 4001, "ごめん、忙しいんだ。");

                // Three misses in a row, each ending with the mic waiting for a push again.
                for (int i = 0; i < 3; i++)
                {
                    Say(game, "I like dogs.");
                    // listening again: the mic button is back once the release of the last push is done
                    Assert.True(game.Until(() => game.Logged("-- 音声入力受付再開 --") && game.Logged("離した") && MicStatus() == ScenarioController.MicStatus.push));
                    Assert.Equal(-1f, PlayData.Instance.Score);
                    game.Log.Clear();
                }
                // After the misses, the character model's history holds the F06M09 motion, and the
                // scene has not moved on.
                Assert.Contains("F06M09", Live2DModel.Find("Ralph").MotionHistory);
                Assert.Equal("Special", game.Scene);

                // Skip takes the default reply, records part 1 as skipped, and sends
                // /collaboration/end with talkEval 0.
                Assert.True(game.Tap("m_skipButton"));
                Assert.True(game.Until(() => game.Shows("Maybe next time.")));
                Assert.True(game.Until(() => game.Scene == "Result"));
                Assert.Equal(1, PlayData.Instance.SkipPart);
                JsonNode end = End(game, "/collaboration/end");
                Assert.Equal(4001, (int)end["id"]);
                Assert.Equal(0f, (float)end["talkEval"]);
            }
        }

        [Fact]
        public void OrganizationRolePlayLessonEndsWithLessonEndAndTheOrganizationResult()
        {
            using (var game = new GameHost())
            {
                Julius.JuliusEngine.Clear();
                // the organization login, then the lesson's detail popup and its start button
                bool done = false;
                // The organization login runs as a coroutine on PlayData, and the test waits for
                // it to finish.
                PlayData.Instance.StartCoroutine(Login(() => done = true));
                Assert.True(game.Until(() => done));
                Example.Scenes.Canvas();
                // The popup gets a lesson content of case 612 and id 1005, and its start button
                // leads to RolePlay.
                PopupManager.GetPopupQuestDetailGroup(new WebApiManager.OrganizationLessonListResponse.ContentList { contentCase = 612, contentID = 1005, title = "Role play" }, false, 1);
                game.Wait(0.5f);
                Assert.True(game.Tap("bt_start"));
                Assert.True(game.Until(() => game.Scene == "RolePlay" && game.Shows("root_popup_full_layout_root(Clone)/bt_close")));
                game.Tap("bt_close");
                Assert.True(game.Until(() => MicStatus() == ScenarioController.MicStatus.push));

                Say(game, "Sorry, I'm busy.");
                Assert.True(game.Until(() => game.Scene == "ResultORG"));
                JsonNode end = End(game, "/organization/end");
                Assert.Equal(1005, (int)end["contentID"]);
                Assert.Equal(612, (int)end["contentCase"]);
                JsonNode question = end["questionInfo"][0];
                // The said line matches, so the question is sent as result 1 with its correct
                // text.
                Assert.Equal(1, (int)question["result"]);
                Assert.Equal("Sorry, I'm busy.", (string)question["correctText"]);
            }
        }

        static System.Collections.IEnumerator Login(Action done)
        {
            yield return WebApiManager.Instance.OrganizationLoginSequence("ORG001", "student01", () => { }, e => { });
            // After the sequence, the login response's user id becomes the player's id, and the
            // player is marked as organization.
            PlayData.Instance.UserID = PlayData.Instance.isOrganizationLoginResponse.userId;
            PlayData.Instance.isOrganization = true;
            done();
        }

        [Theory]
        [InlineData(PlayData.RolePlayType.SpeakingCheck, "会話力チェック用", true)]
        [InlineData(PlayData.RolePlayType.OPPT, "外語OPPT用", false)]
        public void RolePlayKindsListenWithoutSubtitlesAndJudgeInTheirOwnWay(PlayData.RolePlayType kind, string judgedBy, bool sendsEnd)
        {
            using (var game = new GameHost())
            {
                Julius.JuliusEngine.Clear();
                Example.Scenes.SelectPlay("RolePlay", 1005);
                // The kind is set between SelectPlay and the load, so the scene starts with this
                // kind.
                PlayData.Instance.SelectedRolePlayType = kind;
                SceneManager.LoadScene("RolePlay");
                Assert.True(game.Until(() => game.Shows("root_popup_full_layout_root(Clone)/bt_close")));
                // Both kinds show SOUND ONLY without the subtitle, and both run in Try mode.
                Assert.Contains("SOUND ONLY", game.Screen);
                Assert.DoesNotContain("Shall we take a walk?", game.Screen);
                Assert.Equal(PlayData.LPT.Try, PlayData.Instance.LPTMode);
                game.Tap("bt_close");
                Assert.True(game.Until(() => MicStatus() == ScenarioController.MicStatus.push));

                Say(game, "Yes, let's go.");
                Assert.True(game.Until(() => game.Scene == "Result"));
                // Each kind logs its own judging line; only SpeakingCheck sends /roleplay/end.
                Assert.True(game.Logged(judgedBy));
                Assert.Equal(sendsEnd, game.Server.Results.Any(r => r.Key == "/roleplay/end"));
            }
        }

        [Fact]
        public void RetireSendsTheRetireCallAndGoesHome()
        {
            using (var game = new GameHost())
            {
                StartScenario(game, "RolePlay", 1005, "ごめん、忙しいんだ。");
                Assert.True(game.Tap("m_retireButton"));
                Assert.True(game.Until(() => game.Shows("リタイアしますか？")));
                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "Home"));
                // Retire, confirmed with OK, goes Home and sends /roleplay/retire with the
                // scenario id.
                Assert.Equal(1005, (int)End(game, "/roleplay/retire")["id"]);
            }
        }

        [Fact]
        public void MissingScenarioShowsThePopup()
        {
            using (var game = new GameHost())
            {
                // No scenario is found for id 9999, so loading Story shows the not-found popup.
                Example.Scenes.SelectPlay("Story", 9999);
                SceneManager.LoadScene("Story");
                Assert.True(game.Until(() => game.Shows("シナリオデータが見つかりませんでした。")));
            }
        }

        [Fact]
        public void PhonemeWaveIs16kHzMono16BitWithACorrectHeader()
        {
            using (var game = new GameHost())
            {
                // the title's login, and a server setting that asks for every phoneme
                PlayData.Instance.LoginId = Example.HomeLogin.DefaultLoginId;
                bool done = false;
                // IAPCheck runs with the login id set, and the test waits for its success before
                // setting the send probability.
                IAPManager.Instance.StartCoroutine(IAPManager.Instance.IAPCheck(success => done = success));
                Assert.True(game.Until(() => done));
                // A value of 100 makes AddPhonemeCheck pass, as PlayDataTests shows, so the one
                // answer is sent with its recording.
                PlayData.Instance.PhonemeSendProbability = 100;

                StartScenario(game, "RolePlay", 1005, "ごめん、忙しいんだ。");
                Say(game, "Yes, let's go.");
                Assert.True(game.Until(() => game.Scene == "Result"));

                // The first phoneme entry is the correct answer's recording, encoded as a base64
                // WAV file.
                JsonNode phoneme = End(game, "/roleplay/end")["phonemeInfo"][0];
                Assert.True((bool)phoneme["isCorrect"]);
                byte[] wav = Convert.FromBase64String((string)phoneme["phoneme"]);
                // The header is 44 bytes, so a longer array means samples follow it.
                Assert.True(wav.Length > 44);
                Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
                // The RIFF size counts all bytes after the first 8, and the data size counts all
                // bytes after the 44-byte header.
                Assert.Equal(wav.Length - 8, BitConverter.ToInt32(wav, 4));
                Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(wav, 8, 8));
                Assert.Equal(16, BitConverter.ToInt32(wav, 16));
                Assert.Equal(1, BitConverter.ToInt16(wav, 20));      // PCM
                Assert.Equal(1, BitConverter.ToInt16(wav, 22));      // mono
                // At 16000 samples a second, one channel and 16 bits, the byte rate is 16000 × 1 ×
                // 2 = 32000 and the block align is 1 × 16 / 8 = 2.
                Assert.Equal(16000, BitConverter.ToInt32(wav, 24));
                Assert.Equal(32000, BitConverter.ToInt32(wav, 28));
                Assert.Equal(2, BitConverter.ToInt16(wav, 32));
                Assert.Equal(16, BitConverter.ToInt16(wav, 34));
                Assert.Equal("data", Encoding.ASCII.GetString(wav, 36, 4));
                Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
            }
        }
    }
}
