/*
 * One cell of a medium study chart that shows the thumbnail, a gray overlay for the uncleared part
 * and a medal tier for a StudyChartMediumItem. Setup stores the item, and Start then wires the
 * click and starts the ButtonSetting coroutine, which reads that item; Setup therefore has to come
 * before Start for the cell to show real data. The overlay and the medal tiers follow the same
 * per-mille rules as the top study chart menu. A click either descends to another medium chart,
 * updating the selected contents id and the history, or opens the small chart for this item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    public class StudyChartMediumCell : PrefabObjectBase
    {
        [SerializeField]
        private LayoutUGUIButton m_button;

        [SerializeField]
        private UguiInfoImageComponent m_mainImage;
        [SerializeField]
        private UguiInfoComponent m_medal;
        [SerializeField]
        public Material m_glayScaleMaterial;
        [SerializeField]
        public UguiInfoComponent m_platinumMedal;

        private StudyChartMediumItem m_mediumItem = new StudyChartMediumItem();

        // 初期化
        private void Start()
        {
            m_button.onClick.AddListener(Button_OnClick);
            StartCoroutine(ButtonSetting());
        }

        // 内容紐付け
        public void Setup(StudyChartMediumItem mediumItem)
        {
            m_mediumItem = mediumItem;
        }

        // ボタンの内容設定
        public IEnumerator ButtonSetting()
        {
            float value = 0f;
            
            // サムネイルの表示切替
            string animNames = "";
            // Contents ids 6, 7 and 8 share thumbnails with the prefix "1", so contents 7 with sub
            // 3 plays "13". Contents 3 with sub 2 plays "32".
            if (m_mediumItem.contentsId == 6 ||
                m_mediumItem.contentsId == 7 ||
                m_mediumItem.contentsId == 8)
            {
                animNames = 1 + m_mediumItem.subContentsId.ToString();
            }
            else
            {
                animNames = m_mediumItem.contentsId.ToString() + m_mediumItem.subContentsId.ToString();
            }
            m_mainImage.View.StartAnimGoStop(animNames);
            
            // Waits one frame after starting the thumbnail animation, so the clone below is made
            // from the image as it stands after that frame.
            yield return null;
            // スプライトの上に乗った直方体もどきの拡張
            var imageObject = m_mainImage.gameObject;
            // The clone is taken before GlayFilter is attached, so it has no filter of its own. It
            // becomes the gray layer inside the mask.
            GameObject newImageObject = GameObject.Instantiate(imageObject);
            GameObject glayFilter = new GameObject("GlayFilter");
            glayFilter.transform.SetParent(m_mainImage.transform, false);
            glayFilter.AddComponent<Image>().color = new Color(0, 0, 0, 1);
            glayFilter.AddComponent<Mask>().showMaskGraphic = false;
            RectTransform newImageRect = glayFilter.GetComponent<RectTransform>();
            newImageRect.anchorMin = new Vector2(0, 0);
            newImageRect.anchorMax = new Vector2(1, 1);
            newImageRect.offsetMin = new Vector2(0, 0);
            newImageRect.offsetMax = new Vector2(0, 0);

            newImageObject.transform.SetParent(glayFilter.transform, false);
            newImageObject.GetComponent<RawImageEx>().color = new Color(0.5f, 0.5f, 0.5f, 1);
            newImageObject.GetComponent<RawImageEx>().material = m_glayScaleMaterial;

            // Per-mille: a clearRate of 650 gives 0.65, which is the "01" tier.
            value = m_mediumItem.clearRate / 1000f;

            // サムネを塗りつぶす
            if (value > 0f && (value * 100f) < 1f)
            {
                // Any rate above zero but under 1 percent is lifted to 0.01, so a small rate still
                // shows some fill.
                value = 0.01f;
            }
            var offset = newImageRect.offsetMin;
            // The mask's bottom edge rises by height times value, leaving the bottom part in
            // colour. A sizeDelta.y of 100 with a value of 0.65 leaves 65 units uncovered, and the
            // clone is then moved back to the original's world position.
            newImageRect.offsetMin = new Vector2(offset.x, offset.y + imageObject.GetComponent<RectTransform>().sizeDelta.y * value);
            newImageObject.transform.position = imageObject.transform.position;

            // メダル部分の表示切替
            string medalAnim = "00";

            // The tiers are: below 0.15 "non", below 0.4 "00", below 0.7 "01", below 1 "02", and
            // otherwise "03".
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
                (m_platinumMedal.View as AbsoluteLayout).StartAllAnimLoopFrame(0, 29);
            }
            (m_medal.View as AbsoluteLayout).StartAllAnimGoStop(medalAnim);

            // For the top tier, each view of the platinum table is also started one by one,
            // looping frames 0 to 29.
            if (medalAnim.Equals("03"))
            {
                var platinumArea = m_platinumMedal.View as AbsoluteLayout;
                for (int i = 0; i < platinumArea.viewCount; i++)
                {
                    platinumArea[i].StartAnimLoopFrame(0, 29);
                }
            }
        }

        // チャートの文字タップ時の処理
        public void Button_OnClick()
        {
            // SE再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);

            // チャート路線の場合、次のチャートへ遷移
            if (m_mediumItem.nextView == 1)
            {
                // nextView 1 means another medium chart follows. The sub selection resets to 0,
                // and the next contents id comes from the current pair: 3/2 leads to 5, 3/4 to 9,
                // 5/1 to 6, 5/2 to 7 and 5/3 to 8. Any other pair keeps the previous
                // SelectedStudyChartContents, and that value is still added to the history.
                PlayData.Instance.SelectedStudyChartSubContents = 0;
                if (m_mediumItem.contentsId == 3)
                {
                    if (m_mediumItem.subContentsId == 2)
                    {
                        PlayData.Instance.SelectedStudyChartContents = 5;
                    }
                    else if(m_mediumItem.subContentsId == 4)
                    {
                        PlayData.Instance.SelectedStudyChartContents = 9;
                    }
                }
                else if (m_mediumItem.contentsId == 5)
                {
                    if (m_mediumItem.subContentsId == 1)
                    {
                        PlayData.Instance.SelectedStudyChartContents = 6;
                    }
                    else if(m_mediumItem.subContentsId == 2)
                    {
                        PlayData.Instance.SelectedStudyChartContents = 7;
                    }
                    else if(m_mediumItem.subContentsId == 3)
                    {
                        PlayData.Instance.SelectedStudyChartContents = 8;
                    }
                }

                // 履歴操作
                HomeManager.Instance().isStudyMapApiData.mediumHistory.Add(PlayData.Instance.SelectedStudyChartContents);

                HomeManager.Instance().PageJump(HomeManager.PageType.StudyChartMedium);
            }
            else if (m_mediumItem.nextView == 2)
            {
                // nextView 2 opens the small chart. The contents id stays as selected and only the
                // sub id is set; any other nextView value only plays the sound.
                PlayData.Instance.SelectedStudyChartSubContents = m_mediumItem.subContentsId;

                // 小チャートに遷移
                HomeManager.Instance().PageJump(HomeManager.PageType.StudyChartSmall);
            }
        }
    }
}
