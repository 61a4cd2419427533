/*
 * Static helpers that spawn popup prefabs by resource key under the canvas root, set up their
 * controller components, and clear them again by the same keys. Every spawn goes through GetPopup,
 * which resolves the parent, gets the prefab from ResourceAccessor, moves it to the front of its
 * siblings and re-enables the EventSystem. Each Release method passes one key to
 * ResourceAccessor.PopupClear, so a popup is released by the key it was created with. ReleasePopup
 * is the fallback button action for the small and error popups when the caller passes none. The
 * error popup is a small popup cached in a static field until ReleaseErrorPopup runs, so error
 * messages reuse one instance.
 */
using UnityEngine;
using Project.Common;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Project.Common
{
    /// <summary>
    /// ポップアップ制御
    /// </summary>
    public class PopupManager : MonoBehaviour
    {
       /// <summary>
       /// All members are static, so instances carry no state and this constructor does nothing.
       /// </summary>
       public PopupManager()
        {
        }

        /// <summary>
        /// Cached error popup. GetErrorPopup sets it, ReleaseErrorPopup clears it and
        /// IsExistErrorPopUp reads it. It is created through GetPopupSmall, so it shares the
        /// small-popup resource key with ordinary small popups.
        /// </summary>
        static GameObject m_errorPopupObj = null;

        /// <summary>
        /// ポップアップの親オブジェクト取得
        /// </summary>
        /// <returns>親のTransform</returns>
        static Transform GetParentTran()
        {
            // GameObject.Find searches only active objects by name, so an active object named
            // uGuiCanvas must exist whenever a popup is spawned without an explicit parent.
            return GameObject.Find("uGuiCanvas").transform;
        }

        /// <summary>
        /// テキストなどのオブジェクトにイベントをする
        /// </summary>
        static void EventSystemEnable()
        {
            // FindObjectOfType returns the first active EventSystem it finds, so one must exist;
            // enabling it lets UI input reach the new popup.
            FindObjectOfType<EventSystem>().enabled = true;
        }

        /// <summary>
        /// ポップアップオブジェクト取得
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        static GameObject GetPopup(string key, Transform parentTran = null)
        {
            // A null parent falls back to the canvas root, so callers pass a transform only to
            // nest the popup somewhere else.
            if (parentTran == null)
            {
                parentTran = GetParentTran();
            }

            // The returned instance is placed under parentTran, and the same key is later handed
            // to PopupClear to release it.
            GameObject obj = ResourceAccessor.GetPrefab(key, parentTran);

            if (obj != null)
            {
                // uGUI draws later siblings over earlier ones, so moving the popup last puts it in
                // front of everything else under the same parent.
                obj.transform.SetAsLastSibling();
            }

            // The EventSystem is enabled even when the prefab came back null.
            EventSystemEnable();

            return obj;
        }

        /// <summary>
        /// ポップアップ小オブジェクト取得
        /// </summary>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupSmall(Transform parentTran = null)
        {
            // ReleasePopupS and ReleaseErrorPopup both clear this same key.
            return GetPopup("root_popup_s_layout_root", parentTran);
        }

        /// <summary>
        /// OKのみのスモールポップアップ取得（リソース解放はポップアップオブジェクト内で実装しない）
        /// </summary>
        /// <param name="message">小ポップアップメッセージ</param>
        /// <param name="okAction">タップアクション</param>
        public static void GetOkPopupSmall(string message,UnityAction okAction)
        {
            // An empty title and normal info level give a plain message popup, unlike the error
            // style used in ShowErrorPopup.
            PopupS_Controller.TitleType titleType = PopupS_Controller.TitleType.Empty;
            PopupS_Controller.InfoLevel yesInfoLevel = PopupS_Controller.InfoLevel.Normal;
            // With no okAction, tapping OK runs ReleasePopup, which clears every popup kind it
            // lists, not just this one.
            GetPopupSmall().GetComponent<PopupS_Controller>().OkPopup(titleType, yesInfoLevel, message, (okAction != null) ? okAction : ReleasePopup,false);
        }

        /// <summary>
        /// OK・キャンセルのスモールポップアップ取得（リソース解放はポップアップオブジェクト内で実装しない）
        /// </summary>
        /// <param name="message">小ポップアップメッセージ</param>
        /// <param name="okAction">タップアクション1</param>
        /// <param name="cancelAction">タップアクション2</param>
        public static void GetOkCancelPopupSmall(string message, UnityAction okAction, UnityAction cancelAction)
        {
            PopupS_Controller.TitleType titleType = PopupS_Controller.TitleType.Empty;
            PopupS_Controller.InfoLevel yesInfoLevel = PopupS_Controller.InfoLevel.Normal;
            // Each missing action is replaced by ReleasePopup on its own, so passing only okAction
            // still lets cancel close all popups.
            GetPopupSmall().GetComponent<PopupS_Controller>().OkCancelPopup(titleType, yesInfoLevel, message, (okAction != null) ? okAction : ReleasePopup, (cancelAction != null) ? cancelAction : ReleasePopup);


        }

        /// <summary>
        /// ポップアップ中オブジェクト取得
        /// </summary>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupMiddle(Transform parentTran = null)
        {
            // Middle popups also host the connection-retry dialog in ShowConnectRetryPopup.
            return GetPopup("root_popup_m_layout_root", parentTran);
        }


        /// <summary>
        /// ポップアップ大オブジェクト取得
        /// </summary>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupLarge(Transform parentTran = null)
        {
            return GetPopup("root_popup_l_layout_root", parentTran);
        }

        /// <summary>
        /// 売却ポップアップの引き出し
        /// </summary>
        public static GameObject GetPopupNum(Item item, UnityAction<int> sellAction, Transform parentTran = null)
        {
            GameObject obj = GetPopup("root_popup_num_layout_root", parentTran);
            // The controller is set up right after spawning, so item and sellAction are in place
            // before the next frame.
            obj.GetComponent<PopupNum>().SellSetup(item, sellAction);
            return obj;
        }

        /// <summary>
        /// クエストの詳細ポップアップ取得
        /// </summary>
        /// <param name="smallItem">小アイテム</param>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupQuestDetail(SmallItem smallItem, Transform parentTran = null)
        {
            GameObject popupQuestDetail = GetPopup("root_popup_quest_detail_layout_root", parentTran);
            popupQuestDetail.GetComponent<PopupQuestDetail>().Setup(smallItem);
            return popupQuestDetail;
        }

        /// <summary>
        /// グループクエストの詳細ポップアップ取得
        /// </summary>
        /// <param name="smallItem">小アイテム</param>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupQuestDetailGroup(WebApiManager.OrganizationLessonListResponse.ContentList smallItem, bool inChild, int inCnt, Transform parentTran = null)
        {
            GameObject popupQuestDetailGroup = GetPopup("root_popup_quest_detail_group_layout_root", parentTran);
            // inChild and inCnt are passed straight through to SetRole together with the lesson
            // entry.
            popupQuestDetailGroup.GetComponent<PopupQuestDetailGroup>().SetRole(smallItem, inChild,inCnt);
            return popupQuestDetailGroup;
        }

        /// <summary>
        /// ギルドクエストの詳細ポップアップ取得
        /// </summary>
        /// <param name="guildQuest">ギルドクエスト</param>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupGuildQuestDetail(GuildQuest guildQuest, Transform parentTran = null)
        {
            GameObject popupGuildQuestDetail = GetPopup("root_popup_quest_detail_guild_layout_root", parentTran);
            popupGuildQuestDetail.GetComponent<PopupGuildQuestDetail>().Setup(guildQuest);
            return popupGuildQuestDetail;
        }

        /// <summary>
        /// チャージポップアップ取得
        /// </summary>
        /// <param name="parentTran">生成先</param>
        /// <returns>生成ポップアップオブジェクト</returns>
        public static GameObject GetPopupCharge(Transform parentTran = null)
        {
            // No controller setup is done here; callers configure the returned object themselves
            // if needed.
            GameObject popupCharge = GetPopup("root_charge_layout_root", parentTran);
            return popupCharge;
        }

        /// <summary>
        /// 売却ポップアップの引き出し
        /// </summary>
        public static GameObject GetPopupItemDetail(Item item, UnityAction<int> sellAction, Transform parentTran = null)
        {
            // Takes the same parameters as GetPopupNum but uses a different prefab key and
            // controller, and ReleasePopupItemDetail releases it.
            GameObject popupItemDetail = GetPopup("root_popup_item_detail_layout_root", parentTran);
            popupItemDetail.GetComponent<PopupItemDetailController>().SetUp(item, sellAction);
            return popupItemDetail;
        }

        /// <summary>
        /// Spawns the store selection popup without any setup; ReleasePopupStoreSelect clears its
        /// key.
        /// </summary>
        public static GameObject GetPopupStoreSelect(Transform parentTran = null)
        {
            GameObject popupItemDetail = GetPopup("root_popup_store_select_layout_root", parentTran);
            return popupItemDetail;
        }
        

        /// <summary>
        /// エラーポップアップ取得
        /// </summary>
        /// <param name="parentTran">親のトランスフォーム</param>
        /// <returns>生成したオブジェクト</returns>
        public static GameObject GetErrorPopup(Transform parentTran = null)
        {
            // Unity's overloaded null check also treats a destroyed object as null, so a new small
            // popup is spawned if the cached one was destroyed. Otherwise parentTran is ignored
            // and the existing instance is returned.
            if (m_errorPopupObj == null)
            {
                m_errorPopupObj = (PopupManager.GetPopupSmall(parentTran));
            }
            return m_errorPopupObj;
        }

        /// <summary>
        /// エラーポップアップの表示
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="okAction">ボタンを押したときの挙動</param>
        /// <param name="parentTran">親のトランスフォーム</param>
        public static void ShowErrorPopup(string message, UnityAction okAction = null, Transform parentTran = null)
        {
            PopupS_Controller.TitleType titleType = PopupS_Controller.TitleType.Error;
            PopupS_Controller.InfoLevel yesInfoLevel = PopupS_Controller.InfoLevel.Error;
            // Repeated calls reconfigure the same cached instance with the newest message instead
            // of stacking popups, and a null okAction falls back to ReleasePopup.
            GetErrorPopup(parentTran).GetComponent<PopupS_Controller>().OkPopup(titleType, yesInfoLevel, message, (okAction == null) ? ReleasePopup : okAction,false);
        }

        /// <summary>
        /// The arguments reach ConnectRetryPopup as ok, cancel, message, the reverse of this
        /// method's cancel-before-ok order. Null actions are passed through unchanged rather than
        /// replaced by ReleasePopup.
        /// </summary>
        public static void ShowConnectRetryPopup(string message, UnityAction cancelAction = null,UnityAction okAction = null, Transform parentTran = null)
        {
            GetPopupMiddle(parentTran).GetComponent<PopupM_Controller>().ConnectRetryPopup(okAction,cancelAction,message);
        }

        /// <summary>
        /// Returns whether the full-screen help popup was spawned.
        /// </summary>
        public static bool GetHowToPlayPopup( int helpType ,bool isForced = false, Transform parentTran = null)
        {
            bool isResult = false;
            if(
                isForced 
           )
            {
                isResult = true;
            }
            else
            {
                // An unforced call shows help only when GetHelpRedisplay(helpType) is false; if it
                // returns true, isResult is false, nothing is spawned and false is returned.
                isResult = !PlayData.Instance.GetHelpRedisplay(helpType);
                // The log line is debug output only and does not affect the result.
                Debug.Log(";" + helpType.ToString() +":"+ isResult.ToString());
            }

            if(
                isResult
            )
            { 
                GameObject HowToPlayPanel = GetPopup("root_popup_full_layout_root", parentTran);
                // The controller receives isForced here, not the help type.
                HowToPlayPanel.GetComponent<PopupHowToPlayController>().SetUp(isForced);
            }

            return isResult ;
        }

        /// <summary>
        /// This overload always spawns and sets up by PlayData.HelpType. Both overloads share the
        /// full-layout key that ReleasePopupHowToPlay clears.
        /// </summary>
        public static void GetHowToPlayPopup(PlayData.HelpType helpType, Transform parentTran = null)
        {
            GameObject HowToPlayPanel = GetPopup("root_popup_full_layout_root", parentTran);
            HowToPlayPanel.GetComponent<PopupHowToPlayController>().SetUp(helpType);
        }
        #region リソース解放

        /// <summary>
        /// 小ポップアップ解放コール
        /// </summary>
        public static void ReleasePopupS()
        {
            // Uses the same key as the cached error popup but leaves m_errorPopupObj set; only
            // ReleaseErrorPopup resets that field.
            ResourceAccessor.PopupClear("root_popup_s_layout_root");
        }

        /// <summary>
        /// 中ポップアップ解放コール
        /// </summary>
        public static void ReleasePopupM()
        {
            ResourceAccessor.PopupClear("root_popup_m_layout_root");
        }

        /// <summary>
        /// 大ポップアップ解放コール
        /// </summary>
        public static void ReleasePopupL()
        {
            ResourceAccessor.PopupClear("root_popup_l_layout_root");
        }


        /// <summary>
        /// 売却ポップアップ解放
        /// </summary>
        public static void ReleasePopupNum()
        {
            ResourceAccessor.PopupClear("root_popup_num_layout_root");
        }

        /// <summary>
        /// クエスト詳細ポップアップ解放
        /// </summary>
        public static void ReleasePopupQuestDetail()
        {
            ResourceAccessor.PopupClear("root_popup_quest_detail_layout_root");
        }

        /// <summary>
		/// グループクエスト詳細ポップアップ解放
		/// </summary>
        public static void ReleasePopupQuestDetailGroup()
        {
            ResourceAccessor.PopupClear("root_popup_quest_detail_group_layout_root");
        }

        /// <summary>
        /// ギルドクエスト詳細ポップアップ解放
        /// </summary>
        public static void ReleasePopupGuildQuestDetail()
        {
            ResourceAccessor.PopupClear("root_popup_quest_detail_guild_layout_root");
        }

        /// <summary>
        /// チャージポップアップ解放
        /// </summary>
        public static void ReleasePopupCharge()
        {
            ResourceAccessor.PopupClear("root_charge_layout_root");
        }

        /// <summary>
        /// 売却ポップアップ解放
        /// </summary>
        public static void ReleasePopupItemDetail()
        {
            ResourceAccessor.PopupClear("root_popup_item_detail_layout_root");
        }

        public static void ReleasePopupStoreSelect()
        {
            ResourceAccessor.PopupClear("root_popup_store_select_layout_root");
        }

        /// <summary>
        /// エラーポップアップ解放
        /// </summary>
        public static void ReleaseErrorPopup()
        {
            // Does nothing when no error popup is cached. Otherwise it clears the shared
            // small-popup key, the same call ReleasePopupS makes.
            if (m_errorPopupObj != null)
            {
                ResourceAccessor.PopupClear("root_popup_s_layout_root");
                // Dropping the cache lets the next GetErrorPopup spawn a fresh instance.
                m_errorPopupObj = null;
            }
        }

        public static void ReleasePopupHowToPlay()
        {
            ResourceAccessor.PopupClear("root_popup_full_layout_root");
        }

        /// <summary>
        /// ポップアップの一括解放
        /// </summary>
        public static void ReleasePopup()
        {
            // ReleasePopupS clears the small key first; ReleaseErrorPopup then clears it again
            // only if an error popup is cached, and resets the cache.
            ReleasePopupS();
            ReleasePopupM();
            ReleasePopupL();
            ReleasePopupNum();
            ReleasePopupQuestDetail();
            ReleasePopupCharge();
            ReleasePopupItemDetail();
            ReleasePopupStoreSelect();
            ReleaseErrorPopup();
            ReleasePopupHowToPlay();
        }

        #endregion

        /// <summary>
        /// ポップアップが表示されているか
        /// </summary>
        public static bool IsExistPopUp()
        {
            // Returns true as soon as one of the seven listed keys exists, checking from left to
            // right.
            return ResourceAccessor.Exist("root_popup_s_layout_root")
                || ResourceAccessor.Exist("root_popup_m_layout_root")
                || ResourceAccessor.Exist("root_popup_l_layout_root")
                || ResourceAccessor.Exist("root_popup_num_layout_root")
                || ResourceAccessor.Exist("root_popup_store_select_layout_root")
                || ResourceAccessor.Exist("root_popup_item_detail_layout_root")
                || ResourceAccessor.Exist("root_popup_full_layout_root");
        }

        /// <summary>
        /// エラーポップアップが表示されているか
        /// </summary>
        public static bool IsExistErrorPopUp()
        {
            // Reads only the static cache, so it stays true until ReleaseErrorPopup runs or the
            // cached object is destroyed.
            return m_errorPopupObj != null;
        }
    }
}
