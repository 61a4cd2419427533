/*
 * Wraps the story requests, episode list, end and retire, around the shared web API manager. Each
 * coroutine resets isSuccess, yields on the request while callbacks store the response, and sets
 * isSuccess true only for response code 0. The episode list fills episodeList on this component,
 * while end and retire write to the shared play data. In debug connection mode every coroutine
 * returns before the reset, leaving isSuccess and episodeList untouched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ストーリーのAPIデータ
    /// 各コルーチンは結果をisSuccessに置き、呼び出し側はyieldの後に読む。
    /// </summary>
    public class StoryApiData : MonoBehaviour
    {
        public bool isSuccess = false;
        /// <summary>
        /// Lives on the component and is refilled by EpisodeList. Callers read it after the
        /// coroutine ends.
        /// </summary>
        public List<EpisodeInfo> episodeList = new List<EpisodeInfo>();

        /// <summary>
        /// @brief エピソード一覧取得
        /// </summary>
        public IEnumerator EpisodeList()
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                // No request and no reset, so episodeList keeps its previous contents in debug
                // mode.
                yield break;
            }

            WebApiManager.StoryEpisodeListResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            // Reset first so a failed request that brings no response reads as false.
            isSuccess = false;

            yield return WebApiManager.Instance.StoryEpisodeList(
                (WebApiManager.StoryEpisodeListResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    webApiManagerRespons = res;
                    webApiManagerRet = apiRet;
                },
                (WebApiManager.Error error) =>
                {
                    webApiManagerError = error;
                });

            // Without a response the previous episodes stay. With one, the list is replaced even
            // if the code is nonzero.
            if (webApiManagerRespons != null)
            {
                isSuccess = webApiManagerRespons.responseCode == 0;
                episodeList.Clear();
                // Clearing before AddRange keeps the list from doubling across calls. AddRange
                // throws if the response's episodeList is null.
                episodeList.AddRange(webApiManagerRespons.episodeList);
            }
        }

        /// <summary>
        /// @brief ストーリー終了
        /// </summary>
        public IEnumerator StoryEnd()
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.StudyEndResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            yield return WebApiManager.Instance.StoryEnd(
                PlayData.Instance.QuestEndRequest,
                (WebApiManager.StudyEndResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    webApiManagerRespons = res;
                    webApiManagerRet = apiRet;
                },
                (WebApiManager.Error error) =>
                {
                    webApiManagerError = error;
                });

            if (webApiManagerRespons != null)
            {
                // isSuccess follows the code, but the play data below is updated for any response
                // that arrived.
                isSuccess = webApiManagerRespons.responseCode == 0;
                // A null studyEnd clears the stored result and skips the user info copy.
                PlayData.Instance.StudyEnd = webApiManagerRespons.studyEnd;
                if (webApiManagerRespons.studyEnd != null)
                {
                    PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.studyEnd.userInfo);
                }
            }
        }

        /// <summary>
        /// @brief ストーリーリタイア
        /// </summary>
        public IEnumerator StoryRetire(RetireRequest retire)
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.RetireResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            yield return WebApiManager.Instance.StoryRetire(
                retire,
                (WebApiManager.RetireResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    webApiManagerRespons = res;
                    webApiManagerRet = apiRet;
                },
                (WebApiManager.Error error) =>
                {
                    webApiManagerError = error;
                });

            if (webApiManagerRespons != null)
            {
                isSuccess = webApiManagerRespons.responseCode == 0;
                // Retire user info sits at the top level of the response and is copied directly
                // into play data.
                PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.responseUserInfo);
            }
        }
    }
}
