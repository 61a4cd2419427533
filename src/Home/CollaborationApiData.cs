/*
 * Wraps the collaboration web API requests as coroutines that a caller starts and then reads back
 * through this component's public fields or the PlayData singleton. Each coroutine returns at once
 * when PlayData's connect-debug flag is set. Otherwise it clears isSuccess, yields on the matching
 * WebApiManager request, captures the response in a local through the success callback, and copies
 * the results out once the request finishes. All five calls write the same isSuccess field, so a
 * caller has to read it after one coroutine finishes and before it starts the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    public class CollaborationApiData : MonoBehaviour
    {
        /// <summary>
        /// True only when the most recent completed request returned a response whose responseCode
        /// is 0.
        /// </summary>
        public bool isSuccess = false;
        /// <summary>
        /// Filled by GetCollaboList, which replaces the whole list whenever a response arrives.
        /// </summary>
        public List<PlaceInfo> collaboList = new List<PlaceInfo>();
        /// <summary>
        /// Filled by GetTopicList in the same way that GetCollaboList fills collaboList.
        /// </summary>
        public List<TopicInfo> collaboTopicList = new List<TopicInfo>();

        /// <summary>
        /// @brief コラボ情報取得
        /// </summary>
        public IEnumerator GetCollaboList(int genre)
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                // In debug-connection mode no request is sent, so isSuccess, both lists and
                // PlayData all keep whatever values they already had.
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.CollaborationCollabolistResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            // Cleared before the request so that a call ending only in the error callback reports
            // failure.
            isSuccess = false;

            // コラボ情報取得
            yield return WebApiManager.Instance.CollaborationCollabolist(genre,
                (WebApiManager.CollaborationCollabolistResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    // The callbacks run while the request coroutine is being yielded on, so by the
                    // time the code below runs the locals already hold the response or the error.
                    webApiManagerRespons = res;
                    webApiManagerRet = apiRet;
                },
                (WebApiManager.Error error) =>
                {
                    webApiManagerError = error;
                });

            // A null response means no success callback ran, for example when only the error
            // callback fired. In that case the previous list is kept.
            if (webApiManagerRespons != null)
            {
                // The list is replaced whenever a response object exists, whether or not
                // responseCode is 0, so callers decide what to trust by checking isSuccess.
                isSuccess = webApiManagerRespons.responseCode == 0;
                // Clearing before AddRange makes the list hold exactly the latest server result
                // rather than items gathered across several calls.
                collaboList.Clear();
                collaboList.AddRange(webApiManagerRespons.placeLists);
            }
        }

        /// <summary>
        /// @brief コラボトピック情報取得
        /// </summary>
        public IEnumerator GetTopicList(int collaboId)
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.CollaborationTopiclistResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            // コラボ情報取得
            yield return WebApiManager.Instance.CollaborationTopiclist(collaboId,
                (WebApiManager.CollaborationTopiclistResponse res, WebApiManager.ApiConnection apiRet) =>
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
                collaboTopicList.Clear();
                collaboTopicList.AddRange(webApiManagerRespons.topicLists);
            }
        }

        /// <summary>
        /// @brief コラボ開始
        /// </summary>
        public IEnumerator CollaborationStart(int questId)
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.CollaborationStartResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            // コラボ情報取得
            yield return WebApiManager.Instance.CollaborationStart(questId,
                (WebApiManager.CollaborationStartResponse res, WebApiManager.ApiConnection apiRet) =>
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
                // The response's isKJE flag is copied into PlayData's isisChildCheckEnabled for
                // later screens to read.
                PlayData.Instance.isisChildCheckEnabled = webApiManagerRespons.isKJE;
            }
        }

        /// <summary>
		/// @brief コラボ終了
		/// </summary>
        public IEnumerator CollaborationEnd()
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.CollaborationEndResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            // コラボ情報取得
            yield return WebApiManager.Instance.CollaborationEnd(
                PlayData.Instance.QuestEndRequest,
                    (WebApiManager.CollaborationEndResponse res, WebApiManager.ApiConnection apiRet) =>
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
                // The study end result is stored and its userInfo is merged into PlayData,
                // whatever the responseCode was.
                PlayData.Instance.StudyEnd = webApiManagerRespons.studyEnd;
                PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.studyEnd.userInfo);
            }
        }

        /// <summary>
		/// @brief コラボリタイア
		/// </summary>
        public IEnumerator CollaborationRetire(RetireRequest retire)
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.CollaborationRetireResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            // コラボ情報取得
            yield return WebApiManager.Instance.CollaborationRetire(
                retire,
                (WebApiManager.CollaborationRetireResponse res, WebApiManager.ApiConnection apiRet) =>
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
				
                // On retire, only the returned responseUserInfo is merged into PlayData.
                PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.responseUserInfo);
            }
        }
    }
}
