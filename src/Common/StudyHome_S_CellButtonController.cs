using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    ///  レッスン内のコンテンツボタン制御クラス
    /// </summary>
    public class StudyHome_S_CellButtonController : PrefabObjectBase
    {
        [SerializeField]
        LayoutUGUIButton m_button = null;

        [SerializeField]
        Text buttonLabel = null;

        [SerializeField]
        UguiInfoComponent lineInfo = null;

        WebApiManager.OrganizationLessonListResponse.ContentList data;
        UnityEngine.Events.UnityAction<WebApiManager.OrganizationLessonListResponse.ContentList, int> buttonEvent;
        /// <summary>
        /// Passed back to the click callback together with the content data.
        /// </summary>
        int isCnt = 0;
        /// <summary>
        /// true when the next content belongs to the same section, so the line to it is drawn.
        /// </summary>
        bool isLine = false;

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            //ボタン押下イベント登録
            m_button.onClick.AddListener(Button_OnClick);
            lineInfo.View.enabled = isLine;
        }

        /// <summary>
        /// コンテンツデータ設定
        /// </summary>
        public void SetRole(WebApiManager.OrganizationLessonListResponse.ContentList inData, UnityEngine.Events.UnityAction<WebApiManager.OrganizationLessonListResponse.ContentList, int> inButtonEvent, bool inLine, int inCnt)
        {
            data = inData;
            buttonEvent = inButtonEvent;
            isLine = inLine;
            isCnt = inCnt;

            buttonLabel.text = data.title;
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
