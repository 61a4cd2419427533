/*
 * Fetches the notice list from the server through WebApiManager and keeps it in newsList; after
 * yielding on NoticeList, callers read isSuccess to see whether a response with code 0 arrived.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// お知らせのAPIデータ
    /// </summary>
    public class NewsApiData : MonoBehaviour
    {
        public bool isSuccess = false;
        public List<News> newsList = new List<News>();

        /// <summary>
        /// @brief お知らせ一覧取得
        /// </summary>
        public IEnumerator NoticeList()
        {
            // if it is debug mode, skip
            if (PlayData.Instance.isConnectDebug)
            {
                Debug.Log("デバッグモードは無し");
                yield break;
            }

            WebApiManager.NoticeListResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection webApiManagerRet = null;
            WebApiManager.Error webApiManagerError = null;
            isSuccess = false;

            yield return WebApiManager.Instance.NoticeList(
                (WebApiManager.NoticeListResponse res, WebApiManager.ApiConnection apiRet) =>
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
                // The list is replaced only when a response arrives, even one with a non-zero
                // code; after an error or in debug mode the previous list stays.
                newsList.Clear();
                newsList.AddRange(webApiManagerRespons.newsList);
            }
        }
    }
}
