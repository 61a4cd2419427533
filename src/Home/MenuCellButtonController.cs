/*
 * One row of the menu list. SetRole stores which entry the row stands for and sets its title, and
 * Start wires the button to the tap handler. Tapping the privacy policy entry opens an external
 * page. Otherwise, organization users are routed to the study home through StudyHomeController,
 * and everyone else hears the select sound and HomeManager jumps to the matching page.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;
using Project.StudyHome;

namespace Project.Home
{
    /// <summary>
    /// メニュー一覧の1行。タップで対応するページへ移る
    /// </summary>
    public class MenuCellButtonController : PrefabObjectBase
    {
        /// <summary>
        /// Each value picks both the row title in GetTitle and the target in Button_OnClick;
        /// purchase has no study home target.
        /// </summary>
        public enum MenuType
        {
            config,
            micSens,
            Help_2,
            contact,
            purchase,
            terms,
            policy,
            license,
        }

        [SerializeField]
        private LayoutUGUIButton m_button;
        [SerializeField]
        private Text m_titleText;

        /// <summary>
        /// Set only by SetRole; until then it holds the enum's first value, config.
        /// </summary>
        private MenuType m_menuType;

        private void Start()
        {
            // The listener is added in Start, so a tap before the object has started does nothing;
            // SetRole can run before or after this.
            m_button.onClick.AddListener(Button_OnClick);
        }

        public void SetRole(MenuType menuType)
        {
            m_menuType = menuType;
            // The title is refreshed on every call, so a row can be given a different role later.
            m_titleText.text = GetTitle(menuType);
        }

        private static string GetTitle(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.config:
                    return "設定";
                case MenuType.micSens:
                    return "マイク設定";
                case MenuType.Help_2:
                    return "ヘルプ";
                case MenuType.contact:
                    return "お問い合わせ";
                case MenuType.purchase:
                    return "プレミアム購入";
                case MenuType.terms:
                    return "利用規約";
                case MenuType.policy:
                    return "プライバシーポリシー";
                case MenuType.license:
                    return "ライセンス";
            }
            // Not reached for the listed values; a value outside the enum gives an empty title.
            return string.Empty;
        }

        private void Button_OnClick()
        {
            // プライバシーポリシーは外部ページ
            if (m_menuType == MenuType.policy)
            {
                // This branch runs before the organization check, so the policy page opens the
                // same way for every user.
                SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
                Application.OpenURL("https://www.privacy-policy.example/priv/");
                return;
            }

            // 機関ユーザーは探究ホーム側のページへ(SEは探究ホーム側で鳴る)
            if (PlayData.Instance.isOrganization)
            {
                // Starts at non, so entries with no study home counterpart, such as purchase, fall
                // through: the tap does nothing and plays no sound.
                StudyHomeController.Status status = StudyHomeController.Status.non;
                switch (m_menuType)
                {
                    case MenuType.config:
                        status = StudyHomeController.Status.OPTION;
                        break;
                    case MenuType.micSens:
                        status = StudyHomeController.Status.MicSetting;
                        break;
                    case MenuType.Help_2:
                        status = StudyHomeController.Status.Help;
                        break;
                    case MenuType.contact:
                        status = StudyHomeController.Status.Contact;
                        break;
                    case MenuType.terms:
                        status = StudyHomeController.Status.Terms;
                        break;
                    case MenuType.license:
                        status = StudyHomeController.Status.License;
                        break;
                }
                if (status != StudyHomeController.Status.non)
                {
                    StudyHomeController.Instance().HomeButton_OnClick(status);
                }
                // Returns even when no status matched, so organization users never reach the
                // HomeManager page jumps below.
                return;
            }

            // Plays before the switch, so it sounds for every entry that reaches this point,
            // including a value the switch does not list.
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
            switch (m_menuType)
            {
                case MenuType.config:
                    // Each case maps one menu entry to the HomeManager page of the same role;
                    // policy is absent because it returned earlier.
                    HomeManager.Instance().PageJump(HomeManager.PageType.Option);
                    break;
                case MenuType.micSens:
                    HomeManager.Instance().PageJump(HomeManager.PageType.MicSetting);
                    break;
                case MenuType.Help_2:
                    HomeManager.Instance().PageJump(HomeManager.PageType.Help);
                    break;
                case MenuType.contact:
                    HomeManager.Instance().PageJump(HomeManager.PageType.Contact);
                    break;
                case MenuType.purchase:
                    HomeManager.Instance().PageJump(HomeManager.PageType.Purchase);
                    break;
                case MenuType.terms:
                    HomeManager.Instance().PageJump(HomeManager.PageType.Terms);
                    break;
                case MenuType.license:
                    HomeManager.Instance().PageJump(HomeManager.PageType.License);
                    break;
            }
        }
    }
}
