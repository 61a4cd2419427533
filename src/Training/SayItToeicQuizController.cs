/*
 * Runs the TOEIC quiz loop. ToeicQuizJuliusJudge matches an utterance against the choices in
 * m_detailsList, then stores the outcome in m_result and the selected text in m_selectText. The
 * loop reads m_result once the timed wait ends. Both fields are reset for each question, so one
 * question's choice never decides the next.
 */
using System.Collections;
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// Say It（TOEICクイズ）の出題ループ
    /// 選択肢から正しいもの（choice が OK）を言えたら正解、違う選択肢なら不正解
    /// </summary>
    public class SayItToeicQuizController : SayItQuestionController
    {
        private string m_selectText = "";
        /// <summary>
        /// Stays -1 until the judge accepts an utterance. A value of 1 counts as correct, 0 shows
        /// the answer as incorrect, and -1, when nothing was accepted, shows it as a plain answer.
        /// </summary>
        private int m_result = -1;

        /// <summary>
        /// 出題ループ
        /// </summary>
        public IEnumerator PlayToeicQuiz()
        {
            for (int no = 0; no < Questions.Count; no++)
            {
                bool loaded = false;
                yield return ShowQuestion(no, x => loaded = x);
                if (!loaded)
                {
                    yield break;
                }

                m_selectText = "";
                m_result = -1;
                yield return WaitQuizAnswer();

                if (m_result == 1)
                {
                    yield return Manager.QuizNext();
                }
                else
                {
                    RecordError();
                    // The correct choice is the candidate whose choice is "OK". If there is none,
                    // an empty string is shown as the answer.
                    QuestionDetails correct = m_detailsList.Find(x => x.choice.Equals("OK"));
                    Manager.Evaluation(-1);
                    yield return Manager.Answer(m_result == 0 ? SayItManager.AnswerType.IncorrectAns : SayItManager.AnswerType.Answer,
                        correct != null ? correct.answerEn : "");
                }
            }
            yield return Finish();
        }

        /// <summary>
        /// 発話が終わったときの判定
        /// </summary>
        public IEnumerator ToeicQuizJuliusJudge()
        {
            int result = -1;
            string recogText = "";
            // m_selectText is both passed in and updated through the callback, so the judge sees
            // what was selected earlier in the same question.
            yield return Manager.JuliusCheckForToeicQuiz(Manager.PackId, Manager.DictId, m_detailsList, m_selectText, x => m_selectText = x, x => recogText = x, x => result = x);

            Manager.isSpeak = true;
            // A negative result runs FailedProccess and leaves m_result and the flags unchanged,
            // so the wait goes on.
            if (result < 0)
            {
                // 認識できなかった
                yield return Manager.FailedProccess();
                yield break;
            }

            m_result = result;
            Manager.isSuccess = result == 1;
            Manager.isNext = true;
        }
    }
}
