/*
 * Builds the vertical scrolling list of episode cells for the selected story character. Start sets
 * up the scroll area, adds a vertical layout group and a size fitter to its content, plays the
 * character's illustration and name animations, and records the scroll view's world rect. It then
 * starts a coroutine that creates one MiddleSelectController cell per episode, one per frame, in
 * orderNo order. When the cells are done it scrolls to the top and sets isReady. Every scroll
 * change re-runs each cell's visibility check against the stored rect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Project.Common;
using UnityEngine.Events;

namespace Project.Home
{
    public class EpisodeSelectController : PrefabObjectBase
    {

        [SerializeField]
        private UguiInfoComponent m_characterIllust;
        [SerializeField]
        private UguiInfoComponent m_characterNameEn;
        [SerializeField]
        private ScrollRectEx m_scrollArea;
        [SerializeField]
        private GameObject m_middleItemPrefab;
        /// <summary>
        /// World rect of the scroll view, captured once in Start and passed to every cell for its
        /// visibility checks.
        /// </summary>
        private Rect m_viewAreaRect;


        private void Start()
        {
            // ScrollRectの振る舞い設定
            m_scrollArea.horizontal = false;
            m_scrollArea.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
            // The listener is attached before any cells exist, so scroll events can fire while the
            // creation coroutine is still adding children.
            m_scrollArea.onValueChanged.AddListener(ScrollArea_OnValueChanged);

            //縦並びレイアウト
            var verticalGrid = m_scrollArea.content.gameObject.AddComponent<VerticalLayoutGroup>();
            verticalGrid.childControlWidth = false;
            // Children keep their prefab height while being stretched to the container's width.
            verticalGrid.childControlHeight = false; //プレファブのサイズに設定してもらう
            verticalGrid.childForceExpandWidth = true; //コンテナのサイズに対して調整幅をわかりせる
            verticalGrid.childForceExpandHeight = false;//同様
            //横幅の余白を調整
            verticalGrid.padding.left = 10;

            //コンテンツフィッターを追加
            var fitter = m_scrollArea.content.gameObject.AddComponent<ContentSizeFitter>();
            fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            // Illust
            m_characterIllust.View.StartAnimGoStop( ((int)PlayData.Instance.SelectedStoryCharacter - 1).ToString("00"));
            // The animation name is the SelectedStoryCharacter enum value minus one, zero-padded
            // to two digits. For example, a value of 3 gives "02".
            m_characterNameEn.View.StartAnimGoStop( ((int)PlayData.Instance.SelectedStoryCharacter - 1).ToString("00"));
            m_characterNameEn.transform.parent.GetComponent<UguiInfoComponent>().View.StartAnimGoStop("st_wait_k01", "st_stop");

            // ビューエリアの矩形情報を取得（スクロールエリアのTransformから情報もらう）
            m_viewAreaRect = m_scrollArea.GetComponent<RectTransform>().GetWorldRect(Vector2.one);

            // item作成
            StartCoroutine(CreateMiddleItem());
        }

        // 中間セレクト
        private IEnumerator CreateMiddleItem()
        {
            // Sorting ascending by orderNo makes the cell order independent of the order the
            // episode data arrived in.
            List<EpisodeInfo> episodeList = HomeManager.Instance().isStoryApiData.episodeList.OrderBy(x => x.orderNo).ToList();

            RectTransform nodeRect = null;

            foreach(EpisodeInfo one in episodeList)
            {
                var middleItemobject = Instantiate(m_middleItemPrefab);
                nodeRect = middleItemobject.GetComponent<RectTransform>();
                middleItemobject.transform.SetParent(m_scrollArea.content.transform, false);
                middleItemobject.GetComponent<MiddleSelectController>().SetEpisodeInfo(one, m_viewAreaRect);

                // Yielding once per cell spreads the instantiation cost over several frames.
                yield return null;
            }

            // With more than five episodes, an empty RectTransform the size of the last cell is
            // appended, which adds one cell's height to the content. nodeRect is non-null here
            // because the list is not empty.
            if( 5 < episodeList.Count)
            {
                var emptyobject = new GameObject("empty");
                emptyobject.transform.SetParent(m_scrollArea.content.transform, false);
                var emptyRect = emptyobject.AddComponent<RectTransform>();
                emptyRect.sizeDelta = nodeRect.sizeDelta;
            }

            // In a ScrollRect's vertical normalized position, 1.0 is the top of the content.
            m_scrollArea.verticalNormalizedPosition = 1.0f;

            isReady = true;
        }

        public void ScrollArea_OnValueChanged(Vector2 value)
        {
            // The bound of childCount - 1 leaves out the last child, which is the empty spacer
            // when one was added. Every child the loop does visit must carry a
            // MiddleSelectController.
            for (var i = 0; i < m_scrollArea.content.transform.childCount -1 ; i++ )
            {
                m_scrollArea.content.transform.GetChild(i).GetComponent<MiddleSelectController>().VisibleCheck(m_viewAreaRect);
            }
        }
    }
}
