// Stand-in for Unity's UnityEngine.EventSystems.BaseRaycaster: marks a canvas as taking pointer input
// (the taps of PlayerLoop.Tap go to objects by path, so it holds no state of its own).
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual int sortOrderPriority { get { return int.MinValue; } }
        public virtual int renderOrderPriority { get { return int.MinValue; } }
    }
}
