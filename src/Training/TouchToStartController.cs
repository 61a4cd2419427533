using UnityEngine;
using UnityEngine.EventSystems;

namespace Project.Training
{
    /// <summary>
    /// 「タッチして始めてください」表示
    /// タップされると消える
    /// </summary>
    public class TouchToStartController : MonoBehaviour, IPointerClickHandler
    {
        private bool m_isPlaying = true;

        /// <summary>
        /// 表示中（タップ待ち）か
        /// </summary>
        public bool IsPlaying()
        {
            return m_isPlaying;
        }

        /// <summary>
        /// タップで閉じる
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!m_isPlaying)
            {
                return;
            }
            m_isPlaying = false;
            Destroy(gameObject);
        }
    }
}
