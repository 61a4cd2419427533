// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: the current event system and the selected object.
// Input is delivered by PlayerLoop.Tap/Drag/TypeText; while every EventSystem in the scene is disabled, nothing is delivered.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();

        GameObject m_currentSelected;

        public int pixelDragThreshold = 10;
        public bool sendNavigationEvents = true;
        public GameObject firstSelectedGameObject;

        public static EventSystem current
        {
            get
            {
                s_systems.RemoveAll(s => s == null);
                return s_systems.Count > 0 ? s_systems[0] : null;
            }
            // Setting a system that is not registered is silently ignored here, whereas Unity logs
            // an error.
            set
            {
                int index = s_systems.IndexOf(value);
                if (index > 0)
                {
                    s_systems.RemoveAt(index);
                    s_systems.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject { get { return m_currentSelected; } }

        public bool alreadySelecting { get; private set; }

        protected override void OnEnable()
        {
            s_systems.Add(this);
        }

        protected override void OnDisable()
        {
            s_systems.Remove(this);
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // A reentrant call made during a select or deselect callback returns silently, whereas
            // Unity logs an error.
            if (alreadySelecting || selected == m_currentSelected)
            {
                return;
            }
            alreadySelecting = true;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.deselectHandler);
            m_currentSelected = selected;
            ExecuteEvents.Execute(m_currentSelected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        // The pointer is over a UI object only while a tap is being delivered.
        public bool IsPointerOverGameObject()
        {
            return PlayerLoop.s_pointerOver != null;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsPointerOverGameObject();
        }
    }
}
