/*
 * Runs a collaboration scenario and reports its retire and end outcomes through a collaboration
 * API component before changing scenes.
 */
using Project.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Project.Special
{
    public class SpecialManager : ScenarioManager
    {
        Home.CollaborationApiData isCollaborationApiData;

        protected override void ScenarioInit()
        {

            // The component is created here, so RetireConnect and EndConnect depend on
            // ScenarioInit having run.
            isCollaborationApiData = gameObject.AddComponent<Home.CollaborationApiData>();

            // In quest-debug mode the scenario is named by questNameDebug, not by the game id.
            if (!PlayData.Instance.isQuestDebug)
            {
                // シナリオを開始
                StartScenario(PlayData.Instance.PlayGameId.ToString());
            }
            else
            {
                // シナリオを開始
                StartScenario(PlayData.Instance.questNameDebug);
            }

        }

        #region リタイア処理
        protected override IEnumerator RetireConnect(RetireRequest request)
        {
            yield return isCollaborationApiData.CollaborationRetire(request);

            // On failure the scene stays where it is.
            if (isCollaborationApiData.isSuccess)
            {
                // Returning Home opens on the played game's category page.
                PlayData.Instance.isPageTop = PlayData.Instance.PlayGameInfo.category;

                SceneChanger.LoadScene(SceneChanger.Scene.Home, SceneChanger.TransType.Loading);
            }
        }
        #endregion

        #region END処理
        protected override IEnumerator EndConnect()
        {
            yield return isCollaborationApiData.CollaborationEnd();

            // The Result scene loads only when the end call succeeds.
            if (isCollaborationApiData.isSuccess)
            {
                SceneChanger.LoadScene(SceneChanger.Scene.Result, SceneChanger.TransType.Loading);
            }
        }
        #endregion
    }
}
