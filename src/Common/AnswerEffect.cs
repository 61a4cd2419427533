/*
 * Plays a quiz answer popup. Each public coroutine fills in the texts or numbers for one variant,
 * usually plays a correct or incorrect sound, and passes a variant number to ShowAnimation.
 * ShowAnimation runs an entry animation on m_base, holds for a wait time and then runs the exit
 * animation. It returns only after the exit finishes, so a caller that yields it resumes once the
 * popup is gone. Update times the hold through isWait, elapsedTime and waitTime, and a full-screen
 * transparent button built in Start can end it early through isSkip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 問題回答の演出
    /// </summary>
    public class AnswerEffect : PrefabObjectBase
    {
        [SerializeField]
        private UguiInfoComponent m_base = default;

        [SerializeField]
        private LayoutUGUINumber m_questionNo = default;
        [SerializeField]
        private Text m_answer = default;

        [SerializeField]
        private LayoutUGUINumber m_timeBonus = default;
        [SerializeField]
        private LayoutUGUINumber m_comboBonus = default;
        [SerializeField]
        private LayoutUGUINumber m_multiplierBonus = default;
        [SerializeField]
        private LayoutUGUINumber m_penaltySec = default;

        [SerializeField]
        private UguiInfoComponent m_adviceBase = default;
        [SerializeField]
        private Text m_answerEn = default;
        [SerializeField]
        private Text m_answerJp = default;
        [SerializeField]
        private Text m_advice = default;

        /// <summary>
        /// Hold state shared by ShowAnimation and Update. ShowAnimation raises isWait, and Update
        /// clears it once elapsedTime passes waitTime or a skip tap has been latched in isSkip.
        /// </summary>
        private bool isWait = false;
        private bool isSkip = false;
        private float elapsedTime = 0.0f;
        private float waitTime = 0.0f;

        private void Start() {
            CreateFilter();
            m_base.gameObject.SetActive(false);
        }

        private void Update() {
            if(isWait) {
                elapsedTime += Time.deltaTime;
                // The comparison is strictly greater. With wait 0.5 and frames of 0.2 s,
                // elapsedTime reaches 0.6 on the third frame and the hold ends there.
                if(elapsedTime > waitTime || isSkip) {
                    // Both flags are cleared together, so one tap ends at most one hold.
                    isWait = false;
                    isSkip = false;
                }
            }
        }

        private void CreateFilter() {
            // First filter: a black image at 12.5 percent opacity stretched over this object's
            // whole rect. SetAsFirstSibling puts it behind the other children, so it dims whatever
            // lies under the popup.
            var obj = new GameObject("AnswerFilter");
            obj.transform.SetParent(transform, false);
            var img = obj.AddComponent<Image>();
            img.color = new Color(0f, 0f, 0f, 0.125f);
            var rectTran = obj.GetComponent<RectTransform>();
            rectTran.anchorMin = new Vector2(0f, 0f);
            rectTran.anchorMax = new Vector2(1f, 1f);
            rectTran.offsetMin = new Vector2(0f, 0f);
            rectTran.offsetMax = new Vector2(0f, 0f);
            obj.transform.SetAsFirstSibling();

            // Second filter: an image with zero alpha that still serves as the Button's graphic.
            // As the last sibling it sits above the popup and takes taps over the whole area.
            var skipObj = new GameObject("SkipFilter");
            skipObj.transform.SetParent(transform, false);
            var skipImg = skipObj.AddComponent<Image>();
            skipImg.color = new Color(0f, 0f, 0f, 0f);

            var skipBtn = skipObj.AddComponent<Button>();
            skipBtn.onClick.AddListener(() => {
                // A tap is only latched here. Update reads isSkip only while isWait is true, so a
                // tap made during an entry animation stays set and ends the hold on the first
                // frame after the hold begins.
                if (!isSkip) {
                    isSkip = true;
                }
            });

            var skipRectTran = skipObj.GetComponent<RectTransform>();
            skipRectTran.anchorMin = new Vector2(0f, 0f);
            skipRectTran.anchorMax = new Vector2(1f, 1f);
            skipRectTran.offsetMin = new Vector2(0f, 0f);
            skipRectTran.offsetMax = new Vector2(0f, 0f);
            skipObj.transform.SetAsLastSibling();
        }

        /// <summary>
        /// 正解を設定する
        /// </summary>
        /// <param name="message"></param>
        private void SetAnswer(string message) {
            // Each backslash is shown as a ¥ sign, and the advice texts get the same replacement.
            m_answer.text = message.Replace(@"\", "¥");
        }


        /// <summary>
        /// 正解
        /// </summary>
        /// <param name="message"></param>
        /// <param name="questionNo"></param>
        /// <returns></returns>
        public IEnumerator CorrectAnswer(string message, int questionNo, float wait = 0.5f) {
            // Variant 1 shows the question number and the answer text, with the correct sound.
            SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionCorrect, false);

            m_questionNo.SetNumber(questionNo);
            SetAnswer(message);
            yield return ShowAnimation(1, wait);
        }

        /// <summary>
        /// 不正解
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public IEnumerator IncorrectAnswer(string message, float wait = 0.5f) {
            // Variant 2 leaves m_questionNo as it was and plays the incorrect sound.
            SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionIncorrect, false);

            SetAnswer(message);
            yield return ShowAnimation(2, wait);
        }

        /// <summary>
        /// 正解発表
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public IEnumerator ShowAnswer(string message, float wait = 0.5f) {
            // Variant 3 shows the answer text with no sound.
            SetAnswer(message);
            yield return ShowAnimation(3, wait);
        }

        /// <summary>
        /// 正解
        /// </summary>
        /// <param name="wait"></param>
        /// <returns></returns>
        public IEnumerator Correct(float wait = 0.5f) {
            // Variant 4 sets no text and only plays the correct sound and its animation.
            SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionCorrect, false);
            yield return ShowAnimation(4, wait);
        }

        /// <summary>
        /// 不正解
        /// </summary>
        /// <param name="wait"></param>
        /// <returns></returns>
        public IEnumerator Incorrect(float wait = 0.5f) {
            // Variant 5 sets no text and only plays the incorrect sound and its animation.
            SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionIncorrect, false);
            yield return ShowAnimation(5, wait);
        }

        /// <summary>
        /// スコアボーナス
        /// </summary>
        public IEnumerator ScoreBonus(int timeBonus, int comboBonus, int multiplierBonus, float wait = 1.0f) {
            // Variant 6 plays no sound. The three bonus numbers are set, and the image under the
            // multiplier number's first child is switched to its "01" animation before the popup
            // starts.
            m_timeBonus.SetNumber(timeBonus);
            m_comboBonus.SetNumber(comboBonus);
            m_multiplierBonus.SetNumber(multiplierBonus);

            ((UguiInfoComponent) m_multiplierBonus.transform.GetChild(0).GetComponentInChildren<UguiInfoImageComponent>()).View.StartAnimGoStop("01");

            yield return ShowAnimation(6, wait);
        }

        /// <summary>
        /// ペナルティー
        /// </summary>
        public IEnumerator Penalty(int sec = 10, float wait = 0.5f) {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionIncorrect, false);

            // Variant 7 shows the penalty seconds, 10 by default, with the incorrect sound.
            m_penaltySec.SetNumber(sec);
            yield return ShowAnimation(7, wait);
        }

        /// <summary>
        /// 正解のアドバイス
        /// </summary>
        /// <param name="questionNo"></param>
        /// <param name="answerEn"></param>
        /// <param name="answerJp"></param>
        /// <param name="advice"></param>
        /// <param name="wait"></param>
        /// <returns></returns>
        public IEnumerator CorrectAnswerAdvice(int questionNo, string answerEn, string answerJp, string advice, float wait = 0.5f) {
            // Fonts for both answer texts are set through Font_Ctr before the texts are filled in.
            FontUpdate();

            SoundManager.Instance.PlaySE(SoundManager.AudioData.QuestionCorrect, false);

            m_questionNo.SetNumber(questionNo);
            m_answerEn.text = answerEn.Replace(@"\", "¥");
            // Spaces become non-breaking spaces (U+00A0), so Unity's Text does not wrap lines at
            // them. The English answer keeps its ordinary spaces.
            m_answerJp.text = answerJp.Replace(" ", "\u00A0").Replace(@"\", "¥");
            if(!string.IsNullOrEmpty(advice)) {
                m_advice.text = advice.Replace(" ", "\u00A0").Replace(@"\", "¥");
            }
            else {
                // With null or empty advice, m_advice keeps whatever text it already had, and the
                // advice base plays its "non" animation instead.
                m_adviceBase.View.StartAnimGoStop("non");
            }
            // Variant 8 is the answer-with-advice layout.
            yield return ShowAnimation(8, wait);
        }

        /// <summary>
        /// フォントを更新する
        /// </summary>
        private void FontUpdate() {
            Font_Ctr.Instance.SetFontParam(m_answerEn, Font_Ctr.FNSC_SENTENCE_SCRAMBLE, Font_Ctr.LOC_SENTENCE_ANSWER, Font_Ctr.FontType.AUTO);
            Font_Ctr.Instance.SetFontParam(m_answerJp, Font_Ctr.FNSC_SENTENCE_SCRAMBLE, Font_Ctr.LOC_SENTENCE_ANSWER_JPN, Font_Ctr.FontType.AUTO);
        }

        /// <summary>
        /// ポップアニメーション
        /// </summary>
        /// <param name="no"></param>
        /// <param name="wait"></param>
        /// <returns></returns>
        private IEnumerator ShowAnimation(int no, float wait) {
            // The four labels are built from the variant number. For no = 3 they are go_in_k03,
            // st_stop_k03, go_out_k03 and st_out_k03.
            var entryFromLabel = $"go_in_k0{no}";
            var entryToLabel = $"st_stop_k0{no}";
            var exitFromLabel = $"go_out_k0{no}";
            var exitToLabel = $"st_out_k0{no}";

            ((AbsoluteLayout) m_base.View).StartAllAnimGoStop("st_wait");
            // Every part is first set to "st_wait", and one frame passes before the entry
            // animation starts.
            yield return null;
            ((AbsoluteLayout) m_base.View).StartAllAnimGoStop(entryFromLabel, entryToLabel);
            // Waits until no animation anywhere in the layout is still playing.
            while(((AbsoluteLayout) m_base.View).IsPlayingAll()) {
                yield return null;
            }
            // The timer is reset before isWait is raised, so Update counts this hold from zero. A
            // second ShowAnimation started during a hold would overwrite elapsedTime and waitTime
            // for both.
            elapsedTime = 0.0f;
            waitTime = wait;
            isWait = true;
            while(isWait) {
                yield return null;
            }

            ((AbsoluteLayout) m_base.View).StartAllAnimGoStop(exitFromLabel, exitToLabel);
            while(((AbsoluteLayout) m_base.View).IsPlayingAll()) {
                yield return null;
            }
        }

    }
}
