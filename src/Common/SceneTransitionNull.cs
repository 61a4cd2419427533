/*
 * Transition with no visual effect: FirstAnimation reports that it has finished right away, and
 * AfterAnimation destroys the empty canvas made by baseCreate.
 */
using UnityEngine;

namespace Project.Common
{
	public class SceneTransitionNull : SceneTransition
	{
		/// <summary>
		/// 生成
		/// </summary>
		/// <returns></returns>
		public static SceneTransitionNull Create()
		{
			GameObject root = baseCreate();
			root.name = "Null";
			return root.AddComponent<SceneTransitionNull>();
		}

		/// <summary>
		/// 遷移生成時の演出
		/// </summary>
		public override void FirstAnimation()
		{
			IsRunning = false;
		}


		public override void AfterAnimation()
		{
			Destroy();
		}
	}
}
