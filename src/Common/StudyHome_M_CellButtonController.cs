/*
 * Sets up one lesson button. SetRole stores the lesson record, callback and index, writes the
 * title and the "done/total" progress text, and resets the filter height. Start then wires the
 * click, works out the completion badge, gauge fill and lesson number from the stored record, and
 * starts the base arrow animation. Because Start reads data, SetRole has to run before the first
 * frame. SetArrrow and SetFilter can be called afterwards to switch the arrow style or resize the
 * filter.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    ///  レッスンボタン制御クラス
    /// </summary>
    public class StudyHome_M_CellButtonController : PrefabObjectBase
    {
        [SerializeField]
        LayoutUGUIButton m_button = null;

        [SerializeField]
        Text buttonLabel = null;

        [SerializeField]
        UguiInfoComponent complete = null;

        [SerializeField]
        GaugeController gaugeController = null;

        [SerializeField]
        Text gaugeLabel = null;

        [SerializeField]
        LayoutUGUINumber lessonNo = null;

        [SerializeField]
        UguiInfoComponent lessonNoBg = null;

        [SerializeField]
        UguiInfoComponent arrowInfo = null;

        [SerializeField]
        UguiInfoComponent lineInfo = null;

        [SerializeField]
        RectTransform filterRect = null;

        [SerializeField]
        UguiInfoComponent bookMark = null;

        WebApiManager.OrganizationLessonListResponse.LessonList data;
        UnityEngine.Events.UnityAction<WebApiManager.OrganizationLessonListResponse.LessonList, int> buttonEvent;
        int isCnt = 0;

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            //ボタン押下イベント登録
            m_button.onClick.AddListener(Button_OnClick);
            // The lesson counts as complete when progressMolecule reaches or exceeds
            // progressDenominator, for example 5/5 or 6/5.
            if(data.progressMolecule >= data.progressDenominator)
            {
                complete.View.enabled = true;
            }
            else
            {
                complete.View.enabled = false;
            }

            //ゲージの調整
            float setPar = ((float)data.progressMolecule / (float)data.progressDenominator);
            // The gauge ratio is capped at 1: 6/5 = 1.2 becomes 1.0, while 3/4 stays 0.75.
            if(setPar > 1.0f)
            {
                setPar = 1.0f;
            }

            Debug.Log(setPar);

            gaugeController.SetValue(setPar);


            //番号
            int no = data.lessonNo;
            // Numbers above 100 keep only their last two digits: 105 shows as 5 and 230 as 30.
            // Exactly 100 stays 100.
            if(data.lessonNo > 100)
            {
                no %= 100;
            }
            lessonNo.SetNumber(no);
            lessonNoBg.View.StartAnimGoStop("00");


            //矢印
            arrowInfo.View.StartAnimLoop("logo_k01", "loen_k01");
            lineInfo.View.enabled = false;
        }

        public void SetArrrow(bool inBase)
        {
            if(inBase)
            {
                arrowInfo.View.StartAnimLoop("logo_k01", "loen_k01");
                lineInfo.View.enabled = false;
            }
            else
            {
                arrowInfo.View.StartAnimLoop("logo_k02", "loen_k02");
                lineInfo.View.enabled = true;
            }
        }

        /// <summary>
        /// Changes only the filter's height and keeps its width. SetRole starts every cell at a
        /// height of 280.
        /// </summary>
        public void SetFilter(int size)
        {
            filterRect.sizeDelta = new Vector2(filterRect.sizeDelta.x, size);
        }


        /// <summary>
        /// レッスンデータ設定
        /// </summary>
        public void SetRole(WebApiManager.OrganizationLessonListResponse.LessonList inData, UnityEngine.Events.UnityAction<WebApiManager.OrganizationLessonListResponse.LessonList, int> inButtonEvent, int inCnt, bool inBookMarkFlg = false)
        {
            data = inData;
            buttonEvent = inButtonEvent;
            isCnt = inCnt;

            buttonLabel.text = data.title;
            // Shows the raw counts, for example "6/5", without the cap that Start applies to the
            // gauge.
            gaugeLabel.text = data.progressMolecule.ToString() + "/" + data.progressDenominator.ToString();
            SetFilter(280);

            if(inBookMarkFlg)
            {
                bookMark.View.enabled = true;
                bookMark.View.StartAnimLoopFrame(0, 24);
            }
            else
            {
                bookMark.View.enabled = false;
            }
        }

        /// <summary>
        /// ボタン押下
        /// </summary>
        public void Button_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            buttonEvent.Invoke(data, isCnt);
        }
    }
}
