/*
 * Runs the group-mode study home screen. Start fills the header from whichever organization login
 * response PlayData holds, wires the footer, hamburger-menu, logout and nickname buttons, and then
 * triggers the first page load. Page changes go through PageJump: it sets the shared busy flag
 * isWait, updates the footer highlight and starts LoadPageObject. That coroutine runs optional
 * hooks around a fade-out and fade-in, loads data through isStudyHomeApiController or the setting
 * and news helpers, and either rebuilds the unit or lesson lists or instantiates a page prefab.
 * LessonCloseOpen expands and collapses lesson rows by resizing and restacking RectTransforms
 * frame by frame. Most click handlers return early while isWait is true, which keeps page loads
 * and row animations from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ToolSystem.Gfx;
using ToolSystem;

namespace Project.StudyHome
{
    /// <summary>
    /// isStudyHomeApiController and commonBgControllerStudy are never assigned in this class, yet
    /// page loading uses them without null checks. Another component must set them before the first
    /// page load, which Start triggers a few frames after the object starts.
    /// </summary>
    public class StudyHomeController : Project.Common.PrefabObjectBase
    {
        /// <summary>
        /// Header labels are filled once in Start from the login response. userName is also
        /// rewritten after a successful nickname change.
        /// </summary>
        [SerializeField]
        public Text organizationName;
        [SerializeField]
        public Text affiliationName;
        [SerializeField]
        public Text userName;
        [SerializeField]
        public Text userNo;
        /// <summary>
        /// Opens the nickname-change popup through ChangeNameButton_ObClick.
        /// </summary>
        [SerializeField]
        public LayoutUGUIButton userNameButton;
        /// <summary>
        /// Asks for confirmation through Button_OnClick, then leaves for the title scene.
        /// </summary>
        [SerializeField]
        public LayoutUGUIButton logoutButton;
        /// <summary>
        /// Each of these three menu entries calls HomeButton_OnClick with a fixed Status: NEWS,
        /// VOCABULARYBOOK and SENTENCEBOOK respectively.
        /// </summary>
        [SerializeField]
        public LayoutUGUIButton hamburgerMenuNewsButton;
        [SerializeField]
        public LayoutUGUIButton hamburgerMenuVocabularyButton;
        [SerializeField]
        public LayoutUGUIButton hamburgerMenuSentenceButton;
        /// <summary>
        /// Everywhere this class sets the toggle itself, isOn == true goes with the side menu being
        /// closed and isOn == false with it open. Start, CloseFilter and HomeButton_OnClick set
        /// true before closing, and the STUDY load sets false before opening.
        /// </summary>
        [SerializeField]
        public Toggle hamburgerMenuButtonToggle;

        /// <summary>
        /// Container for the unit grid. SetUNITList destroys its children and refills it, and adds
        /// a VerticalLayoutGroup and a ContentSizeFitter if they are missing.
        /// </summary>
        [SerializeField]
        public Transform scrollContent;
        /// <summary>
        /// Its view is animated in by ScrollAnime(true) and out by ScrollAnime(false) or
        /// ScrollAnimeFade.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent scrollAnim;
        /// <summary>
        /// Instantiated once per unit, two to a row, by SetUNITList.
        /// </summary>
        [SerializeField]
        private GameObject unitButtonPrefab;

        /// <summary>
        /// Container for the lesson rows. SetLessonList places its children by absolute
        /// anchoredPosition instead of a layout group.
        /// </summary>
        [SerializeField]
        public Transform scrollContentS;
        /// <summary>
        /// LessonCloseOpen rewrites its content height and verticalNormalizedPosition directly
        /// while it animates rows.
        /// </summary>
        [SerializeField]
        public ScrollRectEx scrollRectSEx;
        [SerializeField]
        public UguiInfoComponent scrollAnimS;
        /// <summary>
        /// Shown and hidden together with the lesson list by ScrollAnimeS. smallTitle shows the
        /// selected unit's unitTitle.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent smallTitleAnim;
        [SerializeField]
        public Text smallTitle;
        /// <summary>
        /// One instance per lesson row, parented under that row's masked base RectTransform.
        /// </summary>
        [SerializeField]
        private GameObject CellMButtonPrefab;
        /// <summary>
        /// Instantiated by LessonOpen for each content entry of the opened lesson and destroyed
        /// again by LessonClose.
        /// </summary>
        [SerializeField]
        private GameObject CellSButtonPrefab;

        /// <summary>
        /// Every child transform of these two footer containers gets a click listener in Start.
        /// FooterButtonStateChange swaps which one plays "01" and which one plays "00".
        /// </summary>
        [SerializeField]
        public UguiInfoComponent studyTopButton;
        [SerializeField]
        public UguiInfoComponent optionButton;
        /// <summary>
        /// Start instantiates a badge prefab under each of these. Their views are enabled from the
        /// unit list's newInfo flag, on the hamburger button while the menu is closed and on the
        /// news entry while it is open.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent menuBadge;
        [SerializeField]
        public UguiInfoComponent newsBadge;

        /// <summary>
        /// Source of the unit list, lesson list and notification data that every study page and the
        /// notice popups read.
        /// </summary>
        [HideInInspector]
        public StudyHomeApiController isStudyHomeApiController;
        /// <summary>
        /// Receives back-button state, back-button callback and title for each page. SetTitle
        /// checks it for null, but LoadPageObject does not.
        /// </summary>
        [HideInInspector]
        public Home.CommonBgControllerStudy commonBgControllerStudy;


        /// <summary>
        /// Instantiated at most once, by SetUNITDetiles. The instance is then cached in
        /// isPushOpenLayoutController and only hidden or shown afterwards.
        /// </summary>
        [SerializeField]
        private GameObject homeDetailsPrefab;
        /// <summary>
        /// Reset in Start. Hidden by LoadPageObject whenever the page being loaded is not STUDY.
        /// </summary>
        private Project.Common.PushOpenLayoutController isPushOpenLayoutController=null;

        /// <summary>ネットから
        /// 設定API
        /// </summary>
        [HideInInspector]
        public Home.SettingApiData isSettingApiData;

        /// <summary>
        /// Added as a component in Start. The NEWS page waits on its NoticeList call and opens only
        /// if isSuccess is set.
        /// </summary>
        [HideInInspector]
        public Home.NewsApiData isNewsApiData;

        /// <summary>
        /// Filled lazily by Instance and reused afterwards.
        /// </summary>
        private static StudyHomeController isInstance = null;
        /// <summary>
        /// One value per page this controller can show. STUDYTOSUBSTUDY reloads the unit list and
        /// then reopens the unit and lesson stored in PlayGameInfo. SUBSTUDY opens the unit chosen
        /// through UnitSend. non is the default value and matches no footer or title case.
        /// </summary>
        public enum Status
        {
            non,
            STUDY,
            STUDYTOSUBSTUDY,
            SUBSTUDY,
            MENU,
            NEWS,
            VOCABULARYBOOK,
            SENTENCEBOOK,
            OPTION,
            MicSetting,
            Contact,
            Terms,
            License,
            Help,
        }

        /// <summary>
        /// Written only at the very end of LoadPageObject. While a transition runs it still holds
        /// the previous page, which the STUDY case reads to decide whether to reopen the menu.
        /// </summary>
        public Status isStatus;
        /// <summary>
        /// Set as soon as LoadPageObject reaches its page switch, before the new page's data is
        /// loaded.
        /// </summary>
        public Status isNextStatus;
 

        /// <summary>
        /// At most one exists at a time: CreateFilter does nothing while this is set, and
        /// RemoveFilter destroys it and sets it back to null.
        /// </summary>
        private GameObject m_blackFilter;
        /// <summary>
        /// One-shot hooks. LoadPageObject calls each one at its point in the transition and then
        /// sets it back to null, so a hook has to be registered again for every transition.
        /// </summary>
        UnityAction m_fadeInAction = null;
        UnityAction m_fadeOutAction = null;
        UnityAction m_behindAction = null;
        /// <summary>
        /// While a hook's matching flag stays true, LoadPageObject waits one frame at a time before
        /// continuing. The hook has to set the flag true before it returns for the wait to take
        /// effect.
        /// </summary>
        public bool isFadeInWait;
        public bool isFadeOutWait;
        public bool isBehindWait;

        /// <summary>
        /// Per-row references for the lesson list. isBase is the masked container whose height is
        /// animated; isBack is the background the content buttons are parented to. isLine is the
        /// separator below the row, left null on the last row.
        /// </summary>
        public class LessonData
        {
            public RectTransform isBase;
            public Project.Common.StudyHome_M_CellButtonController isCellController;
            public RectTransform isBack;
            public RectTransform isLine;
        }

        /// <summary>
        /// Makes the extra asset unload and GC in the SUBSTUDY case run only on the first SUBSTUDY
        /// entry in this controller's lifetime.
        /// </summary>
        private bool isOne;
        private Status m_beforePage;
        /// <summary>
        /// The unit whose lessons are shown. UnitSend sets it, and so does the STUDYTOSUBSTUDY case
        /// from PlayGameInfo.unitCount. SUBSTUDY reads its unitId after the fades, so it must be
        /// set before PageJump(SUBSTUDY).
        /// </summary>
        private Project.Common.WebApiManager.OrganizationUnitListResponse.UnitList isOrganizationUnitListResponseUnitList;
        /// <summary>
        /// Finds the component by the exact scene path of the cloned layout root on the first call
        /// and caches it. Later calls return the cached reference without searching again.
        /// </summary>
        public static StudyHomeController Instance()
        {
            if (isInstance == null)
            {
                isInstance = GameObject.Find("uGuiCanvas/Main/root_home_2_layout_root(Clone)").GetComponent<StudyHomeController>();
            }

            return isInstance;
        }

        /// <summary>
        /// Fills the header, registers every listener and adds the two API data components, then
        /// waits one frame before choosing the first page. isWait is still true from its field
        /// initializer during all of this, so clicks that arrive this early are ignored.
        /// </summary>
        IEnumerator Start()
        {
            isPushOpenLayoutController = null;
            // isOrganizationLoginResponse takes priority. The second response type is used only
            // when the first is null, and userNo is set whichever branch runs.
            if (Project.Common.PlayData.Instance.isOrganizationLoginResponse != null)
            {
                organizationName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse.organizationName;
                organizationName.color = Color.white;
                affiliationName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse.affiliationName;
                // When the response has no affiliation name, it is looked up in isAffiliations by
                // affiliationID alone. The first match wins; with no match the label stays empty.
                if (string.IsNullOrEmpty(affiliationName.text))
                {
                    for (int cnt = 0; cnt < Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations.Count; cnt++)
                    {
                        if (Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations[cnt].affiliationID == Project.Common.PlayData.Instance.isAffiliationID)
                        {
                            affiliationName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations[cnt].affiliationName;
                            break;
                        }
                    }
                }
                affiliationName.color = Color.white;
                userName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse.isName;
            }
            else if (Project.Common.PlayData.Instance.isOrganizationLoginResponse2 != null)
            {
                organizationName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.organizationName;
                organizationName.color = Color.white;
                affiliationName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.affiliationName;
                if (string.IsNullOrEmpty(affiliationName.text))
                {
                    Debug.Log("空だったのか！？！？！？！？");
                    for (int cnt = 0; cnt < Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations.Count; cnt++)
                    {
                        // This response type can list affiliations of several organizations, so
                        // both OrganizationID and affiliationID must match PlayData before the
                        // name is used.
                        if (
                            Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[cnt].OrganizationID == Project.Common.PlayData.Instance.isOrganizationID &&
                            Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[cnt].affiliationID == Project.Common.PlayData.Instance.isAffiliationID)
                        {
                            affiliationName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[cnt].affiliationName;
                            Debug.Log("空だったのか？けど一致した！！！");
                            break;
                        }
                    }
                }
                affiliationName.color = Color.white;
                userName.text = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isName;

            }
            userNo.text = Project.Common.PlayData.Instance.UserCode;
            logoutButton.onClick.AddListener(Button_OnClick);
            userNameButton.onClick.AddListener(ChangeNameButton_ObClick);
            // Set before the listener is attached, so this initial assignment shows the menu as
            // closed without going through MenuButton_OnClick.
            hamburgerMenuButtonToggle.isOn = true;

            hamburgerMenuButtonToggle.GetComponent<LayoutUGUIToggle>().onClick.AddListener(MenuButton_OnClick);
            // Each lambda passes a constant Status. Clicking any child while that page is already
            // current is ignored in HomeButton_OnClick.
            foreach (Transform obj in studyTopButton.transform)
            {
                obj.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => HomeButton_OnClick(Status.STUDY));
            }
            foreach (Transform obj in optionButton.transform)
            {
                obj.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => HomeButton_OnClick(Status.MENU));
            }

            hamburgerMenuNewsButton.onClick.AddListener(() => HomeButton_OnClick(Status.NEWS));
            hamburgerMenuVocabularyButton.onClick.AddListener(() => HomeButton_OnClick(Status.VOCABULARYBOOK));
            hamburgerMenuSentenceButton.onClick.AddListener(() => HomeButton_OnClick(Status.SENTENCEBOOK));
            Project.Common.ResourceAccessor.GetCommonPrefab("oth_tbl_badge_layout_root", menuBadge.gameObject.transform);
            Project.Common.ResourceAccessor.GetCommonPrefab("oth_tbl_badge_layout_root", newsBadge.gameObject.transform);

            // AddComponent runs on every Start, giving one SettingApiData and one NewsApiData per
            // controller instance.
            isSettingApiData = this.gameObject.AddComponent<Home.SettingApiData>();

            isNewsApiData = this.gameObject.AddComponent<Home.NewsApiData>();

            yield return null;
            // isPageTopORG is consumed here and reset to false. When it is set, the first page is
            // STUDYTOSUBSTUDY, which restores the stored unit and lesson, and the notice popups
            // are not started.
            if (Project.Common.PlayData.Instance.isPageTopORG)
            {
                Project.Common.PlayData.Instance.isPageTopORG = false;
                StartCoroutine(SubMenuAnimation(true));
            }
            else
            {
                StartCoroutine(SubMenuAnimation(false));
                // PopupController waits until the first STUDY load has finished before showing any
                // notices.
                StartCoroutine(PopupController());
            }
        }

        /// <summary>
        /// Pages reached from the study side highlight studyTopButton and dim optionButton;
        /// menu-side pages do the reverse. Status.non matches no case, so the footer is left
        /// unchanged for it.
        /// </summary>
        public void FooterButtonStateChange(Status pageType)
        {
            switch (pageType)
            {
                case Status.STUDY:
                case Status.STUDYTOSUBSTUDY:
                case Status.SUBSTUDY:
                case Status.NEWS:
                case Status.VOCABULARYBOOK:
                case Status.SENTENCEBOOK:
                    ((studyTopButton.View as AbsoluteLayout)).StartAllAnimGoStop("01");
                    ((optionButton.View as AbsoluteLayout)).StartAllAnimGoStop("00");
                    break;

                case Status.MENU:
                case Status.OPTION:
                case Status.MicSetting:
                case Status.Contact:
                case Status.Terms:
                case Status.License:
                case Status.Help:
                    ((studyTopButton.View as AbsoluteLayout)).StartAllAnimGoStop("00");
                    ((optionButton.View as AbsoluteLayout)).StartAllAnimGoStop("01");
                    break;
            }
        }


        /// <summary>
        /// タイトルボタンクリック処理
        /// </summary>
        public void Button_OnClick()
        {
            // The sound plays even when isWait blocks the click. isWait is set before the popup
            // opens so that every other guarded handler ignores input while the popup is shown.
            Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);
            if (!isWait)
            {
                isWait = true;
                Project.Common.PopupManager.GetOkCancelPopupSmall(
                    "GROUP MODE を終了して\nタイトル画面に戻ります。\nよろしいですか？",
                    () => 
                    {
                        // On OK, isWait is left true, because the scene is replaced by the title
                        // scene. ReleaseObject frees page prefabs and bundles, and
                        // InitOrganization resets the organization data in PlayData before the
                        // load.
                        Project.Common.PopupManager.ReleasePopup();
                        ReleaseObject();
                        Project.Common.PlayData.Instance.InitOrganization();
                        Project.Common.SceneChanger.LoadScene(Project.Common.SceneChanger.Scene.Title, Project.Common.SceneChanger.TransType.Loading);
                    },
                    () =>
                    {
                        Project.Common.PopupManager.ReleasePopup();
                        // Cancel is the only path in this handler that clears isWait again.
                        isWait = false;
                    });
            }
        }

        /// <summary>
        /// Claims isWait before starting the coroutine, so a second tap during the popup or the API
        /// call is dropped.
        /// </summary>
        private void ChangeNameButton_ObClick()
        {
            if (isWait)
            {
                return;
            }

            isWait = true;

            Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);

            StartCoroutine(ChangeNameCoroutine());
        }

        /// <summary>
        /// Opens the nickname popup and polls once per frame until one of its buttons is pressed.
        /// On OK it sends the new name, then updates the label and the cached login response;
        /// isWait is cleared on cancel, on API error, or when the confirmation popup is closed.
        /// </summary>
        private IEnumerator ChangeNameCoroutine()
        {
            bool isButtonClick = false;
            bool isOkButtonOnClick = false;
            string name = string.Empty;

            if (!Project.Common.PopupManager.IsExistPopUp())
            {
                var popupS = Project.Common.PopupManager.GetPopupSmall();
                popupS.GetComponent<PopupS_Controller>().ChangeUserNamePopup(() =>
                {
                    isOkButtonOnClick = true;
                    // The input text is read into name before ReleaseObject... before
                    // ReleasePopupS is called, inside the same OK callback.
                    name = popupS.GetComponent<PopupS_Controller>().GetInputFieldText();
                    Project.Common.PopupManager.ReleasePopupS();
                    isButtonClick = true;

                }, () =>
                {
                    Project.Common.PopupManager.ReleasePopupS();
                    isButtonClick = true;
                    isWait = false;
                });
            }

            while (!isButtonClick)
            {
                yield return null;
            }

            // The cancel callback has already cleared isWait, so nothing is left to do when OK was
            // not pressed.
            if (isOkButtonOnClick)
            {
                bool isSuccess = true;
                // ChangeName reports failure only through this callback, so isSuccess stays true
                // unless the API returned an error.
                yield return ChangeName(name, () =>
                {
                    isSuccess = false;
                });

                //何かしらエラーが発生していたらポップアップに戻る
                if (isSuccess)
                {
                    Project.Common.PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().OkPopup(PopupS_Controller.TitleType.Empty, PopupS_Controller.InfoLevel.Normal, "ニックネームを変更しました。", () =>
                    {
                        Project.Common.PopupManager.ReleasePopupS();
                        isWait = false;
                    });

                    // Writing the new name back into whichever login response is present keeps
                    // later reads of PlayData in step with the label.
                    userName.text = name;

                    if (Project.Common.PlayData.Instance.isOrganizationLoginResponse != null)
                    {
                        Project.Common.PlayData.Instance.isOrganizationLoginResponse.isName = userName.text;
                    }
                    else if (Project.Common.PlayData.Instance.isOrganizationLoginResponse2 != null)
                    {
                        Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isName = userName.text;
                    }
                    else
                    {
                        Debug.Log("ログイン時のレスポンスデータが無い？");
                    }
                }
                else
                {
                    isWait = false;
                }
            }
        }

        /// <summary>
        /// Wraps WebApiManager.ProfileChangeName as a coroutine. The response and connection are
        /// captured but not examined; only a non-null error triggers errorAction, which is invoked
        /// without a null check, so callers must pass a non-null action.
        /// </summary>
        public IEnumerator ChangeName(string name, UnityAction errorAction)
        {
            Project.Common.WebApiManager.ProfileChangeNameResponse webApiManagerRespons = null;
            Project.Common.WebApiManager.ApiConnection apiConnection = null;
            Project.Common.WebApiManager.Error webApiManagerError = null;
            yield return Project.Common.WebApiManager.Instance.ProfileChangeName(name,
                (res,apiRet) => 
                {
                    webApiManagerRespons = res;
                    apiConnection = apiRet;
                },
                (error) => 
                {
                    webApiManagerError = error;
                });

            if (webApiManagerError != null)
            {
                errorAction.Invoke();
                yield break;
            }
        }

        /// <summary>
        /// メニューボタンクリック処理
        /// </summary>
        public void MenuButton_OnClick()
        {
            // isWait is set and cleared within this one synchronous call. It only rejects the
            // click while another transition or popup holds the flag; the menu animations
            // themselves do not hold it.
            if (isWait)
            {
                return;
            }
            isWait = true;

            Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);

            Debug.Log("メニューボタンが押されました");

            if (hamburgerMenuButtonToggle.isOn)
            {
                OpenMenu();
            }
            else
            {
                CloseMenu();
            }

            isWait = false;
        }

        /// <summary>
        /// Moves the new-info badge from the hamburger button onto the news entry, then slides the
        /// side menu in and adds the dim filter. It reads isOrganizationUnitListResponse without a
        /// null check, so a unit list must already be loaded.
        /// </summary>
        public void OpenMenu()
        {
            newsBadge.View.enabled = isStudyHomeApiController.isOrganizationUnitListResponse.newInfo;
            menuBadge.View.enabled = false;

            EntrySideMenu();
        }

        /// <summary>
        /// Puts the new-info badge back on the hamburger button, slides the menu out and removes
        /// the filter.
        /// </summary>
        public void CloseMenu()
        {
            menuBadge.View.enabled = isStudyHomeApiController.isOrganizationUnitListResponse.newInfo;

            ExitSideMenu();
        }

        /// <summary>
        /// フィルター生成
        /// </summary>
        private void CreateFilter(UnityAction action)
        {
            // Only the first call creates a filter. While one exists, a later call with a
            // different action leaves the existing listener in place.
            if (m_blackFilter == null)
            {
                m_blackFilter = new GameObject();
                m_blackFilter.name = "blackFilter";
                m_blackFilter.transform.SetParent(transform, false);
                // Taking the toggle's sibling index inserts the filter just before the toggle, so
                // it covers the page content while the hamburger toggle stays above it and can
                // still be clicked.
                m_blackFilter.transform.SetSiblingIndex(hamburgerMenuButtonToggle.transform.GetSiblingIndex());

                Image image = m_blackFilter.AddComponent<Image>();
                // A 25%-alpha black image stretched over the whole parent by zero offsets on 0–1
                // anchors. The Button on it turns a tap anywhere on the dimmed area into the given
                // action.
                image.color = new Color(0, 0, 0, 0.25f);
                RectTransform rect = m_blackFilter.GetComponent<RectTransform>();
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
                rect.localScale = Vector3.one;
                Button button = m_blackFilter.AddComponent<Button>();
                button.onClick.AddListener(action);
            }
        }
        /// <summary>
        /// フィルターRemove
        /// </summary>
        private void RemoveFilter()
        {
            if (m_blackFilter != null)
            {
                // Destroy takes effect at the end of the frame, but the field is cleared at once,
                // so a CreateFilter call in the same frame creates a new filter.
                Destroy(m_blackFilter.gameObject);
                m_blackFilter = null;
            }
        }

        /// <summary>
        /// サイドメニューを開く
        /// </summary>
        private void EntrySideMenu()
        {
            // Plays the menu-in animation pair on every direct child view of the layout root that
            // is an AbsoluteLayout; other view types are skipped.
            AbsoluteLayout root = GetComponent<LayoutUGUIRuntime>().Layout.Root;
            for (int cnt = 0; cnt < root.viewCount; cnt++)
            {
                ViewBase info = root[cnt];
                if (info is AbsoluteLayout)
                {
                    info.StartAnimGoStop("go_in_k02", "st_stop_k02");
                }
            }
            CreateFilter(CloseFilter);
        }

        private void CloseFilter()
        {
            // Tapping the dim filter sets the toggle back to its closed state and then runs the
            // same closing path as the toggle.
            hamburgerMenuButtonToggle.isOn = true;
            CloseMenu();
        }

        /// <summary>
        /// サイドメニューを閉じる
        /// </summary>
        private void ExitSideMenu()
        {
            // Same loop as EntrySideMenu with the menu-out animation pair; the filter is removed
            // at once, without waiting for the animation.
            AbsoluteLayout root = GetComponent<LayoutUGUIRuntime>().Layout.Root;
            for (int cnt = 0; cnt < root.viewCount; cnt++)
            {
                ViewBase info = root[cnt];
                if (info is AbsoluteLayout)
                {
                    info.StartAnimGoStop("go_out_k02", "st_out_k02");
                }
            }
            RemoveFilter();
        }

        public void HomeButton_OnClick(Status type)
        {
            // The sound and the log come before the busy check, so a blocked click is still
            // audible.
            Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);
            Debug.Log(type.ToString() + " ボタンが押されました");
            if (isWait)
            {
                Debug.Log("他でまだ処理中！");
                return;
            }
            //同じページは何もしない
            if (isStatus == type)
            {
                return;
            }
            //メニューはトグルを閉じておく
            if (!hamburgerMenuButtonToggle.isOn)
            {
                hamburgerMenuButtonToggle.isOn = true;
                CloseMenu();
            }

            // The target page is passed on unchanged. PageJump takes isWait here, since this
            // handler only checks it.
            PageJump(type);
        }

        //////////////////////////////////////////
        //  フェード関連
        //////////////////////////////////////////
        /// <summary>
        /// フェードイン開始前に実行するデリゲートをセット
        /// </summary>
        public void SetFadeInAction(UnityAction action)
        {
            m_fadeInAction = action;
        }

        /// <summary>
        /// フェードアウト開始前に実行するデリゲートをセット
        /// </summary>
        public void SetFadeOutAction(UnityAction action)
        {
            m_fadeOutAction = action;
        }
        /// <summary>
        /// フェードアウト開始後で切り替わった直後に実行するデリゲートをセット
        /// </summary>
        public void SetBehindAction(UnityAction action)
        {
            m_behindAction = action;
        }

        /// <summary>
        /// 新しいページのロードを開始しフェードを開始する
        /// </summary>
        private IEnumerator LoadPageObject(Status newPage)
        {
            if (m_fadeOutAction != null)
            {
                // Hooks that start a coroutine, such as ScrollAnimeFade, run synchronously up to
                // their first yield, so isFadeOutWait is already true when this loop checks it.
                m_fadeOutAction();
                while (isFadeOutWait)
                {
                    yield return null;
                }
                m_fadeOutAction = null;
            }

            Project.Common.FadeManager.FadeOut();
            while (Project.Common.FadeManager.IsFade())
            {
                yield return null;
            }

            if (m_behindAction != null)
            {
                m_behindAction();
                while (isBehindWait)
                {
                    yield return null;
                }
                m_behindAction = null;
            }

            // The details panel belongs to the STUDY page, so it is hidden for every other page
            // before the new content appears. STUDY shows it again through SetUNITDetiles.
            if (newPage != Status.STUDY)
            {
                if(isPushOpenLayoutController != null)
                {
                    isPushOpenLayoutController.SetView(false);
                }
            }
            isNextStatus = newPage;
            Debug.Log("::" + newPage);
            switch (newPage)
            {

                // STUDY fetches the unit list again on every entry, rebuilds the unit grid when it
                // is not empty, and updates the details panel even when it is. Then it animates
                // the grid in and sets the badges or reopens the menu.
                case Status.STUDY:
                    ReleaseObject();

                    commonBgControllerStudy.SetBack(false);
                    commonBgControllerStudy.SetEvent(() => { });  

                    yield return StartCoroutine(isStudyHomeApiController.UnitList());
                    Debug.Log("isStudyHomeApiController.isOrganizationUnitListResponse : " + isStudyHomeApiController.isOrganizationUnitListResponse);
                    if (isStudyHomeApiController.isOrganizationUnitListResponse != null)
                    {
                        Debug.Log("isStudyHomeApiController.isOrganizationUnitListResponse : " + isStudyHomeApiController.isOrganizationUnitListResponse.unitLists.Count);
                        if (isStudyHomeApiController.isOrganizationUnitListResponse.unitLists.Count > 0)
                        {
                            yield return StartCoroutine(SetUNITList(isStudyHomeApiController.isOrganizationUnitListResponse));
                        }
                        SetUNITDetiles(isStudyHomeApiController.isOrganizationUnitListResponse);

                        ScrollAnime(true);
                        bool isOpen = false;
                        // isStatus still holds the page being left. Returning from a page opened
                        // from the side menu (vocabulary, sentence or news) reopens the menu, so
                        // the user lands where they started.
                        if(isStatus == Status.VOCABULARYBOOK)
                        {
                            isOpen = true;
                        }else if (isStatus == Status.SENTENCEBOOK)
                        {
                            isOpen = true;
                        }else if (isStatus == Status.NEWS)
                        {
                            isOpen = true;
                        }
                        
                        if (isOpen)
                        {
                            hamburgerMenuButtonToggle.isOn = false;
                            OpenMenu();
                        }else
                        {
                            newsBadge.View.enabled = false;
                            menuBadge.View.enabled = isStudyHomeApiController.isOrganizationUnitListResponse.newInfo;
                        }
                    }

                    // Registered here but consumed by the next transition, so leaving STUDY first
                    // plays the unit grid's out animation and waits for it to end.
                    SetFadeOutAction(() =>
                    {
                        StartCoroutine(ScrollAnimeFade());
                    });
                    break;
                // isTapCnt is reset to -1 because SetLessonList below rebuilds every lesson row,
                // so no row is expanded any more.
                case Status.STUDYTOSUBSTUDY:
                    isTapCnt = -1;
                    ReleaseObject();

                    yield return StartCoroutine(isStudyHomeApiController.UnitList());
                    Debug.Log("isStudyHomeApiController.isOrganizationUnitListResponse : " + isStudyHomeApiController.isOrganizationUnitListResponse);
                    if (isStudyHomeApiController.isOrganizationUnitListResponse != null)
                    {
                        Debug.Log("isStudyHomeApiController.isOrganizationUnitListResponse : " + isStudyHomeApiController.isOrganizationUnitListResponse.unitLists.Count);
                        if (isStudyHomeApiController.isOrganizationUnitListResponse.unitLists.Count > 0)
                        {
                            yield return StartCoroutine(SetUNITList(isStudyHomeApiController.isOrganizationUnitListResponse));
                        }

                        ScrollAnime(false);
                        newsBadge.View.enabled = false;
                        menuBadge.View.enabled = isStudyHomeApiController.isOrganizationUnitListResponse.newInfo;

                        yield return new WaitForSeconds(0.1f);

                        // unitCount and lessonCount come from PlayGameInfo and are bounds-checked
                        // against the fresh lists before use. For example, unitCount 2 with only 2
                        // units skips the lesson load entirely.
                        if (Project.Common.PlayData.Instance.PlayGameInfo.unitCount < isStudyHomeApiController.isOrganizationUnitListResponse.unitLists.Count)
                        {
                            isOrganizationUnitListResponseUnitList = isStudyHomeApiController.isOrganizationUnitListResponse.unitLists[Project.Common.PlayData.Instance.PlayGameInfo.unitCount];
                            yield return StartCoroutine(isStudyHomeApiController.LessonList(isOrganizationUnitListResponseUnitList.unitId));
                        }

                        if (isStudyHomeApiController.isOrganizationLessonListResponse != null)
                        {
                            yield return StartCoroutine(SetLessonList(isStudyHomeApiController.isOrganizationLessonListResponse, isStudyHomeApiController.isOrganizationUnitListResponse.nextClassScheduleLessonID));
                            if (Project.Common.PlayData.Instance.PlayGameInfo.lessonCount < isStudyHomeApiController.isOrganizationLessonListResponse.lists.Count)
                            {
                                // Calling LessonCloseOpen directly, while isTapCnt is -1, takes
                                // its open branch, re-expanding the stored lesson as part of the
                                // restore.
                                yield return StartCoroutine(LessonCloseOpen(isStudyHomeApiController.isOrganizationLessonListResponse.lists[Project.Common.PlayData.Instance.PlayGameInfo.lessonCount], Project.Common.PlayData.Instance.PlayGameInfo.lessonCount));
                            }
                            smallTitle.text = isOrganizationUnitListResponseUnitList.unitTitle;
                        }
                        ScrollAnimeS(true);
                    }

                    commonBgControllerStudy.SetBack(true);
                    // The back button returns to STUDY only if isWait is free, and it claims the
                    // flag before PageJump.
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.STUDY);
                        }
                    });

                    SetFadeOutAction(() =>
                    {
                        StartCoroutine(ScrollAnimeSFade());
                    });
                    break;
                // Reached from UnitSend. Only the lesson list is fetched here, for the unit stored
                // in isOrganizationUnitListResponseUnitList; the bookmark comes from the unit list
                // loaded on the earlier STUDY visit.
                case Status.SUBSTUDY:
                    isTapCnt = -1;
                    ReleaseObject();

                    yield return StartCoroutine(isStudyHomeApiController.LessonList(isOrganizationUnitListResponseUnitList.unitId));

                    if (isStudyHomeApiController.isOrganizationLessonListResponse != null)
                    {
                        yield return StartCoroutine(SetLessonList(isStudyHomeApiController.isOrganizationLessonListResponse, isStudyHomeApiController.isOrganizationUnitListResponse.nextClassScheduleLessonID));
                    }
                    smallTitle.text = isOrganizationUnitListResponseUnitList.unitTitle;
                    if (!isOne)
                    {
                        isOne = true;
                        Resources.UnloadUnusedAssets();
                        System.GC.Collect();
                    }
                    ScrollAnimeS(true);

                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.STUDY);
                        }
                    });

                    SetFadeOutAction(() =>
                    {
                        StartCoroutine(ScrollAnimeSFade());
                    });
                    break;
                // MENU and the pages after it are instantiated as prefabs under this layout's
                // parent, after ReleaseObject has removed whichever page prefab was there before.
                case Status.MENU:
                    commonBgControllerStudy.SetBack(false);
                    commonBgControllerStudy.SetEvent(() => { }); 
                    var idx = (int)Home.HomeManager.PageType.Menu;
                    ReleaseObject();
                    Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)idx, this.gameObject.transform.parent);
                    break;
                case Status.VOCABULARYBOOK:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.STUDY);
                        }
                    });
                    Home.HomeManager.PageType vocabularyPage = Home.HomeManager.PageType.Vocabulary;
                    ReleaseObject();
                    var vocabularyObj = Project.Common.ResourceAccessorForPageJump.GetPagePrefab(vocabularyPage, this.gameObject.transform.parent);
                    // Polls the new page's isReady each frame, so the fade-in starts only once the
                    // vocabulary page reports itself ready. The sentence book case does the same.
                    while (!vocabularyObj.GetComponent<Project.Common.PrefabObjectBase>().isReady)
                    {
                        yield return null;
                    }
                    break;
                case Status.SENTENCEBOOK:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.STUDY);
                        }
                    });
                    Home.HomeManager.PageType sentencePage = Home.HomeManager.PageType.Sentence;
                    ReleaseObject();
                    var sentenceObj = Project.Common.ResourceAccessorForPageJump.GetPagePrefab(sentencePage, this.gameObject.transform.parent);
                    while (!sentenceObj.GetComponent<Project.Common.PrefabObjectBase>().isReady)
                    {
                        yield return null;
                    }
                    break;
                case Status.OPTION:
                    commonBgControllerStudy.SetBack(false);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.MENU);
                        }
                    });
                    // The settings are loaded before the page. ReleaseObject and the prefab
                    // creation run only when isSuccess is set; otherwise the transition still
                    // finishes and isStatus still becomes OPTION. MicSetting follows the same
                    // pattern.
                    yield return isSettingApiData.SettingLoad();
                    if (isSettingApiData.isSuccess)
                    {
                        var optpagenum = (int)Home.HomeManager.PageType.Option;
                        ReleaseObject();
                        Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)optpagenum, this.gameObject.transform.parent);
                    }
                    break;
                case Status.MicSetting:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.MENU);
                        }
                    });
                    yield return isSettingApiData.SettingLoad();
                    if (isSettingApiData.isSuccess)
                    {
                        var optpagenum = (int)Home.HomeManager.PageType.MicSetting;
                        ReleaseObject();
                        Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)optpagenum, this.gameObject.transform.parent);
                    }
                    break;
                case Status.Contact:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.MENU);
                        }
                    });
                    // Contact, Terms, License and Help need no data load; they only set the back
                    // button to return to MENU and swap the page prefab.
                    var conPagenum = (int)Home.HomeManager.PageType.Contact;
                    ReleaseObject();
                    Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)conPagenum, this.gameObject.transform.parent);
                    break;
                case Status.Terms:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.MENU);
                        }
                    });
                    var termsPagenum = (int)Home.HomeManager.PageType.Terms;
                    ReleaseObject();
                    Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)termsPagenum, this.gameObject.transform.parent);
                    break;
                case Status.License:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.MENU);
                        }
                    });
                    int licpagenum = (int)Home.HomeManager.PageType.License;
                    ReleaseObject();
                    Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)licpagenum, this.gameObject.transform.parent);
                    break;
                case Status.Help:
                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.MENU);
                        }
                    });
                    var helpPagenum = (int)Home.HomeManager.PageType.Help;
                    ReleaseObject();
                    Project.Common.ResourceAccessorForPageJump.GetPagePrefab((Home.HomeManager.PageType)helpPagenum, this.gameObject.transform.parent);
                    break;

                case Status.NEWS:
                    Debug.Log("News");

                    commonBgControllerStudy.SetBack(true);
                    commonBgControllerStudy.SetEvent(() =>
                    {
                        if (!isWait)
                        {
                            isWait = true;
                            PageJump(Status.STUDY);
                        }
                    });

                    Home.HomeManager.PageType pageType = Home.HomeManager.PageType.News;

                    // The news page is created only after NoticeList succeeds. On failure the
                    // previous page prefab is not released.
                    yield return isNewsApiData.NoticeList();
                    if (isNewsApiData.isSuccess)
                    {
                        ReleaseObject();
                        Project.Common.ResourceAccessorForPageJump.GetPagePrefab(pageType, this.gameObject.transform.parent);
                    }
                    break;
            }

            SetTitle(newPage);

            // The hamburger toggle's view is enabled only on STUDY and disabled on every other
            // page.
            if (newPage == Status.STUDY)
            {
                hamburgerMenuButtonToggle.GetComponent<UguiInfoComponent>().View.enabled = true;
            }
            else
            {
                hamburgerMenuButtonToggle.GetComponent<UguiInfoComponent>().View.enabled = false;
            }

            Debug.Log("FadeManager.FadeIn()");

            Project.Common.FadeManager.FadeIn();
            while (Project.Common.FadeManager.IsFade())
            {
                yield return null;
            }

            if (m_fadeInAction != null)
            {
                m_fadeInAction();
                while (isFadeInWait)
                {
                    yield return null;
                }
                m_fadeInAction = null;
            }

            // Clears the flag that PageJump set, making every guarded handler usable again once
            // the new page is fully visible.
            if (isWait)
            {
                isWait = false;
            }
            isStatus = newPage;
        }

        /// <summary>
        /// Sets isFadeOutWait before its first yield, then waits until the scroll-out animation
        /// stops playing. That holds LoadPageObject at its fade-out hook until the grid has left
        /// the screen.
        /// </summary>
        IEnumerator ScrollAnimeFade()
        {
            isFadeOutWait = true;
            ScrollAnime(false);
            while (true)
            {
                if (!scrollAnim.View.IsPlaying())
                {
                    break;
                }
                yield return null;
            }
            isFadeOutWait = false;
        }

        /// <summary>
        /// Same as ScrollAnimeFade for the lesson list and its small title.
        /// </summary>
        IEnumerator ScrollAnimeSFade()
        {
            isFadeOutWait = true;
            ScrollAnimeS(false);
            while (true)
            {
                if (!scrollAnimS.View.IsPlaying())
                {
                    break;
                }
                yield return null;
            }
            isFadeOutWait = false;
        }

        /// <summary>
        /// 外部から呼び出し
        /// タイトルセット
        /// </summary>
        public void SetTitle(Status key)
        {
            if(commonBgControllerStudy != null)
            {
                var pageType = Home.HomeManager.PageType.Study;
                switch (key)
                {
                    case StudyHomeController.Status.STUDY:
                        pageType = Home.HomeManager.PageType.Study;
                        break;
                    case StudyHomeController.Status.STUDYTOSUBSTUDY:
                        pageType = Home.HomeManager.PageType.Study;
                        break;
                    case StudyHomeController.Status.SUBSTUDY:
                        pageType = Home.HomeManager.PageType.Study;
                        break;
                    case StudyHomeController.Status.MENU:
                        pageType = Home.HomeManager.PageType.Menu;
                        break;
                    case StudyHomeController.Status.VOCABULARYBOOK:
                        pageType = Home.HomeManager.PageType.Vocabulary;
                        break;
                    case StudyHomeController.Status.SENTENCEBOOK:
                        pageType = Home.HomeManager.PageType.Sentence;
                        break;
                    case StudyHomeController.Status.OPTION:
                        pageType = Home.HomeManager.PageType.Option;
                        break;
                    case StudyHomeController.Status.MicSetting:
                        pageType = Home.HomeManager.PageType.MicSetting;
                        break;
                    case StudyHomeController.Status.Contact:
                        pageType = Home.HomeManager.PageType.Contact;
                        break;
                    case StudyHomeController.Status.Terms:
                        pageType = Home.HomeManager.PageType.Terms;
                        break;
                    case StudyHomeController.Status.License:
                        pageType = Home.HomeManager.PageType.License;
                        break;
                    case StudyHomeController.Status.Help:
                        pageType = Home.HomeManager.PageType.Help;
                        break;
                    case StudyHomeController.Status.NEWS:
                        pageType = Home.HomeManager.PageType.News;
                        break;
                }

                commonBgControllerStudy.ChangeTitle(pageType);
            }
        }






        /// <summary>
        /// Clears every page prefab type that LoadPageObject can create, releases asset bundles,
        /// unloads unused assets and forces a GC. Running it before each new page prefab keeps at
        /// most one such page alive, at the cost of a full collection on every transition.
        /// </summary>
        private void ReleaseObject()
        {
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Menu);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Help);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Option);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.MicSetting);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Contact);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Terms);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.License);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.News);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Vocabulary);
            Project.Common.ResourceAccessorForPageJump.Clear(Home.HomeManager.PageType.Sentence);
            Project.Common.AssetBundleManager.Instance.ClearAssetBundle(false);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

        }


        /// <summary>
        /// Takes isWait at once, even when the caller already did. The footer changes before the
        /// fade starts; the page itself changes inside LoadPageObject.
        /// </summary>
        public void PageJump(Status pageType)
        {
            Debug.Log("遷移元:" + m_beforePage + " → 遷移先:" + pageType);
            isWait = true;

            FooterButtonStateChange(pageType);
            StartCoroutine(LoadPageObject(pageType));
        }

        void Update()
        {
        }

        private IEnumerator SubMenuAnimation(bool isNotStart)
        {
            // Puts every AbsoluteLayout child of the layout root into its starting animation pose,
            // waits one frame, and then starts the first page load.
            AbsoluteLayout root = GetComponent<LayoutUGUIRuntime>().Layout.Root;
            for (int cnt = 0; cnt < root.viewCount; cnt++)
            {
                ViewBase info = root[cnt];
                if (info is AbsoluteLayout)
                {
                    info.StartAnimGoStop("st_wait", "st_stop_k01");
                }

            }
            yield return null;

            if (isNotStart)
            {
                PageJump(Status.STUDYTOSUBSTUDY);
            }
            else
            {
                PageJump(Status.STUDY);
            }
            // Clears the flag right after the first PageJump has been started. The field starts
            // true, so every guarded click before this point is ignored.
            isWait = false;
        }

        /// <summary>
        /// Polls each frame until the first STUDY load has recorded isStatus. Notices are shown
        /// only if that unit list response carries notifications.
        /// </summary>
        private IEnumerator PopupController()
        {
            while (true)
            {
                if (isStatus == Status.STUDY)
                {
                    break;
                }
                yield return null;
            }

            if (isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas.Count != 0)
            {
                yield return ShowNoticePopup();
            }
        }
        /// <summary>
        /// Shows the notifications one after another, each in its own large popup with a news cell
        /// built from its type, title, body and time. The loop waits until the popup's close
        /// callback sets close before building the next one, so only one notice is on screen at a
        /// time.
        /// </summary>
        private IEnumerator ShowNoticePopup()
        {
            if (isStudyHomeApiController == null)
            {
                yield break;
            }

            var noticeCount = isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas.Count;

            for (int number = 0; number < noticeCount; number++)
            {
                bool close = false;
                var newsInfo = new Project.Common.News();
                newsInfo.newsType = isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas[number].Type;
                newsInfo.newsTitle = isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas[number].Title;
                newsInfo.newsText = isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas[number].Body;
                newsInfo.isNew = false;

                System.DateTime localDateTime = Utility.GetLocalDateTime(isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas[number].DataTime);
                // Formats the local time as zero-padded year/month/day hour:minute:second; for
                // example month 3 and minute 5 become "03" and "05".
                string formattedDate = string.Format("{0:0000}/{1:00}/{2:00} {3:00}:{4:00}:{5:00}", localDateTime.Year, localDateTime.Month, localDateTime.Day, localDateTime.Hour, localDateTime.Minute, localDateTime.Second);
                newsInfo.updateDate = formattedDate;


                var popup = Project.Common.PopupManager.GetPopupLarge();
                GameObject cell = Project.Common.ResourceAccessor.GetCommonPrefab("oth_news_list_layout_root");
                cell.GetComponent<Home.NewsDataCell>().RemoveComponent();
                cell.SetParent(popup, true);

                cell.GetComponent<Home.NewsDataCell>().SetupNewsInfo(newsInfo, Rect.zero);
                popup.GetComponent<PopupL_Controller>().NoticePopup(isStudyHomeApiController.isOrganizationUnitListResponse.notificationDatas[number].Body,
                     cell, () =>
                     {
                         close = true;
                         Project.Common.PopupManager.ReleasePopup();
                     }
                     );
                while (!close)
                {
                    if (close)
                    {
                        break;
                    }
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Passes an in or out animation pair for the unit grid to StartAnimGoStop. ScrollAnimeFade
        /// relies on the out pair still playing right after this call.
        /// </summary>
        private void ScrollAnime(bool open)
        {
            if (open == true)
            {
                scrollAnim.View.StartAnimGoStop("go_in_k01", "st_stop_k01");
            }
            else
            {
                scrollAnim.View.StartAnimGoStop("st_stop_k01", "st_out_k01");
            }
        }

        /// <summary>
        /// The small title follows the lesson list in, and its view is disabled when the list goes
        /// out.
        /// </summary>
        private void ScrollAnimeS(bool open)
        {
            if (open == true)
            {
                scrollAnimS.View.StartAnimGoStop("go_in_k03", "st_stop_k03");
                smallTitleAnim.View.enabled = true;
                smallTitleAnim.View.StartAnimGoStop("go_in_k03", "st_stop_k03");
            }
            else
            {
                scrollAnimS.View.StartAnimGoStop("st_stop_k03", "st_out_k03");
                smallTitleAnim.View.StartAnimGoStop("go_in_k03", "st_stop_k03");
                smallTitleAnim.View.enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the unit grid after one frame. Each row is a 750×150 base holding two unit
        /// buttons, left at x -220 and right at x 140. The row loop advances cnt once inside the
        /// body and once in its header, so 5 units give rows (0,1), (2,3) and (4) with the last row
        /// half-filled.
        /// </summary>
        public IEnumerator SetUNITList(Project.Common.WebApiManager.OrganizationUnitListResponse inUnits)
        {
            yield return null;
            var verticalLayoutGroup = scrollContent.GetComponent<VerticalLayoutGroup>();
            if (verticalLayoutGroup == null)
            {
                verticalLayoutGroup = scrollContent.gameObject.AddComponent<VerticalLayoutGroup>();
            }

            // The layout group stacks the row bases with 20 of spacing and padding on left and
            // bottom. The size fitter grows the content to the preferred height so the scroll view
            // covers every row.
            verticalLayoutGroup.padding = new RectOffset(20, 0, 0, 20);
            verticalLayoutGroup.spacing = 20;
            verticalLayoutGroup.childControlWidth = false;
            verticalLayoutGroup.childControlHeight = false;
            verticalLayoutGroup.childForceExpandWidth = false;
            verticalLayoutGroup.childForceExpandHeight = true;
            var contentSizeFitter = scrollContent.GetComponent<ContentSizeFitter>();
            if (contentSizeFitter == null)
            {
                contentSizeFitter = scrollContent.gameObject.AddComponent<ContentSizeFitter>();
            }

            contentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;

            contentSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            bool change = false;
            if (inUnits.childrenFlg != 0) change = true;

            // Old rows are destroyed before new ones are created. Destroy is deferred to the end
            // of the frame, so the old objects still exist while the new rows are added.
            foreach (Transform ss in scrollContent)
            {
                Destroy(ss.gameObject);
            }

            // nextClassScheduleUnitID counts from 1, and the unit at that index minus one is
            // flagged as next. For example, ID 3 marks index 2; ID 0 gives -1, which matches no
            // unit.
            int unitNum = inUnits.nextClassScheduleUnitID-1;

            RectTransform root = scrollContent.GetComponent<RectTransform>();

            for (int cnt = 0; cnt < inUnits.unitLists.Count; cnt++)
            {
                RectTransform baseis = Project.Common.InterfaceUI.CreateUI(root, "base");
                Project.Common.InterfaceRectTransform.SetType(baseis, Project.Common.InterfaceRectTransformType.UpperLeft, new Vector2(0, 0), new Vector2(750, 150));
                bool isNext = false;
                if(cnt == unitNum)
                {
                    isNext = true;
                }
                GameObject ss = GameObject.Instantiate(unitButtonPrefab);
                ss.transform.SetParent(baseis, false);
                ss.GetComponent<Project.Common.StudyHome_L_CellButtonController>().SetRole(
                    inUnits.unitLists[cnt],
                    (data, count) => UnitSend(data, count),
                    change, cnt,isNext
                    );
                Project.Common.InterfaceRectTransform.SetType(ss.GetComponent<RectTransform>(), Project.Common.InterfaceRectTransformType.MiddleCenter, new Vector2(-220,  0), new Vector2(351, 150));
                cnt++;

                if (cnt < inUnits.unitLists.Count)
                {
                    bool isNext2 = false;
                    if (cnt == unitNum)
                    {
                        isNext2 = true;
                    }
                    GameObject ss2 = GameObject.Instantiate(unitButtonPrefab);
                    ss2.transform.SetParent(baseis, false);
                    ss2.GetComponent<Project.Common.StudyHome_L_CellButtonController>().SetRole(
                        inUnits.unitLists[cnt],
                        (data, count) => UnitSend(data, count),
                        change, cnt, isNext2
                        );
                    Project.Common.InterfaceRectTransform.SetType(ss2.GetComponent<RectTransform>(), Project.Common.InterfaceRectTransformType.MiddleCenter, new Vector2(140, 0), new Vector2(351, 150));
                }
            }

            // When contentsFlg is nonzero, the same flag that makes SetUNITDetiles show the
            // details panel, an empty 750×156 base is appended after the last row.
            if (inUnits.contentsFlg != 0)
            {
                //ハコを作る
                RectTransform ss = Project.Common.InterfaceUI.CreateUI(root, "basenull");
                Project.Common.InterfaceRectTransform.SetType(ss, Project.Common.InterfaceRectTransformType.UpperLeft, new Vector2(0, 0), new Vector2(750, 156));
            }
        }

        /// <summary>
        /// Shows the details panel only when contentsFlg is nonzero, creating it on first use and
        /// reusing it afterwards. Its text is one line per unit, "title␣␣subtitle" followed by a
        /// newline; two units give two such lines. With contentsFlg 0 an existing panel is hidden.
        /// </summary>
        public void SetUNITDetiles(Project.Common.WebApiManager.OrganizationUnitListResponse inUnits)
        {
            Debug.Log("UNITDetailes :" + inUnits.contentsFlg + ":" + isPushOpenLayoutController);
            if (inUnits.contentsFlg != 0)
            {
                if (isPushOpenLayoutController == null)
                {
                    GameObject ss = GameObject.Instantiate(homeDetailsPrefab);
                    ss.transform.SetParent(this.transform, false);
                    // Inserting at the toggle's sibling index keeps the panel below the hamburger
                    // toggle in draw order, like the dim filter.
                    ss.transform.SetSiblingIndex(hamburgerMenuButtonToggle.transform.GetSiblingIndex());
                    isPushOpenLayoutController = ss.GetComponent<Common.PushOpenLayoutController>();
                }
                else
                {
                    isPushOpenLayoutController.SetView(true);
                }

                string summary = "";
                for (int cnt = 0; cnt < inUnits.unitLists.Count; cnt++)
                {

                    summary += (inUnits.unitLists[cnt].unitTitle + "  ");
                    summary += (inUnits.unitLists[cnt].unitSubTitle + "\n");
                }
                isPushOpenLayoutController.SetRole(summary);
            }
            else
            {
                if (isPushOpenLayoutController != null)
                {
                    isPushOpenLayoutController.SetView(false);
                }
            }
        }

        /// <summary>
        /// Ignored while isWait is held. The unit is stored before PageJump because the SUBSTUDY
        /// case reads it after the fade. unitCount is saved so that a later STUDYTOSUBSTUDY can
        /// reopen the same unit.
        /// </summary>
        private void UnitSend(Project.Common.WebApiManager.OrganizationUnitListResponse.UnitList data, int inCount)
        {
            if (!isWait)
            {
                isWait = true;
                isOrganizationUnitListResponseUnitList = data;
                PageJump(Status.SUBSTUDY);
                Project.Common.PlayData.Instance.PlayGameInfo.unitCount = inCount;
            }
        }

        private IEnumerator LListStart()
        {
            ScrollAnimeS(false);
            Project.Common.FadeManager.FadeOut();
            while (Project.Common.FadeManager.IsFade())
            {
                yield return null;
            }
            commonBgControllerStudy.SetBack(false);
            commonBgControllerStudy.SetEvent(() => { });
            yield return StartCoroutine(SetUNITList(isStudyHomeApiController.isOrganizationUnitListResponse));

            Project.Common.FadeManager.FadeIn();
            while (Project.Common.FadeManager.IsFade())
            {
                yield return null;
            }

            ScrollAnime(true);
            isWait = false;
        }

        /// <summary>
        /// Rebuilds the lesson rows after one frame. Rows are 154 high, centred at y = -77 -
        /// 174·cnt, with a 32-high separator between neighbours. Each base gets a Mask, which needs
        /// the non-maskable Image beside it, so content added on expansion is clipped to the base's
        /// animated height. inBookMarkNum counts from 1, and the default -1 marks no row.
        /// </summary>
        public IEnumerator SetLessonList(Project.Common.WebApiManager.OrganizationLessonListResponse inLists, int inBookMarkNum = -1)
        {
            yield return null;
            RectTransform root = scrollContentS.GetComponent<RectTransform>();
            Debug.Log(inLists.lists.Count);
            lessonDatas.Clear();
            foreach (Transform ss in scrollContentS)
            {
                Destroy(ss.gameObject);
            }

            for (int cnt = 0; cnt < inLists.lists.Count; cnt++)
            {
                RectTransform baseis = Project.Common.InterfaceUI.CreateUI(root, "base");
                Project.Common.InterfaceRectTransform.SetType(baseis, Project.Common.InterfaceRectTransformType.UpperLeft, new Vector2(360, -77 + -174 * cnt), new Vector2(750, 154));
                baseis.gameObject.AddComponent<Mask>().showMaskGraphic = false;
                baseis.gameObject.AddComponent<Image>().maskable = false;
                LessonData data = new LessonData();
                data.isBase = baseis;
                GameObject ss = GameObject.Instantiate(CellMButtonPrefab);
                ss.transform.SetParent(baseis, false);
                data.isCellController = ss.GetComponent<Project.Common.StudyHome_M_CellButtonController>();
                bool next = false;
                int inNum = inBookMarkNum - 1;
                if (cnt == inNum)
                {
                    next = true;
                }
                // cnt is both the row's index in lessonDatas and the index the cell reports back,
                // which LessonSend forwards to LessonCloseOpen.
                ss.GetComponent<Project.Common.StudyHome_M_CellButtonController>().SetRole(
                    inLists.lists[cnt],
                    (d, inCnt) => LessonSend(d, inCnt),
                    cnt, next
                    );
                RectTransform rectAis = ss.GetComponent<RectTransform>();
                Project.Common.InterfaceRectTransform.SetType(rectAis, Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(0, -77), rectAis.sizeDelta);
                // The background image is added under a fixed child path of the cell prefab,
                // placed first so it draws behind the cell, and sized 713×137. LessonClose
                // restores that same rectangle.
                Image aa = Project.Common.InterfaceUI.CreateImage(rectAis.Find("bt_group_list_m (AbsoluteLayout)/oth_list_parts (AbsoluteLayout)").GetComponent<RectTransform>(), "Bg", "Textures/group_list_m/g_l_m_bg");
                aa.type = Image.Type.Sliced;
                aa.raycastTarget = false;
                aa.rectTransform.SetAsFirstSibling();
                Project.Common.InterfaceRectTransform.SetType(aa.rectTransform, Project.Common.InterfaceRectTransformType.MiddleCenter, new Vector2(3, -16.5f), new Vector2(713, 137));
                data.isBack = aa.rectTransform;
                // The last row gets no separator, so its isLine stays null. Separators start
                // inactive; LessonCloseOpen activates the ones next to an expanded row.
                if (cnt + 1 < inLists.lists.Count)
                {
                    RectTransform line = Project.Common.InterfaceUI.CreateUI(root, "line");
                    Project.Common.InterfaceRectTransform.SetType(line, Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(360, -23 + -186 * cnt - 154), new Vector2(657, 32));
                    Image aaa = Project.Common.InterfaceUI.CreateImage(line, "Line", "Textures/group_result_list/dot_line");
                    aaa.raycastTarget = false;
                    Project.Common.InterfaceRectTransform.SetType(aaa.rectTransform, Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(0, -23.5f), new Vector2(657, 7));
                    data.isLine = line;
                    data.isLine.gameObject.SetActive(false);
                }
                lessonDatas.Add(data);
            }
            //Scroll
            float inSize = 0;

            // Initial content height is the sum of every base and separator height. For example, 3
            // lessons give 3×154 + 2×32 = 526.
            for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
            {
                inSize += lessonDatas[cnt].isBase.sizeDelta.y;
                if (lessonDatas[cnt].isLine != null)
                {
                    inSize += lessonDatas[cnt].isLine.sizeDelta.y;
                }
            }
            scrollRectSEx.content.sizeDelta = new Vector2(0, inSize);
        }

        /// <summary>
        /// Claims isWait before starting the animation; LessonCloseOpen releases it when it ends.
        /// </summary>
        public void LessonSend(Project.Common.WebApiManager.OrganizationLessonListResponse.LessonList inList, int inCnt)
        {
            Debug.Log("LessonSend " + isWait);
            if (!isWait)
            {
                isWait = true;
                StartCoroutine(LessonCloseOpen(inList, inCnt));
            }
        }

        /// <summary>
        /// Chooses one of three branches from isTapCnt: -1 opens row inCnt, equal to inCnt
        /// collapses it, and any other value collapses the open row while opening the new one. Each
        /// branch lerps over 0.2 s, restacks every row from the top each frame, snaps to the final
        /// sizes after the loop, and clears isWait.
        /// </summary>
        public IEnumerator LessonCloseOpen(Project.Common.WebApiManager.OrganizationLessonListResponse.LessonList inList, int inCnt)
        {
            float animeTime = 0.2f;
            yield return null;
            if (isTapCnt == -1)
            {
                //titleを生やす
                float day = LessonOpen(inList, inCnt);
                isTapCnt = inCnt;
                float allsize = 0;
                for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                {
                    if (inCnt == cnt)
                    {
                        //今開きたいやつ
                        allsize += day;
                        if (lessonDatas[cnt].isLine != null)
                        {
                            allsize += 32;
                            lessonDatas[cnt].isLine.gameObject.SetActive(true);
                        }
                    }
                    else if (inCnt - 1 == cnt)
                    {
                        //1つ上のやつ
                        allsize += (lessonDatas[cnt].isBase.sizeDelta.y);
                        if (lessonDatas[cnt].isLine != null)
                        {
                            allsize += 32;
                            lessonDatas[cnt].isLine.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        allsize += (lessonDatas[cnt].isBase.sizeDelta.y);
                        if (lessonDatas[cnt].isLine != null)
                        {
                            allsize += 20;
                            lessonDatas[cnt].isLine.gameObject.SetActive(false);
                        }
                    }
                }

                //スクロール
                scrollRectSEx.content.sizeDelta = new Vector2(0, allsize);

                // screenNum is the distance from the content top to the top of the opened row. For
                // example, opening index 1 gives 154 + 32 = 186.
                float screenNum = 0;
                for (int cnt = 0; cnt < inCnt; cnt++)
                {
                    screenNum += (lessonDatas[cnt].isBase.sizeDelta.y);
                    if (inCnt == cnt)
                    {
                        if (lessonDatas[cnt].isLine != null)
                        {
                            screenNum += (32);
                        }
                    }
                    else if (inCnt - 1 == cnt)
                    {
                        if (lessonDatas[cnt].isLine != null)
                        {
                            screenNum += (32);
                        }
                    }
                    else
                    {
                        if (lessonDatas[cnt].isLine != null)
                        {
                            screenNum += (20);
                        }
                    }
                }
                RectTransform viewRect = scrollRectSEx.GetComponent<RectTransform>();
                float target = scrollRectSEx.verticalNormalizedPosition;
                // Normalized position 1 is the top. With content 772 and a 600 viewport, 1 -
                // 186/172 is negative and clamps to 0, the bottom. When the content is shorter
                // than the viewport, the current position is kept.
                if (scrollRectSEx.content.sizeDelta.y >= viewRect.sizeDelta.y)
                {
                    target = 1 - (screenNum / (scrollRectSEx.content.sizeDelta.y - viewRect.sizeDelta.y));
                    if (target < 0)
                    {
                        target = 0;
                    }
                }

                float startValue = scrollRectSEx.verticalNormalizedPosition;
                float delta = 0;

                // Each frame resizes the opened row and its neighbouring separators, then
                // restacks: every base is centred at -space - height/2, active separators are
                // placed after it, and inactive ones still reserve 20.
                while (delta < animeTime)
                {
                    //アニメーション
                    yield return null;
                    lessonDatas[inCnt].isBase.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, Mathf.Lerp(154, day, delta / animeTime));
                    if (lessonDatas[inCnt].isLine != null)
                    {
                        lessonDatas[inCnt].isLine.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, Mathf.Lerp(20, 32, delta / animeTime));
                    }
                    if (inCnt - 1 >= 0)
                    {
                        if (lessonDatas[inCnt - 1].isLine != null)
                        {
                            lessonDatas[inCnt - 1].isLine.sizeDelta = new Vector2(lessonDatas[inCnt - 1].isBase.sizeDelta.x, Mathf.Lerp(20, 32, delta / animeTime));
                        }
                    }
                    float space = 0;
                    for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                    {
                        lessonDatas[cnt].isBase.anchoredPosition = new Vector2(360, -space - lessonDatas[cnt].isBase.sizeDelta.y / 2);
                        space += (lessonDatas[cnt].isBase.sizeDelta.y);
                        if (lessonDatas[cnt].isLine != null)
                        {
                            if (lessonDatas[cnt].isLine.gameObject.activeSelf)
                            {
                                lessonDatas[cnt].isLine.anchoredPosition = new Vector2(360, -space - lessonDatas[cnt].isLine.sizeDelta.y / 2);
                                space += lessonDatas[cnt].isLine.sizeDelta.y;

                            }
                            else
                            {
                                space += 20;
                            }

                        }
                    }
                    scrollRectSEx.verticalNormalizedPosition = Mathf.Lerp(startValue, target, delta / animeTime);

                    delta += Time.deltaTime;
                }


                // The loop ends with delta just under or past 0.2 s, so final sizes and positions
                // are set exactly here.
                lessonDatas[inCnt].isBase.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, day);
                if (lessonDatas[inCnt].isLine != null)
                {
                    lessonDatas[inCnt].isLine.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, 32);
                }
                if (inCnt - 1 >= 0)
                {
                    if (lessonDatas[inCnt - 1].isLine != null)
                    {
                        lessonDatas[inCnt - 1].isLine.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, 32);
                    }
                }

                float inSpace = 0;

                for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                {
                    lessonDatas[cnt].isBase.anchoredPosition = new Vector2(360, -inSpace - lessonDatas[cnt].isBase.sizeDelta.y / 2);
                    inSpace += lessonDatas[cnt].isBase.sizeDelta.y;
                    if (lessonDatas[cnt].isLine != null)
                    {
                        if (lessonDatas[cnt].isLine.gameObject.activeSelf)
                        {
                            lessonDatas[cnt].isLine.anchoredPosition = new Vector2(360, -inSpace - lessonDatas[cnt].isLine.sizeDelta.y / 2);
                            inSpace += lessonDatas[cnt].isLine.sizeDelta.y;
                        }
                        else
                        {
                            inSpace += 20;
                        }
                    }
                }
                scrollRectSEx.verticalNormalizedPosition = target;

            }
            else if (isTapCnt == inCnt)
            {
                //たたむ
                float many = lessonDatas[inCnt].isBase.sizeDelta.y;
                float today = 0;
                while (today < animeTime)
                {
                    //アニメーション
                    yield return null;
                    lessonDatas[inCnt].isBase.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, Mathf.Lerp(many, 154, today / animeTime));
                    if (lessonDatas[inCnt].isLine != null)
                    {
                        lessonDatas[inCnt].isLine.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, Mathf.Lerp(32, 20, today / animeTime));
                    }
                    if (inCnt - 1 >= 0)
                    {
                        if (lessonDatas[inCnt - 1].isLine != null)
                        {
                            lessonDatas[inCnt - 1].isLine.sizeDelta = new Vector2(lessonDatas[inCnt - 1].isBase.sizeDelta.x, Mathf.Lerp(32, 20, today / animeTime));
                        }
                    }
                    float space = 0;
                    for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                    {
                        lessonDatas[cnt].isBase.anchoredPosition = new Vector2(360, -space - lessonDatas[cnt].isBase.sizeDelta.y / 2);
                        space += (lessonDatas[cnt].isBase.sizeDelta.y);
                        if (lessonDatas[cnt].isLine != null)
                        {
                            if (lessonDatas[cnt].isLine.gameObject.activeSelf)
                            {
                                lessonDatas[cnt].isLine.anchoredPosition = new Vector2(360, -space - lessonDatas[cnt].isLine.sizeDelta.y / 2);
                                space += lessonDatas[cnt].isLine.sizeDelta.y;

                            }
                            else
                            {
                                space += 20;
                            }
                        }
                    }
                    scrollRectSEx.content.sizeDelta = new Vector2(0, space);
                    today += Time.deltaTime;
                }

                lessonDatas[inCnt].isBase.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, 154);
                if (lessonDatas[inCnt].isLine != null)
                {
                    lessonDatas[inCnt].isLine.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, 20);
                }
                if (inCnt - 1 >= 0)
                {
                    if (lessonDatas[inCnt - 1].isLine != null)
                    {
                        lessonDatas[inCnt - 1].isLine.sizeDelta = new Vector2(lessonDatas[inCnt - 1].isBase.sizeDelta.x, 20);
                    }
                }
                // Every separator that is still active is hidden, and each separator slot counts
                // 20 in the final stacking and content height.
                float inSpace = 0;
                for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                {
                    lessonDatas[cnt].isBase.anchoredPosition = new Vector2(360, -inSpace - lessonDatas[cnt].isBase.sizeDelta.y / 2);
                    inSpace += (lessonDatas[cnt].isBase.sizeDelta.y);
                    if (lessonDatas[cnt].isLine != null)
                    {
                        if (lessonDatas[cnt].isLine.gameObject.activeSelf)
                        {
                            lessonDatas[cnt].isLine.anchoredPosition = new Vector2(360, -inSpace - lessonDatas[cnt].isLine.sizeDelta.y / 2);
                            lessonDatas[cnt].isLine.gameObject.SetActive(false);
                        }
                        inSpace += 20;
                    }
                }

                scrollRectSEx.content.sizeDelta = new Vector2(0, inSpace);
                float space3 = 0;
                for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                {
                    space3 += (lessonDatas[cnt].isBase.sizeDelta.y);
                    if (lessonDatas[cnt].isLine != null)
                    {
                        space3 += 20;
                    }
                }
                scrollRectSEx.content.sizeDelta = new Vector2(0, space3);

                // LessonClose destroys the content buttons only after the collapse animation, so
                // they stay visible while the row shrinks.
                LessonClose(inCnt);
                isTapCnt = -1;
            }
            else
            {
                //titleを生やす
                float day = LessonOpen(inList, inCnt);
                // many is the current height of the row being closed, so it can shrink smoothly
                // while row inCnt grows from 154 to its new height.
                float many = lessonDatas[isTapCnt].isBase.sizeDelta.y;

                float allsize = 0;
                for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                {
                    if (inCnt == cnt)
                    {
                        //今開きたいやつ
                        allsize += day;
                    }
                    else if (isTapCnt == cnt)
                    {
                        //今閉じたいやつ
                        allsize += 154;
                    }
                    else
                    {
                        allsize += (lessonDatas[cnt].isBase.sizeDelta.y);
                    }

                    if (lessonDatas[cnt].isLine != null)
                    {
                        if (inCnt == cnt)
                        {
                            allsize += (32);
                            lessonDatas[cnt].isLine.gameObject.SetActive(true);
                        }
                        else if (inCnt - 1 == cnt)
                        {
                            //1つ上のやつ
                            allsize += (32);
                            lessonDatas[cnt].isLine.gameObject.SetActive(true);
                        }
                        else
                        {
                            allsize += (20);
                        }
                    }
                }
                //スクロール
                float inSize2 = 0;
                // inSize2 is the top offset of the newly opened row after the swap. The closing
                // row counts as 154, and separators count 32 next to the new row and 20 elsewhere.
                for (int cnt = 0; cnt < inCnt; cnt++)
                {
                    {
                        if (isTapCnt == cnt)
                        {
                            inSize2 += (154);
                        }
                        else
                        {
                            inSize2 += (lessonDatas[cnt].isBase.sizeDelta.y);
                        }


                        if (lessonDatas[cnt].isLine != null)
                        {
                            if (inCnt == cnt)
                            {
                                inSize2 += (32);
                            }
                            else if (inCnt - 1 == cnt)
                            {
                                inSize2 += (32);
                            }
                            else
                            {
                                inSize2 += (20);
                            }
                        }
                    }
                }

                RectTransform viewRect = scrollRectSEx.GetComponent<RectTransform>();
                float target = scrollRectSEx.verticalNormalizedPosition;
                if (allsize >= viewRect.sizeDelta.y)
                {
                    target = 1 - (inSize2 / (scrollRectSEx.content.sizeDelta.y - viewRect.sizeDelta.y));
                    if (target < 0)
                    {
                        target = 0;
                    }
                }

                float startPosition = scrollRectSEx.content.anchoredPosition.y;
                for (float delta = 0; delta < animeTime; delta += Time.deltaTime)
                {
                    //アニメーション
                    yield return null;
                    lessonDatas[inCnt].isBase.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, Mathf.Lerp(154, day, delta / animeTime));
                    lessonDatas[isTapCnt].isBase.sizeDelta = new Vector2(lessonDatas[isTapCnt].isBase.sizeDelta.x, Mathf.Lerp(many, 154, delta / animeTime));

                    float idouheight = Mathf.Lerp(20, 32, delta / animeTime);
                    float idouheight2 = Mathf.Lerp(32, 20, delta / animeTime);
                    float space = 0;
                    for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                    {
                        lessonDatas[cnt].isBase.anchoredPosition = new Vector2(360, -space - lessonDatas[cnt].isBase.sizeDelta.y / 2);
                        space += (lessonDatas[cnt].isBase.sizeDelta.y);
                        if (lessonDatas[cnt].isLine != null)
                        {
                            if (inCnt == cnt)
                            {
                                // A separator already at 32 because it touched the old row is left
                                // alone. Other separators next to the new row grow from 20 to 32,
                                // and every other active one shrinks from 32 to 20.
                                if (isTapCnt - 1 != cnt)
                                {
                                    lessonDatas[cnt].isLine.sizeDelta = new Vector2(360, idouheight);
                                }
                            }
                            else if (inCnt - 1 == cnt)
                            {
                                if (isTapCnt != cnt)
                                {
                                    lessonDatas[cnt].isLine.sizeDelta = new Vector2(360, idouheight);
                                }
                            }
                            else if (lessonDatas[cnt].isLine.gameObject.activeSelf)
                            {
                                lessonDatas[cnt].isLine.sizeDelta = new Vector2(360, idouheight2);
                            }

                            lessonDatas[cnt].isLine.anchoredPosition = new Vector2(360, -space - lessonDatas[cnt].isLine.sizeDelta.y / 2);
                            space += lessonDatas[cnt].isLine.sizeDelta.y;
                        }
                    }
                    scrollRectSEx.content.sizeDelta = new Vector2(0, space);

                    // A target already clamped to 0 stays at the bottom. Otherwise it is
                    // recomputed each frame because the content height keeps changing.
                    if (target != 0)
                    {
                        target = 1 - (inSize2 / (scrollRectSEx.content.sizeDelta.y - viewRect.sizeDelta.y));
                        if (target < 0)
                        {
                            target = 0;
                        }
                    }

                    // The starting scroll offset is captured in pixels and converted to a
                    // normalized value with the current content height, so the interpolation
                    // starts from the same pixel position while the content resizes.
                    float startValue3 = 1 - (startPosition / (scrollRectSEx.content.sizeDelta.y - viewRect.sizeDelta.y));
                    scrollRectSEx.verticalNormalizedPosition = Mathf.Lerp(startValue3, target, delta / animeTime);
                }

                lessonDatas[inCnt].isBase.sizeDelta = new Vector2(lessonDatas[inCnt].isBase.sizeDelta.x, day);
                lessonDatas[isTapCnt].isBase.sizeDelta = new Vector2(lessonDatas[isTapCnt].isBase.sizeDelta.x, 154);
                float space2 = 0;
                for (int cnt = 0; cnt < lessonDatas.Count; cnt++)
                {
                    lessonDatas[cnt].isBase.anchoredPosition = new Vector2(360, -space2 - lessonDatas[cnt].isBase.sizeDelta.y / 2);
                    space2 += (lessonDatas[cnt].isBase.sizeDelta.y);
                    if (lessonDatas[cnt].isLine != null)
                    {
                        if (inCnt == cnt)
                        {
                            lessonDatas[cnt].isLine.sizeDelta = new Vector2(360, 32);
                        }
                        else if (inCnt - 1 == cnt)
                        {
                            lessonDatas[cnt].isLine.sizeDelta = new Vector2(360, 32);
                        }
                        else
                        {
                            // After the swap, only the separators above and below the new row stay
                            // active at 32; every other separator is reset to 20 and hidden.
                            lessonDatas[cnt].isLine.sizeDelta = new Vector2(360, 20);
                            lessonDatas[cnt].isLine.gameObject.SetActive(false);
                        }
                        lessonDatas[cnt].isLine.anchoredPosition = new Vector2(360, -space2 - lessonDatas[cnt].isLine.sizeDelta.y / 2);
                        space2 += (lessonDatas[cnt].isLine.sizeDelta.y);
                    }
                }
                scrollRectSEx.content.sizeDelta = new Vector2(0, space2);

                if (target != 0)
                {
                    target = 1 - (inSize2 / (scrollRectSEx.content.sizeDelta.y - viewRect.sizeDelta.y));
                    if (target < 0)
                    {
                        target = 0;
                    }
                }

                scrollRectSEx.verticalNormalizedPosition = target;

                // The old row's content is destroyed only after the animation, and isTapCnt then
                // points at the newly opened row.
                LessonClose(isTapCnt);
                isTapCnt = inCnt;
            }
            isWait = false;
        }

        /// <summary>
        /// Returns the expanded row height, or 0 when inCnt is out of range, in which case nothing
        /// else happens. It records the lesson in PlayData, hides the row arrow, and stacks a
        /// 60-high group header above each run of consecutive contents with the same contentCase,
        /// then the content buttons.
        /// </summary>
        public float LessonOpen(Project.Common.WebApiManager.OrganizationLessonListResponse.LessonList inList, int inCnt)
        {
            float ret = 0;

            if (inCnt < lessonDatas.Count)
            {
                Project.Common.PlayData.Instance.isOrganizationLessonLists = inList;

                lessonDatas[inCnt].isCellController.SetArrrow(false);
                int befor = -1;
                float inAis = -150;

                for (int cnt = 0; cnt < inList.contens.Count; cnt++)
                {
                    Debug.Log("inList.contens[cnt] " + inList.contens[cnt].contentCase + ":" + inList.contens[cnt].title + ":" + inList.contens[cnt].contentID + ":" + inList.contens[cnt].mode + ":" + inList.contens[cnt].lpt + ":" + inList.contens[cnt].status);
                    var contentBefor = inList.contens[cnt];
                    Project.Common.WebApiManager.OrganizationLessonListResponse.ContentList contentNext = null;
                    if (cnt + 1 < inList.contens.Count)
                    {
                        contentNext = inList.contens[cnt + 1];
                    }

                    if (befor != contentBefor.contentCase)
                    {
                        string img = "Textures/group_list_s/g_l_s_contents_09";
                        // contentCase values that are not listed keep the default texture, the
                        // same one as case 101.
                        switch (contentBefor.contentCase)
                        {
                            case 101:
                                img = "Textures/group_list_s/g_l_s_contents_09";
                                break;
                            case 302:
                                img = "Textures/group_list_s/g_l_s_contents_06";
                                break;
                            case 403:
                                img = "Textures/group_list_s/g_l_s_contents_07";
                                break;

                            case 504:
                                img = "Textures/group_list_s/g_l_s_contents_00";
                                break;
                            case 505:
                                img = "Textures/group_list_s/g_l_s_contents_01";
                                break;
                            case 506:
                                img = "Textures/group_list_s/g_l_s_contents_02";
                                break;
                            case 507:
                                img = "Textures/group_list_s/g_l_s_contents_04";
                                break;
                            case 508:
                                img = "Textures/group_list_s/g_l_s_contents_03";
                                break;
                            case 509:
                                img = "Textures/group_list_s/g_l_s_contents_05";
                                break;
                            case 510:
                                img = "Textures/group_list_s/g_l_s_contents_11";
                                break;
                            case 511:
                                img = "Textures/group_list_s/g_l_s_contents_12";
                                break;

                            case 612:
                                img = "Textures/group_list_s/g_l_s_contents_08";
                                break;
                            case 613:
                                img = "Textures/group_list_s/g_l_s_contents_10";
                                break;

                            case 714:
                                img = "Textures/group_list_s/g_l_s_contents_13";
                                break;
                            case 715:
                                img = "Textures/group_list_s/g_l_s_contents_14";
                                break;
                            case 716:
                                img = "Textures/group_list_s/g_l_s_contents_15";
                                break;
                        }
                        Image qaq = Project.Common.InterfaceUI.CreateImage(lessonDatas[inCnt].isBack, "title", img);
                        qaq.raycastTarget = false;
                        Project.Common.InterfaceRectTransform.SetType(qaq.rectTransform, Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(-5, inAis), new Vector2(713, 60));
                        // inAis starts at -150 and moves down: 120 after a header, 140 after a
                        // button followed by one of the same case, and 90 otherwise. For cases [A,
                        // A, B] it goes -150 → -270 → -410 → -500 → -620 → -710.
                        inAis -= 120;
                        befor = contentBefor.contentCase;

                        Debug.Log("contentCase " + befor + ":" + inAis);
                    }
                    // change tells the button that the next content belongs to the same group.
                    bool change = false;
                    if (contentNext != null)
                    {
                        if (contentNext.contentCase == contentBefor.contentCase)
                        {
                            change = true;
                        }

                    }
                    GameObject ss = GameObject.Instantiate(CellSButtonPrefab);
                    ss.transform.SetParent(lessonDatas[inCnt].isBack, false);
                    ss.GetComponent<Project.Common.StudyHome_S_CellButtonController>().SetRole(
                        contentBefor,
                        (data, count) => LessonButton(data, count),
                        change, cnt
                        );
                    RectTransform rectAis = ss.GetComponent<RectTransform>();
                    Project.Common.InterfaceRectTransform.SetType(rectAis, Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(0, inAis), rectAis.sizeDelta);
                    if (contentNext != null)
                    {
                        if (contentNext.contentCase != contentBefor.contentCase)
                        {
                            inAis -= 90;
                        }
                        else
                        {
                            inAis -= 140;
                        }
                    }
                    else
                    {
                        inAis -= 90;
                    }

                    // Each new button is moved to first sibling, so buttons placed earlier draw
                    // above later ones.
                    rectAis.SetAsFirstSibling();
                    Debug.Log("nextcontent.contentCase" + befor + ":" + inAis);
                }
                //背景
                Project.Common.InterfaceRectTransform.SetType(lessonDatas[inCnt].isBack, Project.Common.InterfaceRectTransformType.MiddleCenter, new Vector2(3, inAis / 2 + 57), new Vector2(713, -inAis - 10));
                ret = -inAis;
                ret += 10;
                float day = lessonDatas[inCnt].isBack.sizeDelta.y;
                day -= 123;
                // The filter value is the background height minus 123, times 20. A 700 background
                // gives 577 × 20 = 11540.
                lessonDatas[inCnt].isCellController.SetFilter((int)(day * 20f));
                // Saved so that STUDYTOSUBSTUDY can expand this lesson again after returning.
                Project.Common.PlayData.Instance.PlayGameInfo.lessonCount = inCnt;
            }
            return ret;
        }

        /// <summary>
        /// Undoes LessonOpen for row inCnt: shows the arrow, sets the filter back to 280, destroys
        /// every header and button under the background, and restores its 713×137 collapsed
        /// rectangle. Out-of-range indexes are ignored.
        /// </summary>
        public void LessonClose(int inCnt)
        {
            if (inCnt < lessonDatas.Count)
            {


                lessonDatas[inCnt].isCellController.SetArrrow(true);
                lessonDatas[inCnt].isCellController.SetFilter(280);
                foreach (Transform ss in lessonDatas[inCnt].isBack)
                {
                    Destroy(ss.gameObject);
                }
                Project.Common.InterfaceRectTransform.SetType(lessonDatas[inCnt].isBack, Project.Common.InterfaceRectTransformType.MiddleCenter, new Vector2(3, -16.5f), new Vector2(713, 137));
            }
        }

        /// <summary>
        /// Not guarded by isWait. It stores the tapped content index and the lesson list's
        /// childrenFlg as a bool in PlayData before opening the quest detail popup with the same
        /// values.
        /// </summary>
        public void LessonButton(Project.Common.WebApiManager.OrganizationLessonListResponse.ContentList inData, int count)
        {
            bool change = false;
            if (isStudyHomeApiController.isOrganizationLessonListResponse.childrenFlg != 0) change = true;
            
            Project.Common.PlayData.Instance.isOrganizationCount = count;
            Project.Common.PlayData.Instance.isOrgChild = change;

            Project.Common.PopupManager.GetPopupQuestDetailGroup(inData,change,count);
        }

        private IEnumerator GotoTop()
        {
            scrollRectSEx.verticalNormalizedPosition = 1;
            yield return null;
        }

        private IEnumerator GotoBottom()
        {
            for (int cnt = 0; cnt < 3; cnt++)
            {
                scrollRectSEx.verticalNormalizedPosition = 0;
                yield return null;
            }
        }
        /// <summary>
        /// Shared busy flag checked by the click handlers and back-button callbacks. It starts
        /// true, so input is ignored until SubMenuAnimation clears it.
        /// </summary>
        private bool isWait = true;
        /// <summary>
        /// Index in lessonDatas of the expanded lesson row, or -1 when every row is collapsed.
        /// </summary>
        private int isTapCnt = -1;
        /// <summary>
        /// One entry per lesson row in list order, rebuilt by SetLessonList. LessonCloseOpen,
        /// LessonOpen and LessonClose index it with the row numbers the cells report.
        /// </summary>
        List<LessonData> lessonDatas = new List<LessonData>();
    }
}
