/*
 * Holds the question-loop steps shared by the Say It controllers. LoadQuestion switches pack and
 * dictionary, resets the manager's flags and reads the answer candidates into m_detailsList.
 * ShowQuestion adds the display of the question. WaitQuizAnswer starts the countdown and
 * recognition and waits for input. RecordError and Finish close a question and the run. The
 * judging coroutines in subclasses read m_detailsList and m_questionNo as set here, so they see
 * the current question only after LoadQuestion has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;

namespace Project.Training
{
    /// <summary>
    /// Say It の出題ループの共通部分
    /// SayItManager と同じオブジェクトに付き、読み込んだパックの問題を順に出題する
    /// </summary>
    public abstract class SayItQuestionController : MonoBehaviour
    {
        /// <summary>Say It 管理</summary>
        protected SayItManager Manager
        {
            get
            {
                // The manager is looked up on first use and cached. If the lookup finds none, it
                // is tried again on the next access.
                if (m_manager == null)
                {
                    m_manager = GetComponent<SayItManager>();
                }
                return m_manager;
            }
        }
        private SayItManager m_manager;

        /// <summary>音声認識</summary>
        protected VoiceRecognitionManager Voice
        {
            get { return Manager.m_voiceRecognitionManager; }
        }

        /// <summary>出題する問題</summary>
        protected List<Question> Questions
        {
            // This is read through PlayData on every access, so replacing questionList, as
            // SpeachTrainingController.LoadContents does, changes what the loops iterate.
            get { return PlayData.Instance.PlayGameInfo.questionInfo.questionList; }
        }

        /// <summary>出題中の問題番号(0から)</summary>
        protected int m_questionNo = 0;

        /// <summary>出題中の問題の回答候補</summary>
        protected List<QuestionDetails> m_detailsList = new List<QuestionDetails>();

        /// <summary>
        /// 問題を出す：回答候補を読み、問題（絵か文）を表示する
        /// </summary>
        /// <returns>回答候補が読めたか</returns>
        protected IEnumerator ShowQuestion(int no, System.Action<bool> result)
        {
            if (!LoadQuestion(no))
            {
                result(false);
                yield break;
            }

            yield return Manager.SetQuestionType(Manager.PackId, Manager.DictId, Questions[no]);
            result(true);
        }

        /// <summary>
        /// 問題の準備：パック・辞書を切り替え、回答候補を読む
        /// </summary>
        /// <returns>回答候補が読めたか</returns>
        protected bool LoadQuestion(int no)
        {
            Question question = Questions[no];
            m_questionNo = no;
            // A packId of zero or below keeps the manager's current pack, so such a question uses
            // the pack set before it.
            if (question.packId > 0)
            {
                Manager.PackId = question.packId;
            }
            Manager.DictId = question.dictionaryId;
            // The manager is given 1-based numbers: question 0 becomes part 1 and dictionary index
            // 1.
            Manager.SetRetirePart(no + 1);
            Manager.SetJuliusDictIndex(no + 1);

            // Every per-question flag is cleared before anything can be judged, so results from
            // the previous question do not carry over.
            Manager.isSpeak = false;
            Manager.isSuccess = false;
            Manager.isNext = false;
            Manager.isSkip = false;
            Manager.isTimeOut = false;

            m_detailsList = Manager.GetQuestionDetailsList(Manager.PackId, Manager.DictId);
            // With no candidates the question cannot be judged, and every caller ends its loop on
            // false.
            if (m_detailsList.Count == 0)
            {
                return false;
            }
            // The first candidate's English answer is added to the result's question list once for
            // each question that loads.
            PlayData.Instance.GameResult.questionList.Add(m_detailsList[0].answerEn);
            return true;
        }

        /// <summary>
        /// 制限時間つきで回答を待つ（判定は Julius の判定処理から）
        /// </summary>
        protected IEnumerator WaitQuizAnswer()
        {
            yield return Manager.InitializeCountDown();
            // If enabling the dictionary and starting Julius fails, the wait is skipped. The
            // caller then judges the question with isSuccess still false.
            if (!Manager.EnabeleDictAndStartJulius(m_questionNo))
            {
                yield break;
            }
            yield return Manager.WaitingForInput();
        }

        /// <summary>
        /// 答えられなかった問題を記録する
        /// </summary>
        protected void RecordError()
        {
            // Example: a miss on the third question (m_questionNo 2) adds {3, 1}.
            int[] errorId = { m_questionNo + 1, 1 };
            PlayData.Instance.GameResult.errorList.Add(errorId);
        }

        /// <summary>
        /// 全問終わったらリザルトへ
        /// </summary>
        protected IEnumerator Finish()
        {
            yield return Manager.GotoResult();
            yield return Manager.EndSayIt();
        }
    }
}
