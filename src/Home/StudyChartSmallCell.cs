/*
 * One row of a small study chart that shows a header type, a number, a label and a progress gauge
 * with "done/total" text for a StudyChartSmallItem. Setup stores the item, and Start adds a
 * GaugeController to the progress bar before Setting reads the item, so Setup must come first.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    public class StudyChartSmallCell : PrefabObjectBase
    {
        [SerializeField]
        private UguiInfoComponent m_titleType;
        [SerializeField]
        private LayoutUGUINumber m_no;
        [SerializeField]
        private Text m_contentsName;
        [SerializeField]
        private GameObject m_progressBar;
        [SerializeField]
        private Text m_progressText;

        private GaugeController m_gaugeCtrl;
        private StudyChartSmallItem m_smallItem = new StudyChartSmallItem();

        // 初期化
        private void Start()
        {
            m_gaugeCtrl = m_progressBar.gameObject.AddComponent<GaugeController>();
            Setting();
        }

        // 内容紐付け
        public void Setup(StudyChartSmallItem smallItem)
        {
            m_smallItem = smallItem;
        }

        // 初期化処理
        public void Setting()
        {
            // ヘッダー表示設定
            string headerTextNames = "";
            // The header depends on the currently selected contents id, not on the item: contents
            // 1 and 4 share "00", 2 uses "02" and 3 uses "non".
            switch(PlayData.Instance.SelectedStudyChartContents)
            {
                case 1:
                case 4:
                    headerTextNames = "00";
                    break;
                case 2:
                    headerTextNames = "02";
                    break;
                case 3:
                    headerTextNames = "non";
                    break;
            }
            (m_titleType.View as AbsoluteLayout).StartAllAnimGoStop(headerTextNames);

            // 冒険チャート内容を表示
            m_no.SetNumber(m_smallItem.mapIndex + 100);
            // The number set above shows mapIndex plus 100, so a mapIndex of 5 appears as 105.
            m_contentsName.text = m_smallItem.labelName;
            m_gaugeCtrl.SetupGauge(false);

            // Progress is molecule over denominator in float, so 3 of 10 fills the gauge to 0.3
            // and the text reads "3/10".
            float value = (float)m_smallItem.molecule / (float)m_smallItem.denominator;

            m_gaugeCtrl.SetValue(value);

            m_progressText.text = string.Format("{0}/{1}", m_smallItem.molecule, m_smallItem.denominator);
        }
    }
}
