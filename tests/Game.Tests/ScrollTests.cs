/*
 * Tests a vertical list that reuses a small pool of rows for many items. ListRow fills its Text
 * label from item data, and every press adds that label to one static list. The test builds a
 * 500x400 scroll area, gives ReuseScrollRect 100 items with 12 rows, and checks three things: the
 * visible window is covered by rows at the right places, taps and short drags press rows, and a
 * long drag scrolls without pressing and rebinds the same 12 rows. Pressed is static, so it lives
 * across tests and each test clears it first.
 */
using System.Collections.Generic;
using System.Linq;
using Project.Common;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>A list row as the screens make them: a label, a button that works inside a scroll.</summary>
    public class ListRow : MonoBehaviour, IScrollItem
    {
        public static readonly List<string> Pressed = new List<string>();

        void Awake()
        {
            // Every row, including each copy made from the template, registers its own listener
            // here, so Text and ButtonOnScroll must already be on the object. A press records the
            // label the row shows at press time, so a rebound row reports its new item.
            GetComponent<ButtonOnScroll>().onButtonPress.AddListener(() => Pressed.Add(GetComponent<Text>().text));
        }

        /// <summary>
        /// Item data must be a string; any other type makes this cast throw InvalidCastException.
        /// </summary>
        public void UpdateItemData(object data) { GetComponent<Text>().text = (string)data; }

        public void Hide() { }
    }

    public class ScrollTests
    {
        /// <summary>Every item in the 400 high view is shown by an active row at its place; returns the top one.</summary>
        static GameObject AssertRowsCoverTheView(ReuseScrollRect reuse, RectTransform content)
        {
            // Because the content's pivot is at its top, anchoredPosition.y is the distance
            // scrolled, and the view spans [position, position + 400). For example, if
            // GetPositionAt gives 100·i, then at 2020 only items 20 to 24 overlap and are checked.
            float position = content.anchoredPosition.y;
            GameObject top = null;
            for (int i = 0; i < reuse.GetDataCount(); i++)
            {
                float start = reuse.GetPositionAt(i), end = reuse.GetPositionAt(i + 1);
                // A row that only touches the view's edge is outside it and is skipped.
                if (end <= position || start >= position + 400f) { continue; }
                Transform row = null;
                foreach (Transform t in content)
                {
                    // Inactive pooled rows are ignored because they can still hold the text of an
                    // item they showed earlier.
                    if (t.gameObject.activeSelf && t.GetComponent<Text>().text == "item " + i) { row = t; }
                }
                Assert.True(row != null, "item " + i + " is not shown");
                // Content grows downward from its top, so a row starting at offset start sits at y
                // = -start.
                Assert.Equal(-start, ((RectTransform)row).anchoredPosition.y);
                // Indices are visited in order, so the first visible match is the topmost row.
                if (top == null) { top = row.gameObject; }
            }
            return top;
        }

        [Fact]
        public void LongListReusesItsRowsAndAScrollIsNotATap()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                ListRow.Pressed.Clear();
                Transform main = GameObject.Find("uGuiCanvas/Main").transform;

                // a 500x400 scroll area (its top is the content's top) listing 100 rows of 100
                var list = new GameObject("list", typeof(RectTransform));
                list.transform.SetParent(main, false);
                var area = new GameObject("scroll_area", typeof(RectTransform), typeof(ScrollRectEx));
                area.transform.SetParent(list.transform, false);
                var areaRect = area.GetComponent<RectTransform>();
                areaRect.sizeDelta = new Vector2(500f, 400f);
                // A top pivot makes the area's top line up with the content's top, which the view
                // window in AssertRowsCoverTheView assumes.
                areaRect.pivot = new Vector2(0.5f, 1f);
                var content = new GameObject("content", typeof(RectTransform));
                content.transform.SetParent(area.transform, false);
                var contentRect = content.GetComponent<RectTransform>();
                contentRect.pivot = new Vector2(0.5f, 1f);
                contentRect.sizeDelta = new Vector2(500f, 0f);
                var scroll = area.GetComponent<ScrollRectEx>();
                scroll.content = contentRect;
                scroll.horizontal = false;

                var row = new GameObject("row", typeof(RectTransform), typeof(Text), typeof(ButtonOnScroll), typeof(ListRow));
                // The template stays inactive and outside content, so childCount counts only the
                // rows made from it.
                row.SetActive(false);
                row.GetComponent<RectTransform>().sizeDelta = new Vector2(500f, 100f);
                row.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);

                var reuse = list.AddComponent<ReuseScrollRect>();
                reuse.SetScrollRect(scroll, row, ReuseScrollRect.Direction.Vertical);
                // The 400 high view fits four 100 high rows, so a pool of 12 leaves spare rows for
                // partial rows while scrolling.
                reuse.SetInstantiatedItemCount(12);
                reuse.SetItemData(Enumerable.Range(0, 100).Select(i => (object)("item " + i)));
                game.Wait(0.2f);

                Assert.Equal(12, content.transform.childCount);
                AssertRowsCoverTheView(reuse, contentRect);
                Assert.True(game.Shows("content/row_0 : \"item 0\""));

                // a tap on a row presses it; so does a press that moves less than the boundary
                Assert.True(game.Tap("content/row_2"));
                Assert.True(PlayerLoop.Drag("content/row_1", new Vector2(0f, 20f)));
                game.Wait(0.2f);
                Assert.Equal(new[] { "item 2", "item 1" }, ListRow.Pressed);

                // a drag of 2000 scrolls about 20 rows down: the same 12 rows now show the rows in view
                ListRow.Pressed.Clear();
                Assert.True(PlayerLoop.Drag("content/row_1", new Vector2(0f, 2000f)));
                game.Wait(0.2f);
                Assert.Empty(ListRow.Pressed);
                Assert.Equal(2020f, contentRect.anchoredPosition.y);
                Assert.Equal(12, content.transform.childCount);
                GameObject top = AssertRowsCoverTheView(reuse, contentRect);
                // The row that showed item 0 has been rebound, so no active row still shows it.
                Assert.False(game.Shows("\"item 0\""));
                Assert.True(game.Shows("\"item 20\""));

                // Tapping the row that now holds the top item must press it with its new label.
                Assert.True(game.Tap("content/" + top.name));
                Assert.Equal(new[] { top.GetComponent<Text>().text }, ListRow.Pressed);
            }
        }
    }
}
