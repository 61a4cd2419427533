// Stand-in for the player's touch input: the host delivers a tap, a drag or typed text to a named UI object,
// the way Unity's EventSystem and StandaloneInputModule deliver a touch (pointer handlers, EventTrigger,
// Button.onClick, Toggle, ScrollRect, InputField).
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        // The object under the pointer while a tap or drag is delivered (EventSystem.IsPointerOverGameObject).
        internal static GameObject s_pointerOver;

        /// <summary>
        /// Taps the active object at path: pointer enter, down, up, click (when the press and the click
        /// handler are the same object), exit. Returns true when a handler received the press or the click;
        /// false when the object is not found, input is blocked, or nothing handles it.
        /// </summary>
        public static bool Tap(string path)
        {
            var go = FindActive(path);
            if (go == null || !ReceivesPointer(go))
            {
                return false;
            }
            var data = Press(go);
            bool handled = data.pointerPress != null;
            handled |= Release(go, data);
            return handled;
        }

        /// <summary>
        /// Drags from the active object at path by delta (screen pixels): press, begin drag, drag, end drag,
        /// release. Returns true when a drag handler (a ScrollRect, for example) received it.
        /// </summary>
        public static bool Drag(string path, Vector2 delta)
        {
            var go = FindActive(path);
            if (go == null || !ReceivesPointer(go))
            {
                return false;
            }
            var data = Press(go);
            var dragTarget = data.pointerDrag;
            if (dragTarget != null)
            {
                data.dragging = true;
                ExecuteEvents.Execute(dragTarget, data, ExecuteEvents.beginDragHandler);
                if (data.pointerPress != dragTarget)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                data.delta = delta;
                data.position = data.position + delta;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
                data.delta = Vector2.zero;
            }
            Release(go, data);
            return dragTarget != null;
        }

        /// <summary>
        /// Types text into the InputField on the active object at path (or below it): sets its text, which
        /// raises onValueChanged, then raises onEndEdit. Returns false when there is no usable InputField.
        /// </summary>
        public static bool TypeText(string path, string text)
        {
            var go = FindActive(path);
            if (go == null || !ReceivesPointer(go))
            {
                return false;
            }
            var field = go.GetComponent<InputField>();
            if (field == null)
            {
                field = go.GetComponentInChildren<InputField>();
            }
            if (field == null || !field.IsActive() || !field.IsInteractable() || field.readOnly)
            {
                return false;
            }
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
            return true;
        }

        static PointerEventData Press(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current);
            data.pointerId = 0;
            data.button = PointerEventData.InputButton.Left;
            data.position = new Vector2(go.transform.position.x, go.transform.position.y);
            data.pressPosition = data.position;
            data.eligibleForClick = true;
            data.clickCount = 1;
            data.clickTime = Time.time;
            s_pointerOver = go;
            Input.s_pointerPosition = data.position;
            Input.s_pointerDown = true;

            // Enter: every object from go up to the root that has an enter handler.
            data.pointerEnter = go;
            for (var t = go.transform; t != null; t = t.parent)
            {
                data.hovered.Add(t.gameObject);
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
            }

            // A press on an object that is not selectable clears the selection.
            var selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
            if (EventSystem.current != null && selectHandler != EventSystem.current.currentSelectedGameObject)
            {
                EventSystem.current.SetSelectedGameObject(null, data);
            }

            var pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            }
            data.pointerPress = pressed;
            data.rawPointerPress = go;

            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            return data;
        }

        static bool Release(GameObject go, PointerEventData data)
        {
            bool clicked = false;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
            {
                clicked = ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
            else if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dropHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;

            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.dragging = false;
            data.pointerDrag = null;

            // A finger that lifts leaves every object it was over.
            foreach (var hovered in data.hovered)
            {
                ExecuteEvents.Execute(hovered, data, ExecuteEvents.pointerExitHandler);
            }
            data.hovered.Clear();
            data.pointerEnter = null;
            s_pointerOver = null;
            Input.s_pointerDown = false;
            return clicked;
        }

        // Input reaches the object unless every EventSystem in the scene is disabled, or a CanvasGroup
        // on it or above it stops raycasts.
        static bool ReceivesPointer(GameObject go)
        {
            if (EventSystem.current == null && Object.FindObjectOfType<EventSystem>() != null)
            {
                return false;
            }
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.blocksRaycasts)
                    {
                        return false;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The active object at path: GameObject.Find(path), else the active object whose hierarchy path
        /// ends with "/" + path (the shortest such path). "PATH[TEXT]" picks, among the objects at PATH
        /// (several cells or cards of one prefab share a name), the one whose Text or a child's shows TEXT.
        /// </summary>
        public static GameObject FindActive(string path)
        {
            var found = GameObject.Find(path);
            if (found != null)
            {
                return found;
            }
            int open = path.LastIndexOf('[');
            if (open > 0 && path.EndsWith("]"))
            {
                return FindShowing(path.Substring(0, open), path.Substring(open + 1, path.Length - open - 2));
            }
            GameObject best = null;
            int bestLength = int.MaxValue;
            foreach (var t in Object.FindObjectsOfType<Transform>())
            {
                string full = HierarchyPath(t);
                if (full.EndsWith("/" + path) && full.Length < bestLength)
                {
                    best = t.gameObject;
                    bestLength = full.Length;
                }
            }
            return best;
        }

        static GameObject FindShowing(string path, string text)
        {
            GameObject best = null;
            int bestLength = int.MaxValue;
            foreach (var t in Object.FindObjectsOfType<Transform>())
            {
                string full = HierarchyPath(t);
                if ((full == path || full.EndsWith("/" + path)) && full.Length < bestLength)
                {
                    foreach (var label in t.GetComponentsInChildren<Text>())
                    {
                        if (label.text == text)
                        {
                            best = t.gameObject;
                            bestLength = full.Length;
                            break;
                        }
                    }
                }
            }
            return best;
        }

        static string HierarchyPath(Transform t)
        {
            string path = t.name;
            for (var p = t.parent; p != null; p = p.parent)
            {
                path = p.name + "/" + path;
            }
            return path;
        }
    }
}
