/*
 * Fires onClick on pointer down, before the Toggle on the same object handles the click. Listeners
 * therefore still see the old isOn. SetValid switches both this handler and the Toggle's
 * interactable, and reuses the button's grey tint. The Toggle property adds a Toggle component
 * when the object has none.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// レイアウト用トグル（同じオブジェクトのToggleを切り替える）
    /// onClickはToggleが切り替わる前（押した時点）に呼ぶので、リスナーは切り替え前のisOnを見る。
    /// </summary>
    public class LayoutUGUIToggle : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// 無効時のカラー
        /// </summary>

        /// <summary>
        /// クリックイベント
        /// </summary>
        public UnityEvent onClick = new UnityEvent();

        private bool m_isValidTouch = true;

        /// <summary>
        /// 対象のToggle
        /// </summary>
        public Toggle Toggle
        {
            get
            {
                // The Toggle is looked up on every read. The first read on an object without one
                // adds it, so even SetValid can create it.
                Toggle toggle = GetComponent<Toggle>();
                if (toggle == null)
                {
                    toggle = gameObject.AddComponent<Toggle>();
                }
                return toggle;
            }
        }

        /// <summary>
        /// タッチを受け付けるか
        /// </summary>
        public bool IsValidTouch
        {
            get { return m_isValidTouch; }
            set { m_isValidTouch = value; }
        }

        /// <summary>
        /// 有効・無効の切り替え
        /// </summary>
        /// <param name="isValid">有効ならtrue</param>
        /// <param name="isKeepColor">trueなら画像のカラーを変えない</param>
        public void SetValid(bool isValid, bool isKeepColor = false)
        {
            m_isValidTouch = isValid;
            // interactable stops the Toggle itself from flipping, while m_isValidTouch stops only
            // onClick. Setting IsValidTouch alone leaves interactable unchanged.
            Toggle.interactable = isValid;
            if (!isKeepColor)
            {
                LayoutUGUIButton.SetValidColor(gameObject, isValid);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only m_isValidTouch is checked here; the Toggle's interactable state is not
            // consulted.
            if (!m_isValidTouch)
            {
                return;
            }
            // Fires on every accepted press, even if the pointer is later released elsewhere and
            // the Toggle never flips.
            onClick.Invoke();
        }
    }
}
