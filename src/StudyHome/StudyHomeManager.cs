/*
 * Sets up the study home screen. On Start it clears the previous game result, unloads unused
 * assets and forces a collection, then loads the common background and the study home layout under
 * the main UI parent. The background prefab has its normal controller removed and its study
 * controller enabled. A StudyHomeApiController on this object is passed, along with the
 * background, to the home controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;
using ToolSystem;

namespace Project.StudyHome
{

	public class StudyHomeManager : MonoBehaviour
	{
		Transform parentTransform;

		private Project.Home.CommonBgControllerStudy commonBgControllerStudy;  // 探究の背景用
		private StudyHomeController stydyHomeController;
		private StudyHomeApiController isStudyHomeApiController;
		void Start()
		{
			PlayData.Instance.GameResultClear();
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			parentTransform = GetComponent<InitializeUI>().GetMain();
			StartCoroutine(LoadBaseObject());
		}
		/// <summary>
		/// ベース部分の読み込み
		/// </summary>
		private IEnumerator LoadBaseObject()
		{
			GameObject obj;
			obj = ResourceAccessor.GetPrefab("root_common_bg_layout_root", parentTransform);
			// Removing the regular controller and enabling the study one makes the shared
			// background prefab run in study mode.
			Destroy(obj.GetComponent<Project.Home.CommonBgController>());
			this.commonBgControllerStudy = obj.GetComponent<Project.Home.CommonBgControllerStudy>();
			this.commonBgControllerStudy.enabled = true;

			this.stydyHomeController = ResourceAccessor.GetPrefab("root_home_2_layout_root", parentTransform).GetComponent<StudyHomeController>();

			// The API controller is added only once, even if loading runs again.
			if (isStudyHomeApiController == null)
			{
				isStudyHomeApiController = gameObject.AddComponent<StudyHomeApiController>();
			}

			this.stydyHomeController.isStudyHomeApiController = isStudyHomeApiController;
			this.stydyHomeController.commonBgControllerStudy = this.commonBgControllerStudy;
			yield return null;
		}
	}
}
