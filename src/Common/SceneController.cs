/*
 * Runs scene changes as a coroutine on one controller object. Instance finds an existing
 * SceneController or creates one on a DontDestroyOnLoad object. LoadLevel sets isChangeScene and
 * starts UpdateScene, which plays the transition's opening animation, loads the scene
 * asynchronously, waits while autoStart is false, records the scene name, plays the closing
 * animation and finally unloads unused assets before clearing the flag. Both waits on the
 * transition poll its IsRunning flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace Project.Common
{
	// 注 : 使用するシーンのBuildSetting.sceneInBuild配下で全てチェックを行うこと
	public class SceneController : MonoBehaviour
	{
		private static SceneController instance;              // インスタンス
		public static string m_nowSceneName { get; private set; } = null;

		public bool isChangeScene = false;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static SceneController Instance
		{
			get
			{
				// シーンにCSceneControllerが存在するかどうか
				if (instance == null)
				{
					instance = FindObjectOfType(typeof(SceneController)) as SceneController;

					if (instance == null)
					{
						var container = new GameObject("_SceneController");
						DontDestroyOnLoad(container);
						instance = container.AddComponent<SceneController>();

						container.transform.position = new Vector3(-100000f, -100000f, -100000f);
					}
				}
				Debug.Log(instance);
				return instance;
			}
		}

		public void LoadLevel(string sceneName, SceneTransition transition = null)
		{
            Debug.Log("_SceneController " + sceneName);
            isChangeScene = true;
            ChangeScene(sceneName, transition);
		}

		private bool autoStart = true;

		public void SetAutoStart(bool auto)
		{
			autoStart = auto;
		}

		private void ChangeScene(string sceneName, SceneTransition transition)
		{
			// A null transition is replaced so that UpdateScene can call its methods without null
			// checks.
			if (transition == null)
			{
				transition = SceneTransitionNull.Create();
			}

            StartCoroutine(UpdateScene(sceneName, transition));
		}

		private IEnumerator UpdateScene(string sceneName, SceneTransition transition)
		{
			// ---------------------
			// １.１ トランジション（出）
			// ---------------------
			transition.FirstAnimation();

			// Loading starts only after the covering animation ends, so the old scene stays hidden
			// while the new one loads.
			while (transition.IsRunning)
			{
				yield return null;
			}

			// ---------------------
			// ３.  シーンぶち込む
			// ---------------------
			AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
			async.allowSceneActivation = true;

            while (!async.isDone)
            {
                yield return null;
            }

            async.allowSceneActivation = true;

			// After SetAutoStart(false), the change pauses here after loading until
			// SetAutoStart(true) is called; m_nowSceneName and the closing animation wait as well.
			while (!autoStart)
			{
				yield return null;
			}
            
            // 表示中のシーンの名前を保存
            m_nowSceneName = sceneName;


            // ---------------------
            // 	４ トランジション........（引）
            // ---------------------
            transition.AfterAnimation();

			while (transition.IsRunning)
			{
				yield return null;
			}

			// Runs only after the closing animation has finished.
			Resources.UnloadUnusedAssets();
			isChangeScene = false;

		}

	}
}
