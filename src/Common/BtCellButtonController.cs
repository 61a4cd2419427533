/*
 * Drives one selectable list cell that shows an affiliation or organization name and reports it
 * back when tapped. A caller fills the cell with SetRole or SetRole2, each of which stores a data
 * record and a callback. Start wires the button to HelpButton_OnClick, which plays the select
 * sound and passes the stored record to the callback that matches the mode chosen at setup.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;

namespace Project.Common
{
    /// <summary>
    ///  決定ボタン制御クラス
    /// </summary>
    public class BtCellButtonController : PrefabObjectBase
    {
        [SerializeField]
        LayoutUGUIButton m_button = null;

        [SerializeField]
        Text buttonLabel = null;

        WebApiManager.OrganizationLoginResponse.AffiliationClass data;
        UnityEngine.Events.UnityAction<WebApiManager.OrganizationLoginResponse.AffiliationClass> buttonEvent;

        WebApiManager.OrganizationLoginResponse2.AffiliationClass2 data2;
        UnityEngine.Events.UnityAction<WebApiManager.OrganizationLoginResponse2.AffiliationClass2> buttonEvent2;

        /// <summary>
        /// Set to true by SetRole2 and never cleared. Once SetRole2 has run, every click goes to
        /// buttonEvent2, even if SetRole is called later.
        /// </summary>
        bool isOrganizationSelect = false;

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            //ボタン押下イベント登録
            m_button.onClick.AddListener(HelpButton_OnClick);
        }

        public void SetRole(WebApiManager.OrganizationLoginResponse.AffiliationClass inData, UnityEngine.Events.UnityAction<WebApiManager.OrganizationLoginResponse.AffiliationClass> inButtonEvent)
        {
            data = inData;
            buttonEvent = inButtonEvent;
            // A negative fontId is replaced with 0 on the stored record before the name is shown.
            // Values of 0 and above are kept as they are.
            if(data.fontId <= -1)
            {
                data.fontId = 0;
                Debug.Log("えら");
            }
            buttonLabel.text = data.affiliationName;
        }

        public void SetRole2(WebApiManager.OrganizationLoginResponse2.AffiliationClass2 inData, UnityEngine.Events.UnityAction<WebApiManager.OrganizationLoginResponse2.AffiliationClass2> inButtonEvent, bool isOrganization)
        {
            data2 = inData;
            buttonEvent2 = inButtonEvent;
            isOrganizationSelect = true;

            // isOrganization only picks which field of the same record labels the button:
            // OrganizationName when true, affiliationName when false. The click still passes the
            // whole record.
            if(isOrganization)
            {
                buttonLabel.text = data2.OrganizationName;
            }
            else
            {
                buttonLabel.text = data2.affiliationName;
            }

        }

        /// <summary>
        /// ボタン押下
        /// </summary>
        public void HelpButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            // The matching callback receives the stored record exactly as it was given to SetRole
            // or SetRole2.
            if(isOrganizationSelect)
            {
                buttonEvent2.Invoke(data2);
            }
            else
            {
                buttonEvent.Invoke(data);
            }
        }
    }
}
