/*
 * Runs the subscription page of the home scene against a purchasing module whose payment result
 * the tests set. The three cases are an unpaid buy with an empty restore, a blocked buy when the
 * player already subscribes, and a paid buy that ends in the Download scene. Each test builds its
 * own host and reaches the plan button through OpenPurchasePage. PlayData.Instance.isIAP is the
 * subscription flag they read.
 */
using Project.Common;
using Project.Home;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class PurchaseTests
    {
        /// <summary>
        /// The buy button of the plan that the paid test sees as monthly_plan, as a path below the
        /// purchase page.
        /// </summary>
        const string PlanButton = "oth_charges_btn_group_layout_root(Clone)/bt_charges_plan_layout_root(Clone)/bt_purchase";

        /// <summary>Home of player01 (logged in, store started), then the Purchase page as the menu's purchase cell opens it.</summary>
        static void OpenPurchasePage(GameHost game)
        {
            Assert.True(game.Until(() => game.Shows("Hanako's Cafe")));
            HomeManager.Instance().PageJump(HomeManager.PageType.Purchase);
            // Both plan prices showing means the page has loaded; a further second passes before
            // any tap.
            Assert.True(game.Until(() => game.Shows("1か月 ¥480") && game.Shows("12か月 ¥4,800")));
            game.Wait(1f);
        }

        [Fact]
        public void UnpaidStoreFailsTheBuyAndRestoreFindsNothing()
        {
            using (var game = new GameHost("Home"))
            {
                OpenPurchasePage(game);
                Assert.False(PlayData.Instance.isIAP);

                Assert.True(game.Tap(PlanButton));
                // With no payment set, the store declines, and both the failure message and the
                // declined log appear. The flag stays false and nothing is left pending.
                Assert.True(game.Until(() => game.Shows("購入に失敗しました。")));
                Assert.True(game.Logged("OnPurchaseFailed:PaymentDeclined"));
                game.Tap("bt_ok");
                Assert.True(game.Until(() => !game.Shows("購入に失敗しました。")));
                Assert.False(PlayData.Instance.isIAP);
                Assert.Null(PurchaserManager.Instance.GetPendingProducts());

                // 復元ボタンの処理と同じ呼び出し
                IAPManager.Instance.RestorePurchases();
                // Restore shows its success message even though no purchase is processed, and the
                // player stays unsubscribed on Home.
                Assert.True(game.Until(() => game.Shows(DataManager.Instance.GetSubscriptionCancel(DataManager.PurchaseCheckType.SucsessRestore))));
                Assert.False(game.Logged("PurchaserManager ProcessPurchase"));
                game.Tap("bt_ok");
                Assert.False(PlayData.Instance.isIAP);
                Assert.Equal("Home", game.Scene);
            }
        }

        [Fact]
        public void BuyButtonIsDisabledWhenAlreadySubscribed()
        {
            using (var game = new GameHost("Home"))
            {
                Assert.True(game.Until(() => game.Shows("Hanako's Cafe")));
                // The flag is set before the page opens, and the page then builds its button as
                // not touchable, so a tap logs no press.
                PlayData.Instance.isIAP = true;
                OpenPurchasePage(game);
                game.Wait(0.5f);

                Assert.False(GameObject.Find("uGuiCanvas/Main/root_charges_layout_root(Clone)/" + PlanButton).GetComponent<LayoutUGUIButton>().IsValidTouch);
                game.Tap(PlanButton);
                game.Wait(1f);
                Assert.False(game.Logged("購入ボタン押下"));
            }
        }

        [Fact]
        public void StoreThatTakesPaymentCompletesThePurchase()
        {
            try
            {
                using (var game = new GameHost("Home"))
                {
                    OpenPurchasePage(game);
                    StandardPurchasingModule.TestSetPaid("monthly_plan");

                    Assert.True(game.Tap(PlanButton));
                    Assert.True(game.Until(() => game.Shows("購入を完了しました。")));
                    Assert.True(game.Logged("PurchaserManager ProcessPurchase:monthly_plan"));
                    Assert.True(PlayData.Instance.isIAP);
                    Assert.True(game.Logged("IAPManager.Instance.PendingProduct : monthly_plan"));
                    // The pending product is logged first and later cleared once the purchase
                    // completes.
                    Assert.True(game.Until(() => PurchaserManager.Instance.GetPendingProducts() == null));

                    game.Tap("bt_ok");
                    Assert.True(game.Until(() => game.Scene == "Download"));
                }
            }
            finally
            {
                // The paid setting is static, so it is cleared in finally even when an assert
                // fails, which keeps it out of later tests.
                StandardPurchasingModule.TestClear();
            }
        }
    }
}
