/*
 * Shows an evaluation mark after a card is taken. Each public method picks an animation key and
 * hands it to ShowMark with the time, combo and wait, and ShowMark plays the entry animation,
 * fills the time and combo texts, then waits. ShowMark is an iterator, so nothing happens until
 * the returned enumerator is run as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.LightningGame
{
    /// <summary>
    /// かるたを取った時の評価マーク。マークを出して指定秒数待つ
    /// </summary>
    public class LiohitningGameEvalmarkController : MonoBehaviour
    {
        [SerializeField]
        private UguiInfoComponent m_mark;
        [SerializeField]
        private Text m_timeText;
        [SerializeField]
        private Text m_comboText;

        /// <summary>
        /// 一番速い正解(ボーナス2)
        /// </summary>
        public IEnumerator Corect1(float time, int combo, float wait)
        {
            return ShowMark("k03", time, combo, wait);
        }

        /// <summary>
        /// 速い正解(ボーナス1)
        /// </summary>
        public IEnumerator Corect2(float time, int combo, float wait)
        {
            return ShowMark("k02", time, combo, wait);
        }

        /// <summary>
        /// 正解
        /// </summary>
        public IEnumerator Corect(float time, int combo, float wait)
        {
            return ShowMark("k01", time, combo, wait);
        }

        /// <summary>
        /// 正解の札を示すだけのマーク(時間とコンボは出さない)
        /// </summary>
        public IEnumerator CorectOnly(float wait)
        {
            // A time of -1 and a combo of 0 blank both texts in ShowMark.
            return ShowMark("k04", -1, 0, wait);
        }

        /// <summary>
        /// 不正解
        /// </summary>
        public IEnumerator Incorect(float wait)
        {
            return ShowMark("k05", -1, 0, wait);
        }

        private IEnumerator ShowMark(string key, float time, int combo, float wait)
        {
            // For key "k03" the names built are "go_in_k03" and "st_in_k03".
            m_mark.View.StartAnimGoStop("go_in_" + key, "st_in_" + key);
            // 時間は小数2桁まで、コンボはボーナスが付くとき(1以上)だけ表示
            m_timeText.text = time < 0 ? string.Empty : time.ToString("0.00");
            // A combo of 0 shows nothing, and 3 shows "3 COMBO".
            m_comboText.text = combo < 1 ? string.Empty : combo.ToString() + " COMBO";
            // The texts are set before the wait, so they stay visible for the full wait seconds.
            yield return new WaitForSeconds(wait);
        }
    }
}
