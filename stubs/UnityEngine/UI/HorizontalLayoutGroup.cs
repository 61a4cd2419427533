// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup: lines the children up from the left.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical { get { return false; } }
    }
}
