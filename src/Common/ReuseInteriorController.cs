/*
 * Builds one scroll row of six pooled item cells. UpdateItemData binds a ReuseInteriorData's six
 * slots to those cells, hides each empty slot, and hides the whole row when all six are empty.
 */
using UnityEngine;

namespace Project.Common{
	public class ReuseInteriorData
	{
		/// <summary>
		/// Fixed at six slots to match the cells built in Awake; a null slot means an empty
		/// position.
		/// </summary>
		public ReuseInteriorCellData[] m_columnDataList = new ReuseInteriorCellData[6];
	}

	public class ReuseInteriorController : MonoBehaviour,IScrollItem {
		[SerializeField]
		private GameObject[] m_cellObjects;

		public void Awake(){
			// Replaces any inspector-assigned array with six new cells placed at x = i * 118 (0,
			// 118, ..., 590). The prefab must carry a ReuseInteriorCellController for
			// UpdateItemData to work.
			m_cellObjects = new GameObject[6];
			for (int i = 0; i < 6; i++) {
				var cellObject = ResourceAccessor.GetCommonPrefab ("oth_item_list_layout_root", transform);
				cellObject.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (i * 118, 0);
				m_cellObjects [i] = cellObject;
			}
		}

		/// <summary>
		/// Ignores data of any other type. A slot is shown only when it is non-null and its itemId
		/// is above 0, and f decides whether the row stays active. Example: ids 12, 0, then null
		/// slots show only cell 0 and keep the row active.
		/// </summary>
		public void UpdateItemData(object data){
			if (data is ReuseInteriorData) {
				ReuseInteriorData dataReal = (ReuseInteriorData)data;
				bool f = false;
				for (int i = 0; i < 6; i++) {
					if (dataReal.m_columnDataList [i] != null) {
						if (dataReal.m_columnDataList [i].m_item.itemId > 0) {
							f = true;
							var cellObject = m_cellObjects [i].GetComponent<ReuseInteriorCellController> ();
							cellObject.ViewUpdate (dataReal.m_columnDataList [i]);
							m_cellObjects [i].SetActive (true);
						} else {
							m_cellObjects [i].SetActive (false);
						}
					} else{
						m_cellObjects [i].SetActive (false);
					}
				}
				//上位オブジェクトのアップデート
				this.gameObject.SetActive (f);
			}
		}

		public void Hide()
		{
			this.gameObject.SetActive (false);
		}
	}
}
