using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Project.Common;
using Project.Home;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Home scene for the seed's player01 (not an organization user). The Home page has no
    /// footer in src/, so a page opens through HomeManager.PageJump as the code's own taps do.
    /// </summary>
    public class HomeTests
    {
        const string Title = "Header/Title";

        static GameHost StartHome()
        {
            var game = new GameHost("Home");
            Assert.True(game.Until(() => game.Shows("Hanako's Cafe") && TitleText() == "ホーム"));
            game.Wait(1f);
            return game;
        }

        static string TitleText()
        {
            GameObject title = GameObject.Find("uGuiCanvas/Main/root_common_bg_layout_root(Clone)/Header/Title");
            return title == null ? null : title.GetComponent<Text>().text;
        }

        /// <summary>Opens a page and waits until its header title shows and the fade is over.</summary>
        static void Jump(GameHost game, HomeManager.PageType page, string title)
        {
            HomeManager.Instance().PageJump(page);
            Assert.True(game.Until(() => TitleText() == title && !FadeManager.IsFade()));
            game.Wait(1f);
        }

        static T Find<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        [Fact]
        public void MapChoosesAnotherShopAndGoesHome()
        {
            using (var game = StartHome())
            {
                Jump(game, HomeManager.PageType.Map, "マップ");
                Assert.Contains("どの店舗へ移動しますか？", game.Screen);

                // the shop shown on HOME: nothing to move to
                game.Tap("bt_store_01 (AbsoluteLayout)");
                Assert.Contains("「HOME」で表示中の店舗です。", game.Screen);

                game.Tap("bt_store_02 (AbsoluteLayout)");
                Assert.Contains("Hanako's Bakery", game.Screen);
                Assert.Contains("この店舗を「HOME」で表示する。", game.Screen);
                Assert.True(game.Tap("bt_ok (AbsoluteLayout)"));
                Assert.True(game.Until(() => TitleText() == "ホーム" && game.Shows("StoreName : \"Hanako's Bakery\"")));
                Assert.Equal(2, PlayData.Instance.isStoreNo);
                game.Wait(1f);

                // back without choosing: the store stays
                Jump(game, HomeManager.PageType.Map, "マップ");
                game.Tap("bt_store_01 (AbsoluteLayout)");
                Assert.True(game.Tap("bt_back (AbsoluteLayout)"));
                Assert.True(game.Until(() => TitleText() == "ホーム"));
                Assert.Equal(2, PlayData.Instance.isStoreNo);
                Assert.Contains("StoreName : \"Hanako's Bakery\"", game.Screen);
            }
        }
    }
}
