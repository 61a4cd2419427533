/*
 * Runs the question loop for the basic Say It modes. Each question is loaded and shown through the
 * base class. Quiz mode then waits for a timed answer, while Check and Repeat run the manager's
 * mode process and wait for the Next or Skip button. BasicJuliusJudge compares an utterance with
 * the first candidate's voice and Julius texts. It writes isSpeak and isSuccess, and in Quiz mode
 * also isNext, on the shared SayItManager whose flags the loop reads. Misses are recorded with
 * RecordError, and Finish runs after the last question.
 */
using System.Collections;
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// Say It（What's this? / Numbers / 発音 / 英訳）の出題ループ
    /// Quiz は制限時間内に言えたら正解、Check・Repeat は答えを見て言ってから次へ
    /// </summary>
    public class SayItBasicController : SayItQuestionController
    {
        /// <summary>
        /// 出題ループ
        /// </summary>
        public IEnumerator PlaySayItBasic()
        {
            for (int no = 0; no < Questions.Count; no++)
            {
                // ShowQuestion reports through the callback whether answer candidates were read.
                // When none were, the loop ends here without Finish, so the result screen is not
                // reached.
                bool loaded = false;
                yield return ShowQuestion(no, x => loaded = x);
                if (!loaded)
                {
                    yield break;
                }

                // Basic questions use only the first candidate, and its answerEn is what the Check
                // and Repeat processes are given.
                QuestionDetails details = m_detailsList[0];
                switch (PlayData.Instance.SelectedSayItMode)
                {
                    case PlayData.SayItMode.Quiz:
                        yield return WaitQuizAnswer();
                        // isSuccess was set by BasicJuliusJudge during WaitQuizAnswer, or left
                        // false by LoadQuestion if nothing was judged. A miss records the question
                        // and shows the answer.
                        if (Manager.isSuccess)
                        {
                            yield return Manager.QuizNext();
                        }
                        else
                        {
                            RecordError();
                            yield return Manager.Answer(SayItManager.AnswerType.Answer);
                        }
                        break;

                    default:
                        if (PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Check)
                        {
                            yield return Manager.CheckModeProccess(no, details.answerEn);
                        }
                        else
                        {
                            yield return Manager.RepeatModeProccess(no, details.answerEn);
                        }
                        // After the mode process, Next is enabled and the loop polls once per
                        // frame until either Next or Skip is set.
                        Manager.NextButtonSetValid(true);
                        while (!Manager.isNext && !Manager.isSkip)
                        {
                            yield return null;
                        }
                        // In these modes the judge only stores the result and never sets isNext,
                        // so a wrong utterance is recorded here once the button moves on.
                        if (!Manager.isSuccess)
                        {
                            RecordError();
                        }
                        yield return Manager.CheckRepaetNext();
                        break;
                }
            }
            yield return Finish();
        }

        /// <summary>
        /// 発話が終わったときの判定
        /// </summary>
        public IEnumerator BasicJuliusJudge()
        {
            // With no candidates, a blank QuestionDetails is checked so that the flags are still
            // set.
            QuestionDetails details = m_detailsList.Count > 0 ? m_detailsList[0] : new QuestionDetails();
            bool isQuiz = PlayData.Instance.SelectedSayItMode == PlayData.SayItMode.Quiz;
            bool result = false;
            string recogText = "";
            yield return Manager.JuliusCheckForSayIt(Manager.PackId, Manager.DictId, details.voiceText, details.juliusText, x => recogText = x, isQuiz, x => result = x);

            Manager.isSpeak = true;
            Manager.isSuccess = result;
            // Outside Quiz mode, a failed attempt runs no failure process here; the loop is
            // waiting for Next or Skip instead.
            if (!isQuiz)
            {
                yield break;
            }
            if (result)
            {
                Manager.isNext = true;
            }
            else
            {
                yield return Manager.FailedProccess();
            }
        }
    }
}
