// Stand-in for Unity's UnityEngine.Canvas: render mode and sorting as plain state; ForceUpdateCanvases lays out
// every active layout group and size fitter at once.
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        public static event WillRenderCanvases willRenderCanvases;

        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// sortingLayerName and sortingLayerID are stored apart in this stub, so setting one leaves
        /// the other as it was; in Unity both name the same sorting layer, and setting one changes
        /// the other.
        /// </summary>
        public int sortingLayerID { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases()
        {
            LayoutRebuilder.Rebuild(Object.FindObjectsOfType<Transform>());
            willRenderCanvases?.Invoke();
        }
    }
}
