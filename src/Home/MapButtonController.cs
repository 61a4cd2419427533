/*
 * Drives a map screen where the player picks one of their stores, the bank or the guild, then
 * confirms with OK or leaves with Back. Start copies shop names from the home API data, finds
 * footer and button views by hierarchy path, wires the click listeners, and sets every root view
 * to an animation state keyed by the number of owned stores. Each click updates the footer text
 * and the OK button, then records the choice through ChangeSelectButtonState, which switches the
 * cursor and effect animations so only the chosen target is highlighted. OkButton_OnClick reads
 * m_selectType and m_selectedStoreNo to either commit a store and return HOME or jump to the
 * purchase or guild page.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using ToolSystem.Gfx;

using Project.Common;


namespace Project.Home
{
    public class MapButtonController : PrefabObjectBase
    {
        /// <summary>
        /// Store names in the same order as the home API's shop list, so store number n reads index
        /// n - 1.
        /// </summary>
        private List<string> myShopNameList = new List<string>();
        private UguiInfoComponent m_footerSet;
        private LayoutUGUIButton m_okButton;
        private LayoutUGUIButton m_backButton;
        Text m_storeNameText;
        Text m_explainText;

        LayoutUGUIButton m_bankButton;
        [SerializeField]
        private UguiInfoComponent m_bankAnim;
        UguiInfoComponent m_bankEffect;

        LayoutUGUIButton m_guildButton;
        [SerializeField]
        private UguiInfoComponent m_guildAnim;
        UguiInfoComponent m_guildEffect;

        /// <summary>
        /// Per-store views indexed by store number minus one; only the selected one replays its
        /// entry animation.
        /// </summary>
        [SerializeField]
        private List<UguiInfoComponent> m_storeAnimList;
        /// <summary>
        /// Store buttons in store order; the button at index i reports store number i + 1.
        /// </summary>
        [SerializeField]
        private List<UguiInfoComponent> m_myStoreButtonList;
        /// <summary>
        /// Selection cursors, one per store index: looped on the selected store and set to "non" on
        /// all others.
        /// </summary>
        [SerializeField]
        private List<UguiInfoComponent> m_ChoiceCursorList;
        /// <summary>
        /// Markers set only in Start: the one for the store currently shown on HOME plays "01",
        /// every other one plays "non".
        /// </summary>
        [SerializeField]
        private List<UguiInfoComponent> m_CursorList;

        /// <summary>
        /// One-based store number of the current choice. It starts as the store shown on HOME and
        /// is compared with PlayData.Instance.isStoreNo to decide whether OK is enabled.
        /// </summary>
        private int m_selectedStoreNo = 0;
        private enum SelectType
        {
            Store,
            Bank,
            Guild
        }
        /// <summary>
        /// Which target OK acts on; it changes only through ChangeSelectButtonState.
        /// </summary>
        private  SelectType m_selectType = SelectType.Store;



        void Start()
        {
            myShopNameList.Clear();

            var tmpShopList = HomeManager.Instance().isHomeApiControer.shopDataList;
            for (var tmp = 0; tmp < tmpShopList.Count; tmp++)
            {
                myShopNameList.Add (tmpShopList[tmp].shopName);
            }

            //フッター　「閉じる」　「OK」 UI取得
            m_footerSet = gameObject.transform.Find("map_footer_set (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
            m_okButton = gameObject.transform.Find("map_footer_set (AbsoluteLayout)/bt_ok (AbsoluteLayout)").GetComponent<LayoutUGUIButton>();
            m_backButton = gameObject.transform.Find("map_footer_set (AbsoluteLayout)/bt_back (AbsoluteLayout)").GetComponent<LayoutUGUIButton>();
            m_explainText  = gameObject.transform.Find("map_footer_set (AbsoluteLayout)/txt_explain (TextView)").GetComponent<Text>();
            m_storeNameText  = gameObject.transform.Find("map_footer_set (AbsoluteLayout)/txt_store_name (TextView)").GetComponent<Text>();
            //ボタンなど UI取得
            m_bankButton = gameObject.transform.Find("bt_bank (AbsoluteLayout)").GetComponent<LayoutUGUIButton>();
            m_bankEffect = gameObject.transform.Find("bank_ef (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
            m_guildButton = gameObject.transform.Find("bt_guild (AbsoluteLayout)").GetComponent<LayoutUGUIButton>();
            m_guildEffect = gameObject.transform.Find("guild_ef (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
            for (int tmp = 0; tmp < m_myStoreButtonList.Count; tmp++)
            {
                // shopNo is declared inside the loop so each lambda captures its own value.
                // Capturing tmp directly would hand every button the loop's final value.
                int shopNo = tmp + 1;
                m_myStoreButtonList[tmp].GetComponent<LayoutUGUIButton>().onClick.AddListener(() =>
                {
                    MyShopButton_OnClick(shopNo);
                });
            }

            m_bankButton.onClick.AddListener(BankButton_OnClick);
            m_guildButton.onClick.AddListener(GuildButton_OnClick);

            m_okButton.onClick.AddListener(OkButton_OnClick);
            m_backButton.onClick.AddListener(BackButton_OnClick);

            // Plays the footer's k01 wait state and then its stop state. ExitAnimation later moves
            // it to the k01 out states.
            m_footerSet.View.StartAnimGoStop("st_wait_k01", "st_stop_k01");

            //所持店舗数をもらう
            string chaira = PlayData.Instance.isStorePossession.ToString("00");
            //所持店舗数に応じた状態にする
            var root = GetComponent<LayoutUGUIRuntime>().Layout.Root;
            // Every root view gets wait and stop states suffixed with the two-digit owned-store
            // count. With 3 stores the formatted count is "03", giving st_wait_k03 followed by
            // st_stop_k03.
            for (var i = 0; root.viewCount > i; i++)
            {
                root[i].StartAnimGoStop("st_wait_k" + chaira, "st_stop_k" + chaira);
            }

            // OK starts disabled because the initial choice is the store already shown on HOME.
            // Only the store, bank and guild click handlers enable it.
            m_okButton.SetValid(false);
            // With exactly one store the footer says stores can be added; with any other count it
            // asks which store to move to.
            if(PlayData.Instance.isStorePossession != 1)
            {
                m_explainText.text = "どの店舗へ移動しますか？";
            }
            else
            {
                m_explainText.text = "店舗は増やすことができます。";
            }

            
            for(int tmp = 0;tmp < m_CursorList.Count;tmp++)
            {
                var view = m_CursorList[tmp].View as AbsoluteLayout;
                // isStoreNo is one-based, so the marker at index isStoreNo - 1 is the active one;
                // for example, store 2 lights index 1.
                if (tmp == PlayData.Instance.isStoreNo - 1)
                {
                    for (var r = 0; view.viewCount > r; r++)
                    {
                        view[r].StartAnimGoStop("01");
                    }
                }
                else
                {
                    for (var r = 0; view.viewCount > r; r++)
                    {
                        view[r].StartAnimGoStop("non");
                    }
                }
                
            }
             // The bank and guild effects start hidden. BankEffectSetting and GuildEffectSetting
             // show them only while that target is selected.
             var vieww = m_bankEffect.View as AbsoluteLayout;
             for (var r = 0; vieww.viewCount > r; r++)
             {
                   vieww[r].StartAnimGoStop("non");
             }
            var vieww2 = m_guildEffect.View as AbsoluteLayout;
            for (var r = 0; vieww2.viewCount > r; r++)
            {
                vieww2[r].StartAnimGoStop("non");
            }
            //店名　名前取得
            m_storeNameText.text = PlayData.Instance.isStoreName;
            //店番号　保存
            m_selectedStoreNo = PlayData.Instance.isStoreNo;
            //店舗カーソルのみ表示
            ChangeSelectStoreAnimation();
        }

        private void MyShopButton_OnClick(int storeNo)
        {

            Debug.Log("STORE " + storeNo.ToString());
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // Choosing the store already on HOME keeps OK disabled, since confirming it would
            // change nothing; any other store enables it.
            m_okButton.SetValid(storeNo != PlayData.Instance.isStoreNo);
            // storeNo is one-based, so store 1 reads name index 0.
            m_storeNameText.text = myShopNameList[storeNo - 1];
            m_selectedStoreNo = storeNo;
            // The number is stored before this call because the Store branch redraws the cursor
            // from m_selectedStoreNo.
            ChangeSelectButtonState(SelectType.Store);
            if (PlayData.Instance.isStoreNo == storeNo)
            {
                m_explainText.text = "「HOME」で表示中の店舗です。";
            }
            else
            {
                m_explainText.text = "この店舗を「HOME」で表示する。";
            }
        }

        private void BankButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            m_storeNameText.text = "銀行";
            m_explainText.text = "ここに移動しますか？";
            // Bank and guild choices always enable OK and leave m_selectedStoreNo unchanged.
            m_okButton.SetValid(true);
            ChangeSelectButtonState(SelectType.Bank);
        }

        private void GuildButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            m_storeNameText.text = "ギルド";
            m_explainText.text = "ここに移動しますか？";
            m_okButton.SetValid(true);
            ChangeSelectButtonState(SelectType.Guild);
        }

        private void OkButton_OnClick()
        {
            Debug.Log("OKボタン押下");
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            switch (m_selectType)
            {
                case SelectType.Store:

                    // Interior editing is switched off only when the store actually changes;
                    // reselecting the same store leaves it as it was.
                    if (PlayData.Instance.isStoreNo != m_selectedStoreNo)
                    {
                        ShopEditManager.Instance.isInterior = false;
                    }
                    // Commits the one-based choice to PlayData before the footer exit animation
                    // and the return to HOME.
                    PlayData.Instance.isStoreNo = m_selectedStoreNo;
                    ExitAnimation();
                    HomeManager.Instance().GoToHome();
                    break;

                case SelectType.Bank:
                    //課金ページへ遷移関数
                    HomeManager.Instance().PageJump(HomeManager.PageType.Purchase);
                    break;

                case SelectType.Guild:
                    HomeManager.Instance().PageJump(HomeManager.PageType.Guild);
                    break;

                default:
                    break;
            }
        }

        private void BackButton_OnClick()
        {
            Debug.Log("Backボタン押下");
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // Leaves without touching PlayData, so the store shown on HOME stays as it was.
            ExitAnimation();
            HomeManager.Instance().GoToHome();
        }


        /// <summary>
        /// When active, plays the bank entry animation once and loops the effect views over frames
        /// 0 to 39. When inactive, it only sets the effect views to "non" and leaves the bank
        /// animation in whatever state it reached.
        /// </summary>
        private void BankEffectSetting(bool isActive)
        {
            if(isActive)
            {
                var view = m_bankAnim.View as AbsoluteLayout;
                for (int i = 0; i < view.viewCount; i++)
                {
                    view[i].StartAnimGoStop("go_in_anim", "st_in_anim");
                }
            }
            var views = m_bankEffect.View as AbsoluteLayout;
            for (var i = 0; i < views.viewCount; i++)
            {
                var v = views[i];
                if (isActive)
                {
                    v.StartAnimLoopFrame(0, 39); // ループに入るフレーム数
                }
                else if( !isActive )
                {
                    v.StartAnimGoStop("non");
                }
            }
        }
        /// <summary>
        /// Same pattern as BankEffectSetting, applied to the guild animation and guild effect
        /// views.
        /// </summary>
        private void GuildEffectSetting(bool isActive)
        {
            if (isActive)
            {
                var view = m_guildAnim.View as AbsoluteLayout;
                for (int i = 0; i < view.viewCount; i++)
                {
                    view[i].StartAnimGoStop("go_in_anim", "st_in_anim");
                }
            }
            var views = m_guildEffect.View as AbsoluteLayout;
            for (var i = 0; i < views.viewCount; i++)
            {
                var v = views[i];
                if (isActive)
                {
                    v.StartAnimLoopFrame(0, 39); // ループに入るフレーム数
                }
                else if (!isActive)
                {
                    v.StartAnimGoStop("non");
                }
            }
        }

        /// <summary>
        /// Records the selection type, then sets all three highlight groups together, so only the
        /// chosen target's cursor or effect stays visible.
        /// </summary>
        private void ChangeSelectButtonState( SelectType type )
        {
            m_selectType = type;
            switch (m_selectType)
            {
                case SelectType.Store:

                    ChangeSelectStoreAnimation();
                    BankEffectSetting(false);
                    GuildEffectSetting(false);

                    break;

                case SelectType.Bank:

                    ChangeSelectStoreAnimation(false);
                    BankEffectSetting(true);
                    GuildEffectSetting(false);

                    break;

                case SelectType.Guild:
                    ChangeSelectStoreAnimation(false);
                    BankEffectSetting(false);
                    GuildEffectSetting(true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// When isActive is true, replays the entry animation of the selected store's view and
        /// leaves the other store views untouched. It also loops only the selected cursor and hides
        /// the rest. When false, it hides every cursor. The selection index is m_selectedStoreNo -
        /// 1, so store 1 highlights element 0.
        /// </summary>
        private void ChangeSelectStoreAnimation( bool isActive = true)
        {
            if(isActive)
            {
                for (int i = 0; i < m_storeAnimList.Count; i++)
                {
                    var view = m_storeAnimList[i].View as AbsoluteLayout;
                    if (i == m_selectedStoreNo - 1)
                    {
                        for (int j = 0; j < view.viewCount; j++)
                        {
                            view[j].StartAnimGoStop("go_in_anim", "st_in_anim");
                        }
                    }
                    
                }
                for (int i = 0; i < m_ChoiceCursorList.Count; i++)
                {
                    var view = m_ChoiceCursorList[i].View as AbsoluteLayout;
                    if (i == m_selectedStoreNo - 1)
                    {
                        for (int j = 0; j < view.viewCount; j++)
                        {
                            view[j].StartAnimLoopFrame(0, 39); // ループに入るフレーム数
                        }
                    }
                    else 
                    {
                        for (int j = 0; j < view.viewCount; j++)
                        {
                            view[j].StartAnimGoStop("non");
                        }
                    }

                }
            }
            else if( !isActive )
            {
                for (int i = 0; i < m_ChoiceCursorList.Count; i++)
                {
                    var view = m_ChoiceCursorList[i].View as AbsoluteLayout;
                        for (int j = 0; j < view.viewCount; j++)
                        {
                            view[j].StartAnimGoStop("non");
                        }
                }
            }
        }

        /// <summary>
        /// Moves the footer to its k01 out state; both the store OK path and Back call this before
        /// returning HOME.
        /// </summary>
        private void ExitAnimation()
        {
            m_footerSet.View.StartAnimGoStop("go_out_k01", "st_out_k01");
        }

    }
}
