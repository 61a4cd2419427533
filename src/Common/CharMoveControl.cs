/*
 * Slides this object's local x from one value to another over a fixed half second, driven by
 * Update once SetMoveInfo arms it. MoveMonitoring lets a coroutine wait for the slide to finish.
 * When an Out move ends, ModelManager.UnLoadLive2DModel is called with the stored character name.
 */
using System.Collections;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// キャラクターの横移動（登場・退場・移動）
    /// </summary>
    public class CharMoveControl : MonoBehaviour
    {
        /// <summary>
        /// 移動の種類
        /// </summary>
        public enum InOut
        {
            In,
            Out,
            Move,
        }

        /// <summary>移動にかける時間</summary>
        private const float MOVE_TIME = 0.5f;

        private string m_charName = "";
        private InOut m_inOut = InOut.In;
        private float m_fromX;
        private float m_toX;
        private float m_time;
        private bool m_isMoving;

        /// <summary>
        /// 移動情報を設定して移動を始める
        /// </summary>
        public void SetMoveInfo(string charName, InOut inOut, float fromX, float toX)
        {
            m_charName = charName;
            m_inOut = inOut;
            m_fromX = fromX;
            m_toX = toX;
            // Resetting the clock and setting the flag restarts the slide from fromX, even if a
            // previous move is still running.
            m_time = 0f;
            m_isMoving = true;
        }

        /// <summary>
        /// 移動が終わるまで待つ（退場ならキャラクターを解放する）
        /// </summary>
        public IEnumerator MoveMonitoring()
        {
            // Polls once per frame and returns at once if no move is running.
            while (m_isMoving)
            {
                yield return null;
            }
        }

        private void Update()
        {
            if (!m_isMoving)
            {
                return;
            }
            m_time += Time.deltaTime;
            // Rate is elapsed time divided by 0.5 s, clamped to 0..1; for example, from -300 to 0,
            // after 0.25 s the rate is 0.5 and x is -150.
            float rate = Mathf.Clamp01(m_time / MOVE_TIME);
            Vector3 pos = transform.localPosition;
            pos.x = Mathf.Lerp(m_fromX, m_toX, rate);
            transform.localPosition = pos;
            if (rate >= 1f)
            {
                m_isMoving = false;
                if (m_inOut == InOut.Out)
                {
                    ModelManager.UnLoadLive2DModel(m_charName);
                }
            }
        }
    }
}
