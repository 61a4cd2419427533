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
                Assert.Equal(-1f, PlayData.Instance.Score);
                Julius.JuliusEngine.Say("dog");
                Assert.True(game.Until(() => game.Scene == "Result"));

                Assert.Equal(new[] { "apple", "dog" }, PlayData.Instance.GameResult.questionList);
                Assert.Empty(PlayData.Instance.GameResult.errorList);
                var end = game.Server.Results.Single(r => r.Key == "/sayit/end").Value;
                Assert.Equal(1004, (int)end["id"]);
                Assert.True((float)end["pronunciationEval"] > 0f);
            }
        }
    }
}
