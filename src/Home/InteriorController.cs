/*
 * Builds and drives a furniture layout screen: init decodes a layout string into MapData, attaches
 * an InteriorView and a MiniCharaController to the same GameObject, and routes taps to
 * ShopEditManager. Mode switches, adding, confirming, rotating and clearing furniture are all
 * forwarded to the view, which keeps placed items in per-row cell dictionaries. SetFurniture
 * writes the view back into the map and returns a Save with the diff, a count of floor cells and a
 * rarity score. init has to run before the other members, because they use the view and mini
 * character controller it sets up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Project.Common;

namespace Project.Home
{
	public class InteriorController : MonoBehaviour
	{
		// データ
		private MapData isMapData = new MapData();
		private MapData isOldMapData = new MapData();
		// 家具ビュー
		public InteriorView isInteriorView;
		// ミニキャラ
		private MiniCharaController isMiniCharaController;

		public void init(string inBase)
		{
			// マップデータの読み込み
			if (string.IsNullOrEmpty(inBase)) inBase = MapData.InteriorDataEncode("V1,0,330020425,420020411");
			// If parsing fails, the default layout is loaded instead, so the map always ends up
			// holding a layout; the store extension flag from PlayData is passed both times.
			if (!isMapData.SetMapData(inBase, PlayData.Instance.isStoreExtension))
			{
				// 読み込み失敗したら
				isMapData.SetMapData(MapData.InteriorDataEncode("V1,0,330020425,420020411"), PlayData.Instance.isStoreExtension);
			}

			// 家具ビューの作成
			if (isInteriorView == null)
			{
				// An existing view is reused when init runs again; a component is added only when
				// none is assigned.
				isInteriorView = gameObject.AddComponent<Project.Home.InteriorView>();
			}
			// The view is built from the map data loaded above and this object's RectTransform.
			isInteriorView.Init(isMapData, gameObject.GetComponent<RectTransform>());
			// ミニキャラコントローラの作成
			if (isMiniCharaController == null)
			{
				isMiniCharaController = gameObject.AddComponent<Project.Home.MiniCharaController>();
			}
			// The view has to be assigned before Create, which builds the mini characters.
			isMiniCharaController.isInteriorView = isInteriorView;
			isMiniCharaController.Create();

			
			// The tap callbacks are registered through the ShopEditManager singleton's controller,
			// not this object's own field. The tapped id string goes through int.Parse, so an id
			// that is not a number throws.
			Project.Home.ShopEditManager.Instance.isInteriorController.isInteriorView.SetTapAction(delegate(string id)
			{
				Project.Home.ShopEditManager.Instance.InteriroViewEvent(int.Parse(id));
			});
			// When a tap is cleared, the manager's current selection is reset.
			Project.Home.ShopEditManager.Instance.isInteriorController.isInteriorView.UnSetTapAction(delegate()
			{
				Project.Home.ShopEditManager.Instance.ResetSelectData();
			});
		}

		public void Clear()
		{
			// Both components are destroyed and their references cleared, and the view's isSelf
			// GameObject is destroyed with it. Both map objects are then replaced, so a later init
			// starts from fresh data.
			if (isMiniCharaController != null)
			{
				GameObject.Destroy(isMiniCharaController);
				isMiniCharaController = null;
			}
			if (isInteriorView != null)
			{
				GameObject.Destroy(isInteriorView.isSelf.gameObject);
				GameObject.Destroy(isInteriorView);
				isInteriorView = null;
			}
			isMapData = new MapData();
			isOldMapData = new MapData();
		}
		// 閲覧モードに
		public void SetChangeView()
		{
			// View and Edit modes remove the mini characters, Base mode rebuilds them, and Non
			// mode leaves them as they are.
			isInteriorView.SetUpView(InteriorView.Edit.View);
			isMiniCharaController.Delete();
		}
		// 編集モードBaseに
		public void SetChangeEditBase()
		{
			isInteriorView.SetUpView(InteriorView.Edit.Base);
			isMiniCharaController.Delete();
			// Deleting before creating gives Base mode a fresh set of characters instead of
			// stacking a second set.
			isMiniCharaController.Create();
		}
		// 編集モードNonに
		public void SetChangeEditNon()
		{
			isInteriorView.SetUpView(InteriorView.Edit.Non);
		}
		public void DelChara()
		{
			isMiniCharaController.Delete();
		}

		// 編集モードEditに
		public void SetChangeEditEdit()
		{
			isInteriorView.SetUpView(InteriorView.Edit.Edit);
			isMiniCharaController.Delete();
		}

		// 選択アイテム確認ポップアップ
		public bool AddNewFurniture(string interiorId)
		{
			//確認ポップアップへ		
			bool isChanged = false;

			isChanged = isInteriorView.AddNewFurniture(interiorId);
			return isChanged;
		}
		// 選択アイテム確定
		public bool AddConfirmFurniture()
		{
			bool check = isInteriorView.SetFurniture(false);
			return check;
		}
		// 選択アイテム破棄
		public bool NoAddConfirmFurniture()
		{
			return isInteriorView.NoSetFurniture();
		}

		// 編集モードを解除できるか
		public List<Item> ChkClearInteriorMoveController()
		{
			List<Item> balance = isInteriorView.ChkClearInteriorMoveController();
			return balance;
		}
		// 家具を全て売却できるか
		public List<Item> ChkClearFurniture()
		{
			List<Item> balance = isInteriorView.ChkClearInterior();
			return balance;
		}
		// 家具を全て売却
		public List<Item> ClearFurniture()
		{
			List<Item> balance = isInteriorView.ClearInterior();
			return balance;
		}
		public void ResetFurniture()
		{
			// The list of items returned by ClearInterior is discarded here, and the emptied cells
			// are then pushed back to the map.
			isInteriorView.ClearInterior();
			isInteriorView.SetCellsToMaps(false);
		}


		// 家具を設置
		public Save SetFurniture()
		{
			// ViewToMaps has to run before BackupToDiff, so the diff reflects what is currently
			// placed on screen.
			Save save = new Save();

			// ビューの家具をマップ用に変換
			isInteriorView.ViewToMaps();
			// 差分データを作成
			save.isDiff = isMapData.BackupToDiff();

			// 床密度
			for (int i = 0; i < isInteriorView.isCells.Count; i++)
			{
				// Counts each cell whose FurnitureFloor hit flag is set; for example, 3 flagged
				// cells in one row and 1 in another give 4.
				foreach (int key in isInteriorView.isCells[i].Keys)
				{
					if (isInteriorView.isCells[i][key].isHits[InteriorData.InteriorFormat.HitLevel.FurnitureFloor] == true)
					{
						save.isFloorGredNum++;
					}
				}
			}

			// The score is summed the same way as in GetInteriorScore. For example, two pieces of
			// rarity 2 and 5, a wall of rarity 1 and a floor id that InteriorManager cannot find
			// give 8.
			foreach (var cell in isMapData.isArrangements.Values)
			{
				foreach (var ar in cell.isArrangements)
				{
					InteriorData.InteriorFormat inF = InteriorManager.Instance.FindForItemID(ar.isId);
					if (inF != null)
					{
						save.isScore += GetRarityScore(inF.rarity);
					}
				}
			}
			InteriorData.InteriorFormat wall = InteriorManager.Instance.FindForItemID(isMapData.isWall);
			if (wall != null)
			{
				save.isScore += GetRarityScore(wall.rarity);
			}
			InteriorData.InteriorFormat floor = InteriorManager.Instance.FindForItemID(isMapData.isFloor);
			if (floor != null)
			{
				save.isScore += GetRarityScore(floor.rarity);
			}

			return save;
		}
		public int GetInteriorScore()
		{
			int result = 0;
			// Ids that InteriorManager cannot find add nothing; the wall and floor count once
			// each, on top of every arranged piece.
			foreach (var cell in isMapData.isArrangements.Values)
			{
				foreach (var ar in cell.isArrangements)
				{
					InteriorData.InteriorFormat inF = InteriorManager.Instance.FindForItemID(ar.isId);
					if (inF != null)
					{
						result += GetRarityScore(inF.rarity);
					}
				}
			}
			InteriorData.InteriorFormat wall = InteriorManager.Instance.FindForItemID(isMapData.isWall);
			if (wall != null)
			{
				result += GetRarityScore(wall.rarity);
			}
			InteriorData.InteriorFormat floor = InteriorManager.Instance.FindForItemID(isMapData.isFloor);
			if (floor != null)
			{
				result += GetRarityScore(floor.rarity);
			}

			return result;
		}

		/// <summary>
		/// Rarities 1 to 5 score their own value and any other value scores 0; for example, rarity
		/// 4 gives 4 and rarity 7 gives 0.
		/// </summary>
		private int GetRarityScore(int rarity)
		{
			int result = 0;
			switch (rarity)
			{
				case 1:
					result = 1;
					break;
				case 2:
					result = 2;
					break;
				case 3:
					result = 3;
					break;
				case 4:
					result = 4;
					break;
				case 5:
					result = 5;
					break;
			}
			return result;
		}

		// 回転
		public bool RotationFurniture()
		{
			// Always returns true, whatever the view does.
			isInteriorView.RotationFurniture();
			return true;
		}

		/// <summary>
		/// Logs the map's arrangements with their children, then every view cell item, then the
		/// image items with their isUeds grids, then the item held by the move controller.
		/// </summary>
		public void DebugView()
		{
			Debug.Log("マップ");
			foreach (var cell in isMapData.isArrangements.Values)
			{
				foreach (var ar in cell.isArrangements)
				{
					Debug.Log("ID:" + ar.isId + ":X:" + ar.isPoints.x + "Y" + ar.isPoints.y + ":R:" + ar.isDirection);
					for (int i = 0; i < ar.isChilds.Count; i++)
					{
						Debug.Log("Child ID:" + ar.isChilds[i].isId + ":X:" + ar.isChilds[i].isPoints.x + "Y" + ar.isChilds[i].isPoints.y + ":R:" + ar.isChilds[i].isDirection);
					}
				}
			}
			Debug.Log("View");
			for (int y = 0; y < isInteriorView.isCells.Count; y++)
			{
				foreach (int key in isInteriorView.isCells[y].Keys)
				{
					InteriorView.Cell cell = isInteriorView.isCells[y][key];
					for (int i = 0; i < cell.isItems.Count; i++)
					{
						Debug.Log("Y:" + y + ":X:" + key + ":I:" + i + ":ID:" + cell.isItems[i].interiorId + ":P:" + cell.isItems[i].isPoint
							+ ":S:" + cell.isItems[i].isSize + ":H:" + cell.isItems[i].isHitSize + ":Parent:" + cell.isItems[i].isParent + ":" + cell.isItems[i].isRectTransform);
					}
				}
			}
			Debug.Log("View Image");
			for (int y = 0; y < isInteriorView.isCells.Count; y++)
			{
				foreach (int key in isInteriorView.isCells[y].Keys)
				{
					InteriorView.Cell cell = isInteriorView.isCells[y][key];
					for (int i = 0; i < cell.isItems.Count; i++)
					{
						Debug.Log("Y:" + y + ":X:" + key + ":I:" + i + ":ID:" + cell.isImageItems[i].interiorId + ":P:" + cell.isImageItems[i].isPoint
							+ ":S:" + cell.isImageItems[i].isSize + ":H:" + cell.isImageItems[i].isHitSize + ":Parent:" + cell.isImageItems[i].isParent + ":" + cell.isImageItems[i].isRectTransform);

						if (cell.isImageItems[i].isUeds == null)
						{
							Debug.Log("isUeds null");
							continue;
						}

						for (int y2 = 0; y2 < cell.isImageItems[i].isUeds.GetLength(0); y2++)
						{
							for (int x2 = 0; x2 < cell.isImageItems[i].isUeds.GetLength(1); x2++)
							{
								Debug.Log("     " + y2.ToString() + ":" + x2.ToString() + ":" + cell.isImageItems[i].isUeds[y2, x2]);
							}
						}
					}
				}
			}


			Debug.Log("MoveController");
			// The held item and its children are logged only while the move controller's isGrid is
			// set.
			if (isInteriorView.isInteriorMoveController.isGrid != null)
			{
				Debug.Log("M:" + isInteriorView.isInteriorMoveController.isItem.interiorId);
				for (int i = 0; i < isInteriorView.isInteriorMoveController.isItem.isChilds.Count; i++)
				{
					Debug.Log("C:" + isInteriorView.isInteriorMoveController.isItem.isChilds[i].interiorId + ":" + isInteriorView.isInteriorMoveController.isItem.isChilds[i].isParent.interiorId);
				}
			}
		}

		/// <summary>
		/// Value returned by SetFurniture: the map diff, the floor cell count and the rarity score.
		/// </summary>
		public class Save
		{
			// 差分データ
			public MapData.Diff isDiff;
			// 床家具密度
			public int isFloorGredNum;
            public int isScore;
		}
	}
}
