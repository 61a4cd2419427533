/*
 * Plays the first organization lesson far enough to reach the ResultORG scene, then checks what
 * that scene shows and where its buttons lead. PlayIntroductionLesson signs in through
 * StudyHomeTests, opens the lesson with its buttons, fills PlayData with two answers, runs
 * LessonEnd, and returns the host for the test to dispose. The request sent to /organization/end
 * is read back from the test server.
 */
using System.Collections;
using Project.Common;
using Project.StudyHome;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ResultOrgTests
    {
        const string Result = "uGuiCanvas/Main/root_result_org_layout_root(Clone)/";

        /// <summary>
        /// Logs in, opens unit 1 / lesson 1 on the study home and starts its first content (the
        /// self introduction role play) from its detail popup. Then does what the role play does at
        /// its end (RolePlayManager.EndConnect, ScenarioManager's records): one right and one wrong
        /// answer, LessonEnd, and the ResultORG scene.
        /// </summary>
        static GameHost PlayIntroductionLesson()
        {
            var game = StudyHomeTests.LogInToStudyHome();
            // The unit's button opens its lesson list; 0/3 shows that none of its three contents
            // is done yet.
            Assert.True(game.Tap("bt_group_list_l_layout_root(Clone)/m_button"));
            Assert.True(game.Until(() => game.Shows("gaugeLabel : \"0/3\"")));
            game.Wait(1f);
            Assert.True(game.Tap("bt_group_list_m_layout_root(Clone)/m_button"));
            Assert.True(game.Until(() => game.Shows("buttonLabel : \"Self introduction\"")));
            // 内容のセルのタップが呼ぶもの（セルは同じ名前が並ぶのでパスでは選べない）
            Object.FindObjectOfType<StudyHomeController>().LessonButton(PlayData.Instance.isOrganizationLessonLists.contens[0], 0);
            Assert.True(game.Until(() => game.Shows("txt_title : \"Self introduction\"")));
            Assert.True(game.Tap("bt_start"));
            Assert.True(game.Until(() => game.Scene == "RolePlay"));
            game.Wait(1f);

            PlayData playData = PlayData.Instance;
            // The first answer is recorded as right (1) with the model answer said; the second is
            // recorded as wrong (0), with other words said.
            playData.AddORGQuestionInfo(1, "What's your name?", "My name is Taro.", "My name is Taro.", "my name is taro", 1);
            playData.AddORGQuestionInfo(0, "Where are you from?", "I'm from Japan.", "I like apples.", "i like apples", 2);
            // This error entry is what the review list shows after next is tapped.
            playData.GameResult.orgPlayError.Add(new OrgPlayError
            {
                Id = 2, isNo = 2, score = 0,
                answerEn = "I'm from Japan.", answerJp = "日本から来ました。",
                errorEn = "I like apples.", errorJp = "りんごが好きです。", VoiceText = "I'm from Japan.",
            });
            // LessonEnd is a coroutine, so it runs on the component of a fresh object.
            var end = new GameObject("lessonEnd").AddComponent<LessonApiData>();
            end.StartCoroutine(EndLesson(end));
            Assert.True(game.Until(() => game.Scene == "ResultORG" && game.Shows("INTRODUCTION")));
            game.Wait(3f);
            return game;
        }

        static IEnumerator EndLesson(LessonApiData end)
        {
            yield return end.LessonEnd();
            // Only a response moves on to ResultORG; without one, the wait in
            // PlayIntroductionLesson fails.
            if (end.isOrganizationEndResponse != null)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.ResultORG, SceneChanger.TransType.Loading);
            }
        }

        [Fact]
        public void ShowsTheServersGradesCommentAndReviewList()
        {
            using (var game = PlayIntroductionLesson())
            {
                var sent = game.Server.Results.Find(r => r.Key == "/organization/end").Value;
                // The request carries the content's case and id, along with both questions, the
                // right one and the wrong one.
                Assert.Equal(302, (int)sent["contentCase"]);
                Assert.Equal(1001, (int)sent["contentID"]);
                Assert.Equal(2, sent["questionInfo"].AsArray().Count);

                // 2問中1問正解 → サーバーの評価 3（フレーム "02"）
                StudyEnd studyEnd = PlayData.Instance.StudyEnd;
                // All three ranks are 3. The comment on screen is the one GetCommnentORG gives for
                // those ranks, with its newlines written as the escaped \n the screen dump shows.
                Assert.Equal(3, studyEnd.pronunciationEval);
                Assert.True(game.Logged("発音ランク: 3"));
                Assert.True(game.Logged("印象ランク: 3"));
                Assert.True(game.Logged("流暢ランク: 3"));
                Assert.Contains("txt_small_name : \"Self introduction\"", game.Screen);
                Assert.Contains(Project.Result.EvalComment.GetCommnentORG(3, 3, 3, 3).Replace("\n", "\\n"), game.Screen);

                // 次へ：振り返り一覧（間違えた回答と正しい答え）
                Assert.True(game.Tap("bt_next"));
                // The review list shows the wrong answer's Japanese, the right English answer and
                // that answer's Japanese.
                Assert.True(game.Until(() => game.Shows("りんごが好きです。")));
                Assert.Contains("I'm from Japan.", game.Screen);
                Assert.Contains("日本から来ました。", game.Screen);
            }
        }

        [Fact]
        public void RetryNextAndHome()
        {
            using (var game = PlayIntroductionLesson())
            {
                // リトライは同じ内容、次へは次の内容の詳細ポップアップ
                Assert.True(game.Tap("bt_retry"));
                // Retry reopens the same content's detail popup, which must be closed before next
                // quest opens the following content, Reading.
                Assert.True(game.Until(() => game.Shows("txt_title : \"Self introduction\"")));
                Assert.True(game.Tap("bt_close"));
                Assert.True(game.Until(() => !game.Shows("root_popup_quest_detail_group_layout_root")));
                Assert.True(game.Tap("bt_next_quest"));
                Assert.True(game.Until(() => game.Shows("txt_title : \"Reading\"")));
                Assert.True(game.Tap("bt_close"));

                // ホーム：学習ホームの、さっきの単元のレッスン一覧に戻る
                Assert.True(game.Tap("bt_top"));
                // Home returns to the study home's lesson list for Unit 1, whose gauge now counts
                // the played content as 1/3.
                Assert.True(game.Until(() => game.Scene == "StudyHome" && game.Shows("buttonLabel : \"Self introduction\"")));
                Assert.True(game.Until(() => game.Shows("smallTitle : \"Unit 1\"")));
                Assert.Contains("gaugeLabel : \"1/3\"", game.Screen);
            }
        }
    }
}
