/*
 * Fills a vertical scroll list with either menu cells or help cells, choosing which page and which
 * cell set by whether the player belongs to an organization. Start configures the scroll content
 * with a layout group and a size fitter. It then registers MenuAnimation as the fade-in and
 * fade-out hook on StudyHomeController or HomeManager, and asks that same controller which page is
 * opening to choose between CreateMenuButton and CreateHelpButton. Each builder walks a fixed type
 * list and instantiates one prefab per entry under m_ParentContent, passing the entry to the
 * cell's SetRole. List order is display order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using ToolSystem.Gfx;

using Project.Common;
using Project.StudyHome;

namespace Project.Home
{
    public class MenuButtonController : PrefabObjectBase
    {
        [SerializeField]
        private UguiInfoComponent m_menuButtons;
        [SerializeField]
        private GameObject m_menuButtonPrefab;
        [SerializeField]
        private GameObject m_helpButtonPrefab;
        [SerializeField] 
        private GameObject m_help2ButtonPrefab;
        [SerializeField]
        private GameObject m_ParentContent;

        /// <summary>
        /// Menu entries for non-organization players in display order; the organization list below
        /// is identical except that it has no purchase entry.
        /// </summary>
        private readonly List<MenuCellButtonController.MenuType> GENERAL_MENU_LIST = new List<MenuCellButtonController.MenuType> {
                                        MenuCellButtonController.MenuType.config,
                                        MenuCellButtonController.MenuType.micSens,
                                        MenuCellButtonController.MenuType.Help_2,
                                        MenuCellButtonController.MenuType.contact,
                                        MenuCellButtonController.MenuType.purchase,
                                        MenuCellButtonController.MenuType.terms,
                                        MenuCellButtonController.MenuType.policy,
                                        MenuCellButtonController.MenuType.license
                                    };
        private readonly List<MenuCellButtonController.MenuType> ORGANIZATION_MENU_LIST = new List<MenuCellButtonController.MenuType> {
                                        MenuCellButtonController.MenuType.config,
                                        MenuCellButtonController.MenuType.micSens,
                                        MenuCellButtonController.MenuType.Help_2,
                                        MenuCellButtonController.MenuType.contact,
                                        MenuCellButtonController.MenuType.terms,
                                        MenuCellButtonController.MenuType.policy,
                                        MenuCellButtonController.MenuType.license
                                    };
        /// <summary>
        /// Help topics for non-organization players, built from m_helpButtonPrefab.
        /// </summary>
        private readonly List<PlayData.HelpType> GENERAL_HELP_LIST = new List<PlayData.HelpType> {
                                        PlayData.HelpType.Home,
                                        PlayData.HelpType.Study,
                                        PlayData.HelpType.Mic,
                                        PlayData.HelpType.SayIt,
                                        PlayData.HelpType.SpeechTraining,
                                        PlayData.HelpType.RolePlay,
                                        PlayData.HelpType.Factory,
                                        PlayData.HelpType.Design,
                                        PlayData.HelpType.Friend,
                                        PlayData.HelpType.Guild,
                                        PlayData.HelpType.PhonicsGame,
                                        PlayData.HelpType.SentenceGame,
                                        PlayData.HelpType.LightningGame,
                                        PlayData.HelpType.LightningGameResult,
                                        PlayData.HelpType.FAQ
                                    };
        /// <summary>
        /// Help topics for organization players, built from m_help2ButtonPrefab; only Mic and FAQ
        /// also appear in the general list.
        /// </summary>
        private readonly List<PlayData.HelpType> ORGANIZATION_HELP_LIST = new List<PlayData.HelpType> {
                                        PlayData.HelpType.Mic,
                                        PlayData.HelpType.PictureORG,
                                        PlayData.HelpType.TranslationWordORG,
                                        PlayData.HelpType.NumberORG,
                                        PlayData.HelpType.PronunciationORG,
                                        PlayData.HelpType.IntroductionORG,
                                        PlayData.HelpType.TranslationSentenceORG,
                                        PlayData.HelpType.RolePlayingORG,
                                        PlayData.HelpType.LightningGameORG,
                                        PlayData.HelpType.SentenceGameORG,
                                        PlayData.HelpType.PhonicsGameORG,
                                        PlayData.HelpType.ReadingORG,
                                        PlayData.HelpType.SimulationORG,
                                        PlayData.HelpType.ToeicQuizORG,
                                        PlayData.HelpType.InterviewORG,
                                        PlayData.HelpType.FAQ
                                    };

        // Use this for initialization
        void Start()
        {
            // Allows vertical scrolling only, and hides the scrollbar when the content fits.
            ScrollRectEx scrollRect = gameObject.transform.Find("menu_btnset (AbsoluteLayout)/scroll_area (ScrollView)").GetComponent<ScrollRectEx>();
            scrollRect.horizontal = false;
            scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

            //スクロールビューCONTENTの設定
            VerticalLayoutGroup layoutGroupX = scrollRect.content.gameObject.AddComponent<VerticalLayoutGroup>();
            // Cells are stacked top-down with 20 units above the first cell and 20 between cells.
            // Child size control is off, so each cell keeps the size set by its prefab.
            layoutGroupX.padding = new RectOffset(0, 0, 20, 0);
            layoutGroupX.spacing = 20;
            layoutGroupX.childAlignment = TextAnchor.UpperLeft;
            layoutGroupX.childControlWidth = false;
            layoutGroupX.childControlHeight = false;
            layoutGroupX.childForceExpandWidth = false;
            layoutGroupX.childForceExpandHeight = true;

            // Grows the content height to the preferred total of the stacked cells, which is what
            // gives the list room to scroll; width is left unconstrained.
            ContentSizeFitter contentSFY = scrollRect.content.gameObject.AddComponent<ContentSizeFitter>();
            contentSFY.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            contentSFY.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            //ページ遷移中の演出 演出コード登録
            if (PlayData.Instance.isOrganization)
            {
                // The fade hooks go to the same controller that later decides the page. The
                // buttons play their entry state on fade-in and their exit on fade-out.
                StudyHomeController.Instance().SetFadeInAction(() => { MenuAnimation(true); });
                StudyHomeController.Instance().SetFadeOutAction(() => { MenuAnimation(false); });
            }
            else
            {
                HomeManager.Instance().SetFadeInAction(() => { MenuAnimation(true); });
                HomeManager.Instance().SetFadeOutAction(() => { MenuAnimation(false); });
            }

            //メニューアニメーション
            m_menuButtons.View.StartAnimGoStop("st_wait_k01");

            //ボタンの生成
            //機関POV
            if (PlayData.Instance.isOrganization)
            {
                // Organization players get the menu when the study home's next status is MENU and
                // the help list for any other status. The general branch below makes the same
                // choice from HomeManager's current page.
                if (StudyHomeController.Instance().isNextStatus == StudyHomeController.Status.MENU)
                {
                    CreateMenuButton();
                }
                else
                {
                    CreateHelpButton();
                }
            }
            else
            {
                if (HomeManager.Instance().GetNowPage() == HomeManager.PageType.Menu)
                {
                    CreateMenuButton();
                }
                else
                {
                    CreateHelpButton();
                }
            }
        }

        private void CreateMenuButton()
        {
            List<MenuCellButtonController.MenuType> menuTypeList = new List<MenuCellButtonController.MenuType>();

            if (!PlayData.Instance.isOrganization)
            {
                // The empty list created above is replaced by one of the two fixed lists; only
                // general players get the purchase entry.
                menuTypeList = GENERAL_MENU_LIST;
            }
            else
            {
                menuTypeList = ORGANIZATION_MENU_LIST;
            }

            for (int i = 0; i < menuTypeList.Count; i++)
            {
                // Creates one prefab instance per entry. SetParent with false keeps the prefab's
                // local layout instead of its world position, and SetRole tells the cell which
                // menu type it represents.
                GameObject tmpObj = GameObject.Instantiate(m_menuButtonPrefab);
                tmpObj.transform.SetParent(m_ParentContent.transform, false);
                tmpObj.GetComponent<MenuCellButtonController>().SetRole(menuTypeList[i]);
            }
        }

        private void CreateHelpButton()
        {
            //デバッグプリント
            Debug.Log("createhelpbutton");

            List<PlayData.HelpType> helpTypeList = new List<PlayData.HelpType>();
            GameObject tmpPrefab = null;
            if (PlayData.Instance.isOrganization)
            {
                helpTypeList = ORGANIZATION_HELP_LIST;
                // Organization help cells use a second prefab. Both help prefabs need a
                // HelpCellButtonController, because every instance is configured through it.
                tmpPrefab = m_help2ButtonPrefab;
            }
            else
            {
                helpTypeList = GENERAL_HELP_LIST;
                tmpPrefab = m_helpButtonPrefab;
            }

            for (int i = 0; i < helpTypeList.Count; i++)
            {
                // Each help type gets its own instance under the same content parent, so the
                // layout group stacks them in list order.
                var tmpObj = GameObject.Instantiate(tmpPrefab);
                tmpObj.transform.SetParent(m_ParentContent.transform, false);
                tmpObj.GetComponent<HelpCellButtonController>().SetRole(helpTypeList[i]);
            }
        }

        /// <summary>
        /// Public so the fade hooks registered in Start can call it. Passing true sets the k01 wait
        /// state and then stop; passing false plays go_out and holds at st_out.
        /// </summary>
        public void MenuAnimation(bool isEntry)
        {
            if (isEntry)
            {
                m_menuButtons.View.StartAnimGoStop("st_wait_k01", "st_stop");
            }
            else
            {
                m_menuButtons.View.StartAnimGoStop("go_out", "st_out");
            }
        }
        }
}
