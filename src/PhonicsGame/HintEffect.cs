/*
 * Runs a hint animation as a coroutine: it shows a number, starts the layout's root animation, and
 * finishes only once the AbsoluteLayout of baseObj stops playing, so a caller can yield on
 * PlayAnim to wait for the whole effect. An existing CanvasGroup is reused and one is added
 * otherwise.
 */
namespace Project.PhonicsGame
{
    using System.Collections;
    using UnityEngine;
    using ToolSystem.Gfx;
    using Project.Common;

    /// <summary>
    /// お手本演出コンポーネント
    /// </summary>
    public class HintEffect : PrefabObjectBase
    {
        [SerializeField]
        private UguiInfoComponent baseObj = null;
        [SerializeField]
        private LayoutUGUINumber timeUgui = null;

        private CanvasGroup canvasGroup;

        //-------------------------------------------------------------------
        /// <summary>
        /// お手本演出開始
        /// </summary>
        public IEnumerator PlayAnim(int time)
        {
            if (gameObject.GetComponent<CanvasGroup>() == null)
            {
                canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
            else
            {
                canvasGroup = gameObject.GetComponent<CanvasGroup>();
            }

            timeUgui.SetNumber(time);

            GetComponent<LayoutUGUIRuntime>()
            .Layout.Root.StartAllAnimGoStop("go_in_k01", "st_stop_k01");

            // The view stays transparent for the one frame in which the animation starts and
            // becomes visible on the next.
            canvasGroup.alpha = 0f;

            yield return null;

            canvasGroup.alpha = 1f;

            AbsoluteLayout abs = baseObj.View as AbsoluteLayout;
            while (abs.IsPlaying())
            {
                yield return null;
            }
        }
    }
}
