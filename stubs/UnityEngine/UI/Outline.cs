// Stand-in for Unity's UnityEngine.UI.Outline: a Shadow drawn on four sides; plain state.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
