/*
 * Builds the premium purchase list screen. Start registers fade-in and fade-out callbacks with
 * HomeManager that play the scroll area's entry or exit animation. It then finds the scroll area,
 * its ScrollRectEx and the catch phrase by their hierarchy paths, moves the catch phrase into the
 * scroll content, and gives that content a vertical layout whose height follows its children.
 * UpdateLoad then creates the three prefabs over successive frames and starts the catch phrase's
 * inner animations.
 */
#pragma warning disable 0414

namespace Project.Home
{
    using System.Collections;
    using Project.Common;
    using UnityEngine;
    using UnityEngine.UI;
    using ToolSystem.Gfx;
    
    /// <summary>
    /// 「プレミアム購入」一覧画面用のコントローラー
    /// </summary>
    public class ChargesController : PrefabObjectBase {

        /// <summary>
        /// Button group prefab. Its instance is parented to this object, outside the scroll
        /// content, and started through ChargesButtonGroupController.SetStart.
        /// </summary>
        [SerializeField]
        private GameObject m_buttonObjectGroupPrefab = null;

        /// <summary>
        /// Purchase description prefab, added to the scroll content after the catch phrase.
        /// </summary>
        [SerializeField]
        private GameObject m_textAreaPrefab = null;

        /// <summary>
        /// Info prefab, added last to the scroll content, so it is stacked below the text area.
        /// </summary>
        [SerializeField]
        private GameObject m_chargeInfoPrefab = null;
        
        /// スクロールエリア全体
        private UguiInfoComponent m_scrollUguiInfo = null;

        /// アニメーション付き対象
        private ToolSystem.Gfx.ScrollRectEx m_scrollrect = null;

        /// キャッチ―フレーズ
        private UguiInfoComponent m_catchUguiInfo = null;
        
        /// <summary>
        /// Start
        /// </summary>
        private void Start() {
            // ScrollAreaAnimation reads m_scrollUguiInfo, which is assigned a few lines further
            // down in Start.
            HomeManager.Instance().SetFadeInAction(() => {
                ScrollAreaAnimation(true);
            });

            HomeManager.Instance().SetFadeOutAction(() => {
                ScrollAreaAnimation(false);
            });

            // The lookups depend on the exact child names in the prefab hierarchy. If a child is
            // renamed, Find returns null and the GetComponent call throws.
            m_scrollUguiInfo = transform.Find("oth_charges_scr (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
            m_scrollrect = transform.Find("oth_charges_scr (AbsoluteLayout)/scroll_area (ScrollView)").GetComponent<ToolSystem.Gfx.ScrollRectEx>();
            m_catchUguiInfo = transform.Find("oth_charges_catch (AbsoluteLayout)").GetComponent<UguiInfoComponent>();

            // スクロールエリア内に追加する
            m_catchUguiInfo.transform.parent = m_scrollrect.content;

            // エリア本体の親を出す
            (m_scrollUguiInfo.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01");

            // アイテムリストの設定
            var layoutGroup = m_scrollrect.content.gameObject.AddComponent<VerticalLayoutGroup>();
            // Children keep their own sizes, since width and height are not controlled. They are
            // stacked from the top left with 10 units between them.
            layoutGroup.childAlignment = TextAnchor.UpperLeft;
            layoutGroup.childControlHeight = false;
            layoutGroup.childControlWidth = false;
            layoutGroup.childForceExpandHeight = true;
            layoutGroup.childForceExpandWidth = false;
            layoutGroup.spacing = 10;
            // The fitter sets the content height to the children's preferred height, so the scroll
            // range grows as UpdateLoad adds objects.
            var sizeFitter = m_scrollrect.content.gameObject.AddComponent<ContentSizeFitter>();
            sizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            sizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            // The prefabs are created in a coroutine so that the instances appear on separate
            // frames.
            StartCoroutine(UpdateLoad());
        }

        private IEnumerator UpdateLoad() {
            var middleButtonObject = GameObject.Instantiate(m_buttonObjectGroupPrefab);
            middleButtonObject.transform.SetParent(this.transform, false);
            middleButtonObject.GetComponent<ChargesButtonGroupController>().SetStart();
            // Each yield waits one frame before the next prefab is created.
            yield return null;

            var middleObject = GameObject.Instantiate(m_textAreaPrefab);
            middleObject.transform.SetParent(m_scrollrect.content, false);
            yield return null;

            var middleObject2 = GameObject.Instantiate(m_chargeInfoPrefab);
            middleObject2.transform.SetParent(m_scrollrect.content, false);

            // キャッチフレーズ側
            var catchPhraseLayout = (m_catchUguiInfo.View as AbsoluteLayout);
            // Only child views that are AbsoluteLayouts play go_in and end in st_stop. Views of
            // other types are left as they are.
            for (var index = 0; index < catchPhraseLayout.viewCount; index++) {
                var view = catchPhraseLayout[index];
                if (view is AbsoluteLayout) {
                    view.StartAnimGoStop("go_in", "st_stop");
                }
            }
        }

        /// <summary>
        /// エリア全体のアニメーション
        /// </summary>
        private void ScrollAreaAnimation(bool isEntry) {
            // Entry plays from st_wait_k01 and ends in st_stop. Exit plays go_out and ends in
            // st_out.
            if (isEntry) {
                (m_scrollUguiInfo.View as AbsoluteLayout).StartAllAnimGoStop("st_wait_k01", "st_stop");
            } else if (!isEntry) {
                (m_scrollUguiInfo.View as AbsoluteLayout).StartAllAnimGoStop("go_out", "st_out");
            }
        }
    }
}
