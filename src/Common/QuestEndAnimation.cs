/*
 * Counts elapsed frame time from zero and reports the end-of-quest effect as playing until the
 * total reaches ANIM_TIME (2 seconds).
 */
using UnityEngine;

namespace Project.Quest
{
    /// <summary>
    /// クエスト終了演出（Good Work!）
    /// 表示されてから一定時間で終わる
    /// </summary>
    public class QuestEndAnimation : MonoBehaviour
    {
        /// <summary>演出の長さ</summary>
        private const float ANIM_TIME = 2.0f;

        private float m_time;

        /// <summary>
        /// 演出中か
        /// </summary>
        public bool IsPlaying()
        {
            return m_time < ANIM_TIME;
        }

        private void Update()
        {
            // Time.deltaTime is scaled, so lowering Time.timeScale slows this countdown as well.
            m_time += Time.deltaTime;
        }
    }
}
