// Stands in for DOTween (namespace DG.Tweening), the tween library for Unity. The app imports
// DG.Tweening (InteriorListController) but calls none of its members, so nothing else is declared
// here; the one type below only makes the namespace exist in this assembly.
namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
