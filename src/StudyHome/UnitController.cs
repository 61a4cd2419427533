/*
 * Shows one unit row in the study list, with its title, a completion icon and a child icon picked
 * from a count. SetlItem must be called before Start runs, since Start reads the stored unit to
 * fill the view. A tap plays a sound and passes the unit back through the stored callback.
 */
using ToolSystem;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Project.Common;
using static Project.Common.WebApiManager;

namespace Project.StudyHome
{
	public class UnitController : PrefabObjectBase
	{
		[SerializeField]
		private Text titleText;

		[SerializeField]
		private UguiInfoComponent childIcon;
		[SerializeField]
		private UguiInfoComponent cmpIcon;

		[SerializeField]
		private UguiInfoComponent cellButton;

		private OrganizationUnitListResponse.UnitList unitList;
		private int isCunt;
		private bool isChild = false;
		private UnityAction<OrganizationUnitListResponse.UnitList> onTap;

		void Start()
		{
			this.cellButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(this.OnClick);

			// If SetlItem was not called before Start, the title and icons stay as they were in
			// the prefab.
			if (this.unitList != null)
			{
				this.titleText.text = this.unitList.unitTitle;
				cmpIcon.View.StartAnimGoStop("non");
				if (isChild)
				{
					// The count is divided by 20 and formatted as two digits for the animation
					// name; 45 gives "02", 100 gives "05".
					int tmpSeikai = isCunt / 20;
					childIcon.View.StartAnimGoStop(tmpSeikai.ToString("00"));
				}
				else
				{
					childIcon.View.StartAnimGoStop("non");
				}
			}
		}

		public void SetlItem(OrganizationUnitListResponse.UnitList inUnitList, bool inChild, int inCunt, UnityAction<OrganizationUnitListResponse.UnitList> inOnTap)
		{
			this.unitList = inUnitList;
			this.isChild = inChild;
			this.isCunt = inCunt;
			this.onTap = inOnTap;
		}

		public void OnClick()
		{
			SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
			// With no callback set, a tap only plays the sound.
			this.onTap?.Invoke(unitList);
		}
	}
}
