/*
 * Runs the home scene. Start clears game results, attaches one API data component per data kind,
 * and LoadBaseObject loads the shared background before opening the Home page. Every page change,
 * forward through PageJump or backward through Back, runs the LoadPageObject coroutine: it fades
 * out, detaches the shop interior, clears the old page, fetches the new page's data, builds its
 * prefab, updates the header and fades back in. The isWait flag admits one switch at a time, and
 * m_pageHistory holds the pages the back button returns to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Project.Common;
using Project.MarineAquariumHome;

namespace Project.Home
{
    /// <summary>
    /// ホームシーンの開始と、ホーム内のページ切り替えを受け持つ
    /// </summary>
    public class HomeManager : MonoBehaviour
    {
        /// <summary>
        /// ホーム内のページ。ResourceAccessorForPageJumpがこの値でページのプレハブを選ぶ
        /// </summary>
        public enum PageType
        {
            Home,
            Map,
            Study,
            StudyChartMedium,
            StudyChartSmall,
            Story,
            Training,
            SayItSelect,
            SayItSelectPack,
            SpeachTraining,
            SpeachTrainingGenre,
            SpeachTrainingTopic,
            MiniLesson,
            RolePlay,
            SmallItemSelect,
            Collection,
            Interior,
            Purchase,
            Guild,
            Menu,
            Help,
            Option,
            MicSetting,
            Contact,
            Terms,
            License,
            News,
            Vocabulary,
            Sentence,
        }

        /// <summary>
        /// Set in Awake and cleared in OnDestroy, but only by the instance it points to.
        /// </summary>
        private static HomeManager isInstance = null;

        // ページが使うデータ
        [HideInInspector]
        public HomeApiController isHomeApiControer;
        [HideInInspector]
        public StudyMapApiData isStudyMapApiData;
        [HideInInspector]
        public StoryApiData isStoryApiData;
        [HideInInspector]
        public InventoryApiData isInventoryApiData;
        [HideInInspector]
        public ChargesApiData isChargesApiData;
        [HideInInspector]
        public SettingApiData isSettingApiData;
        [HideInInspector]
        public NewsApiData isNewsApiData;

        // フェード前後の演出待ち
        public bool isFadeInWait;
        /// <summary>
        /// Both wait flags are read only by LoadPageObject, which keeps yielding while the matching
        /// flag is true after running its fade hook. A hook that sets a flag must clear it later,
        /// or the switch never finishes and isWait stays true.
        /// </summary>
        public bool isFadeOutWait;

        /// <summary>
        /// The main UI parent from InitializeUI; the background and every page prefab are created
        /// under it.
        /// </summary>
        private Transform m_parentTransform;
        /// <summary>
        /// Null until LoadBaseObject has run, which is why SetHeaderInfo checks it.
        /// </summary>
        private CommonBgController m_commonBgController;

        /// <summary>
        /// Changed only after the new page's data has loaded. During fade-out and loading it still
        /// names the old page, which LoadPageObject hands to ResourceAccessorForPageJump.Clear.
        /// </summary>
        private PageType m_nowPage = PageType.Home;
        // 戻るボタン用のページ履歴
        private List<PageType> m_pageHistory = new List<PageType>();
        // ページ切り替え中
        private bool isWait = true;

        /// <summary>
        /// Cleared at the start of every switch. Only an action set while a switch is running, for
        /// example by the new page as it loads, is run after that switch's fade-in.
        /// </summary>
        UnityAction m_fadeInAction = null;
        /// <summary>
        /// Run once before the next fade-out and then dropped, so it affects a single switch.
        /// </summary>
        UnityAction m_fadeOutAction = null;

        /// <summary>
        /// 戻るボタンを出さないページ(ここへ移ると履歴を消す)
        /// </summary>
        private static readonly List<PageType> TOP_PAGES = new List<PageType>
        {
            PageType.Home,
            PageType.Study,
            PageType.Training,
            PageType.Collection,
            PageType.Menu,
        };

        public static HomeManager Instance()
        {
            // Falls back to a scene search when called before any Awake has run or after the
            // instance was destroyed. It returns null if no HomeManager exists in the scene.
            if (isInstance == null)
            {
                isInstance = FindObjectOfType<HomeManager>();
            }
            return isInstance;
        }

        void Awake()
        {
            isInstance = this;
        }

        void OnDestroy()
        {
            // Only the instance currently referenced clears the reference, so destroying some
            // other HomeManager leaves it intact.
            if (isInstance == this)
            {
                isInstance = null;
            }
        }

        void Start()
        {
            // Any game result left over is cleared on entering the home scene.
            PlayData.Instance.GameResultClear();
            m_parentTransform = GetComponent<InitializeUI>().GetMain();

            // The API components live on this GameObject and exist before any page loads, because
            // LoadPageData and the pages reach them through these public fields.
            isHomeApiControer = gameObject.AddComponent<HomeApiController>();
            isStudyMapApiData = gameObject.AddComponent<StudyMapApiData>();
            isStoryApiData = gameObject.AddComponent<StoryApiData>();
            isInventoryApiData = gameObject.AddComponent<InventoryApiData>();
            isChargesApiData = gameObject.AddComponent<ChargesApiData>();
            isSettingApiData = gameObject.AddComponent<SettingApiData>();
            isNewsApiData = gameObject.AddComponent<NewsApiData>();

            // isWait starts true, so any PageJump made before LoadBaseObject finishes is dropped.
            StartCoroutine(LoadBaseObject());
        }

        /// <summary>
        /// 背景を読み込んでからホームページを開く
        /// </summary>
        private IEnumerator LoadBaseObject()
        {
            GameObject obj = ResourceAccessor.GetPrefab("root_common_bg_layout_root", m_parentTransform);
            // 学習ホーム用のヘッダーはホームでは使わない
            Destroy(obj.GetComponent<CommonBgControllerStudy>());
            // This background controller supplies the title, the back button and the header for
            // every page.
            m_commonBgController = obj.GetComponent<CommonBgController>();
            // Destroy takes effect at the end of the frame, so one frame passes before the first
            // page is opened.
            yield return null;

            // The flag must be cleared first, or the PageJump below would be ignored like any
            // request made during a switch.
            isWait = false;
            PageJump(PageType.Home);
        }

        //////////////////////////////////////////
        //  ページ遷移
        //////////////////////////////////////////

        /// <summary>
        /// ページを切り替える。切り替え中と同じページへの移動は無視する
        /// </summary>
        public void PageJump(PageType pageType)
        {
            if (isWait)
            {
                Debug.Log("ページ切り替え中：" + pageType);
                return;
            }
            // Set before the coroutine starts and cleared only at the end of LoadPageObject.
            isWait = true;

            // Jumping to a top page (Home, Study, Training, Collection or Menu) forgets all
            // history; any other page pushes the page being left. Example: Home to Study gives an
            // empty history, then StudyChartMedium gives [Study], then StudyChartSmall gives
            // [Study, StudyChartMedium]. Back from there returns to StudyChartMedium and leaves
            // [Study].
            if (TOP_PAGES.Contains(pageType))
            {
                m_pageHistory.Clear();
            }
            else
            {
                m_pageHistory.Add(m_nowPage);
            }
            StartCoroutine(LoadPageObject(pageType));
        }

        /// <summary>
        /// ホーム(店舗)へ戻る
        /// </summary>
        public void GoToHome()
        {
            PageJump(PageType.Home);
        }

        /// <summary>
        /// 表示中(切り替え中なら切り替え先)のページ
        /// </summary>
        public PageType GetNowPage()
        {
            return m_nowPage;
        }

        /// <summary>
        /// 履歴の一つ前のページへ戻る
        /// </summary>
        private void Back()
        {
            // Private, and handed to the header through SetEvent in LoadPageObject. With an empty
            // history or a switch in progress it does nothing.
            if (isWait || m_pageHistory.Count == 0)
            {
                return;
            }
            isWait = true;

            // The last entry is popped and nothing is pushed, so each Back shortens the history by
            // one.
            PageType backPage = m_pageHistory[m_pageHistory.Count - 1];
            m_pageHistory.RemoveAt(m_pageHistory.Count - 1);

            // 冒険チャートの中項目から戻るときは、一つ前の中項目を選び直す
            if (m_nowPage == PageType.StudyChartMedium)
            {
                // The last id in mediumHistory is dropped, and the one before it becomes
                // SelectedStudyChartContents, which LoadPageData reads for StudyChartMedium.
                // Example: [3, 7] becomes [3] and selects 3. A single entry empties the list and
                // leaves the selection as it was.
                List<int> history = isStudyMapApiData.mediumHistory;
                if (history.Count > 0)
                {
                    history.RemoveAt(history.Count - 1);
                }
                if (history.Count > 0)
                {
                    PlayData.Instance.SelectedStudyChartContents = history[history.Count - 1];
                }
            }
            // Uses the same coroutine as PageJump, so going back also fades and reloads the page's
            // data.
            StartCoroutine(LoadPageObject(backPage));
        }

        //////////////////////////////////////////
        //  フェード関連
        //////////////////////////////////////////

        /// <summary>
        /// フェードイン後に実行するデリゲートをセット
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
        /// 新しいページのデータとプレハブを読み込み、フェードで切り替える
        /// </summary>
        private IEnumerator LoadPageObject(PageType newPage)
        {
            // The hook runs before anything else, and the switch waits on isFadeOutWait only when
            // a hook was set.
            if (m_fadeOutAction != null)
            {
                m_fadeOutAction();
                while (isFadeOutWait)
                {
                    yield return null;
                }
                // Consumed here, so the hook applies to this switch only.
                m_fadeOutAction = null;
            }
            m_fadeInAction = null;

            // The screen is fully faded out before anything is torn down, so the swap is never
            // seen.
            FadeManager.FadeOut();
            while (FadeManager.IsFade())
            {
                yield return null;
            }

            // Captured before m_nowPage changes, because Clear needs the page being left.
            PageType oldPage = m_nowPage;
            // 店舗の内装はどのページにも属さないので、ページを消す前に外しておく
            if (ShopEditManager.Instance.isInterior)
            {
                // Moved to the scene root and hidden so it outlives the Clear of the old page.
                // Only ShowInterior, for Home or Interior, shows it again; on every other page it
                // stays hidden.
                ShopEditManager.Instance.isInteriorController.transform.SetParent(null, false);
                ShopEditManager.Instance.isInteriorController.gameObject.SetActive(false);
            }
            ResourceAccessorForPageJump.Clear(oldPage);

            // ページのデータ
            yield return LoadPageData(newPage);

            // Set after the data load and before the prefab is created.
            m_nowPage = newPage;
            GameObject page = ResourceAccessorForPageJump.GetPagePrefab(newPage, m_parentTransform);
            // If no prefab comes back, the switch still updates the header and fades in, with no
            // page shown.
            if (page != null)
            {
                // Only Home and Interior show the shop interior; Interior opens it in edit mode.
                if (newPage == PageType.Home || newPage == PageType.Interior)
                {
                    ShowInterior(page.transform, newPage == PageType.Interior);
                }
                // Only the pages listed in IsWaitReady are held back: the loop yields until the
                // page sets isReady. A page without PrefabObjectBase is shown at once. Example:
                // Story waits for isReady, Map does not.
                PrefabObjectBase pageBase = page.GetComponent<PrefabObjectBase>();
                // ページの準備ができてから見せる
                while (pageBase != null && !pageBase.isReady && IsWaitReady(newPage))
                {
                    yield return null;
                }
            }

            // The header is updated while the screen is still dark.
            m_commonBgController.ChangeTitle(newPage);
            // The back button shows only with a non-empty history, so it is hidden on top pages,
            // whose jump cleared the history.
            m_commonBgController.SetBack(m_pageHistory.Count > 0);
            // Back is handed over again on every switch, so the header always calls this manager's
            // Back.
            m_commonBgController.SetEvent(Back);
            SetHeaderInfo();

            FadeManager.FadeIn();
            while (FadeManager.IsFade())
            {
                yield return null;
            }

            // Only a hook set during this switch can be here, because the field was cleared at the
            // start; it is not cleared afterwards.
            if (m_fadeInAction != null)
            {
                m_fadeInAction();
                while (isFadeInWait)
                {
                    yield return null;
                }
            }

            // From here on a new PageJump or Back is accepted.
            isWait = false;
        }

        /// <summary>
        /// 準備完了(isReady)を立てるページ
        /// </summary>
        private bool IsWaitReady(PageType pageType)
        {
            // Any other page is shown as soon as its prefab exists, without waiting for isReady.
            return pageType == PageType.Collection || pageType == PageType.Story ||
                   pageType == PageType.Vocabulary || pageType == PageType.Sentence;
        }

        /// <summary>
        /// ページを開く前に必要なデータを通信で取得する
        /// </summary>
        private IEnumerator LoadPageData(PageType pageType)
        {
            // Pages not listed here open without fetching any data first.
            switch (pageType)
            {
                case PageType.Home:
                    yield return isHomeApiControer.HomeShop();
                    break;
                case PageType.Map:
                    yield return isHomeApiControer.HomeShopList(PlayData.Instance.UserID);
                    break;
                case PageType.Study:
                    yield return isStudyMapApiData.Major();
                    break;
                case PageType.StudyChartMedium:
                    {
                        // The contents id, as a string, keys the cache of medium lists; a hit
                        // reuses the stored list with no request.
                        int contentsId = PlayData.Instance.SelectedStudyChartContents;
                        List<StudyChartMediumItem> cache;
                        // 取得済みの中項目は通信しない
                        if (isStudyMapApiData.mediumStackDict.TryGetValue(contentsId.ToString(), out cache))
                        {
                            isStudyMapApiData.mediumItemList = cache;
                        }
                        else
                        {
                            yield return isStudyMapApiData.Medium(contentsId);
                        }
                    }
                    break;
                case PageType.StudyChartSmall:
                    {
                        int contentsId = PlayData.Instance.SelectedStudyChartContents;
                        int subContentsId = PlayData.Instance.SelectedStudyChartSubContents;
                        List<StudyChartSmallItem> cache;
                        // The key joins the two ids with no separator, for example contents 4 and
                        // sub 12 give "412".
                        if (isStudyMapApiData.smallStackDict.TryGetValue(string.Format("{0}{1}", contentsId, subContentsId), out cache))
                        {
                            isStudyMapApiData.smallItemList = cache;
                        }
                        else
                        {
                            yield return isStudyMapApiData.Small(contentsId, subContentsId);
                        }
                    }
                    break;
                case PageType.Story:
                    yield return isStoryApiData.EpisodeList();
                    break;
                case PageType.Purchase:
                    yield return isChargesApiData.GetList();
                    break;
                case PageType.Option:
                // Option and MicSetting both load the same settings.
                case PageType.MicSetting:
                    yield return isSettingApiData.SettingLoad();
                    break;
                case PageType.News:
                    yield return isNewsApiData.NoticeList();
                    break;
            }
        }

        /// <summary>
        /// 店舗の内装をページの下に置く。模様替えページでは編集モードにする
        /// </summary>
        private void ShowInterior(Transform page, bool isEdit)
        {
            // With no interior, Home and Interior open without it.
            if (!ShopEditManager.Instance.isInterior)
            {
                return;
            }
            InteriorController interior = ShopEditManager.Instance.isInteriorController;
            interior.gameObject.SetActive(true);
            // SetParent with false keeps the interior's local layout values. Making it the first
            // sibling draws it before the page's other children, so they appear over it.
            interior.transform.SetParent(page, false);
            interior.transform.SetAsFirstSibling();
            if (isEdit)
            {
                // The Interior page puts the interior into its edit base state. The Home page
                // resets ShopEditManager's selection data, then switches the interior to view
                // mode.
                interior.SetChangeEditBase();
            }
            else
            {
                ShopEditManager.Instance.ResetSelectData();
                interior.SetChangeView();
            }
        }

        //////////////////////////////////////////
        //  ヘッダー、ポップアップ
        //////////////////////////////////////////

        /// <summary>
        /// ヘッダーの店舗情報を更新する
        /// </summary>
        public void SetHeaderInfo()
        {
            // Does nothing before LoadBaseObject has created the background.
            if (m_commonBgController != null)
            {
                m_commonBgController.SetHeaderInfo();
            }
        }

        /// <summary>
        /// 大ポップアップを出す
        /// </summary>
        public GameObject GetPopupLarge()
        {
            // Pass-through to PopupManager.
            return PopupManager.GetPopupLarge();
        }

        /// <summary>
        /// ポップアップを表示中か
        /// </summary>
        public bool IsExistPopUp()
        {
            // Pass-through to PopupManager.
            return PopupManager.IsExistPopUp();
        }
    }
}
