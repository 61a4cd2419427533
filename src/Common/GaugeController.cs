/*
 * Shows a value from 0 to 1 as the width of a bar. The bar's width when it is first resolved
 * counts as full, and each update scales that width by the displayed value. The displayed value
 * either jumps straight to the target or moves toward it in Update at one full gauge per second.
 */
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// 進捗ゲージ。付けたオブジェクトの子の先頭(なければ自身)をバーとして、横幅を値に合わせて伸縮する
    /// </summary>
    public class GaugeController : MonoBehaviour
    {
        // 現在値(0～1)
        public float value { get; private set; }

        RectTransform m_bar;
        /// <summary>
        /// Stays -1 until UpdateBar first finds the bar. The bar must have its full width at that
        /// moment, because every later width is a fraction of it.
        /// </summary>
        float m_barWidth = -1;
        bool m_isAnimation = true;
        float m_viewValue;

        // 1秒で満タンまで伸びる速さ
        const float ANIMATION_SPEED = 1.0f;

        /// <summary>
        /// ゲージの初期化。isAnimationがtrueなら値の変化を伸びるアニメーションで見せる
        /// </summary>
        public void SetupGauge(bool isAnimation)
        {
            m_isAnimation = isAnimation;
            value = 0;
            m_viewValue = 0;
            UpdateBar();
        }

        /// <summary>
        /// 値を設定する。範囲外は0～1に丸める
        /// </summary>
        public void SetValue(float inValue)
        {
            value = Mathf.Clamp01(inValue);
            if (!m_isAnimation)
            {
                m_viewValue = value;
            }
            UpdateBar();
        }

        void Update()
        {
            if (m_viewValue != value)
            {
                // MoveTowards limits each step to ANIMATION_SPEED times deltaTime, so going from 0
                // to 0.5 takes half a second.
                m_viewValue = Mathf.MoveTowards(m_viewValue, value, ANIMATION_SPEED * Time.deltaTime);
                UpdateBar();
            }
        }

        void UpdateBar()
        {
            if (m_bar == null)
            {
                m_bar = (transform.childCount > 0 ? transform.GetChild(0) : transform) as RectTransform;
                if (m_bar == null)
                {
                    return;
                }
                m_barWidth = m_bar.sizeDelta.x;
            }
            m_bar.sizeDelta = new Vector2(m_barWidth * m_viewValue, m_bar.sizeDelta.y);
        }
    }
}
