/*
 * Runs the picture-description loop. Each question is shown, m_answer is cleared, and the timed
 * wait runs while DescribeThePicturesJuliusJudge checks utterances against every candidate in
 * m_detailsList. A matched candidate text is kept in m_answer and passed to
 * QuizNextDescribeThePictures. A miss is recorded and the answer is shown.
 */
using System.Collections;
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// Say It（絵を英語で説明する）の出題ループ
    /// 回答候補のどれかを制限時間内に言えたら正解
    /// </summary>
    public class SayItDescribeThePicturesController : SayItQuestionController
    {
        /// <summary>
        /// The candidate text the speaker matched, which the judge hands to the loop for the
        /// current question.
        /// </summary>
        private string m_answer = "";

        /// <summary>
        /// 出題ループ
        /// </summary>
        public IEnumerator PlaySayItDescribeThePictures()
        {
            for (int no = 0; no < Questions.Count; no++)
            {
                bool loaded = false;
                yield return ShowQuestion(no, x => loaded = x);
                if (!loaded)
                {
                    yield break;
                }

                // Cleared for each question so a match from the previous picture is not carried
                // into this one.
                m_answer = "";
                yield return WaitQuizAnswer();
                if (Manager.isSuccess)
                {
                    yield return Manager.QuizNextDescribeThePictures(m_answer);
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
        public IEnumerator DescribeThePicturesJuliusJudge()
        {
            string result = "";
            string recogText = "";
            yield return Manager.JuliusCheckForSayItDescribeThePictures(Manager.PackId, Manager.DictId, m_detailsList, x => recogText = x, x => result = x);

            Manager.isSpeak = true;
            // A null or empty result means no candidate matched. FailedProccess then runs, and
            // isSuccess keeps the false value set by LoadQuestion.
            if (!string.IsNullOrEmpty(result))
            {
                m_answer = result;
                Manager.isSuccess = true;
                Manager.isNext = true;
            }
            else
            {
                yield return Manager.FailedProccess();
            }
        }
    }
}
