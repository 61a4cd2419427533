/*
 * Treats the views on child objects as this layout's children and lets one call animate or query
 * the whole subtree. CollectViews walks the transform tree depth first in hierarchy order, stops
 * at each object with a UguiInfoComponent and passes through objects without one. AllViews starts
 * from this layout and expands every nested AbsoluteLayout it finds, and the StartAll, StopAll and
 * IsPlaying methods loop over that list. Nothing is cached, so each count, index or animation call
 * rebuilds the list from the current hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ToolSystem.Gfx
{
    /// <summary>
    /// 子ビューを絶対座標で配置するレイアウト
    /// 子ビューは子オブジェクトのUguiInfoComponentが持つビュー（ヒエラルキー順）。
    /// StartAllAnim系は自分と配下の全ビューに同じアニメーションを掛ける。
    /// </summary>
    public class AbsoluteLayout : ViewBase
    {
        public AbsoluteLayout(GameObject gameObject) : base(gameObject)
        {
        }

        /// <summary>
        /// 子ビュー数
        /// </summary>
        public int viewCount
        {
            // The list is rebuilt on each read, so a loop using viewCount and the indexer walks
            // the hierarchy twice per step.
            get { return CollectViews().Count; }
        }

        /// <summary>
        /// 子ビュー取得
        /// </summary>
        public ViewBase this[int index]
        {
            // An index below zero or at or above viewCount throws from the list indexer.
            get { return CollectViews()[index]; }
        }

        private List<ViewBase> CollectViews()
        {
            List<ViewBase> views = new List<ViewBase>();
            CollectViews(gameObject.transform, views);
            return views;
        }

        private static void CollectViews(Transform parent, List<ViewBase> views)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                UguiInfoComponent info = child.GetComponent<UguiInfoComponent>();
                // A child with its own info counts as one view and its children are not searched
                // here. Deeper views are reached only through AllViews, and only when that view is
                // an AbsoluteLayout.
                if (info != null)
                {
                    views.Add(info.View);
                }
                else
                {
                    // 情報を持たない入れ物は飛ばしてその下を見る
                    CollectViews(child, views);
                }
            }
        }

        /// <summary>
        /// 自分と配下の全ビュー
        /// </summary>
        private List<ViewBase> AllViews()
        {
            List<ViewBase> views = new List<ViewBase>();
            views.Add(this);
            // Count is read on every pass, so views appended by AddRange are visited too. Nested
            // layouts expand breadth first: this layout, then its children A and B, then A's
            // children.
            for (int i = 0; i < views.Count; i++)
            {
                AbsoluteLayout layout = views[i] as AbsoluteLayout;
                if (layout != null)
                {
                    views.AddRange(layout.CollectViews());
                }
            }
            return views;
        }

        public void StartAllAnimGoStop(string goName, string stopName = null)
        {
            foreach (ViewBase view in AllViews())
            {
                view.StartAnimGoStop(goName, stopName);
            }
        }

        public void StartAllAnimLoop(string goName, string loopName = null)
        {
            foreach (ViewBase view in AllViews())
            {
                view.StartAnimLoop(goName, loopName);
            }
        }

        public void StartAllAnimGoStopFrame(int startFrame, int endFrame)
        {
            foreach (ViewBase view in AllViews())
            {
                view.StartAnimGoStopFrame(startFrame, endFrame);
            }
        }

        public void StartAllAnimLoopFrame(int startFrame, int endFrame)
        {
            foreach (ViewBase view in AllViews())
            {
                view.StartAnimLoopFrame(startFrame, endFrame);
            }
        }

        public void StopAllAnim()
        {
            foreach (ViewBase view in AllViews())
            {
                view.StopAnim();
            }
        }

        /// <summary>
        /// 自分か配下のどれかが再生中か
        /// </summary>
        public bool IsPlayingAll()
        {
            foreach (ViewBase view in AllViews())
            {
                // Returns at the first playing view, so the rest are not checked.
                if (view.IsPlaying())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ループ以外で再生中のものがあるか
        /// </summary>
        public bool IsPlayingAllNotLoop()
        {
            foreach (ViewBase view in AllViews())
            {
                // Looping views are skipped, so a layout whose only running animation loops
                // reports false here but true from IsPlayingAll.
                if (view.IsPlaying() && !view.IsLoop)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
