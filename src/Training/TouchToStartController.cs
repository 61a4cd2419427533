/*
 * Accumulates frame time in Update so that IsPlaying is true for the first ANIM_TIME seconds, and
 * destroys the whole object on a tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Project.Training
{
    /// <summary>
    /// 「タッチして始めてください」表示
    /// 出てくる演出の間が再生中、タップされると消える
    /// </summary>
    public class TouchToStartController : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>出てくる演出の長さ</summary>
        private const float ANIM_TIME = 1.0f;

        /// <summary>
        /// Starts at zero and only grows. For example, after frames of 0.4 s and 0.7 s it is 1.1,
        /// and IsPlaying turns false.
        /// </summary>
        private float m_time;

        /// <summary>
        /// 出てくる演出の再生中か
        /// </summary>
        public bool IsPlaying()
        {
            return m_time < ANIM_TIME;
        }

        private void Update()
        {
            m_time += Time.deltaTime;
        }

        /// <summary>
        /// タップで閉じる
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            Destroy(gameObject);
        }
    }
}
