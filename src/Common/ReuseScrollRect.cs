/*
 * Virtualized scroll list: a fixed pool of item objects, instantiatedItemCount of them, is reused
 * to show any number of data entries inside a ScrollRectEx. Data and per-item lengths live in two
 * parallel lists that every add, insert, remove and clear keeps the same length. New entries get
 * defaultItemSize until a binder reports its measured size through UpdateItemSize. Data changes
 * call UpdateContents, which resizes the content and then calls UpdatePosition; scrolling calls
 * UpdatePosition directly. UpdatePosition finds the top index by binary search over cumulative
 * lengths, and UpdateBinder assigns data and positions to the pool. SetScrollRect must run before
 * anything touches the pool, and canvas refreshes requested by data changes are carried out in
 * LateUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using ToolSystem.Gfx;

namespace Project.Common
{

    /// <summary>
    /// ScrollRectの再利用初期化を行う
    /// </summary>
    public  class ReuseScrollRect : MonoBehaviour

    {
        /// <summary>
        /// SrollRectスクリプト
        /// </summary>
        public ScrollRectEx isScrollRectEx;

        /// <summary>
        /// データを入れる物
        /// </summary>
        private GameObject isItemBase;

        /// <summary>
        /// 今見えている上からのデータの番号
        /// </summary>
        public int isCurrentItemIndex;

        /// <summary>
        /// 今見えている上からの位置
        /// </summary>
        public float isCurrentPosition;

        /// <summary>
        /// スクロールの方向
        /// </summary>
        private Direction direction = Direction.Vertical;

        /// <summary>
        /// 必要な場合に使用する（使用を強制するわけではありません）
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// 垂直 この方向に動く時は横幅は意味をなさないので注意
            /// </summary>
            Vertical,
            /// <summary>
            /// 水平 この方向に動く時は縦幅は意味をなさないので注意
            /// </summary>
            Horizontal
        }

        /// <summary>
        /// アイテムとアイテムの間
        /// </summary>
        private float itemInterval = 0;

        /// <summary>
        /// アイテムデータ相当
        /// </summary>
        private List<object> itemDataLists = new List<object> { };
        
        /// <summary>
        /// アイテムの長さ データ相当
        /// </summary>
        private List<float> itemSizeLists = new List<float> { };

        /// <summary>
        /// 実体
        /// </summary>
        private int instantiatedItemCount = 20;

        /// <summary>
        /// The interval is added between neighbouring items in every length and position sum;
        /// changing it does not relayout until the next update.
        /// </summary>
        public void SetItemInterval(float value)
        {
            itemInterval = value;
        }

        /// <summary>
        /// The pool is created on first access to ScrollBinders and never resized, so this has an
        /// effect only before then.
        /// </summary>
        public void SetInstantiatedItemCount(int value)
        {
            instantiatedItemCount = value;
        }

        /// <summary>
        /// 標準スクロールアイテム生成
        /// </summary>
        public sealed class StandardScrollElementFactory : IScrollElementFactory
        {
            /// <summary>
            /// データ
            /// </summary>
            private readonly GameObject _itemBase;
            /// <summary>
            /// アサインオブジェクト
            /// </summary>
            private readonly Transform _content;
            /// <summary>
            /// 名前を決めるのに使用する数値
            /// </summary>
            int number = 0;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="itemBase">データ</param>
            /// <param name="content">アサインオブジェクト</param>
            public StandardScrollElementFactory(GameObject itemBase, Transform content)
            {
                _itemBase = itemBase;
                _content = content;
            }

            /// <summary>
            /// インスタンスを作成
            /// </summary>
            /// <returns></returns>

            ScrollBinderBase IScrollElementFactory.Create()
            {
                // worldPositionStays false keeps the prefab's local layout values under the
                // content.
                var itemObject = Instantiate(_itemBase, _content, false);
                // The counter gives each instance a distinct name: the base name, an underscore,
                // then 0, 1, 2 in creation order.
                itemObject.name = _itemBase.gameObject.name + "_" + number;
                number += 1;
                // A binder already on the prefab is used; otherwise the default ScrollBinder is
                // added.
                return itemObject.GetComponent<ScrollBinderBase>() ?? itemObject.AddComponent<ScrollBinder>();
            }
        }

        /// <summary>
        ///  スクロールアイテムを作成するインターフェース
        /// </summary>
        public interface IScrollElementFactory
        {
            /// <summary>
            /// ScrollBinderBaseを作成する
            /// </summary>
            /// <returns>作成されたScrollBinderBase</returns>
            ScrollBinderBase Create();
        }

        /// <summary>
        /// スクロールアイテムを作成するクラスを作る
        /// </summary>
        protected virtual IScrollElementFactory ScrollElementFactory
        {
            get
            {
                // Both the content and the item base, set through SetScrollRect, are needed before
                // a factory can be made.
                if (isScrollRectEx.content == null)
                {
                    return null;
                }

                if (isItemBase == null)
                {
                    return null;
                }
                // The factory is created once and cached, so a later SetScrollRect with a
                // different item base or content does not change it.
                return this._scrollElementFactory ?? (this._scrollElementFactory = new StandardScrollElementFactory(isItemBase, isScrollRectEx.content));
            }
        }

        /// <summary>
        /// 使用するスクロールアイテム
        /// </summary>
        private ScrollBinderBase[] _ScrollBinders;

        private ScrollBinderBase[] ScrollBinders
        {
            get
            {
                // Built lazily on first use, which includes the first LateUpdate, so SetScrollRect
                // must already have supplied content and an item base by then.
                if (_ScrollBinders != null)
                {
                    return _ScrollBinders;
                }
                _ScrollBinders = new ScrollBinderBase[instantiatedItemCount];
                for (int i = 0; i < instantiatedItemCount; i++)
                {
                    _ScrollBinders[i] = ScrollElementFactory.Create();
                    // Each binder gets a back reference to this list and starts hidden until
                    // UpdateBinder gives it data.
                    _ScrollBinders[i].SetReuseScrollRect(this);
                    _ScrollBinders[i].Hide();
                }
                return _ScrollBinders;
            }
        }


        /// <summary>
        /// 個別のサイズ変更があった場合に果たしてるチックする必要性があるか
        /// </summary>
        /// <param name="binder">変更されたもの</param>
        public void UpdateItemSize(ScrollBinderBase binder)
        {
            // Reports from binders with a negative data index or an index past the list are
            // ignored.
            if (binder.ItemIndex < 0)
            {
                return;
            }
            if(binder.ItemIndex >= itemSizeLists.Count)
            {
                return;
            }
            var size = 0f;
            // Only the length along the scroll direction is stored; the cross axis is ignored.
            switch (direction)
            {
                case Direction.Vertical:
                    size = binder.Size.y;
                    break;
                case Direction.Horizontal:
                    size = binder.Size.x;
                    break;
            }
            // Exact float comparison: only an actual change triggers the relayout, so a binder
            // reporting the same size every frame costs nothing more.
            if (itemSizeLists[binder.ItemIndex].Equals(size) == false)
            {
                itemSizeLists[binder.ItemIndex] = size;
                UpdateContents();
            }
        }

        /// <summary>
        /// このタイミングで見ているもの達のサイズ変更がないかのチック
        /// </summary>
        private void LateUpdate()
        {
            // Each frame every pooled binder is asked to refresh its size before any pending
            // canvas refresh runs.
            for (int i = 0; i < ScrollBinders.Length; i++)
            {
                ScrollBinders[i].UpdateSize();
            }
            UpdateCanvas();
        }

        /// <summary>
        /// Guards the one-time listener registration in SetScrollRect.
        /// </summary>
        bool isSetting = false;
        /// <summary>
        /// スクロール初期化
        /// </summary>
        /// <param name="inScrollRectEx">スクロールの土台</param>
        /// <param name="inItemBase">スクロールで動かすオブジェクトの土台</param>
        /// <param name="inDirection">垂直に動かすものか水平に動かすものか</param>
        public void SetScrollRect(ScrollRectEx inScrollRectEx, GameObject  inItemBase, Direction inDirection = Direction.Vertical)　//他不要な位置とかは書き換えても初期化されない
        {
            isScrollRectEx = inScrollRectEx;
            isItemBase = inItemBase;
            isCurrentItemIndex = 0;
            // The listener and direction are set only on the first call. Later calls replace the
            // fields but keep the first direction and do not subscribe to the new rect's
            // onValueChanged.
            if (!isSetting)
            {
                // スクロール時コールバックの設定
                isScrollRectEx.onValueChanged.AddListener(OnScrollMove);
                isSetting = true;
                direction = inDirection;
            }
        }

        /// <summary>
        /// ScrollRect描画に必要なアイテム情報を設定した後に呼ぶ必要があります
        /// </summary>
        /// <param name="data">アイテム情報</param>
        public void SetItemData(IEnumerable<object> data)
        {
            // Replaces all data; every size restarts at defaultItemSize and the view jumps to the
            // top.
            itemDataLists = data.ToList();
            itemSizeLists = Enumerable.Repeat(defaultItemSize, itemDataLists.Count).ToList();

            MovePositionAt(0);
            UpdateContents();
            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// アイテム情報を一つ追加
        /// </summary>
        /// <param name="data">追加するアイテム情報</param>
        public void AddItemData(object data)
        {
            itemDataLists.Add(data);
            itemSizeLists.Add(defaultItemSize);

            UpdateContents();
            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// Adds without relayout, so several entries can be queued and then applied once with
        /// AddItemUpData.
        /// </summary>
        public void AddItemDataOnly(object data)
        {
            itemDataLists.Add(data);
            itemSizeLists.Add(defaultItemSize);
        }

        public void AddItemUpData()
        {
            UpdateContents();
            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// アイテム情報を複数追加
        /// </summary>
        /// <param name="data">追加するアイテム情報(複数)</param>
        public void AddRangeItemData(IEnumerable<object> data)
        {
            var addData = data.ToArray();
            itemDataLists.AddRange(addData);
            itemSizeLists.AddRange(Enumerable.Repeat(defaultItemSize, addData.Length));

            UpdateContents();
            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// 指定indexの位置に描画アイテム情報追加
        /// </summary>
        /// <param name="index">index位置</param>
        /// <param name="data">アイテム情報</param>
        public void InsertItemData(int index, object data)
        {
            itemDataLists.Insert(index, data);
            itemSizeLists.Insert(index, defaultItemSize);

            // Inserting at or above the top item pushes it down, so the position moves by one
            // default length plus interval to keep the same item on top; with interval 4, position
            // 500 becomes 600.
            if (isCurrentItemIndex >= index)
            {
                MovePosition(isCurrentPosition + defaultItemSize + itemInterval);
            }

            UpdateContents();
            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// 指定indexの位置に描画アイテム情報(複数)を追加
        /// </summary>
        /// <param name="index">index位置</param>
        /// <param name="data">アイテム情報</param>
        public void InsertRangeItemData(int index, List<object> data)
        {
            var addData = data.ToArray();
            itemDataLists.InsertRange(index, addData);
            itemSizeLists.InsertRange(index, Enumerable.Repeat(defaultItemSize, addData.Length));

            if (isCurrentItemIndex >= index)
            {
                // With interval 4 and three entries, the shift is (96 + 4) * 3 = 300.
                var addPositionSize = (defaultItemSize + itemInterval) * addData.Length;
                MovePosition(isCurrentPosition + addPositionSize);
            }

            UpdateContents();
            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// 指定index範囲のアイテム情報削除
        /// 指定indexが存在しなかった場合は何も処理を行わない
        /// </summary>
        /// <param name="index">index位置</param>
        public void RemoveAtItemData(int index)
        {

            if (index >= 0 && index < itemSizeLists.Count)
            {
                var currentIndex = isCurrentItemIndex;
                // Sizes are copied before removal so the removed item's length is still known
                // afterwards.
                var removeSizes = itemSizeLists.ToArray();

                itemDataLists.RemoveAt(index);
                itemSizeLists.RemoveAt(index);

                if (currentIndex == index)
                {
                    // When the top item itself is removed, the view jumps to the start of whatever
                    // now sits at index, or to the last item. Removing the only item gives Min(-1,
                    // 0) = -1, which GetPositionAt maps to 0.
                    MovePositionAt(Math.Min(itemSizeLists.Count - 1, index));
                }
                else if (currentIndex > index)
                {
                    // Removing an item above the top shifts back by its length plus one interval.
                    // With sizes [96, 120, 96], interval 0 and top index 2 at 216, removing index
                    // 1 moves the view to 96.
                    var addPositionSize = removeSizes[index] + itemInterval;
                    MovePosition(isCurrentPosition - addPositionSize);
                }

                UpdateContents();
                isUpdateCanvasRequest = true;
            }
        }

        /// <summary>
        /// 指定index範囲のアイテム情報削除
        /// 指定indexが存在しなかった場合は何も処理を行わない
        /// </summary>
        /// <param name="index">削除するアイテム情報の先頭範囲</param>
        /// <param name="count">先頭indexからいくつ削除するか</param>
        public void RemoveRangeItemData(int index, int count)
        {
            // A range running past the end is ignored entirely; nothing is partly removed.
            if (index >= 0 && count >= 0 && count + index <= itemSizeLists.Count)
            {
                var currentIndex = isCurrentItemIndex;
                var removeSizes = itemSizeLists.ToArray();

                itemDataLists.RemoveRange(index, count);
                itemSizeLists.RemoveRange(index, count);

                // True when the top item lies inside the removed range. With count 0 this test is
                // false and the shift below adds nothing.
                if (currentIndex >= index && currentIndex <= index + count - 1)
                {
                    MovePositionAt(Math.Min(itemSizeLists.Count - 1, index));
                }
                else if (currentIndex > index)
                {
                    var updateArray = new float[count];
                    Array.Copy(removeSizes, index, updateArray, 0, count);
                    // The shift is the summed lengths of the removed entries plus one interval for
                    // each.
                    var addPositionSize = updateArray.Sum() + (itemInterval * count);
                    MovePosition(isCurrentPosition - addPositionSize);
                }

                UpdateContents();
                isUpdateCanvasRequest = true;
            }
        }

        /// <summary>
        /// スクロールアイテム情報を全て削除
        /// </summary>
        public void ClearItemData()
        {
            itemDataLists.Clear();
            itemSizeLists.Clear();

            MovePositionAt(0);
            UpdateContents();

            isUpdateCanvasRequest = true;
        }

        /// <summary>
        /// 定位置に変更する
        /// </summary>
        /// <param name="position">移動する位置</param>
        public void MovePosition(float position)
        {
            // Without content nothing moves and isCurrentPosition keeps its old value.
            if (isScrollRectEx.content == null)
            {
                return;
            }
            switch (direction)
            {

                case Direction.Vertical:

                    isScrollRectEx.content.anchoredPosition = new Vector2(
                        isScrollRectEx.content.anchoredPosition.x,
                        position);
                    break;

                case Direction.Horizontal:

                    // Horizontal content moves left as position grows, so x gets the negated
                    // position while isCurrentPosition keeps the positive value.
                    isScrollRectEx.content.anchoredPosition = new Vector2(
                        -1f * position, //RectTransformの座標を考慮
                        isScrollRectEx.content.anchoredPosition.y);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            isCurrentPosition = position;
        }

        /// <summary>
        /// 指定indexの位置にアイテム表示内容を移動
        /// </summary>
        /// <param name="index">移動するindex位置</param>
        public void MovePositionAt(int index)
        {
            MovePosition(GetPositionAt(index));
        }

        /// <summary>
        /// 何ピクセル位置にするか
        /// </summary>
        /// <param name="index">見る要素番号</param>
        /// <returns>index番目は何ピクセル目に相当するか</returns>
        public float GetPositionAt(int index)
        {
            var positionSize = 0f;
            // Valid indices run from 0 to Count inclusive; anything outside returns 0. Example:
            // sizes [96, 120, 96], interval 4, index 2 gives 216 + 8 = 224.
            if (index >= 0 && index <= itemSizeLists.Count)
            {
                if (index == 0)
                {
                    return 0f;
                }
                var updateArray = new float[index];
                var itemListAllSize = itemSizeLists.ToArray();
                Array.Copy(itemListAllSize, 0, updateArray, 0, index);
                positionSize = updateArray.Sum() + (itemInterval * index);
            }
            return positionSize;
        }

        /// <summary>
        /// スクロールするときに呼ばれる関数
        /// </summary>
        /// <param name="call">コールバックされる引数</param>
        private void OnScrollMove(Vector2 call)
        {
            if (isScrollRectEx.content == null)
            {
                return;
            }
            // The position is read back from the content after ScrollRectEx has moved it, then the
            // visible range is recomputed.
            var position = isScrollRectEx.content.anchoredPosition;
            switch (direction)
            {
                case Direction.Vertical://縦

                    isCurrentPosition = position.y;

                    break;

                case Direction.Horizontal://横

                    isCurrentPosition = position.x;

                    break;
            }
            UpdatePosition();
        }

        /// <summary>
        /// スクロールするものの長さを変更
        /// </summary>
        private void UpdateContents()
        {
            if (isScrollRectEx.content == null)
            {
                return;
            }
            // Total length is all item lengths plus one interval between each pair; three items of
            // 96 with interval 4 give 288 + 8 = 296.
            var size = itemSizeLists.Sum() + itemInterval * (itemSizeLists.Count - 1);//そのリストのアイテムたちの合計値と間隔合計値
            switch (direction)
            {
                case Direction.Vertical:
                    isScrollRectEx.content.sizeDelta =
                        new Vector2(
                            isScrollRectEx.content.sizeDelta.x,
                            size);//見た目?XSize不変のまま、Yサイズを上のサイズに変更
                    break;
                case Direction.Horizontal:
                    isScrollRectEx.content.sizeDelta =
                        new Vector2(size,
                            isScrollRectEx.content.sizeDelta.y);//見た目?YSize不変のまま、Xサイズを上のサイズに変更
                    break;
            }
            UpdatePosition();
        }

        /// <summary>
        /// 描画ポジション更新
        /// </summary>
        private void UpdatePosition()
        {
            //アイテムのサイズをリストにセット
            var itemSizeArray = itemSizeLists.ToArray();
            var first = 0;//見えている一番上のindex 0番目から
            var last = itemSizeArray.Length - 1;//見えている一番上のindex 一番大きいindexから
            // When scrolled to or past the total length, the last index becomes the top and the
            // binary search is skipped.
            if(itemSizeArray.Sum() + itemInterval * (itemSizeArray.Length - 1)  <= isCurrentPosition)
            {
                isCurrentItemIndex = itemSizeArray.Length-1;
                UpdateBinder(isCurrentItemIndex % instantiatedItemCount);
                return;
            }
            // Overscroll before the start pins the top to index 0.
            if (isCurrentPosition < 0)
            {
                isCurrentItemIndex = 0;
                UpdateBinder(isCurrentItemIndex % instantiatedItemCount);
                return;
            }
            // The loop keeps first at 0 or at an index whose end is at or before
            // isCurrentPosition, and keeps last at an index whose end is past it. It stops with
            // first as the last item ending at or before the position, or 0.
            while (first < last - 1)
            {
                var range = (first + last) / 2;//中央
                var updateArray = new float[range + 1]; //中央の値を
                Array.Copy(itemSizeArray, updateArray, range + 1);//中央の値をコピー

                // positionSize is where item range ends: its length plus all earlier lengths, plus
                // one interval per gap before it.
                var positionSize = updateArray.Sum() + itemInterval * range;//描画されているサイズ+【表示範囲の幅】

                if (positionSize <= isCurrentPosition)//今のサイズより小さかったらもし最初の値を0として実際の画面に当てはめたら本当は溢れてるのでもっと下が範囲内
                {
                    first = range;//最初のサイズを中途にして見えてる領域の一番上のindexを求める
                }
                else if (positionSize > isCurrentPosition)//ちょうどいい値叶わず
                {
                    last = range;//今中途のところを最終に
                }
            }

            // Ten items of 96 with interval 4 at position 250: range 4 ends at 496, range 2 at 296
            // and range 1 at 196, so first ends at 1, the item just above the one covering 250.
            isCurrentItemIndex = first;//今見えてるのはindex=firstより下

            // The slot holding the top item is its index modulo the pool size; with a pool of 20
            // and top 23 that is slot 3.
            UpdateBinder(isCurrentItemIndex % instantiatedItemCount);//更新して表示位置を反映させる
        }

        private void UpdateBinder(int inCurrentBinderIndex)
        {
            var itemsArray = itemDataLists.ToArray();//アイテムのリスト一つ一つ
            var itemSizeArray = itemSizeLists.ToArray();//アイテムのサイズをリストにセット
            // Content length used for placing hidden binders; Max keeps the interval count from
            // going negative when the list is empty.
            var sizeContent = itemSizeArray.Sum() + Mathf.Max((itemSizeArray.Length - 1), 0) * itemInterval;//描画位置補正値 見えてる領域のベース

            for (var binderIndex = 0; binderIndex < ScrollBinders.Length; binderIndex++)//スクロールアイテムの数だけループ
            {
                var binder = ScrollBinders[binderIndex];//このアイテム

                var displayIndex = binderIndex;//　描画するべき描画番号として扱う

                if (inCurrentBinderIndex > displayIndex)     //現在の描画番号位置が画面構成の描画番号よりも大きいなら　スクロール実体は20あって
                {
                    displayIndex = instantiatedItemCount + displayIndex; //スクロール一周分追加した描画番号
                }

                // Slots form a ring that starts at inCurrentBinderIndex, so displayIndex is
                // (binderIndex - start) mod pool size and data index d is always shown by slot d %
                // pool. With pool 20, top 23 and start 3, slot 5 shows 25 and slot 1 shows 23 + 18
                // = 41.
                displayIndex = displayIndex - inCurrentBinderIndex;　//今何番目かを入れた上で差分取る

                var displayDataIndex = isCurrentItemIndex + displayIndex;　//補正してもっと細かい位置を求める

                var binderPosition = 0f;　//描画位置

                // Reached only when isCurrentItemIndex is negative; the hidden binder is parked
                // before the start at default spacing.
                if (displayDataIndex < 0)
                {
                    binder.Hide();
                    binderPosition = -((itemInterval + defaultItemSize) * (0 - displayDataIndex));
                }
                else if (itemsArray.Length <= displayDataIndex)
                {
                    binder.Hide();
                    // Slots past the data are hidden and parked after the content end, spaced by
                    // default length and interval.
                    binderPosition = sizeContent + ((displayDataIndex - itemsArray.Length) * defaultItemSize) + ((displayDataIndex - itemsArray.Length + 1) * itemInterval);
                }
                else{
                    binder.UpdateItemData(itemsArray[displayDataIndex], displayDataIndex);

                    var updateArray = new float[displayDataIndex];
                    Array.Copy(itemSizeArray, 0, updateArray, 0, displayDataIndex);
                    // A visible binder starts at the sum of earlier lengths plus one interval per
                    // earlier item, the same formula as GetPositionAt.
                    binderPosition = (updateArray.Sum() + (itemInterval * displayDataIndex));
                }

                switch (direction)
                {
                    case Direction.Vertical:
                        // Anchored y grows upward in uGUI, so items are placed at negative y to
                        // run downward from the content top.
                        binder.UpdateItemPosition(new Vector2(0f, binderPosition * -1f));
                        break;
                    case Direction.Horizontal:

                        binder.UpdateItemPosition(new Vector2(binderPosition * -1f, 0f));
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }
            }
        }

        private void UpdateCanvas()
        {
            // Requests from several data changes in one frame collapse into a single refresh here.
            if (isUpdateCanvasRequest)
            {
                isUpdateCanvasRequest = false;

                // ForceUpdateCanvases rebuilds layouts immediately, and the deactivate/activate
                // pair runs OnDisable and OnEnable on this object and its children.
                Canvas.ForceUpdateCanvases();
                gameObject.SetActive(false);
                gameObject.SetActive(true);
              
            }
        }

        /// <summary>
        /// スクロールアイテム生成クラス
        /// </summary>
        private IScrollElementFactory _scrollElementFactory;

        /// <summary>
        /// データのサイズ
        /// </summary>
        private float defaultItemSize = 96f;

        /// <summary>
        /// 更新しなきゃダメかどうか
        /// </summary>
        private bool isUpdateCanvasRequest;

        /// <summary>
        /// ビュー情報取得
        /// </summary>
        /// <returns></returns>
        public int GetDataCount()
        {
            // Counts data entries, not pooled binders.
            return itemDataLists.Count;
        }
    }
}
