/*
 * Loads settings from the server through the shared web API manager and, on success, writes the
 * stored nickname into the shared play data. isSuccess is reset before the request and set true
 * only for a response with code 0. In debug connection mode the coroutine returns before the reset
 * and leaves the flag unchanged.
 */
using System.Collections;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 設定のAPIデータ
    /// </summary>
    public class SettingApiData : MonoBehaviour
    {
        public bool isSuccess = false;

        /// <summary>
        /// @brief 設定読込（サーバーに保存されたニックネームを反映する）
        /// </summary>
        public IEnumerator SettingLoad()
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.SettingLoadResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            yield return WebApiManager.Instance.SettingLoad(
                (WebApiManager.SettingLoadResponse res, WebApiManager.ApiConnection apiRet) =>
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
                // A null name keeps the local nickname, and a nonzero code never overwrites it
                // even when a name is present. An empty string is not null, so it does replace the
                // nickname.
                if (isSuccess && webApiManagerRespons.name != null)
                {
                    PlayData.Instance.Nickname = webApiManagerRespons.name;
                }
            }
        }
    }
}
