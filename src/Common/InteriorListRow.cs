/*
 * Holds one row of furniture cells. Start lays the children out horizontally at their own sizes,
 * with no stretching. Update highlights the cell whose item id matches ShopEditManager's selected
 * item, and VisibleCheck turns the cells on or off as the row enters or leaves a given rect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Project.Home;


namespace Project.Common
{
    public class InteriorListRow : MonoBehaviour
    {
        bool isInViewRect { get; set; }
        void Start()
        {
            isInViewRect = false;
            var hLayoutGroup = gameObject.AddComponent<HorizontalLayoutGroup>();
            hLayoutGroup.childControlWidth = false;
            hLayoutGroup.childControlHeight = false;
            hLayoutGroup.childForceExpandWidth = false;
            hLayoutGroup.childForceExpandHeight = false;

        }

        void Update()
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                var child = transform.GetChild(i);
                var cell = child.GetComponent<InteriorListCell>();
                // Every child is expected to carry an InteriorListCell, and the comparison runs
                // for each child on every frame.
                if (cell.GetItemId() != ShopEditManager.Instance.GetSelectedItem().itemId)
                {
                    cell.ButtonNoSelect();
                }
                else
                {
                    cell.ButtonSelect();
                }
            }
        }

        public void VisibleCheck(Rect rect)
        {
            // The previous state is kept so that children are toggled only when visibility
            // changes. Repeated calls while the row stays in view do nothing.
            var wasInViewRect = isInViewRect;
            isInViewRect = RectTransformExtension.IsVisibleFrom(GetComponent<RectTransform>(), rect);
            // 状態が変化したら表示・非表示

            if (isInViewRect != wasInViewRect)
            {
                for (int i = 0; i < transform.childCount; ++i)
                {
                    transform.GetChild(i).gameObject.SetActive(isInViewRect);
                }
            }
        }

        public void CreateCell(List<Item> data, InteriorData.IconType iconType, Rect rect)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // One cell prefab is created under this row per item, and visibility is then
                // checked against rect.
                ResourceAccessor.GetCommonPrefab("oth_item_list_layout_root", transform).GetComponent<InteriorListCell>().Setup(data[i], iconType);
            }
            VisibleCheck(rect);
        }
    }
}
