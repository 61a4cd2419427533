/*
 * Base class for scene transition effects. baseCreate instantiates the common canvas prefab under
 * the SceneController object, and each subclass's Create adds the subclass component to that
 * canvas. SceneController calls FirstAnimation and AfterAnimation and polls IsRunning after each.
 * Destroy removes the canvas and its children.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace Project.Common
{
	public abstract class SceneTransition : MonoBehaviour
	{
		/// <summary>
		/// Subclasses set this to true while animating; SceneController waits until it is false
		/// again.
		/// </summary>
		[HideInInspector] public bool IsRunning = false;

		public abstract void FirstAnimation();
		public abstract void AfterAnimation();

		/// <summary>
		/// 共通処理
		/// </summary>
		/// <returns></returns>
		public static GameObject baseCreate()
		{
			GameObject r = Instantiate(Resources.Load ("Prefabs/000_Common/UI/uGuiCanvas")) as GameObject;
			r.transform.SetParent(SceneController.Instance.transform, false);
			return r;
		}

		/// <summary>
		/// 共通キャンバス取得
		/// </summary>
		/// <returns></returns>
		protected GameObject getCanvas()
		{
			return this.gameObject;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected void init()
		{
			var canvas = this.gameObject.GetComponent<Canvas>();
			// A high sorting order draws the transition canvas above scene canvases with a lower
			// order.
			canvas.sortingOrder = 20000;
		}

		public void Destroy()
		{
			foreach (Transform child in gameObject.transform)
			{
				Destroy(child.gameObject);
			}

			Destroy(this.gameObject);
		}
	}
}
