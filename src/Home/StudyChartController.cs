/*
 * Drives the study chart's top menu of four category buttons for quest, story, training and
 * special. Start wires each button's click to one handler and starts every button's wait
 * animation. It also builds a clear-rate display for each button from the rates held in
 * HomeManager's isStudyMapApiData. It registers the entry and exit animations with HomeManager as
 * its fade-in and fade-out actions, and it resets the selected chart ids and the medium-chart
 * history. A click records the chosen category as a contents id from 1 to 4, appends that id to
 * the history and jumps to the medium chart page.
 */
using System.Collections;
using System.Collections.Generic;
using ToolSystem.Gfx;
using Project.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Home
{
    public class StudyChartController : PrefabObjectBase
    {
        [SerializeField]
        public UguiInfoComponent m_questButton;
        [SerializeField]
        public UguiInfoComponent m_storyButton;
        [SerializeField]
        public UguiInfoComponent m_trainingButton;
        [SerializeField]
        public UguiInfoComponent m_specialButton;
        [SerializeField]
        public Material m_glayScaleMaterial;

        /// <summary>
        /// Holds the four buttons in the fixed order quest, story, training, special. It is filled
        /// in Start and read by the entry and exit animations, so those need Start to have run
        /// first.
        /// </summary>
        private List<UguiInfoComponent> m_buttonList;

        // 初期化
        private void Start()
        {
            m_questButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() =>
            {
                ContentsButton_OnClick(PlayData.Category.Quest);
            });

            m_storyButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() =>
            {
                ContentsButton_OnClick(PlayData.Category.Story);
            });

            m_trainingButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() =>
            {
                ContentsButton_OnClick(PlayData.Category.Training);
            });

            m_specialButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() =>
            {
                ContentsButton_OnClick(PlayData.Category.Special);
            });

            m_buttonList = new List<UguiInfoComponent>()
            {
                m_questButton,
                m_storyButton,
                m_trainingButton,
                m_specialButton
            };

            // The loop index becomes a one-based suffix, so the list order decides which
            // "s_c_base" child each button uses: quest gets 1 and special gets 4.
            for (int i = 0; i < m_buttonList.Count; i++)
            {
                m_buttonList[i].View.StartAnimGoStop("st_wait_k01");

                // クリアレートの表示設定
                SetClearRate(m_buttonList[i], i + 1);
            }

            HomeManager.Instance().SetFadeInAction(this.EntryStudyMenu);
            HomeManager.Instance().SetFadeOutAction(this.ExitStudyMenu);

            // 初期化
            PlayData.Instance.SelectedStudyChartContents = 0;
            // Both selected ids go back to 0 and the history is emptied below, so each visit to
            // this menu starts navigation from the top level.
            PlayData.Instance.SelectedStudyChartSubContents = 0;

            // 履歴初期化
            HomeManager.Instance().isStudyMapApiData.mediumHistory.Clear();
        }

        // クリアレートの表示設定
        private void SetClearRate(UguiInfoComponent button, int idx)
        {
            // Finds the thumbnail under the child named with the given index; if that child is
            // missing, the call throws here.
            var rootObject = button.transform.Find(string.Format("s_c_base{0} (AbsoluteLayout)", idx)).gameObject;
            var imageObject = rootObject.GetComponentInChildren<RawImageEx>(true).gameObject;

            // The copy is made before the GlayFilter child is added, so it carries no filter of
            // its own. It becomes the gray layer, with a half-tone tint and the grayscale
            // material, and it shows only inside the mask.
            GameObject newImageObject = GameObject.Instantiate(imageObject);
            GameObject glayFilter = new GameObject("GlayFilter");
            glayFilter.transform.SetParent(imageObject.transform, false);
            glayFilter.AddComponent<Image>().color = new Color(0, 0, 0, 1);
            // The black Image only gives the Mask its shape, and showMaskGraphic false hides it.
            // Anchors stretched from 0 to 1 with zero offsets make the mask cover the whole
            // thumbnail at first.
            glayFilter.AddComponent<Mask>().showMaskGraphic = false;
            RectTransform newImageRect = glayFilter.GetComponent<RectTransform>();
            newImageRect.anchorMin = new Vector2(0, 0);
            newImageRect.anchorMax = new Vector2(1, 1);
            newImageRect.offsetMin = new Vector2(0, 0);
            newImageRect.offsetMax = new Vector2(0, 0);

            newImageObject.transform.SetParent(glayFilter.transform, false);
            newImageObject.GetComponent<RawImageEx>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            newImageObject.GetComponent<RawImageEx>().material = this.m_glayScaleMaterial;

            int clearRate = 0;

            // The rate is chosen by a substring of the button's GameObject name, checked in this
            // order. A name that matches none leaves the rate at 0, which gives no fill and the
            // "non" medal.
            if (button.name.Contains("quest"))
            {
                clearRate = HomeManager.Instance().isStudyMapApiData.questClearRate;
            }
            else if (button.name.Contains("story"))
            {
                clearRate = HomeManager.Instance().isStudyMapApiData.storyClearRate;
            }
            else if (button.name.Contains("training"))
            {
                clearRate = HomeManager.Instance().isStudyMapApiData.trainingClearRate;
            }
            else if (button.name.Contains("special"))
            {
                clearRate = HomeManager.Instance().isStudyMapApiData.specialClearRate;
            }

            // Clear rates are per-mille, so 450 becomes 0.45.
            var value = clearRate / 1000f;

            // サムネを塗りつぶす
            if (value > 0f && (value * 100f) < 1f)
            {
                // Any rate above zero but under 1 percent is lifted to 0.01, so a rate of 5
                // (0.005) still shows a sliver of fill.
                value = 0.01f;
            }
            var offset = newImageRect.offsetMin;
            // Raising the mask's bottom edge by height times value leaves the lower part of the
            // original thumbnail in colour and grays only the rest. With a sizeDelta.y of 200 and
            // a value of 0.45, the bottom 90 units stay uncovered.
            newImageRect.offsetMin = new Vector2(offset.x, offset.y + imageObject.GetComponent<RectTransform>().sizeDelta.y * value);
            // Moving the mask's edge shifts its child, so the copy is put back at the original's
            // world position to stay aligned.
            newImageObject.transform.position = imageObject.transform.position;

            // メダル部分の表示切替
            string medalAnim = "";

            // The medal tiers are: below 0.15 "non", below 0.4 "00", below 0.7 "01", below 1 "02",
            // and otherwise "03". Only a rate of 1000 or more reaches "03", and a rate of 450
            // gives "01".
            if (value < 0.15f)
            {
                medalAnim = "non";
            }
            else if (value < 0.4f)
            {
                medalAnim = "00";
            }
            else if (value < 0.7f)
            {
                medalAnim = "01";
            }
            else if (value < 1f)
            {
                medalAnim = "02";
            }
            else
            {
                medalAnim = "03";

                // プラチナメダルのエフェクト再生
                foreach (Transform child in button.transform.Find("tbl_frame (AbsoluteLayout)/oth_frame4 (AbsoluteLayout)").transform)
                {
                    // Under that frame, only children whose names contain "eff" get the looping
                    // effect, which plays from frame 0 to 33.
                    if (child.name.Contains("eff"))
                    {
                        child.GetComponent<UguiInfoComponent>().View.StartAnimLoopFrame(0, 33);
                    }
                }
            }
            // The chosen tier name is played on every view in the button's frame table at once.
            var area = button.transform.Find("tbl_frame (AbsoluteLayout)").GetComponent<UguiInfoComponent>().View as AbsoluteLayout;
            area.StartAllAnimGoStop(medalAnim);
        }

        // ジャンル選択画面の入場演出
        private void EntryStudyMenu()
        {
            // When HomeManager runs the fade-in action, each button plays from its wait state into
            // its stop state.
            foreach (var button in m_buttonList)
            {
                button.View.StartAnimGoStop("st_wait_k01", "st_stop");
            }
        }

        // ジャンル選択画面の退場演出
        private void ExitStudyMenu()
        {
            StartCoroutine(ExitAnimation());
        }

        // 退場アニメーション
        private IEnumerator ExitAnimation()
        {
            // isFadeOutWait is true for exactly the span of the out animation, so anything reading
            // it sees the exit as still running until the animation ends.
            HomeManager.Instance().isFadeOutWait = true;

            foreach (var button in m_buttonList)
            {
                button.View.StartAnimGoStop("go_out", "st_out");
            }
            // Only the last button's view is polled, once per frame, so the flag clears when that
            // button stops playing.
            while (m_buttonList[m_buttonList.Count - 1].View.IsPlaying())
            {
                yield return null;
            }
            HomeManager.Instance().isFadeOutWait = false;
        }

        // 冒険チャートからジャンルを選ぶボタンのクリックイベント
        private void ContentsButton_OnClick(PlayData.Category category)
        {
            // SE再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);

            // ジャンル選択ページへ
            int contentsId = 0;

            // Maps the category to the top-level contents ids 1 to 4. Any other category leaves
            // the id at 0.
            switch (category)
            {
                case PlayData.Category.Quest:
                    contentsId = 1;
                    break;
                case PlayData.Category.Story:
                    contentsId = 2;
                    break;
                case PlayData.Category.Training:
                    contentsId = 3;
                    break;
                case PlayData.Category.Special:
                    contentsId = 4;
                    break;
            }
            // The id becomes the current selection and, because Start cleared the list, the first
            // entry in the history.
            PlayData.Instance.SelectedStudyChartContents = contentsId;

            // 履歴追加
            HomeManager.Instance().isStudyMapApiData.mediumHistory.Add(contentsId);

            HomeManager.Instance().PageJump(HomeManager.PageType.StudyChartMedium);
        }
    }
}
