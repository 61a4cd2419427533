/*
 * Transition that shows a loading-animation prefab on the transition canvas, with a transparent
 * full-screen image over it. FirstAnimation plays the controller's Entry animation and then
 * switches to Stay. AfterAnimation plays Exit and destroys the canvas only when PlayData.isPageTop
 * is Category.Non; otherwise it just reports that it is done and leaves the canvas in place.
 * Instance finds the canvas by its "LoadingObj" name under SceneController or creates a new one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Project.Common
{
	public class SceneTransitionLoading : SceneTransition
	{
		private GameObject m_childObj;

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns></returns>
		public static SceneTransitionLoading Create()
		{
			GameObject root = baseCreate();
			root.name = "LoadingObj";
			SceneTransitionLoading instance = root.AddComponent<SceneTransitionLoading>();
			instance.init();

			return instance;
		}


		/// <summary>
		/// シングルトン取得
		/// </summary>
		/// <returns></returns>
		public static SceneTransitionLoading Instance()
		{
			Transform tmp = SceneController.Instance.transform.Find ("LoadingObj");


			if(tmp == null)
			{
				return Create();
			}

			return tmp.GetComponent<SceneTransitionLoading> ();
		}


		/// <summary>
		/// 遷移生成時の演出
		/// </summary>
		public override void FirstAnimation()
		{
			IsRunning = true;

            m_childObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/000_Common/UI/root_loading_trans_layout_root"));

			m_childObj.transform.SetParent(getCanvas().transform, false);

			RectTransform rect1 = InterfaceUI.CreateUI(m_childObj.GetComponent<RectTransform>(), "tap");
			InterfaceRectTransform.SetType(rect1, InterfaceRectTransformType.Free, Vector2.zero, Vector2.zero);
			var image = rect1.gameObject.AddComponent<Image>();
			// Fully transparent but still a raycast target, so it blocks taps on UI underneath
			// during the change.
			image.color = Color.clear;
			image.raycastTarget = true;

			StartCoroutine(FirstAnimationCoroutine());
		}

		private IEnumerator FirstAnimationCoroutine()
		{
			LoadingTransController ctrl = m_childObj.GetComponent<LoadingTransController>();
			ctrl.Entry();

			// Stay is started only after the Entry animation reports that it has stopped playing.
			while(ctrl.isPlaying())
			{
				yield return null;
			}
			ctrl.Stay();
			IsRunning = false;
		}



		public override void AfterAnimation()
		{
			if (PlayData.Instance.isPageTop == PlayData.Category.Non)
			{
				StartCoroutine(AfterAnimationCoroutine());

			}
			else
			{
				// The canvas is kept under SceneController, where Instance can still find it by
				// name.
				IsRunning = false;
			}
		}

		private IEnumerator AfterAnimationCoroutine()
		{
			IsRunning = true;

			LoadingTransController ctrl = m_childObj.GetComponent<LoadingTransController>();
			ctrl.Exit();

			while(ctrl.isPlaying())
			{
				yield return null;
			}

			IsRunning = false;	
			Destroy();
		}
	}
}
