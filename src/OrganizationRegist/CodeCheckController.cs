/*
 * Drives the code confirmation view. Setters fill the organization and affiliation names, show or
 * hide the info panel and the affiliation row, and choose which of the two buttons is visible.
 * Start wires each button to play the select sound and then raise its public UnityEvent, so other
 * code subscribes to RegistOnClick or StartOnClick rather than to the buttons. The setters do not
 * depend on Start and may be called before it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.OrganizationRegist
{
    /// <summary>
    /// 読み取ったコードの確認画面。機関名(と所属名)を表示し、「登録」か「はじめる」を押させる
    /// </summary>
    public class CodeCheckController : MonoBehaviour
    {
        public enum ViewType
        {
            // 機関名のみ
            Organization,
            // 機関名と所属名
            OrganizationAffilation,
        }

        [SerializeField]
        private GameObject m_infoView;
        [SerializeField]
        private GameObject m_affiliationView;
        [SerializeField]
        private Text m_organizationNameText;
        [SerializeField]
        private Text m_affiliationNameText;
        [SerializeField]
        private LayoutUGUIButton m_registButton;
        [SerializeField]
        private LayoutUGUIButton m_startButton;

        /// <summary>
        /// 「はじめる」ボタン押下時のイベント
        /// </summary>
        public UnityEvent StartOnClick = new UnityEvent();
        /// <summary>
        /// 「登録」ボタン押下時のイベント
        /// </summary>
        public UnityEvent RegistOnClick = new UnityEvent();

        private void Start()
        {
            // Both events are created at declaration, so listeners can be added before Start runs.
            // Each button adds its listener here once.
            m_registButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
                RegistOnClick.Invoke();
            });
            m_startButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
                StartOnClick.Invoke();
            });
        }

        /// <summary>
        /// 機関情報の表示・非表示
        /// </summary>
        public void SetView(bool isView)
        {
            m_infoView.SetActive(isView);
        }

        /// <summary>
        /// 表示の種類。所属名の欄は機関名と所属名のときだけ出す
        /// </summary>
        public void SetViewType(ViewType type)
        {
            // Any other type hides the row. The affiliation text keeps its last value while
            // hidden.
            m_affiliationView.SetActive(type == ViewType.OrganizationAffilation);
        }

        public void SetOrganizationName(string name)
        {
            m_organizationNameText.text = name;
        }

        public void SetAffiliationName(string name)
        {
            m_affiliationNameText.text = name;
        }

        /// <summary>
        /// trueなら「登録」ボタン、falseなら「はじめる」ボタンを出す
        /// </summary>
        public void ChangeButtonEnable(bool isRegist)
        {
            // Exactly one button is active: true shows only register and false shows only start.
            m_registButton.gameObject.SetActive(isRegist);
            m_startButton.gameObject.SetActive(!isRegist);
        }
    }
}
