/*
 * Draws the shop floor as an m_size by m_size grid of 40-unit cells and records, per cell, which
 * furniture covers it and which hit levels are taken. Init builds the grid from MapData and places
 * each stored arrangement that fits. AddNewFurniture, or a tap on a placed item in Base mode, puts
 * one item into isInteriorMoveController; a lifted item is first removed from the cells. Drag,
 * RotationFurniture, SetFurniture and NoSetFurniture then move, turn, place or cancel that item.
 * Items on a pedestal live only in their parent's isChilds and never enter the cells.
 * SetCellsToMaps writes the cells back to MapData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 店舗の内装の表示と、家具の配置(マス目)。
    /// マス目は isCells[Y][X]、家具は当たりの大きさ分のマスに登録し、起点のマスの isImageItems に絵を登録する
    /// </summary>
    public class InteriorView : MonoBehaviour
    {
        /// <summary>
        /// 表示の状態
        /// </summary>
        public enum Edit
        {
            // 操作なし
            Non,
            // 模様替え(家具をタップすると持ち上げる)
            Base,
            // 閲覧のみ
            View,
            // 家具を移動中
            Edit,
        }

        /// <summary>
        /// 置いた家具1つ分の表示
        /// </summary>
        public class ViewItem
        {
            /// <summary>
            /// Parsed with int.Parse for the thumbnail and for counting, so it must be numeric.
            /// </summary>
            public string interiorId = string.Empty;
            // 起点のマス
            public Vector2Int isPoint;
            // 絵の大きさ(マス)
            public Vector2Int isSize;
            // 当たりの大きさ(マス)
            public Vector2Int isHitSize;
            public InteriorData.InteriorFormat.Direction isDirection = InteriorData.InteriorFormat.Direction.Front;
            /// <summary>
            /// The level this item takes in each covered cell; children always use FurnitureUp.
            /// </summary>
            public InteriorData.InteriorFormat.HitLevel isHitLevel;
            // 台の上に置かれている時の台
            public ViewItem isParent;
            // 台の上の家具
            public List<ViewItem> isChilds = new List<ViewItem>();
            /// <summary>
            /// A child's object is parented under its parent's, so a child's position is relative
            /// to the parent.
            /// </summary>
            public RectTransform isRectTransform;
            // 台の上のマスの使用状況(台のみ)
            public bool[,] isUeds;
        }

        /// <summary>
        /// 1マス分
        /// </summary>
        public class Cell
        {
            // このマスに掛かっている家具
            public List<ViewItem> isItems = new List<ViewItem>();
            // このマスを起点にした家具
            public List<ViewItem> isImageItems = new List<ViewItem>();
            // 高さ毎の使用状況
            public Dictionary<InteriorData.InteriorFormat.HitLevel, bool> isHits = new Dictionary<InteriorData.InteriorFormat.HitLevel, bool>()
            {
                { InteriorData.InteriorFormat.HitLevel.Non, false },
                { InteriorData.InteriorFormat.HitLevel.FloorUp, false },
                { InteriorData.InteriorFormat.HitLevel.FurnitureFloor, false },
                { InteriorData.InteriorFormat.HitLevel.FurnitureWall, false },
                { InteriorData.InteriorFormat.HitLevel.FurnitureUp, false },
            };
        }

        /// <summary>
        /// 移動中の家具
        /// </summary>
        public class MoveController
        {
            // 移動中の家具の表示(移動中でなければnull)
            public RectTransform isGrid;
            /// <summary>
            /// Null when nothing is moving; adding or lifting an item is refused unless it is null.
            /// </summary>
            public ViewItem isItem;
            // 新しく置く家具か(falseなら置いてあった家具を持ち上げた)
            public bool isNew;
            // 持ち上げる前の場所と向き
            public Vector2Int isBackPoint;
            /// <summary>
            /// Restored by NoSetFurniture, and written in place of the live values by
            /// SetCellsToMaps while the item is lifted.
            /// </summary>
            public InteriorData.InteriorFormat.Direction isBackDirection;
        }

        // マスの大きさ(表示上)
        private const float CELL_SIZE = 40.0f;
        // 店舗の広さ(マス)。拡張1回で2マス広がる
        private const int BASE_SIZE = 10;

        /// <summary>
        /// The outer index is y and each dictionary is keyed by x from 0 to m_size - 1, so a cell
        /// is isCells[y][x].
        /// </summary>
        public List<Dictionary<int, Cell>> isCells = new List<Dictionary<int, Cell>>();
        /// <summary>
        /// Holds at most one moving item at a time.
        /// </summary>
        public MoveController isInteriorMoveController = new MoveController();
        // 家具の表示の親
        public RectTransform isSelf;
        /// <summary>
        /// Starts in View, so taps lift nothing until SetUpView or AddNewFurniture changes the
        /// state.
        /// </summary>
        public Edit isEdit = Edit.View;

        private MapData m_mapData;
        /// <summary>
        /// Set in Init from the extension count.
        /// </summary>
        private int m_size;
        /// <summary>
        /// Receives the interiorId of the tapped item.
        /// </summary>
        private UnityAction<string> m_tapAction;
        /// <summary>
        /// Called when the empty floor is tapped in Base or Edit mode.
        /// </summary>
        private UnityAction m_unTapAction;

        /// <summary>
        /// マップデータから表示を作る
        /// </summary>
        public void Init(MapData inMapData, RectTransform inParent)
        {
            m_mapData = inMapData;
            // Example: extension 2 gives 10 + 4 = 14 cells, so the view below is 560 by 560 units.
            m_size = BASE_SIZE + inMapData.isExtension * 2;

            GameObject self = new GameObject("InteriorView", typeof(RectTransform));
            isSelf = self.GetComponent<RectTransform>();
            isSelf.SetParent(inParent, false);
            isSelf.sizeDelta = new Vector2(m_size * CELL_SIZE, m_size * CELL_SIZE);
            // 何もない所のタップ
            self.AddComponent<Image>().color = Color.clear;
            // The floor routes taps to OnTapFloor; drag events go to an empty handler.
            self.AddComponent<InteriorEvent>().SetEvent(OnTapFloor, OnDragNon, OnDragNon);

            // The grid is rebuilt from scratch on every Init.
            isCells = new List<Dictionary<int, Cell>>();
            for (int y = 0; y < m_size; y++)
            {
                Dictionary<int, Cell> row = new Dictionary<int, Cell>();
                for (int x = 0; x < m_size; x++)
                {
                    row.Add(x, new Cell());
                }
                isCells.Add(row);
            }

            foreach (MapData.Cell cell in m_mapData.isArrangements.Values)
            {
                foreach (MapData.Arrangement ar in cell.isArrangements)
                {
                    ViewItem item = CreateItem(ar.isId, ar.isPoints, ar.isDirection, null);
                    // A root with an unknown id, or one that does not fit, is destroyed and
                    // skipped, and its children are never created.
                    if (item == null || !CanPlace(item))
                    {
                        DestroyItem(item);
                        continue;
                    }
                    PlaceItem(item);
                    // Children are created without CanPlace and are not entered in the cells; they
                    // are kept only in isChilds and in the parent's isUeds.
                    foreach (MapData.Arrangement childAr in ar.isChilds)
                    {
                        ViewItem child = CreateItem(childAr.isId, childAr.isPoints, childAr.isDirection, item);
                        // Children with an unknown id are skipped.
                        if (child != null)
                        {
                            item.isChilds.Add(child);
                        }
                    }
                }
            }
        }

        public void SetTapAction(UnityAction<string> action)
        {
            m_tapAction = action;
        }

        public void UnSetTapAction(UnityAction action)
        {
            m_unTapAction = action;
        }

        /// <summary>
        /// 表示の状態を変える。移動中の家具は元に戻す
        /// </summary>
        public void SetUpView(Edit inEdit)
        {
            // Any state other than Edit cancels the move: a lifted item goes back to its spot and
            // a new item is removed.
            if (inEdit != Edit.Edit && isInteriorMoveController.isItem != null)
            {
                NoSetFurniture();
            }
            isEdit = inEdit;
        }

        //////////////////////////////////////////
        //  家具の配置
        //////////////////////////////////////////

        /// <summary>
        /// 家具を新しく置き始める(移動中にする)。壁紙と床はその場で張り替える
        /// </summary>
        public bool AddNewFurniture(string interiorId)
        {
            InteriorData.InteriorFormat format = InteriorManager.Instance.FindForItemID(interiorId);
            // Fails when the id is unknown or another item is already moving.
            if (format == null || isInteriorMoveController.isItem != null)
            {
                return false;
            }

            // Wallpaper and floor only change m_mapData. No ViewItem is made, and isEdit stays as
            // it was.
            if (format.classification == InteriorData.Classification.Wallpaper)
            {
                m_mapData.isWall = interiorId;
                return true;
            }
            if (format.classification == InteriorData.Classification.FloorPanel)
            {
                m_mapData.isFloor = interiorId;
                return true;
            }

            // The new item starts at startPosFix facing Front. It is not entered in the cells
            // until SetFurniture places it.
            ViewItem item = CreateItem(interiorId, format.startPosFix, InteriorData.InteriorFormat.Direction.Front, null);
            isInteriorMoveController.isItem = item;
            isInteriorMoveController.isGrid = item.isRectTransform;
            isInteriorMoveController.isNew = true;
            isInteriorMoveController.isBackPoint = item.isPoint;
            isInteriorMoveController.isBackDirection = item.isDirection;
            isEdit = Edit.Edit;
            return true;
        }

        /// <summary>
        /// 移動中の家具を今の場所に置く。置けない場所ならfalse。isCheckOnlyがtrueなら置けるかだけを見る
        /// </summary>
        public bool SetFurniture(bool isCheckOnly)
        {
            ViewItem item = isInteriorMoveController.isItem;
            // CanPlace checks cells that no longer hold the moving item, so the item may overlap
            // the spot it was lifted from.
            if (item == null || !CanPlace(item))
            {
                return false;
            }
            // Check-only calls leave the move state unchanged.
            if (isCheckOnly)
            {
                return true;
            }
            PlaceItem(item);
            // After placing, nothing is moving and the view returns to Base.
            ClearMoveController();
            isEdit = Edit.Base;
            return true;
        }

        /// <summary>
        /// 移動中の家具をやめる。新しい家具は消し、持ち上げた家具は元の場所に戻す
        /// </summary>
        public bool NoSetFurniture()
        {
            ViewItem item = isInteriorMoveController.isItem;
            if (item == null)
            {
                return false;
            }
            if (isInteriorMoveController.isNew)
            {
                DestroyItem(item);
            }
            else
            {
                // The direction is restored before the point, so the hit size matches the original
                // when the item is placed again.
                SetDirection(item, isInteriorMoveController.isBackDirection);
                MoveItem(item, isInteriorMoveController.isBackPoint);
                PlaceItem(item);
            }
            ClearMoveController();
            isEdit = Edit.Base;
            return true;
        }

        /// <summary>
        /// 移動中の家具を回す。向けない向きは飛ばす
        /// </summary>
        public void RotationFurniture()
        {
            ViewItem item = isInteriorMoveController.isItem;
            if (item == null)
            {
                return;
            }
            InteriorData.InteriorFormat format = InteriorManager.Instance.FindForItemID(item.interiorId);
            // Turns cycle in this order.
            InteriorData.InteriorFormat.Direction[] order = new InteriorData.InteriorFormat.Direction[]
            {
                InteriorData.InteriorFormat.Direction.Front,
                InteriorData.InteriorFormat.Direction.Left,
                InteriorData.InteriorFormat.Direction.Back,
                InteriorData.InteriorFormat.Direction.Right,
            };
            int now = System.Array.IndexOf(order, item.isDirection);
            // i runs from 1 to 4, so the last try is the current direction: if no other direction
            // is enabled, the item keeps its facing. Example: facing Left with Back disabled and
            // Right enabled ends at Right. Turning never checks whether the item fits;
            // SetFurniture does that.
            for (int i = 1; i <= order.Length; i++)
            {
                InteriorData.InteriorFormat.Direction next = order[(now + i) % order.Length];
                if (format.DirectionEnable(next))
                {
                    SetDirection(item, next);
                    break;
                }
            }
        }

        /// <summary>
        /// 移動中をやめた時に所持品へ戻る家具(新しく置こうとしていた家具と、その上の家具)
        /// </summary>
        public List<Item> ChkClearInteriorMoveController()
        {
            List<Item> result = new List<Item>();
            // Only a new item is counted; a lifted item goes back to its spot when cancelled.
            if (isInteriorMoveController.isItem != null && isInteriorMoveController.isNew)
            {
                AddBalance(result, isInteriorMoveController.isItem);
            }
            return result;
        }

        /// <summary>
        /// 全て片付けた時に所持品へ戻る家具
        /// </summary>
        public List<Item> ChkClearInterior()
        {
            List<Item> result = new List<Item>();
            // Only items in the cells are counted; a lifted item is not in the cells while it
            // moves.
            foreach (ViewItem item in GetPlacedItems())
            {
                AddBalance(result, item);
            }
            return result;
        }

        /// <summary>
        /// 家具を全て片付け、所持品へ戻る家具を返す
        /// </summary>
        public List<Item> ClearInterior()
        {
            // The move is cancelled first, so a lifted item is back in the cells and is counted
            // and cleared with the rest.
            if (isInteriorMoveController.isItem != null)
            {
                NoSetFurniture();
            }
            // Counted before anything is destroyed.
            List<Item> result = ChkClearInterior();
            foreach (ViewItem item in GetPlacedItems())
            {
                // Removal frees the cells. Destroying a root's object also destroys its children's
                // objects, since they are parented beneath it.
                RemoveItem(item);
                DestroyItem(item);
            }
            return result;
        }

        /// <summary>
        /// 表示の家具をマップデータへ書き戻す
        /// </summary>
        public void ViewToMaps()
        {
            SetCellsToMaps(true);
        }

        /// <summary>
        /// マスに置いた家具からマップデータの配置を作り直す。isMoveItemがtrueなら移動中の家具も元の場所に置いたものとして含める
        /// </summary>
        public void SetCellsToMaps(bool isMoveItem)
        {
            // The arrangements are rebuilt from scratch each time.
            m_mapData.ClearArrangements();
            List<ViewItem> items = GetPlacedItems();
            // A lifted item is not in the cells, so it is added by hand and written at its saved
            // point and direction. A new item is never written.
            if (isMoveItem && isInteriorMoveController.isItem != null && !isInteriorMoveController.isNew)
            {
                items.Add(isInteriorMoveController.isItem);
            }
            foreach (ViewItem item in items)
            {
                MapData.Arrangement ar = ToArrangement(item);
                if (isMoveItem && item == isInteriorMoveController.isItem)
                {
                    ar.isPoints = isInteriorMoveController.isBackPoint;
                    ar.isDirection = isInteriorMoveController.isBackDirection;
                }
                foreach (ViewItem child in item.isChilds)
                {
                    ar.isChilds.Add(ToArrangement(child));
                }
                m_mapData.AddArrangement(ar);
            }
        }

        /// <summary>
        /// The arrangement's child list is left empty here; the caller fills it.
        /// </summary>
        private static MapData.Arrangement ToArrangement(ViewItem item)
        {
            MapData.Arrangement ar = new MapData.Arrangement();
            ar.isId = item.interiorId;
            ar.isPoints = item.isPoint;
            ar.isDirection = item.isDirection;
            return ar;
        }

        /// <summary>
        /// Adds one to the entry for each item's numeric id, recursing into children. Example: a
        /// table "5" carrying two cups "9" yields itemId 5 with num 1 and itemId 9 with num 2.
        /// </summary>
        private static void AddBalance(List<Item> inList, ViewItem inItem)
        {
            int itemId = int.Parse(inItem.interiorId);
            Item balance = inList.Find(x => x.itemId == itemId);
            if (balance == null)
            {
                balance = new Item();
                balance.itemId = itemId;
                inList.Add(balance);
            }
            balance.num++;
            foreach (ViewItem child in inItem.isChilds)
            {
                AddBalance(inList, child);
            }
        }

        /// <summary>
        /// 置いてある家具(台の上の家具は含まない)
        /// </summary>
        private List<ViewItem> GetPlacedItems()
        {
            // Each placed root is in exactly one cell's isImageItems, its origin cell, so each
            // appears once.
            List<ViewItem> result = new List<ViewItem>();
            foreach (Dictionary<int, Cell> row in isCells)
            {
                foreach (Cell cell in row.Values)
                {
                    result.AddRange(cell.isImageItems);
                }
            }
            return result;
        }

        //////////////////////////////////////////
        //  マス目
        //////////////////////////////////////////

        private ViewItem CreateItem(string interiorId, Vector2Int point, InteriorData.InteriorFormat.Direction direction, ViewItem parent)
        {
            // An unknown id returns null, and every caller handles null.
            InteriorData.InteriorFormat format = InteriorManager.Instance.FindForItemID(interiorId);
            if (format == null)
            {
                return null;
            }
            ViewItem item = new ViewItem();
            item.interiorId = interiorId;
            item.isParent = parent;
            // A root's level comes from its classification; anything set on a parent uses
            // FurnitureUp.
            item.isHitLevel = parent == null ? InteriorData.InteriorFormat.GetHitLevel(format.classification) : InteriorData.InteriorFormat.HitLevel.FurnitureUp;
            if (format.isPedestal != 0)
            {
                // For a pedestal, rows follow the hit height and columns the hit width, each at
                // least 1, taken from hitFix whatever the direction.
                item.isUeds = new bool[Mathf.Max(format.hitFix.y, 1), Mathf.Max(format.hitFix.x, 1)];
            }

            GameObject obj = new GameObject(interiorId, typeof(RectTransform));
            item.isRectTransform = obj.GetComponent<RectTransform>();
            item.isRectTransform.SetParent(parent == null ? isSelf : parent.isRectTransform, false);
            // A zero pivot makes anchoredPosition the item's lower-left corner, which lines up
            // with the cell origin.
            item.isRectTransform.pivot = Vector2.zero;
            Image image = obj.AddComponent<Image>();
            image.sprite = DataManager.Instance.GetThumbnail(2, int.Parse(interiorId));
            // Taps go to OnTapItem and drags to OnDragItem; the third handler does nothing.
            obj.AddComponent<InteriorEvent>().SetEvent(
                (PointerEventData data) => OnTapItem(item),
                (PointerEventData data) => OnDragItem(item, data),
                (PointerEventData data) => { });

            // The direction is set before the position because it decides the item's size.
            SetDirection(item, direction);
            MoveItem(item, point);
            if (parent != null && parent.isUeds != null)
            {
                // The child's point is clamped into the parent's array. Example: hitFix (2, 3)
                // gives a 3 by 2 array, and point (5, 1) marks row 1, column 1.
                int uy = Mathf.Clamp(point.y, 0, parent.isUeds.GetLength(0) - 1);
                int ux = Mathf.Clamp(point.x, 0, parent.isUeds.GetLength(1) - 1);
                parent.isUeds[uy, ux] = true;
            }
            return item;
        }

        private void SetDirection(ViewItem item, InteriorData.InteriorFormat.Direction direction)
        {
            // The id is assumed to be known; CreateItem has already checked it.
            InteriorData.InteriorFormat format = InteriorManager.Instance.FindForItemID(item.interiorId);
            item.isDirection = direction;
            item.isSize = format.GetImage(direction);
            item.isHitSize = format.GetHitSize(direction);
            // Example: an image size of (2, 3) gives an 80 by 120 rectangle.
            item.isRectTransform.sizeDelta = new Vector2(item.isSize.x * CELL_SIZE, item.isSize.y * CELL_SIZE);
            // 右向きは左向きの絵を反転して使う
            item.isRectTransform.localScale = direction == InteriorData.InteriorFormat.Direction.Right ? new Vector3(-1, 1, 1) : Vector3.one;
        }

        private void MoveItem(ViewItem item, Vector2Int point)
        {
            item.isPoint = point;
            // Example: point (3, 2) sits at (120, 80).
            item.isRectTransform.anchoredPosition = new Vector2(point.x * CELL_SIZE, point.y * CELL_SIZE);
        }

        /// <summary>
        /// 当たりの範囲がマス目の中にあり、同じ高さの家具と重ならないか
        /// </summary>
        private bool CanPlace(ViewItem item)
        {
            // Items on a parent always pass; their fit is never checked.
            if (item.isParent != null)
            {
                return true;
            }
            Vector2Int hit = GetHitArea(item);
            // Example: with m_size 10, point x 8 and hit width 3 reach 11, past 10, so the item
            // does not fit.
            if (item.isPoint.x < 0 || item.isPoint.y < 0 || item.isPoint.x + hit.x > m_size || item.isPoint.y + hit.y > m_size)
            {
                return false;
            }
            for (int y = item.isPoint.y; y < item.isPoint.y + hit.y; y++)
            {
                for (int x = item.isPoint.x; x < item.isPoint.x + hit.x; x++)
                {
                    // Only the item's own level is checked, so items of different levels can share
                    // a cell.
                    if (isCells[y][x].isHits[item.isHitLevel])
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 当たりのマス数(大きさ0の家具も1マスとして扱う)
        /// </summary>
        private static Vector2Int GetHitArea(ViewItem item)
        {
            // A hit size of 0 on either axis counts as 1 cell.
            return new Vector2Int(Mathf.Max(item.isHitSize.x, 1), Mathf.Max(item.isHitSize.y, 1));
        }

        private void PlaceItem(ViewItem item)
        {
            Vector2Int hit = GetHitArea(item);
            for (int y = item.isPoint.y; y < item.isPoint.y + hit.y; y++)
            {
                for (int x = item.isPoint.x; x < item.isPoint.x + hit.x; x++)
                {
                    isCells[y][x].isItems.Add(item);
                    // CanPlace allows only one item per level in each cell.
                    isCells[y][x].isHits[item.isHitLevel] = true;
                }
            }
            // The origin cell alone lists the item in isImageItems, so GetPlacedItems sees it
            // once.
            isCells[item.isPoint.y][item.isPoint.x].isImageItems.Add(item);
        }

        /// <summary>
        /// Must run with the same point and direction used by PlaceItem, so an item is removed
        /// before it is moved or turned, as OnTapItem does.
        /// </summary>
        private void RemoveItem(ViewItem item)
        {
            Vector2Int hit = GetHitArea(item);
            for (int y = item.isPoint.y; y < item.isPoint.y + hit.y; y++)
            {
                for (int x = item.isPoint.x; x < item.isPoint.x + hit.x; x++)
                {
                    isCells[y][x].isItems.Remove(item);
                    // Clearing the flag frees the level, because CanPlace allowed no other item of
                    // that level in these cells.
                    isCells[y][x].isHits[item.isHitLevel] = false;
                }
            }
            isCells[item.isPoint.y][item.isPoint.x].isImageItems.Remove(item);
        }

        private static void DestroyItem(ViewItem item)
        {
            if (item != null)
            {
                // Null is skipped, so failed creations can be passed in.
                GameObject.Destroy(item.isRectTransform.gameObject);
            }
        }

        private void ClearMoveController()
        {
            // The saved point and direction are left as they were; they are read only while an
            // item moves.
            isInteriorMoveController.isItem = null;
            isInteriorMoveController.isGrid = null;
            isInteriorMoveController.isNew = false;
        }

        //////////////////////////////////////////
        //  タップ・ドラッグ
        //////////////////////////////////////////

        /// <summary>
        /// 模様替え中に置いてある家具をタップすると持ち上げる
        /// </summary>
        private void OnTapItem(ViewItem item)
        {
            // Only a root item, tapped in Base with nothing moving, is lifted: it leaves the cells
            // and becomes the moving item.
            if (isEdit == Edit.Base && item.isParent == null && isInteriorMoveController.isItem == null)
            {
                RemoveItem(item);
                isInteriorMoveController.isItem = item;
                isInteriorMoveController.isGrid = item.isRectTransform;
                isInteriorMoveController.isNew = false;
                isInteriorMoveController.isBackPoint = item.isPoint;
                isInteriorMoveController.isBackDirection = item.isDirection;
                isEdit = Edit.Edit;
            }
            // Runs after a lift too, since isEdit is now Edit. A tap on a child only reaches the
            // callback.
            if ((isEdit == Edit.Base || isEdit == Edit.Edit) && m_tapAction != null)
            {
                m_tapAction(item.interiorId);
            }
        }

        private void OnTapFloor(PointerEventData data)
        {
            // The empty floor is handled only in Base or Edit mode.
            if ((isEdit == Edit.Base || isEdit == Edit.Edit) && m_unTapAction != null)
            {
                m_unTapAction();
            }
        }

        /// <summary>
        /// 移動中の家具をドラッグでマス単位に動かす
        /// </summary>
        private void OnDragItem(ViewItem item, PointerEventData data)
        {
            // Only the moving item follows drags, and only in Edit.
            if (isEdit != Edit.Edit || isInteriorMoveController.isItem != item)
            {
                return;
            }
            Vector2 position = item.isRectTransform.anchoredPosition + data.delta;
            item.isRectTransform.anchoredPosition = position;
            // The image follows the pointer freely while isPoint snaps to the nearest cell.
            // Example: position (130, 55) gives 3.25 and 1.375, rounded to (3, 1).
            item.isPoint = new Vector2Int(Mathf.RoundToInt(position.x / CELL_SIZE), Mathf.RoundToInt(position.y / CELL_SIZE));
        }

        /// <summary>
        /// An empty handler for the floor's drag events.
        /// </summary>
        private void OnDragNon(PointerEventData data)
        {
        }
    }
}
