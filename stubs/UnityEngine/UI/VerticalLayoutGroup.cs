// Stand-in for Unity's UnityEngine.UI.VerticalLayoutGroup: stacks the children from the top down.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical { get { return true; } }
    }
}
