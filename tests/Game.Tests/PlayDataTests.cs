/*
 * Exercises PlayData.Instance directly, without a game host. It checks how SetQuestResult averages
 * the speech scores and the talk score, and how ScoreManager warnings lower them. It also checks
 * which phoneme entry counts as a mistake and how recognizer markers are stripped from speech.
 */
using System.Collections.Generic;
using Project.Common;
using Xunit;

namespace Game.Tests
{
    public class PlayDataTests
    {
        [Fact]
        public void QuestResultAveragesEachScoreAndWarningsLowerIt()
        {
            PlayData data = PlayData.Instance;
            data.GameResultClear();
            // Scores go in as fractions and come back out of 100 as the mean of all calls.
            // Pronunciation is (80+60)/2 = 70, impression 50 and fluency 90. Score is (70+50+90)/3
            // = 70, and talkEval is the mean of 50 and 100.
            data.SetQuestResult(0.8f, 0.6f, 1.0f, 50);
            data.SetQuestResult(0.6f, 0.4f, 0.8f, 100);
            Assert.Equal(70f, data.Pronunciation, 3);
            Assert.Equal(50f, data.Impression, 3);
            Assert.Equal(90f, data.Fluency, 3);
            Assert.Equal(70f, data.Score, 3);
            Assert.Equal(75f, data.QuestEndRequest.talkEval, 3);

            // Without warnings, the third call would keep pronunciation at 70 and fluency at 90;
            // with four set, both read 20 lower.
            ScoreManager.GetInstance().isWarning = 4;
            data.SetQuestResult(0.7f, 0.5f, 0.9f, 0);
            Assert.Equal(50f, data.Pronunciation, 3);
            Assert.Equal(70f, data.Fluency, 3);

            data.GameResultClear();
            Assert.Equal(0f, data.Score);
            Assert.Equal(0, ScoreManager.GetInstance().isWarning);
        }

        [Fact]
        public void PhonemeRules()
        {
            PlayData data = PlayData.Instance;
            data.PhonemeSendProbability = 0;
            Assert.False(data.AddPhonemeCheck());
            data.PhonemeSendProbability = 100;
            Assert.True(data.AddPhonemeCheck());

            var list = new List<PhonemeInfo>
            {
                new PhonemeInfo { part = 1, isCorrect = true },
                new PhonemeInfo { part = 2, isCorrect = true },
                new PhonemeInfo { part = 2, isCorrect = false, phoneme = "r" },
            };
            // Part 2's incorrect entry is returned; part 1 holds only correct entries, so the
            // result is null.
            Assert.Equal("r", data.CheckMistakeInfo(list, 2).phoneme);
            Assert.Null(data.CheckMistakeInfo(list, 1));

            data.GameResultClear();
            data.AddPhonemeInfo(list[2]);
            Assert.Single(data.ORGEndRequest.phonemeInfo);
            Assert.Single(data.QuestEndRequest.phonemeInfo);
        }

        [Fact]
        public void RecognizerMarkersAreRemovedFromWhatTheUserSaid()
        {
            Assert.Equal("I LIKE IT", PlayData.ConvertUserSpeekingConstString("<s> I LIKE IT </s>").Trim());
        }
    }
}
