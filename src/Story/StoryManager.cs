/*
 * Runs a story scenario through the base scenario hooks: initialization adds a StoryApiData
 * component and starts the scenario, and the retire and end hooks yield on its API coroutines and
 * change scene only when isSuccess is set.
 */
namespace Project.Story
{
	using System.Collections;
	using UnityEngine;
	using Project.Common;
	using Project.Home;

	public class StoryManager : ScenarioManager
	{
		/// <summary>
		/// ストーリー用WebAPIデータ
		/// </summary>
		private StoryApiData isStoryApiData;

		/// <summary>
		/// シナリオ初期化
		/// </summary>
		protected override void ScenarioInit()
		{
			// The component has to exist before RetireConnect or EndConnect run, since both read
			// isStoryApiData.
			isStoryApiData = gameObject.AddComponent<StoryApiData>();

			// デバッグ時はデバッグ用のクエスト名で開始
			if( PlayData.Instance.isQuestDebug )
			{
				StartScenario( PlayData.Instance.questNameDebug );
				// Returning here skips the start by PlayGameId below, so only one scenario is
				// started.
				return;
			}

			StartScenario( PlayData.Instance.PlayGameId.ToString() );
		}

		/// <summary>
		/// リタイア通信
		/// </summary>
		protected override IEnumerator RetireConnect( RetireRequest request )
		{
			yield return isStoryApiData.StoryRetire( request );

			// When isSuccess is false, no scene change is made.
			if( isStoryApiData.isSuccess )
			{
				// ホームへ戻る
				PlayData.Instance.isPageTop = PlayData.Instance.PlayGameInfo.category;
				SceneChanger.LoadScene( SceneChanger.Scene.Home, SceneChanger.TransType.Loading );
			}
		}

		/// <summary>
		/// 終了通信
		/// </summary>
		protected override IEnumerator EndConnect()
		{
			yield return isStoryApiData.StoryEnd();

			if( isStoryApiData.isSuccess )
			{
				// リザルトへ
				SceneChanger.LoadScene( SceneChanger.Scene.Result, SceneChanger.TransType.Loading );
			}
		}
	}
}
