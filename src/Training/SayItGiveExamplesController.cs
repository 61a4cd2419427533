/*
 * Runs the give-examples loop, where one question accepts several spoken candidates.
 * GiveExamplesProcess adds each newly matched candidate to m_answerList and shows the list through
 * the manager. It then either sets isNext once every candidate has been said, or restarts
 * recognition for another try. When the timed wait ends, the loop judges the question from the
 * list alone and overwrites isSuccess.
 */
using System.Collections;
using System.Collections.Generic;
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// Say It（例を挙げる）の出題ループ
    /// 制限時間内に回答候補を言えた分だけ下の台詞枠に並べ、全部言えたら次へ
    /// </summary>
    public class SayItGiveExamplesController : SayItQuestionController
    {
        /// <summary>
        /// Holds the distinct candidate texts said for the current question. Its count decides both
        /// success and when the question is complete.
        /// </summary>
        private readonly List<string> m_answerList = new List<string>();

        /// <summary>
        /// 出題ループ
        /// </summary>
        public IEnumerator PlayGiveExamples()
        {
            for (int no = 0; no < Questions.Count; no++)
            {
                bool loaded = false;
                yield return ShowQuestion(no, x => loaded = x);
                if (!loaded)
                {
                    yield break;
                }

                // Clearing the list and showing it empty resets the answers displayed from the
                // previous question.
                m_answerList.Clear();
                Manager.SetAnswerForGiveExample(m_answerList);
                yield return WaitQuizAnswer();

                // 1つでも言えていれば正解
                Manager.isSuccess = m_answerList.Count > 0;
                if (Manager.isSuccess)
                {
                    // The most recently added answer is passed on; when only one example was said,
                    // this is m_answerList[0].
                    yield return Manager.QuizNextDescribeThePictures(m_answerList[m_answerList.Count - 1]);
                }
                else
                {
                    RecordError();
                    yield return Manager.Answer(SayItManager.AnswerType.Answer);
                }
            }
            yield return Finish();
        }

        /// <summary>
        /// 発話が終わったときの判定
        /// </summary>
        public IEnumerator GiveExamplesProcess()
        {
            string answer = "";
            string recogText = "";
            yield return Manager.JuliusCheckForGiveExample(Manager.PackId, Manager.DictId, m_detailsList, x => recogText = x, x => answer = x);

            Manager.isSpeak = true;
            // An unmatched utterance runs FailedProccess and leaves the list unchanged.
            if (string.IsNullOrEmpty(answer))
            {
                yield return Manager.FailedProccess();
                yield break;
            }

            // Repeating an example already given adds nothing, so saying the same candidate twice
            // never completes the question.
            if (!m_answerList.Contains(answer))
            {
                m_answerList.Add(answer);
                Manager.SetAnswerForGiveExample(m_answerList);
            }

            // Example: with three candidates, the first and second distinct answers each restart
            // Julius, and the third sets isNext.
            if (m_answerList.Count >= m_detailsList.Count)
            {
                // 全部言えた
                Manager.isNext = true;
            }
            else
            {
                Manager.ReStartJulius();
            }
        }
    }
}
