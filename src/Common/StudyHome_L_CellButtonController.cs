/*
 * Sets up one unit button in a study list. SetRole stores the unit record, callback and index, and
 * sets the title and the bookmark. Start later wires the click and picks the icon animation. Start
 * reads isChildFlg and isCount, so SetRole has to run before the first frame for the icon to
 * reflect them.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    ///  ユニットボタン制御クラス
    /// </summary>
    public class StudyHome_L_CellButtonController : PrefabObjectBase
    {
        [SerializeField]
        LayoutUGUIButton m_button = null;

        [SerializeField]
        Text buttonLabel = null;

        [SerializeField]
        UguiInfoComponent iconData = null;

        [SerializeField]
        UguiInfoComponent complete = null;

        [SerializeField]
        UguiInfoComponent bookMark = null;

        bool isChildFlg = false;
        int isCount = 0;

        WebApiManager.OrganizationUnitListResponse.UnitList data;
        UnityEngine.Events.UnityAction<WebApiManager.OrganizationUnitListResponse.UnitList, int> buttonEvent;

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            //ボタン押下イベント登録
            m_button.onClick.AddListener(Button_OnClick);
            complete.View.enabled = false;
            string anmName = "non";
            if(isChildFlg)
            {
                // Child cells cycle through 20 icon animations named by a two-digit index. For
                // example, a count of 23 gives 23 % 20 = 3, shown as "03". Cells that are not
                // children use "non".
                anmName = (isCount % 20).ToString("00");
            }
            iconData.View.StartAnimGoStop(anmName);
        }

        /// <summary>
        /// ユニットデータ設定
        /// </summary>
        public void SetRole(WebApiManager.OrganizationUnitListResponse.UnitList inData, UnityEngine.Events.UnityAction<WebApiManager.OrganizationUnitListResponse.UnitList, int> inButtonEvent, bool inChildFlg, int inCnt, bool inBookMarkFlg = false)
        {
            data = inData;
            buttonEvent = inButtonEvent;

            buttonLabel.text = data.unitTitle;

            isChildFlg = inChildFlg;
            isCount = inCnt;

            // Bookmarked cells show a looping bookmark animation; for all other cells the bookmark
            // is hidden.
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
            // The callback receives the record plus the index that was given to SetRole, so the
            // receiver can tell which cell was tapped.
            buttonEvent.Invoke(data, isCount);
        }
    }
}
