/*
 * Coroutines that report mini game end, organization end and retirement to the server through
 * WebApiManager. Each clears isSuccess and yields on the request, whose callbacks store the
 * response or error in locals. Once the request finishes, isSuccess becomes true only if a
 * response came back with responseCode 0, and returned data is copied into PlayData. Callers read
 * isSuccess after the yield; in connection debug mode the end and retire calls return at once
 * without touching it.
 */
using System.Collections;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// ミニゲームのAPIデータ
    /// 各コルーチンは結果をisSuccessに置き、呼び出し側はyieldの後に読む。
    /// </summary>
    public class MiniGameApiData : MonoBehaviour
    {
        /// <summary>
        /// Result of the last finished call; a debug-mode early exit leaves the previous value in
        /// place.
        /// </summary>
        public bool isSuccess = false;

        /// <summary>
        /// @brief ミニゲーム終了
        /// </summary>
        public IEnumerator MiniGameEnd2(int totalScore)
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
            // Cleared before the request, so a missing response reads as failure.
            isSuccess = false;

            yield return WebApiManager.Instance.MiniGameEnd(
                PlayData.Instance.QuestEndRequest,
                totalScore,
                (WebApiManager.StudyEndResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    webApiManagerRespons = res;
                    webApiManagerRet = apiRet;
                },
                (WebApiManager.Error error) =>
                {
                    webApiManagerError = error;
                });

            // A null response means only the error callback ran; isSuccess stays false and
            // PlayData is left unchanged.
            if (webApiManagerRespons != null)
            {
                isSuccess = webApiManagerRespons.responseCode == 0;
                // Stored whenever a response arrives, even with a non-zero code; user info is
                // copied only when studyEnd is present, because it is read from it.
                PlayData.Instance.StudyEnd = webApiManagerRespons.studyEnd;
                if (webApiManagerRespons.studyEnd != null)
                {
                    PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.studyEnd.userInfo);
                }
            }
        }

        /// <summary>
        /// @brief ミニゲーム終了（団体）
        /// </summary>
        public IEnumerator MiniGameEnd2ORG()
        {
            WebApiManager.OrganizationEndResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            // Same flow as MiniGameEnd2, but the request comes from PlayData.ORGEndRequest and
            // carries no score.
            isSuccess = false;

            // 学習履歴終了API
            yield return WebApiManager.Instance.OrganizationEnd(
                PlayData.Instance.ORGEndRequest,
                (WebApiManager.OrganizationEndResponse res, WebApiManager.ApiConnection apiRet) =>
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
                // Only studyEnd is copied; user info is not refreshed by this call.
                PlayData.Instance.StudyEnd = webApiManagerRespons.studyEnd;
            }
        }

        /// <summary>
        /// @brief ミニゲームリタイア
        /// </summary>
        public IEnumerator MiniGameRetire(int id)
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

            RetireRequest retire = new RetireRequest();
            retire.id = id;
            // The request carries the mini game id and the current LPT mode as its integer value.
            retire.lpt = (int)PlayData.Instance.LPTMode;

            yield return WebApiManager.Instance.MiniGameRetire(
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
                // User info from the response is applied whether or not responseCode is 0.
                PlayData.Instance.ResponseDataToPlayData(webApiManagerRespons.responseUserInfo);
            }
        }
    }
}
