/*
 * Plays the SayIt game and the organization speech training, supplying speech through
 * Julius.JuliusEngine.Say. Each test starts on a fresh host, past the mic help and the
 * touch-to-start screen. An answer is given either by saying a text and tapping the push button,
 * or by switching the mic to listening first. Progress is read from the game log, the screen and
 * PlayData.Instance.GameResult, and the server's recorded requests show which end or retire call
 * was sent.
 */
using System.Linq;
using Project.Common;
using Xunit;

namespace Game.Tests
{
    public class SayItTests
    {
        const string TouchToStart = "root_touch_to_start_layout_root(Clone)";

        static GameHost Start(string scene, string choice)
        {
            // The choice is set before the host is created with the scene name.
            Example.TrainingStart.Choice = choice;
            var game = new GameHost(scene);
            // the first time, the help on the mic comes up over "touch to start"
            Assert.True(game.Until(() => game.Shows("Mic")));
            Assert.True(game.Tap("bt_close"));
            Assert.True(game.Tap(TouchToStart));
            return game;
        }

        static int Count(GameHost game, string line)
        {
            // Counts matching lines rather than occurrences, under the log's lock; a search for
            // pushにする also counts the pre_pushにする lines.
            lock (game.Log) { return game.Log.FindAll(l => l.Contains(line)).Count; }
        }

        [Fact]
        public void QuizJudgesEachAnswerAndEndsWithSayItEnd()
        {
            using (var game = Start("SayIt", "WhatsThis:Quiz:1004"))
            {
                // push to talk: say, then the mic button
                Julius.JuliusEngine.Say("apple");
                Assert.True(game.Until(() => game.Logged("pushにする")));
                Assert.True(game.Tap("m_pushButton"));
                Assert.True(game.Until(() => game.Shows("りんご\\napple")));

                // at the next question, the mic mode button switches to listening by itself
                Assert.True(game.Until(() => Count(game, "pushにする") == 2));
                Assert.True(game.Tap("m_micOffButton"));
                Assert.True(game.Logged("マイクON"));
                Julius.JuliusEngine.Say("cat");
                Assert.True(game.Until(() => game.Logged("不正解")));
                // A wrong answer leaves Score at -1.
                Assert.Equal(-1f, PlayData.Instance.Score);
                Julius.JuliusEngine.Say("dog");
                Assert.True(game.Until(() => game.Scene == "Result"));

                // Dog answered the second question after cat missed, so both questions are listed
                // and no error is recorded. The end call goes out exactly once, with the quiz's
                // id.
                Assert.Equal(new[] { "apple", "dog" }, PlayData.Instance.GameResult.questionList);
                Assert.Empty(PlayData.Instance.GameResult.errorList);
                var end = game.Server.Results.Single(r => r.Key == "/sayit/end").Value;
                Assert.Equal(1004, (int)end["id"]);
                Assert.True((float)end["pronunciationEval"] > 0f);
            }
        }
    
        [Fact]
        public void RepeatMarksAWrongAnswerAndRetireSendsSayItRetire()
        {
            using (var game = Start("SayIt", "WhatsThis:Repeat:1004"))
            {
                Julius.JuliusEngine.Say("banana");
                Assert.True(game.Until(() => game.Logged("pushにする")));
                Assert.True(game.Tap("m_pushButton"));
                // After the miss the game logs pre_pushにする. Skip then moves to the next entry,
                // logged as DictId:2, and the first question is stored as the single error entry
                // {1, 1}.
                Assert.True(game.Until(() => game.Logged("不正解") && game.Logged("pre_pushにする")));
                Assert.True(game.Tap("m_skipButton"));
                Assert.True(game.Until(() => game.Logged("DictId:2")));
                Assert.Equal(new[] { 1, 1 }, PlayData.Instance.GameResult.errorList.Single());

                Assert.True(game.Tap("m_retireButton"));
                Assert.True(game.Shows("リタイアしますか？"));
                Assert.True(game.Tap("bt_ok"));
                Assert.True(game.Until(() => game.Scene == "Home"));
                var retire = game.Server.Results.Single(r => r.Key == "/sayit/retire").Value;
                Assert.Equal(1004, (int)retire["id"]);
                // Retiring on the second question sends retirePart 2, and no end call is sent.
                Assert.Equal(2, (int)retire["retirePart"]);
                Assert.DoesNotContain(game.Server.Results, r => r.Key == "/sayit/end");
            }
        }

        [Fact]
        public void ToeicQuizTakesTheSaidChoiceAndAWrongOneShowsTheRightAnswer()
        {
            using (var game = Start("SayIt", "TOEICQuiz:Quiz:2003"))
            {
                Assert.True(game.Until(() => game.Logged("pushにする")));
                // Here the mic is switched to listening before the answer is said.
                Assert.True(game.Tap("m_micOffButton"));
                Julius.JuliusEngine.Say("It is nine.");
                Assert.True(game.Until(() => game.Shows("I am fine.")));
                Assert.True(game.Shows("九時です。"));
                Assert.True(game.Until(() => game.Scene == "Result"));
                // The said choice is recorded as error entry {1, 1}, and the end call is still
                // sent once.
                Assert.Equal(new[] { 1, 1 }, PlayData.Instance.GameResult.errorList.Single());
                Assert.Single(game.Server.Results, r => r.Key == "/sayit/end");
            }
        }

        [Fact]
        public void OrganizationSpeechTrainingEndsWithLessonEnd()
        {
            using (var game = Start("SpeachTrainingORG", null))
            {
                Assert.True(game.Until(() => game.Shows("Good morning.")));
                Julius.JuliusEngine.Say("good morning");
                Assert.True(game.Tap("m_pushButton"));
                Assert.True(game.Until(() => game.Logged("pre_pushにする")));
                Assert.True(game.Tap("m_skipButton"));

                Assert.True(game.Until(() => game.Shows("Nice to meet you.")));
                Julius.JuliusEngine.Say("see you later");
                Assert.True(game.Tap("m_pushButton"));
                // Both the miss and the second pre_pushにする line must be logged before skip is
                // tapped.
                Assert.True(game.Until(() => game.Logged("不正解") && Count(game, "pre_pushにする") == 2));
                Assert.True(game.Tap("m_skipButton"));

                Assert.True(game.Until(() => game.Scene == "ResultORG"));
                // The miss on the second sentence is recorded as {2, 1}. The end call goes to
                // /organization/end with this content's id and case.
                Assert.Equal(new[] { 2, 1 }, PlayData.Instance.GameResult.errorList.Single());
                var end = game.Server.Results.Single(r => r.Key == "/organization/end").Value;
                Assert.Equal(1002, (int)end["contentID"]);
                Assert.Equal(403, (int)end["contentCase"]);
            }
        }
    }
}
