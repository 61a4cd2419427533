/*
 * Sends the roleplay end and retire requests through the shared web API manager and copies what
 * comes back into the shared play data. Each coroutine clears isSuccess, yields on the request
 * while callbacks store the response, and sets isSuccess true only when a response arrived with
 * response code 0. In debug connection mode both return before the reset, so the flag keeps
 * whatever the previous call left.
 */
using System.Collections;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ロールプレイのAPIデータ
    /// 各コルーチンは結果をisSuccessに置き、呼び出し側はyieldの後に読む。
    /// </summary>
    public class RoleplayApiData : MonoBehaviour
    {
        public bool isSuccess = false;

        /// <summary>
        /// @brief ロールプレイ終了
        /// </summary>
        public IEnumerator RoleplayEnd()
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                // Returning here skips the reset below, so a fresh component still reads false and
                // a reused one keeps its last result.
                yield break;
            }

            WebApiManager.StudyEndResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            // The reset comes before the request, so a call that ends on the error callback with
            // no response leaves false.
            isSuccess = false;

            yield return WebApiManager.Instance.RoleplayEnd(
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

            // With no response, neither the flag nor the play data changes. With one, the play
            // data is updated whatever the code, so code 3 gives isSuccess false yet StudyEnd is
            // still replaced.
            if (webApiManagerRespons != null)
            {
                isSuccess = webApiManagerRespons.responseCode == 0;
                // StudyEnd is overwritten even when the new value is null. User info is copied
                // only when studyEnd exists.
                PlayData.Instance.StudyEnd = webApiManagerRespons.studyEnd;
                if (webApiManagerRespons.studyEnd != null)
                {
                    PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.studyEnd.userInfo);
                }
            }
        }

        /// <summary>
        /// @brief ロールプレイリタイア
        /// </summary>
        public IEnumerator RoleplayRetire(RetireRequest retire)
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

            yield return WebApiManager.Instance.RoleplayRetire(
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
                // Retire carries user info at the top level of its response rather than inside
                // studyEnd, and it is passed on directly.
                PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.responseUserInfo);
            }
        }
    }
}
