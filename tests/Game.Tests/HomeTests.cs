/*
 * Runs the Home scene end to end through GameHost and checks the pages HomeManager can open: the
 * map's shop change, the interior's furniture list, sort and placement, the collection cards, the
 * study chart medals, the story and training choices, the word and sentence books with the A-Z
 * picker, and the menu's help and contact mail. StartHome and Jump wait on the header title text
 * and FadeManager before any tap. Each step then reads the show dump (game.Screen), objects found
 * by path, or PlayData. Where a list is not built by the scene, the test fills HomeManager's data
 * or instantiates the cell prefab through ResourceAccessor and calls its Setup itself.
 */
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
        /// <summary>
        /// The caller owns the returned host and disposes it through using. The Home header title
        /// and the seed's shop name must both show before it returns, and one more second of frames
        /// runs before the first tap.
        /// </summary>
        static GameHost StartHome()
        {
            var game = new GameHost("Home");
            Assert.True(game.Until(() => game.Shows("Hanako's Cafe") && TitleText() == "ホーム"));
            game.Wait(1f);
            return game;
        }

        static string TitleText()
        {
            // This is the full path under the common background layout's clone. Find gives null
            // while that header is not built, so the Until loops keep polling instead of throwing.
            GameObject title = GameObject.Find("uGuiCanvas/Main/root_common_bg_layout_root(Clone)/Header/Title");
            return title == null ? null : title.GetComponent<Text>().text;
        }

        /// <summary>Opens a page and waits until its header title shows and the fade is over.</summary>
        static void Jump(GameHost game, HomeManager.PageType page, string title)
        {
            HomeManager.Instance().PageJump(page);
            // The title and the end of the fade are checked together. If either never comes, Until
            // returns false after its default 30 seconds and the assert fails.
            Assert.True(game.Until(() => TitleText() == title && !FadeManager.IsFade()));
            game.Wait(1f);
        }

        static T Find<T>() where T : Component
        {
            // Gives the first active object of that type, or null. The tests that use it expect
            // one such controller in the scene.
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

                // The second shop differs from the one on HOME, so its popup offers to show it
                // there. OK then returns to Home with the new StoreName.
                game.Tap("bt_store_02 (AbsoluteLayout)");
                Assert.Contains("Hanako's Bakery", game.Screen);
                Assert.Contains("この店舗を「HOME」で表示する。", game.Screen);
                Assert.True(game.Tap("bt_ok (AbsoluteLayout)"));
                Assert.True(game.Until(() => TitleText() == "ホーム" && game.Shows("StoreName : \"Hanako's Bakery\"")));
                // The store number follows the chosen button: bt_store_02 gives 2.
                Assert.Equal(2, PlayData.Instance.isStoreNo);
                game.Wait(1f);

                // back without choosing: the store stays
                Jump(game, HomeManager.PageType.Map, "マップ");
                game.Tap("bt_store_01 (AbsoluteLayout)");
                // Backing out of the store popup without OK leaves isStoreNo at 2 and the HOME
                // shop name unchanged.
                Assert.True(game.Tap("bt_back (AbsoluteLayout)"));
                Assert.True(game.Until(() => TitleText() == "ホーム"));
                Assert.Equal(2, PlayData.Instance.isStoreNo);
                Assert.Contains("StoreName : \"Hanako's Bakery\"", game.Screen);
            }
        }

        /// <summary>The counts the furniture list shows, in screen order.</summary>
        static List<string> ListedCounts(GameHost game)
        {
            // Each matching line looks like ".../m_numText : "2/3"". IndexOf(": \"") + 3 lands on
            // the first character of the value, and TrimEnd drops the closing quote, leaving 2/3.
            return game.Screen.Split('\n').Where(l => l.Contains("/m_numText : ")).Select(l => l.Substring(l.IndexOf(": \"") + 3).TrimEnd('"')).ToList();
        }

        [Fact]
        public void InteriorListsSortsAndPlacesFurniture()
        {
            using (var game = StartHome())
            {
                // src/ has no inventory call: the owned furniture is put where HomeManager keeps it
                var inventory = HomeManager.Instance().isInventoryApiData.isHaveFurnitures;
                // Each count is shown as num/maxNum, so this item appears as 2/3 and the next one
                // as 1/1. The third item has classification 120 rather than 110.
                inventory.Add(new Item { itemId = 110010001, num = 2, maxNum = 3, category = 1, classification = 110, rarity = 2, displayOrder = 2 });
                inventory.Add(new Item { itemId = 110010002, num = 1, maxNum = 1, category = 1, classification = 110, rarity = 3, displayOrder = 1 });
                inventory.Add(new Item { itemId = 120010001, num = 4, maxNum = 4, category = 1, classification = 120, rarity = 1, displayOrder = 3 });

                Jump(game, HomeManager.PageType.Interior, "模様替え");
                // the furniture tab opens on its first kind, tables, in display order
                Assert.Contains("m_subTypeText : \"テーブル\"", game.Screen);
                // Only the two classification-110 items are listed. Item 110010002 (displayOrder
                // 1, shown as 1/1) comes before item 110010001 (displayOrder 2, shown as 2/3).
                // Item 120010001 is not on this first tab.
                Assert.Equal(new[] { "1/1", "2/3" }, ListedCounts(game));

                // the sort dropdown: rarity, highest first
                Dropdown sort = GameObject.Find("uGuiCanvas/Main/root_interior_layout_root(Clone)/m_sortDropdown").GetComponent<Dropdown>();
                // This calls the handler the dropdown would call for its second option, without a
                // tap. The 1.5 seconds let the list rebuild before it is read.
                sort.onValueChanged.Invoke(1);
                game.Wait(1.5f);
                Assert.Equal(new[] { "2/3", "1/1" }, ListedCounts(game));

                // the wall tab opens on windows (none owned); back to furniture
                Assert.True(game.Tap("m_wallTabButton"));
                Assert.Contains("m_subTypeText : \"窓\"", game.Screen);
                Assert.Empty(ListedCounts(game));
                Assert.True(game.Tap("m_furnitureTabButton"));
                // Going back to the furniture tab keeps the chosen sort, so the order is still 2/3
                // then 1/1.
                Assert.Equal(new[] { "2/3", "1/1" }, ListedCounts(game));

                // choosing the wooden table starts placing it at its start cell; placing it writes the map
                Assert.True(game.Tap("m_cellButton"));
                InteriorController interior = ShopEditManager.Instance.isInteriorController;
                Assert.Equal("110010001", interior.isInteriorView.isInteriorMoveController.isItem.interiorId);
                // AddConfirmFurniture must succeed at the start cell before SetFurniture can
                // return a save that includes the table.
                Assert.True(interior.AddConfirmFurniture());
                InteriorController.Save save = interior.SetFurniture();
                // isAdd counts the added pieces by item id, here one table.
                Assert.Equal(1, save.isDiff.isAdd["110010001"]);
                // isData is Base64 of UTF-8 text. Decoding it both ways pins the exact saved
                // string, including the entry for 110010001.
                Assert.Equal("V1,0,330020425,420020411,110010001:4:4:1", Encoding.UTF8.GetString(Convert.FromBase64String(save.isDiff.isData)));
                Assert.Equal(4, save.isFloorGredNum);
                Assert.Equal(4, save.isScore);

                // the saved data loads back into the same layout; a cell the table takes cannot take another
                interior.Clear();
                // Clear empties the layout, so whatever init restores comes from the saved string
                // alone.
                interior.init(save.isDiff.isData);
                // Cell [5][5] holds exactly one item entry after the reload, and cell [4][4] shows
                // the table's image.
                Assert.Single(interior.isInteriorView.isCells[5][5].isItems);
                Assert.Equal("110010001", interior.isInteriorView.isCells[4][4].isImageItems[0].interiorId);
            }
        }

        /// <summary>The cards the collection shows (screen order): thumbnail name, or "closed".</summary>
        static List<string> Cards()
        {
            var result = new List<string>();
            // The list follows FindObjectsOfType order. Cells that are inactive in the hierarchy
            // are skipped, so only visible cards count.
            foreach (CollectionCellController cell in UnityEngine.Object.FindObjectsOfType<CollectionCellController>())
            {
                if (!cell.gameObject.activeInHierarchy) { continue; }
                // A card counts as open when its info image view is enabled. An open card's sprite
                // is named tn_ followed by the item id, as the asserts show.
                bool open = cell.m_thumbnail.GetComponent<UguiInfoImageComponent>().View.enabled;
                result.Add(open ? cell.m_thumbnail.sprite.name : "closed");
            }
            return result;
        }

        [Fact]
        public void CollectionShowsCardsByCategoryClosedOnesBlank()
        {
            using (var game = StartHome())
            {
                // src/ has no inventory call: the collection is put where HomeManager keeps it
                var cards = HomeManager.Instance().isInventoryApiData.isCollectionDatas;
                // Four cards are set up: one wall and three furniture. Item 120010001 is not open,
                // and the indexes are not in insertion order.
                cards.Add(new CollectionData { id = 330020425, index = 1, category = InteriorData.Category.Wall, isOpen = true });
                cards.Add(new CollectionData { id = 110010002, index = 2, category = InteriorData.Category.Furniture, isOpen = true });
                cards.Add(new CollectionData { id = 120010001, index = 3, category = InteriorData.Category.Furniture, isOpen = false });
                cards.Add(new CollectionData { id = 110010001, index = 1, category = InteriorData.Category.Furniture, isOpen = true });

                Jump(game, HomeManager.PageType.Collection, "コレクション");
                // The default view lists all four cards as they were added, with the unopened
                // 120010001 shown as closed in third place.
                Assert.Equal(new[] { "tn_330020425", "tn_110010002", "closed", "tn_110010001" }, Cards());

                // the dropdown's furniture choice: only furniture, in index order
                GameObject.Find("uGuiCanvas/Main/root_collection_layout_root(Clone)/m_base/m_sortDropDown").GetComponent<Dropdown>().onValueChanged.Invoke(1);
                game.Wait(1f);
                // The furniture choice drops the wall card and orders the rest by index: 110010001
                // (index 1), 110010002 (index 2), then the closed 120010001 (index 3).
                Assert.Equal(new[] { "tn_110010001", "tn_110010002", "closed" }, Cards());
            }
        }

        static string Medal(string button)
        {
            // The medal is the animation name of the view on the button's frame.
            return GameObject.Find("uGuiCanvas/Main/root_study_chart_layout_root(Clone)/" + button + "/tbl_frame (AbsoluteLayout)").GetComponent<UguiInfoComponent>().View.AnimName;
        }

        [Fact]
        public void StudyChartRatesMedalsAndLevels()
        {
            using (var game = StartHome())
            {
                // seed rates (per mille): quest 500, story 1000, training 200, special 0
                Jump(game, HomeManager.PageType.Study, "学習");
                // The pairs seen here are 500 to 01, 1000 to 03, 200 to 00 and 0 to non. This test
                // does not pin where the cut-offs between them lie.
                Assert.Equal("01", Medal("m_questButton"));
                Assert.Equal("03", Medal("m_storyButton"));
                Assert.Equal("00", Medal("m_trainingButton"));
                Assert.Equal("non", Medal("m_specialButton"));

                // the quest chart: one level down loads its medium items
                Assert.True(game.Tap("m_questButton"));
                Assert.True(game.Until(() => HomeManager.Instance().GetNowPage() == HomeManager.PageType.StudyChartMedium && !FadeManager.IsFade()));
                game.Wait(1f);
                // Tapping the quest button records quest as study chart contents 1 and loads the
                // medium items for it.
                Assert.Equal(1, PlayData.Instance.SelectedStudyChartContents);
                List<StudyChartMediumItem> medium = HomeManager.Instance().isStudyMapApiData.mediumItemList;
                Assert.Equal(new[] { 200, 800 }, medium.Select(m => m.clearRate));

                // the medium page's list is not in src/: its cells are made as that page would
                Transform main = GameObject.Find("uGuiCanvas/Main").transform;
                var cells = medium.Select(m =>
                {
                    // Each cell is instantiated under Main and filled through Setup, which sets
                    // its medal from the item's clearRate.
                    GameObject cell = ResourceAccessor.GetPrefab("bt_study_chart_m_layout_root", main);
                    cell.GetComponent<StudyChartMediumCell>().Setup(m);
                    return cell;
                }).ToList();
                game.Wait(0.5f);
                Assert.Equal("00", cells[0].transform.Find("m_medal").GetComponent<UguiInfoComponent>().View.AnimName);
                // The medium cells give 200 to 00 and 800 to 02, matching the rates in the list
                // order asserted above.
                Assert.Equal("02", cells[1].transform.Find("m_medal").GetComponent<UguiInfoComponent>().View.AnimName);

                // its chart text goes one more level down, to the small items of 1-1
                Assert.True(game.Tap("bt_study_chart_m_layout_root(Clone)/m_button"));
                Assert.True(game.Until(() => HomeManager.Instance().GetNowPage() == HomeManager.PageType.StudyChartSmall && !FadeManager.IsFade()));
                Assert.Equal(1, PlayData.Instance.SelectedStudyChartSubContents);
                // Assert.Single fails unless exactly one small item was loaded, and it returns
                // that item.
                StudyChartSmallItem small = Assert.Single(HomeManager.Instance().isStudyMapApiData.smallItemList);
                GameObject smallCell = ResourceAccessor.GetPrefab("bt_study_chart_s_layout_root", main);
                smallCell.GetComponent<StudyChartSmallCell>().Setup(small);
                game.Wait(0.5f);
                Assert.Contains("m_contentsName : \"Greetings\"", game.Screen);
                Assert.Contains("m_progressText : \"1/5\"", game.Screen);
                Assert.Contains("m_no/txt : \"100\"", game.Screen);
                // The gauge shows the 1/5 progress as a fraction, 1 / 5 = 0.2, compared to three
                // decimal places.
                Assert.Equal(0.2f, smallCell.GetComponentInChildren<GaugeController>().value, 3);
            }
        }

        [Fact]
        public void ContentChoiceSetsSelectionAndGoesOn()
        {
            using (var game = StartHome())
            {
                // episodes from the server, in order, numbered orderNo + 100
                Jump(game, HomeManager.PageType.Story, "ストーリー");
                // The number 102 follows the rule above: orderNo 2 plus 100.
                Assert.Contains("m_middleItemNo/txt : \"102\"", game.Screen);
                Assert.Contains("m_titleJpText : \"新しい友だち\"", game.Screen);
                Assert.True(game.Tap("m_cellButton[New friends]"));
                Assert.True(game.Until(() => HomeManager.Instance().GetNowPage() == HomeManager.PageType.SmallItemSelect && !FadeManager.IsFade()));
                // Tapping the episode's cell stores that episode as the middle item (id 2) before
                // the small-item page opens.
                Assert.Equal(2, PlayData.Instance.PlayGameInfo.middleItem.id);
                game.Wait(1f);

                Jump(game, HomeManager.PageType.Training, "トレーニング");
                // No training type is chosen until a training button is tapped; bt_utterance then
                // sets it to SpeachTraining.
                Assert.Equal(PlayData.TrainingType.Non, PlayData.Instance.SelectedTrainingType);
                Assert.True(game.Tap("bt_utterance"));
                Assert.True(game.Until(() => HomeManager.Instance().GetNowPage() == HomeManager.PageType.SpeachTraining && !FadeManager.IsFade()));
                Assert.Equal(PlayData.TrainingType.SpeachTraining, PlayData.Instance.SelectedTrainingType);
                game.Wait(1f);

                // the speech-training page's list is not in src/: its row is made as that page would
                GameObject row = ResourceAccessor.GetPrefab("bt_list_training_layout_root", GameObject.Find("uGuiCanvas/Main").transform);
                // Setup with Shadowing fills the row's explanation text and fixes the type its
                // button selects.
                row.GetComponent<TrainingListController>().Setup(PlayData.SpeachTrainingType.Shadowing);
                game.Wait(0.5f);
                Assert.Contains("txt_explanation (TextView) : \"ヘッドセットがあると、より正確にプレイできるよ！\"", game.Screen);
                Assert.True(game.Tap("bt_list_training (AbsoluteLayout)"));
                Assert.True(game.Until(() => HomeManager.Instance().GetNowPage() == HomeManager.PageType.SpeachTrainingGenre));
                // The row's tap stores Shadowing as the selected speech-training type and opens
                // the genre page.
                Assert.Equal(PlayData.SpeachTrainingType.Shadowing, PlayData.Instance.SelectedSpeachTrainingType);
            }
        }

        [Fact]
        public void WordBookRowsOpenCloseVoiceFavouriteAndLetterPicker()
        {
            using (var game = StartHome())
            {
                Jump(game, HomeManager.PageType.Vocabulary, "単語帳");
                Transform main = GameObject.Find("uGuiCanvas/Main").transform;

                // the book's list is not in src/: its rows are made and filled as that list would
                GameObject heading = ResourceAccessor.GetPrefab("oth_vocabulary_node_layout_root", main);
                // A heading row has status lavel and shows isJp in its alphabet label, here A.
                heading.GetComponent<VocabularyNodeManager>().UpdateItemData(new VocabularyNodeNodeData { isStatus = VocabularyNodeNodeData.Status.lavel, isJp = "A" });
                GameObject row = ResourceAccessor.GetPrefab("oth_vocabulary_node_layout_root", main);
                var apple = new VocabularyNodeNodeData { isStatus = VocabularyNodeNodeData.Status.NormalOff, isID = 7, isEn = "apple", isJp = "りんご", isEnSound = "ˈæpl" };
                // Renaming the clone makes its paths start with apple/, so the taps and screen
                // checks below reach this row and not the heading.
                row.name = "apple";
                row.GetComponent<VocabularyNodeManager>().UpdateItemData(apple);
                game.Wait(0.5f);
                Assert.Contains("BookLabel/BackGround/TextAlphabet : \"A\"", game.Screen);
                Assert.Contains("apple/VocabularyNode/Fitter/NodeArea/txt_Vocabulary : \"apple\"", game.Screen);
                // In NormalOff the detail part is hidden, so neither Japanese field appears in the
                // dump.
                Assert.DoesNotContain("txt_JP : \"りんご\"", game.Screen);
                // the voice is for paid players: not shown to player01
                Assert.False(row.transform.Find("VocabularyNode/Fitter/btn_VoiceText").gameObject.activeSelf);
                Assert.False(row.transform.Find("VocabularyNode/Fitter/btn_Favorite").gameObject.activeSelf);

                // Each tap on btn_Detail flips the row between NormalOff and NormalOn. When open,
                // it shows isJp in txt_JP and isEnSound in txt_EN.
                Assert.True(game.Tap("apple/VocabularyNode/Fitter/btn_Detail"));
                Assert.Equal(VocabularyNodeNodeData.Status.NormalOn, apple.isStatus);
                Assert.Contains("apple/VocabularyNode/Fitter/NodeArea/NodeDetail/txt_JP : \"りんご\"", game.Screen);
                Assert.Contains("apple/VocabularyNode/Fitter/NodeArea/NodeDetail/txt_EN : \"ˈæpl\"", game.Screen);
                Assert.True(game.Tap("apple/VocabularyNode/Fitter/btn_Detail"));
                Assert.Equal(VocabularyNodeNodeData.Status.NormalOff, apple.isStatus);
                Assert.DoesNotContain("txt_JP : \"りんご\"", game.Screen);

                // a paid player (the test's own setting) hears the word from the book's AudioSource
                PlayData.Instance.isVoiceText = true;
                // The row is filled again so that it reads the changed isVoiceText and shows the
                // voice button.
                row.GetComponent<VocabularyNodeManager>().UpdateItemData(apple);
                Assert.True(game.Tap("apple/VocabularyNode/Fitter/btn_VoiceText"));
                AudioSource voice = Find<VocabularyBookController>().GetComponent<AudioSource>();
                Assert.NotNull(voice.clip);
                // A clip with a positive length shows that a voice was made and handed to the
                // book's AudioSource.
                Assert.True(voice.clip.length > 0f);
                game.Wait(1f);

                // the sentence book: a Say It sentence has the favourite button; a tap sends one add at a time
                Jump(game, HomeManager.PageType.Sentence, "センテンス帳");
                GameObject sentence = ResourceAccessor.GetPrefab("oth_sentence_node_layout_root", GameObject.Find("uGuiCanvas/Main").transform);
                sentence.GetComponent<SentenceNodeManager>().UpdateItemData(new SentenceNodeNodeData { isStatus = SentenceNodeNodeData.Status.SayItOff, isID = 3, isEn = "How are you?", isJp = "元気？" });
                game.Wait(0.5f);
                Assert.Contains("SentenceNode/Fitter/NodeArea/txt_EN : \"How are you?\"", game.Screen);
                Assert.False(sentence.transform.Find("SentenceNode/Fitter/btn_Favorite/img_btn01").gameObject.activeSelf);
                SayItBookController book = Find<SayItBookController>();
                // PlayerLoop.Tap is used here instead of game.Tap, so no half second passes and
                // the guard can be seen while the add is still running; 0.2 seconds later it is
                // clear again.
                Assert.True(PlayerLoop.Tap("SentenceNode/Fitter/btn_Favorite"));
                Assert.True(book.IsCoroutineGuard);
                game.Wait(0.2f);
                Assert.False(book.IsCoroutineGuard);

                // the A-Z picker (its opener is not in src/): tapping a letter scrolls to it and enables OK
                GameObject popup = ResourceAccessor.GetPrefab("root_popup_word_layout_root", GameObject.Find("uGuiCanvas").transform);
                WordPopupController picker = popup.GetComponent<WordPopupController>();
                ScrollRectEx scroll = popup.transform.Find("scroll_s (AbsoluteLayout)/tbl_displaytype (AbsoluteLayout)/scroll_area (ScrollView)").GetComponent<ScrollRectEx>();
                var letters = new Dictionary<int, GameObject>();
                for (int i = 0; i < 26; i++)
                {
                    GameObject cell = ResourceAccessor.GetPrefab("bt_word_cell_layout_root", scroll.content);
                    cell.name = "letter_" + (char)('A' + i);
                    // The 26 cells are placed 100 units apart along x, with A at 0 and Z at 2500,
                    // and each is given its letter index.
                    cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(i * 100f, 0f);
                    cell.GetComponent<WordCellController>().SetupInfo(i);
                    letters.Add(i, cell);
                }
                // The picker is given the map from letter index to cell before a letter is set, so
                // it can find the cell to scroll to.
                picker.SetWordInfo(letters);
                picker.SetupInfo(VocabularyData.AlphabetData.A);
                game.Wait(2f);
                // After two seconds with A chosen, the content rests at x = 170, compared to whole
                // units.
                Assert.Equal(170f, scroll.content.anchoredPosition.x, 0);

                Assert.True(game.Tap("letter_D/m_mojiButton"));
                game.Wait(2f);
                Assert.Equal(3, picker.GetCurrentAlphabet());
                // Going from A (index 0) to D (index 3) moves the content left by 3 × 100 = 300
                // units: 170 becomes -130.
                Assert.Equal(-130f, scroll.content.anchoredPosition.x, 0);
                // After a letter has been tapped, the OK button of the popup accepts touches.
                Assert.True(popup.GetComponent<Project.PopupS_Controller>().m_buttonOK.GetComponent<LayoutUGUIButton>().IsValidTouch);
            }
        }

        [Fact]
        public void MenuHelpAndContactMail()
        {
            using (var game = StartHome())
            {
                // the user code is kept by the Title screen (not in src/); AuthLogin does not return it
                PlayData.Instance.UserCode = "HANA0001";
                Jump(game, HomeManager.PageType.Menu, "メニュー");
                // This parses the lines the same way as ListedCounts, taking the value after ":
                // \"" without its closing quote.
                string[] menu = game.Screen.Split('\n').Where(l => l.Contains("/m_titleText : ")).Select(l => l.Substring(l.IndexOf(": \"") + 3).TrimEnd('"')).ToArray();
                Assert.Equal(new[] { "設定", "マイク設定", "ヘルプ", "お問い合わせ", "プレミアム購入", "利用規約", "プライバシーポリシー", "ライセンス" }, menu);

                // The label in brackets picks which m_button is tapped among the menu rows that
                // share the name.
                Assert.True(game.Tap("m_button[ヘルプ]"));
                Assert.True(game.Until(() => TitleText() == "ヘルプ" && game.Shows("m_titleText : \"FAQ\"")));
                Assert.Contains("m_titleText : \"LightningGame\"", game.Screen);
                game.Wait(1f);
                // Header/Back returns from help to the menu; the assert waits for the menu title
                // and one of its rows.
                Assert.True(game.Tap("Header/Back"));
                Assert.True(game.Until(() => TitleText() == "メニュー" && game.Shows("プレミアム購入")));
                game.Wait(1f);

                Assert.True(game.Tap("m_button[お問い合わせ]"));
                Assert.True(game.Until(() => TitleText() == "お問い合わせ"));
                game.Wait(1f);
                Assert.True(game.Tap("m_contactButton"));
                // The URL the contact button passed on to be opened, as Application keeps it.
                string url = Application.OpenedURL;
                // The subject is compared in its percent-encoded form, as Uri.EscapeDataString
                // gives it.
                Assert.StartsWith("mailto:support@mailhost.example?subject=" + Uri.EscapeDataString("本アプリについて") + "&body=", url);
                // The body starts just after "&body=", which is 6 characters long, and is
                // percent-decoded before the lines in it are checked.
                string body = Uri.UnescapeDataString(url.Substring(url.IndexOf("&body=") + 6));
                // Each body line ends in \n, so the user code from PlayData must be followed
                // directly by a line break.
                Assert.Contains("ユーザーコード：HANA0001\n", body);
                Assert.Contains("アプリバージョン：" + PlayData.GetVersion() + "\n", body);
            }
        }
    }
}
