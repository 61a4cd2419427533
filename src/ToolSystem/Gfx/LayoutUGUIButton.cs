/*
 * Turns pointer events on a UI object into onClick. A press starts on pointer down, but only while
 * touch is enabled, and it clears any earlier cancel. If IsExit is on, leaving the object during a
 * press cancels it. The click handler then drops a cancelled or disabled click, or invokes
 * onClick. SetValid switches touch on or off and, unless told to keep colors, tints every Image
 * and RawImage below the object. LayoutUGUIToggle reuses the same tint helper.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウト用ボタン
    /// 有効なとき、押して離すとonClickを呼ぶ。
    /// </summary>
    public class LayoutUGUIButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler
    {
        /// <summary>
        /// 無効時のカラー
        /// </summary>
        private static readonly Color INVALID_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>
        /// クリックイベント
        /// </summary>
        public UnityEvent onClick = new UnityEvent();

        private bool m_isValidTouch = true;
        /// <summary>
        /// On by default, so dragging a pressed pointer off the object cancels the click that would
        /// follow.
        /// </summary>
        private bool m_isExit = true;
        private bool m_isPress;
        /// <summary>
        /// Set by OnPointerExit and read by the next OnPointerClick, which skips onClick when it is
        /// set.
        /// </summary>
        private bool m_isCancel;

        /// <summary>
        /// タッチを受け付けるか
        /// </summary>
        public bool IsValidTouch
        {
            get { return m_isValidTouch; }
            set { m_isValidTouch = value; }
        }

        /// <summary>
        /// 押下中に指が外れたら押下を取り消すか
        /// </summary>
        public bool IsExit
        {
            get { return m_isExit; }
            set { m_isExit = value; }
        }

        /// <summary>
        /// 押下中か
        /// </summary>
        public bool IsPress
        {
            get { return m_isPress; }
        }

        /// <summary>
        /// 有効・無効の切り替え
        /// </summary>
        /// <param name="isValid">有効ならtrue</param>
        /// <param name="isKeepColor">trueなら画像のカラーを変えない</param>
        public void SetValid(bool isValid, bool isKeepColor = false)
        {
            m_isValidTouch = isValid;
            if (!isValid)
            {
                // Disabling also ends a press in progress, so IsPress reads false while the button
                // is disabled.
                m_isPress = false;
            }
            if (!isKeepColor)
            {
                SetValidColor(gameObject, isValid);
            }
        }

        /// <summary>
        /// 無効のあいだは画像を暗くする（テキストの色はそのまま）
        /// </summary>
        internal static void SetValidColor(GameObject obj, bool isValid)
        {
            // White leaves graphics at their own colors. Passing true to GetComponentsInChildren
            // also tints inactive children. Any color set earlier, for example through
            // ViewBase.Col, is overwritten.
            Color color = isValid ? Color.white : INVALID_COLOR;
            foreach (Image image in obj.GetComponentsInChildren<Image>(true))
            {
                image.color = color;
            }
            foreach (RawImage image in obj.GetComponentsInChildren<RawImage>(true))
            {
                image.color = color;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // A press that starts while disabled is ignored and leaves m_isCancel as it was.
            if (!m_isValidTouch)
            {
                return;
            }
            m_isPress = true;
            m_isCancel = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Releasing does not touch m_isCancel, so the click event that follows can still read
            // it.
            m_isPress = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Only a press that started on this object can be cancelled here, and only while
            // IsExit is on.
            if (m_isExit && m_isPress)
            {
                m_isPress = false;
                m_isCancel = true;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The cancel flag is cleared in both blocked cases, so one cancel suppresses only one
            // click.
            if (!m_isValidTouch || m_isCancel)
            {
                m_isCancel = false;
                return;
            }
            onClick.Invoke();
        }
    }
}
