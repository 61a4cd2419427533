 /*
  * Lets a UI element inside a scroll view act as a button without blocking scrolling. A press
  * followed by a release fires onButtonPress, while drag events are passed on to the nearest
  * parent ScrollRect. If a drag moves the scroll view's normalized vertical position further than
  * the boundary from where the drag began, the pending press is cancelled, so the release does
  * nothing. Leaving the element also cancels the press.
  */
 using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.Events;

namespace Project.Common
{
    public class ButtonOnScroll : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {

        /// <summary>
        /// Set on pointer down and cleared by exit, by release, or by scrolling past the boundary.
        /// The event fires only if this is still true at pointer up.
        /// </summary>
        private bool m_isTouch = false;
        private Vector2 m_OnPointerNormPos = Vector2.zero;
        /// <summary>
        /// How far the normalized vertical scroll position (0 to 1) may change during a drag before
        /// the press is cancelled.
        /// </summary>
        private float m_boundaryHeight = 0.1f;

        
        
        public UnityEvent onButtonPress = new UnityEvent();

        public float boundaryHeight {set { m_boundaryHeight = value; } }


        public void OnPointerDown(PointerEventData eventData)
        {
            m_isTouch = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if(m_isTouch)
            {
                onButtonPress.Invoke ();
            }
            m_isTouch = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            m_isTouch = false;
        }

        /// <summary>
        /// Looked up again on every call. Without a ScrollRect parent, drag events are simply
        /// ignored.
        /// </summary>
        private bool findScrollRect(out ScrollRect scroll)
        {
            scroll = GetComponentInParent<ScrollRect>();
            if( scroll != null)
            {
                return true;
            }

            return false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            ScrollRect scj;
            if(findScrollRect(out scj))
            {
                scj.OnBeginDrag(eventData);
                // Records the starting position so that OnDrag measures the distance from the
                // start of the drag.
                m_OnPointerNormPos = scj.normalizedPosition;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            ScrollRect scj;
            if(findScrollRect(out scj))
            {
                scj.OnDrag(eventData);

                // Example: with a boundary of 0.1 and a start y of 0.50, a position of 0.38
                // differs by 0.12, so the press is cancelled; at 0.45 it survives.
                if(m_boundaryHeight < Mathf.Abs(m_OnPointerNormPos.y - scj.normalizedPosition.y))
                {
                    m_isTouch = false;
                }
            }
        }

        public void OnEndDrag (PointerEventData eventData)
        {
            ScrollRect scj;
            if(findScrollRect(out scj))
            {
                scj.OnEndDrag(eventData);
            }
        }


        public void setBoundary(float boundary)
        {
            m_boundaryHeight = boundary;
        }





    }
}
