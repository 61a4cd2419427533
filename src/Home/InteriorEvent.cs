/*
 * Forwards pointer clicks and drags on a furniture object to callbacks supplied through SetEvent.
 * SetEvent has to be called before any event arrives, because each handler invokes its stored
 * callback directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Project.Home
{
    // 家具イベント
    public class InteriorEvent : MonoBehaviour, IPointerClickHandler, IDragHandler
    {
        private UnityAction<PointerEventData> onPointerClick;
        private UnityAction<PointerEventData> onDrag;
        private UnityAction<PointerEventData> onEndDrag;

        // イベントを設定
        public void SetEvent(UnityAction<PointerEventData> inPointerClick, UnityAction<PointerEventData> inDrag, UnityAction<PointerEventData> inEndDrag)
        {
            // Each call replaces all three callbacks at once.
            onPointerClick = inPointerClick;
            onDrag = inDrag;
            onEndDrag = inEndDrag;
        }

        //	クリック終了時に呼ばれる関数
        public void OnPointerClick(PointerEventData eventData)
        {
				onPointerClick.Invoke(eventData);
        }

        //	ドラッグ中に呼ばれる関数
        public void OnDrag(PointerEventData eventData)
        {
				onDrag.Invoke(eventData);
        }

        //	ドラッグ終了時に呼ばれる関数
        public void OnEndDrag(PointerEventData eventData)
        {
				onEndDrag.Invoke(eventData);
        }
    }
}
