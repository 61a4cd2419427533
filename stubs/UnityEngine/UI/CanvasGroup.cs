// Stand-in for Unity's UnityEngine.CanvasGroup: alpha, and whether the objects under it take input
// (interactable for Selectables, blocksRaycasts for taps).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
