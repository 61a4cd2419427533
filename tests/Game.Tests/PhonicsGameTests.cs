using System.Linq;
using Project.Common;
using Project.PhonicsGame;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Pattern = Project.PhonicsGame.PhonicsGameButtonController.FireworksPattern;

namespace Game.Tests
{
    /// <summary>
    /// The Phonics game's effects, called as its game controller (not in src/) calls them, and the
    /// answer popup and reward item that other game screens place.
    /// </summary>
    public class PhonicsGameTests
    {
        static int Launched(RandomFireworks random)
        {
            return random.transform.Cast<Transform>().Count(t => t.name.StartsWith("oth_fireworks_"));
        }

        [Fact]
        public void FireworksHintButtonsAndHintTime()
        {
            using (var game = new GameHost("PhonicsGame"))
            {
                var main = Object.FindObjectOfType<MainFireworks>();
                var random = Object.FindObjectOfType<RandomFireworks>();
                Assert.NotNull(GameObject.Find("uGuiCanvas/Main/root_phonics_game_layout_root(Clone)"));

                // launched one by one, 1 / 4 / 7 of them, each with its sound; gone when they finish
                foreach (var shot in new[] { (Pattern.Low, 1), (Pattern.Middle, 4), (Pattern.High, 7) })
                {
                    random.Fire(shot.Item1);
                    Assert.True(game.Until(() => Launched(random) == shot.Item2, 2f));
                    Assert.Equal(SoundManager.AudioData.FireworksExplosion1, SoundManager.Instance.LastSE);
                    Assert.True(game.Until(() => Launched(random) == 0, 2f));
                }

                // the main fireworks: Low shows views 0,1,4,5; High all six
                main.Fire(Pattern.Low);
                Assert.Equal(SoundManager.AudioData.FireworksExplosion3, SoundManager.Instance.LastSE);
                Assert.Equal(new[] { true, true, false, false, true, true }, Enumerable.Range(0, 6).Select(i => GameObject.Find("uGuiCanvas/Main/root_phonics_game_layout_root(Clone)/mainFireworks/fireworks0" + i) != null).ToArray());
                Assert.True(main.IsPlaying);
                Assert.True(game.Until(() => !main.IsPlaying, 2f));
                main.Fire(Pattern.High);
                Assert.Equal(6, main.transform.Cast<Transform>().Count(t => t.name.StartsWith("fireworks0") && t.gameObject.activeSelf));

                // both hint buttons raise the hint's event; a disabled button does not
                var hint = Object.FindObjectOfType<PhonicsHintController>();
                int clicks = 0;
                hint.onClick.AddListener(() => clicks++);
                Assert.True(game.Tap("hint/onButton"));
                Assert.True(game.Tap("hint/offButton"));
                Assert.Equal(2, clicks);
                hint.SetTimeText(4.9f);
                Assert.True(game.Shows("hint/time0/timeText : \"-4sec\""));
                hint.HintButtonDisable();
                game.Tap("hint/onButton");
                Assert.Equal(2, clicks);
                Assert.False(game.Shows("-4sec"));

                // the hint demo shows its time and ends when its animation does
                var effect = Object.FindObjectOfType<HintEffect>();
                bool done = false;
                effect.StartCoroutine(Run(effect.PlayAnim(10), () => done = true));
                Assert.True(game.Until(() => done, 2f));
                Assert.True(game.Shows("hintEffect/timeUgui : \"10\""));
                Assert.Equal(1f, effect.GetComponent<CanvasGroup>().alpha);
            }
        }

        static System.Collections.IEnumerator Run(System.Collections.IEnumerator routine, System.Action done)
        {
            yield return routine;
            done();
        }

        [Fact]
        public void AnswerEffectAndRewardItem()
        {
            // the sentence game (its scripts are not in src/) puts the answer popup on its canvas
            using (var game = new GameHost("SentenceGame"))
            {
                Transform main = Example.Scenes.Canvas().GetComponent<InitializeUI>().GetMain();
                var answer = ((GameObject)Object.Instantiate(Resources.Load("oth_answer_effect_layout_root"), main, false)).GetComponent<AnswerEffect>();
                game.Wait(0.1f);
                var view = (AbsoluteLayout)answer.transform.Find("m_base").GetComponent<UguiInfoComponent>().View;

                // the answer text (a backslash shows as a yen sign), the question number, the sound and
                // the in - hold - out animation of set 1
                bool done = false;
                answer.StartCoroutine(Run(answer.CorrectAnswer("It costs \\500.", 3, 1f), () => done = true));
                game.Wait(0.5f);
                Assert.False(done);
                Assert.Equal("st_stop_k01", view.StopAnimName);
                Assert.Contains("m_answer : \"It costs ¥500.\"", game.Screen);
                Assert.Contains("m_questionNo : \"3\"", game.Screen);
                Assert.Equal(SoundManager.AudioData.QuestionCorrect, SoundManager.Instance.LastSE);
                Assert.True(game.Until(() => done, 2f));
                Assert.Equal("go_out_k01", view.AnimName);

                // a tap on the popup cuts the hold short
                done = false;
                answer.StartCoroutine(Run(answer.Penalty(10, 30f), () => done = true));
                game.Wait(0.2f);
                Assert.Contains("m_penaltySec : \"10\"", game.Screen);
                Assert.True(game.Tap("SkipFilter"));
                Assert.True(game.Until(() => done, 1f));
                Assert.Equal("st_out_k07", view.StopAnimName);

                done = false;
                answer.StartCoroutine(Run(answer.ScoreBonus(120, 200, 2, 0.1f), () => done = true));
                Assert.True(game.Until(() => done, 2f));
                Assert.Contains("m_timeBonus : \"120\"", game.Screen);
                Assert.Contains("m_comboBonus : \"200\"", game.Screen);
                Assert.Equal("st_out_k06", view.StopAnimName);

                // the reward: its thumbnail and the count for its type
                var reward = ((GameObject)Object.Instantiate(Resources.Load("oth_reward_item_layout_root"), main, false)).GetComponent<RewardItem>();
                game.Wait(0.1f);
                Image icon = reward.transform.Find("m_rewardIcon").GetComponent<Image>();
                reward.SetReward(new Reward { itemType = 1, itemId = 2, pointType = 3, pointNum = 300, itemNum = 9 });
                Assert.Equal("1_2_3", icon.sprite.texture.name);
                Assert.Contains("m_rewardNum : \"300\"", game.Screen);
                reward.SetReward(new Reward { itemType = 2, itemId = 5, pointNum = 300, itemNum = 4 });
                Assert.Equal("2_5", icon.sprite.texture.name);
                Assert.Contains("m_rewardNum : \"4\"", game.Screen);
            }
        }
    }
}
