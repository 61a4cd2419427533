/*
 * Runs speech training. StartSpeachTraining plays the entry animation, waits for the
 * touch-to-start screen, loads the pack's questions and Julius dictionaries, and then runs the
 * loop. Each sentence is loaded with the base LoadQuestion but shown in the answer area.
 * Recognition runs until an utterance is judged or Next is pressed, after which the question waits
 * for Next. SpeachTraininigJuliusJudge sets isSpeak and isSuccess and starts
 * FailedQuestionProccess on a miss. LoadContents is virtual so that a subclass can load extra
 * material first.
 */
using System.Collections;
using System.Collections.Generic;
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// スピーチトレーニングの出題ループ
    /// 文を1つずつ見せて言わせ、言えたかを記録して次へ（NEXTボタン）進む
    /// </summary>
    public class SpeachTrainingController : SayItQuestionController
    {
        /// <summary>
        /// 開始：タッチ待ち、教材と辞書の読み込みの後に出題ループを始める
        /// </summary>
        public IEnumerator StartSpeachTraining()
        {
            Manager.EnterAnimationForSpeachTraining();
            Voice.MicOnOffButton_Init();
            yield return Manager.ShowTouchToStart();

            // LoadContents returns false only when the Julius dictionary load fails. The popup is
            // given Manager.FatalError, and the loop never starts.
            if (!LoadContents())
            {
                PopupManager.ShowErrorPopup("Julius辞書の読込に失敗しました。", Manager.FatalError);
                yield break;
            }
            yield return PlaySpeachTraining();
        }

        /// <summary>
        /// 出題ループ
        /// </summary>
        public IEnumerator PlaySpeachTraining()
        {
            for (int no = 0; no < Questions.Count; no++)
            {
                // 言う文は答えの枠に出す（問題ボードは使わない）
                if (!LoadQuestion(no))
                {
                    yield break;
                }

                Manager.ShowQuestionAnswer(m_detailsList[0].answerEn);
                if (!Manager.EnabeleDictAndStartJulius(no))
                {
                    yield break;
                }
                Manager.isRecording = true;
                // Waits for either the judge (isSpeak) or Next; recognition is stopped in both
                // cases before the question moves on.
                while (!Manager.isSpeak && !Manager.isNext)
                {
                    yield return null;
                }
                yield return Manager.StopJulius();
                // The recording buttons are re-enabled only when something was said, so moving on
                // with Next leaves them as they were.
                if (Manager.isSpeak)
                {
                    // 言い終わったら録音系ボタンを戻す（録音の再生、NEXT）
                    Manager.RecordingButtonSetValid(true);
                    Manager.ChangeMicStatusPrePush();
                }

                Manager.NextButtonSetValid(true);
                // isNext may already be true from the first wait, in which case this loop passes
                // at once.
                while (!Manager.isNext)
                {
                    yield return null;
                }
                // When nothing was said, isSuccess keeps the false value from LoadQuestion, so a
                // skipped sentence is recorded as an error.
                if (!Manager.isSuccess)
                {
                    RecordError();
                }
                yield return Manager.CheckRepaetNext();
            }
            yield return Finish();
        }

        /// <summary>
        /// 発話が終わったときの判定（録音は再生用に残す）
        /// </summary>
        public IEnumerator SpeachTraininigJuliusJudge()
        {
            QuestionDetails details = m_detailsList.Count > 0 ? m_detailsList[0] : new QuestionDetails();
            bool result = false;
            string recogText = "";
            // m_questionNo + 1 is the same 1-based number that LoadQuestion gave the manager.
            yield return Manager.JuliusCheckForSpeachTraining(Manager.PackId, details.voiceText, details.juliusText, x => recogText = x, false, m_questionNo + 1, x => result = x);

            Manager.isSpeak = true;
            Manager.isSuccess = result;
            if (!result)
            {
                // FailedQuestionProccess is started as a separate coroutine rather than awaited,
                // so the judge finishes right after setting the flags.
                StartCoroutine(Manager.FailedQuestionProccess());
            }
        }

        /// <summary>
        /// 音声レベル調整の後、辞書を読み込み直す
        /// </summary>
        public void DebugJuliusVoiceLevelInit()
        {
            // The bool result is not checked here, unlike in StartSpeachTraining.
            LoadContents();
        }

        /// <summary>
        /// 教材と全問の辞書を読み込む（出題は教材の文すべて）
        /// </summary>
        protected virtual bool LoadContents()
        {
            DataManager.Instance.LoadSayItAssetBundle(Manager.PackId);
            // Replaces the question list with all of the pack's Say It questions, so the loops
            // iterate exactly these.
            PlayData.Instance.PlayGameInfo.questionInfo.questionList = DataManager.Instance.GetSayItQuestions(Manager.PackId);
            List<int> dictionaryIds = new List<int>();
            foreach (Question question in Questions)
            {
                dictionaryIds.Add(question.dictionaryId);
            }
            // The dictionary ids follow question order, one per question, with duplicates kept.
            return Voice.LoadJuliusDictionary(Manager.PackId, dictionaryIds);
        }
    }
}
