/*
 * Each call reaches the layout afresh through the Layout property, which finds or adds a
 * UguiInfoComponent on this object and casts its View to AbsoluteLayout. Entry and Exit start a
 * named go/stop pair on all animations, and Stay starts a named loop. Callers poll isPlaying
 * between Entry or Exit and their next step.
 */
using UnityEngine;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    /// ローディング遷移のアニメーション制御（ローディングレイアウトのルートに置く）
    /// Entryで入り、Stayで待機ループ、Exitで出る。isPlayingで入り・出の終わりを待つ。
    /// </summary>
    public class LoadingTransController : MonoBehaviour
    {
        private AbsoluteLayout Layout
        {
            get
            {
                UguiInfoComponent info = GetComponent<UguiInfoComponent>();
                if (info == null)
                {
                    // Adding the component when it is missing means the lookup never returns null.
                    // The `as` cast still gives null if View is not an AbsoluteLayout, and the
                    // methods below would then throw when they use it.
                    info = gameObject.AddComponent<UguiInfoComponent>();
                }
                return info.View as AbsoluteLayout;
            }
        }

        /// <summary>
        /// 入り
        /// </summary>
        public void Entry()
        {
            Layout.StartAllAnimGoStop("go_in", "st_in");
        }

        /// <summary>
        /// 待機（止めるまでループ）
        /// </summary>
        public void Stay()
        {
            Layout.StartAllAnimLoop("logo", "loen");
        }

        /// <summary>
        /// 出
        /// </summary>
        public void Exit()
        {
            Layout.StartAllAnimGoStop("go_out", "st_out");
        }

        /// <summary>
        /// 入り・出の再生中か（待機ループは含まない）
        /// </summary>
        public bool isPlaying()
        {
            return Layout.IsPlayingAllNotLoop();
        }
    }
}

namespace ToolSystem.Tool.Util
{
}

namespace ToolSystem.Tool.Gfx.Loading
{
}
