/*
 * Drives the home interior list's tab bar: five top tabs choose a category, and a row of pooled
 * sub-tab buttons chooses a classification within it. Start wires the tabs and the sort dropdown,
 * builds the sub-tab pool once and opens the New tab or the Furniture tab. A top-tab click
 * restyles the tabs, hides every sub-tab and then shows one per classification of the chosen
 * category. A sort choice blocks input through the scene EventSystem, and Update turns input back
 * on a little over a second later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using ToolSystem.Gfx;
using UnityEngine.Events;
using Project.Common;
namespace Project.Home
{
	/// <summary>内装コンポーネント入替作成Class</summary>
	public class InteriorButtonControl : PrefabObjectBase
	{
		// ************************************************************
		// フィールド
		// ************************************************************

		#region 項目
		[SerializeField] //項目リスト欄
		private UguiInfoComponent m_interiorList;
		/// <summary>
		/// The tab buttons are also gathered, in Start, into a list whose index has to match the
		/// category's integer value.
		/// </summary>
		[SerializeField] //新規ボタン
		private UguiInfoComponent m_newTabButton;
		[SerializeField] //家具ボタン
		private UguiInfoComponent m_furnitureTabButton;
		[SerializeField] //小物ボタン
		private UguiInfoComponent m_sundriesTabButton;
		[SerializeField] //壁紙ボタン
		private UguiInfoComponent m_wallTabButton;
		[SerializeField] //ラグボタン
		private UguiInfoComponent m_rugTabButton;
		[SerializeField] //ソートプルダウン
		private Dropdown m_sortDropdown;
		[SerializeField] //サブボタン
		private LayoutUGUIScrollSupport m_subTabGroup;
		[SerializeField] //テキスト
		private Text m_subTypeText;

		//下層タブソート検知

		private List<InteriorData.Classification> furnitures = new List<InteriorData.Classification>()
		{
			InteriorData.Classification.Table, //テーブル
			InteriorData.Classification.Chair, //チェア
			InteriorData.Classification.ShelfCloset, //棚、整理ダンス
			InteriorData.Classification.Electronics, //電化製品
			InteriorData.Classification.Proof, //防災
			InteriorData.Classification.Bed, //ベッド
			InteriorData.Classification.FurnitureOthers //その他
		};

		/// <summary>
		/// The order of each classification list gives the order of the sub-tabs; its first entry
		/// is the one picked automatically when the tab opens.
		/// </summary>
		private List<InteriorData.Classification> sundries = new List<InteriorData.Classification>()
		{
			//小物
			InteriorData.Classification.Ornament, //装飾品
			InteriorData.Classification.Food, //食べ物
			InteriorData.Classification.Plants, //植物
			InteriorData.Classification.Clothing, //衣類
			InteriorData.Classification.Music, //楽器
			InteriorData.Classification.SportsOutdoor, //アウトドア、スポーツ
			InteriorData.Classification.Toy, //おもちゃ
			InteriorData.Classification.OthersOther //その他
        };

		private List<InteriorData.Classification> walls = new List<InteriorData.Classification>()
		{
			//壁紙
			InteriorData.Classification.Window, //窓
			InteriorData.Classification.Door, //扉
			InteriorData.Classification.Wallpaper, //壁紙
			InteriorData.Classification.WallAppliances, //壁掛け
			InteriorData.Classification.WallGoods, //壁小物
			InteriorData.Classification.WallOther //その他
		};

		private List<InteriorData.Classification> rugs = new List<InteriorData.Classification>()
		{
			//ラグ	
			InteriorData.Classification.Rugs, //床乗せ
			InteriorData.Classification.FloorPanel //床面
		};

		//開閉判定(プロパティまとめて)
		private bool isOpen = false;

		//リストメンバ変数
		private List<UguiInfoComponent> m_tabButtonList = new List<UguiInfoComponent>(); //転送元タブボタンリスト
		/// <summary>
		/// Pool of sub-tab button objects, built once in Start and reused for every category;
		/// buttons are shown or hidden, never destroyed.
		/// </summary>
		private List<GameObject> m_subTabButtonList = new List<GameObject>(); //転送先ボタンリスト

		/// <summary>
		/// Sets the size of the pool. No classification list may hold more entries than this, or
		/// SubTabEnable indexes past the pool; sundries holds eight, exactly this limit.
		/// </summary>
		private int m_subTabMax = 8; //転送先ボタン最大数
		/// <summary>
		/// Set by Sort after it turns the EventSystem off; Update reads it to know that input must
		/// be turned back on.
		/// </summary>
		private bool isSort = false; //ソート中判定
		/// <summary>
		/// Seconds gathered in Update since the sort began.
		/// </summary>
		private float sortCount = 0;
		#endregion

		// ************************************************************
		// メソッド
		// ************************************************************

		#region(unity) Start()
		/// <summary>
		/// スタート関数
		/// </summary>
		void Start()
		{
			//ボタンControlのイベントの追加
			m_newTabButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => TabButton_OnClick(InteriorData.Category.NewItem));
			// Each lambda fixes its category, so every button goes through TabButton_OnClick,
			// which plays the select sound before switching.
			m_furnitureTabButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => TabButton_OnClick(InteriorData.Category.Furniture));
			m_sundriesTabButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => TabButton_OnClick(InteriorData.Category.Sundries));
			m_wallTabButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => TabButton_OnClick(InteriorData.Category.Wall));
			m_rugTabButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(() => TabButton_OnClick(InteriorData.Category.Rug));
			m_sortDropdown.onValueChanged.AddListener(SortDropdown_OnValueChanged);

			//リストへ追加
			m_tabButtonList.Add(m_newTabButton);
			// Insertion order matters: OnClick marks as selected the button whose index equals
			// (int)type.
			m_tabButtonList.Add(m_furnitureTabButton);
			m_tabButtonList.Add(m_sundriesTabButton);
			m_tabButtonList.Add(m_wallTabButton);
			m_tabButtonList.Add(m_rugTabButton);

			transform.localPosition = new Vector3(0, 18, 0);

			m_subTypeText.text = string.Empty;
			m_subTabGroup.gameObject.GetComponent<ScrollRectEx>().horizontal = false;
			m_subTabGroup.gameObject.GetComponent<ScrollRectEx>().verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;

			// The pool must exist before the first OnClick below, since LoadSubTabButton shows and
			// hides its members.
			SubTabCreate();

			PlayData.Instance.isSortType = PlayData.SortType.DEFAULT;

			// Opens on the New tab when the inventory has any new furniture, otherwise on
			// Furniture. OnClick is called directly, so no button sound plays at startup.
			if (HomeManager.Instance().isInventoryApiData.isNewHaveFurnitures.Count > 0)
			{
				OnClick(InteriorData.Category.NewItem);
			}
			else
			{
				OnClick(InteriorData.Category.Furniture);
			}
		}
		#endregion

		#region(unity) Update()
		/// <summary>
		/// アップデート関数
		/// </summary>
		private void Update()
		{
			if(isSort)
            {
				sortCount += Time.deltaTime;
				// Input is restored only after more than one second of frames. The counter and the
				// flag are reset only once the EventSystem is found disabled, so until then the
				// check runs again each frame.
				if (sortCount > 1.0f)
				{
					if (!FindObjectOfType<UnityEngine.EventSystems.EventSystem>().enabled)
					{
						FindObjectOfType<UnityEngine.EventSystems.EventSystem>().enabled = true;
						isSort = false;
						sortCount = 0;
					}
				}
			}
		}
		#endregion

		#region 外部から呼ばれるメソッド

		#region UpdateStatus()
		/// <summary>
		/// ステータス更新
		/// </summary>
		public void OpenList()
		{
			m_interiorList.View.StartAnimGoStop("st_wait_k01", "st_stop");
			isOpen = true;
		}

		public void CloseList()
		{
			// Only plays the exit animation when the list was opened, so a second close does
			// nothing. OpenList has no such guard.
			if(isOpen)
			{
				m_interiorList.View.StartAnimGoStop("go_out", "st_out");
				isOpen = false;
			}
		}
		#endregion

		#endregion

		#region 外部から呼ばれるメソッド

		#region TabButton_OnClick(InteriorData.Category type)
		/// <summary>
		/// メインボタン用イベント登録
		/// </summary>
		/// <param name="type">カテゴリー</param>
		public void TabButton_OnClick(InteriorData.Category type)
		{
			SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
			OnClick(type);
		}

		public void OnClick(InteriorData.Category type)
		{
			for (int i = 0; i < m_tabButtonList.Count; i++)
			{
				// Every tab is restyled on each click: the one matching type is selected and the
				// rest are deselected.
				ButtonStateChange(m_tabButtonList[i].View as AbsoluteLayout, i == (int)type); // 各ボタンアニメーション変更
			}

			if (type == InteriorData.Category.NewItem)
			{
				//新規データにセットする
				GetComponent<InteriorListController>().SetupTableData_Category();
				// New has no sub-tabs. LoadSubTabButton hides all of them, so the classification
				// label is cleared here.
				m_subTypeText.text = ""; //スロットテキスト削除
			}

			LoadSubTabButton(type);
		}

		/// <summary>
		/// 各ボタンアニメーション変更
		/// </summary>
		/// <param name="tabLayout"></param>
		/// <param name="isSelect"></param>
		private void ButtonStateChange(AbsoluteLayout tabLayout, bool isSelect)
		{
			for (int i = 0; i < tabLayout.viewCount; i++)
			{
				ViewBase layout = tabLayout[i];

				if (layout is AbsoluteLayout)
				{
					if (isSelect)
					{
						layout.StartAnimGoStop("go_bot_decide_k01", "st_bot_decide_k01");
					}
					else if (layout.enabled == false)
					{
						layout.StartAnimGoStop("go_bot_off_k01", "st_bot_off_k01");
					}
				}

				// Children whose ID contains "push" keep their enabled state; all others are
				// disabled while their tab is selected.
				if (!layout.ID.Contains("push"))
				{
					layout.enabled = !isSelect;
				}
			}
		}
		#endregion

		#endregion

		#region 内部処理用メソッド

		#region LoadSubTabButton(InteriorData.Category tabType)
		/// <summary>
		/// サブボタンのステータスを変える
		/// </summary>
		/// <param name="tabType">上層ボタンのクラス</param>
		private void LoadSubTabButton(InteriorData.Category tabType)
		{
			SubTabDisable();

			List<InteriorData.Classification> targetList = new List<InteriorData.Classification>();

			// NewItem and any category not listed leave targetList empty, so SubTabEnable shows no
			// sub-tabs.
			switch (tabType)
			{
				case InteriorData.Category.Furniture:
					targetList.AddRange(furnitures);
					break;
				case InteriorData.Category.Sundries:
					targetList.AddRange(sundries);
					break;
				case InteriorData.Category.Wall:
					targetList.AddRange(walls);
					break;
				case InteriorData.Category.Rug:
					targetList.AddRange(rugs);
					break;
				case InteriorData.Category.NewItem:
					Debug.Log("新規タブが押された");
					break;
			}

			// Example: Rug yields two entries, so buttons 0 and 1 are shown and set up, and
			// buttons 2 through 7 remain hidden.
			SubTabEnable(targetList);
		}
		#endregion

		#region SortDropdown_OnValueChanged(int value)
		/// <summary>
		/// ソートボタン
		/// </summary>
		/// <param name="value"></param>
		public void SortDropdown_OnValueChanged(int value)
		{
			SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
			// Dropdown indices 0 to 4 map to sort types. Any other value leaves the current sort
			// type unchanged, but Sort still runs.
			switch (value)
			{
				case 0:
					PlayData.Instance.isSortType = PlayData.SortType.DEFAULT;
					break;
				case 1:
					PlayData.Instance.isSortType = PlayData.SortType.RARITY_ASC;
					break;
				case 2:
					PlayData.Instance.isSortType = PlayData.SortType.RARITY_DESC;
					break;
				case 3:
					PlayData.Instance.isSortType = PlayData.SortType.POSSESSION_ASC;
					break;
				case 4:
					PlayData.Instance.isSortType = PlayData.SortType.POSSESSION_DESC;
					break;
			}

			StartCoroutine(Sort());
		}

		/// <summary>
		/// ソート関数
		/// </summary>
		/// <returns></returns>
		private IEnumerator Sort()
        {
			//残ったドロップダウンリストだけを消す
			foreach (Transform tran in m_sortDropdown.transform)
			{
				Debug.Log(tran.gameObject.name);
				// Only the child named "Dropdown List" is removed, so the open list does not
				// remain on screen after a choice is made.
				if (tran.gameObject.name.Equals("Dropdown List"))
				{
					Destroy(tran.gameObject);
				}
			}

			// Waits one frame before input is disabled and the re-sort starts.
			yield return null;

			// Blocks all UI input for the whole scene while sorting. Update turns it back on once
			// isSort is set.
			FindObjectOfType<UnityEngine.EventSystems.EventSystem>().enabled = false;
			isSort = true;

			GetComponent<InteriorListController>().ChangeSortKey();
		}
		#endregion

		#region SetText(InteriorData.Classification inClassification)
		/// <summary>
		/// 下枠検知
		/// </summary>
		/// <param name="inClassification"></param>
		private void SetText(InteriorData.Classification inClassification)
		{
			m_subTypeText.text = InteriorData.InteriorFormat.GetClassificationName(inClassification);
		}
		#endregion

		#region SubTabCreate()
		/// <summary>
		/// サブボタンの作成
		/// </summary>
		private void SubTabCreate()
		{
			m_subTabGroup.BeginAddView();

			for (int i = 0; i < m_subTabMax; i++)
			{
				GameObject obj = ResourceAccessor.GetCommonPrefab("oth_bt_tab_s_list_layout_root");
				RectTransform rt = obj.transform as RectTransform;
				// The sizes come from the prefab's own RectTransform, and the group adds its
				// margin to each item.
				m_subTabGroup.AddViewH(obj, rt.sizeDelta.x, rt.sizeDelta.y); //H マージンを追加してくれる。W IU書類で設定する場合、マージン指定不可能。
				obj.transform.localScale = new Vector3(1, 1, 1);
				// Buttons start hidden; SubTabEnable shows only as many as the chosen category
				// needs.
				obj.SetActive(false);
				m_subTabButtonList.Add(obj);
			}

			m_subTabGroup.EndAddView();
		}
		#endregion

		#region SubTabEnable(List<InteriorData.Classification> targetList)
		/// <summary>
		/// サブタブを有効化
		/// </summary>
		/// <param name="targetList"></param>
		private void SubTabEnable(List<InteriorData.Classification> targetList)
		{
			int index = 0;

			foreach (InteriorData.Classification key in targetList)
			{
				m_subTabButtonList[index].SetActive(true);
				// ClassificationSort is passed as the callback each button receives when it is set
				// up.
				m_subTabButtonList[index].GetComponent<InteriorSubButtonControl>().SetUp(key, ClassificationSort);

				if (index == 0)
				{
					// Only the first classification is clicked for the user, through a coroutine
					// on its button.
					StartCoroutine(m_subTabButtonList[index].GetComponent<InteriorSubButtonControl>().OcClick(key));

				}

				index++;
			}

			// When every pool slot was used there is nothing left to hide; otherwise slots from
			// index up to the end are hidden.
			if (index != m_subTabMax)
			{
				for (int tabCount = index; tabCount < m_subTabMax; tabCount++)
				{
					if (m_subTabButtonList[tabCount].activeSelf)
					{
						m_subTabButtonList[tabCount].SetActive(false);
					}
				}
			}
		}
		#endregion

		#region SubTabDisable()
		/// <summary>
		/// サブタブを無効化
		/// </summary>
		private void SubTabDisable()
		{
			for(int i = 0; i < m_subTabButtonList.Count; i++)
			{
				// SetSelect is called on every pooled button before it is hidden, active or not.
				m_subTabButtonList[i].GetComponent<InteriorSubButtonControl>().SetSelect();
				if (m_subTabButtonList[i].activeSelf)
				{
					m_subTabButtonList[i].SetActive(false);
				}
			}
		}
		#endregion

		#region ClassificationSort(InteriorData.Classification key)
		/// <summary>
		/// Updates the label to the classification's display name, then asks the list controller to
		/// filter its table by that classification.
		/// </summary>
		public void ClassificationSort(InteriorData.Classification key)
        {
			SetText(key);
			GetComponent<InteriorListController>().SetupTableData_Classification(key);
		}
		#endregion
        #endregion
    }
}
