/*
 * Fetches and caches study map data from the web API at three levels: Major for the overall and
 * per-category clear rates, Medium for the items of one medium chart and Small for the items of
 * one small chart. Each call is a coroutine that resets isSuccess and waits for WebApiManager. If
 * a response arrived, it sets isSuccess from a response code of 0 and copies the data, even when
 * that code is not 0. Major clears both per-chart caches, so new major data starts them anew, and
 * in debug connection mode each call only waits one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Project.Common;
using UnityEngine;

namespace Project.Home
{
    public class StudyMapApiData : MonoBehaviour
    {
        /// <summary>
        /// Clear rates are per-mille values, which the chart views divide by 1000.
        /// </summary>
        public int totalClearRate;
        public int questClearRate;
        public int storyClearRate;
        public int trainingClearRate;
        public int specialClearRate;
        /// <summary>
        /// Caches medium item lists keyed by the contents id as text, such as "5".
        /// </summary>
        public Dictionary<string, List<StudyChartMediumItem>> mediumStackDict = new Dictionary<string, List<StudyChartMediumItem>>();
        /// <summary>
        /// Caches small item lists keyed by the contents and sub ids joined without a separator, so
        /// 3 and 2 give "32".
        /// </summary>
        public Dictionary<string, List<StudyChartSmallItem>> smallStackDict = new Dictionary<string, List<StudyChartSmallItem>>();
        public List<StudyChartMediumItem> mediumItemList;
        public List<StudyChartSmallItem> smallItemList;
        /// <summary>
        /// Holds the contents ids of the medium charts visited, in order. The chart views append to
        /// it and StudyChartController clears it.
        /// </summary>
        public List<int> mediumHistory = new List<int>();

        public bool isGetMajor;
        public bool isSuccess;

        public IEnumerator Major()
        {
            // Debug mode returns before isSuccess is reset, so it keeps its previous value and all
            // data is left as it was.
            if (PlayData.Instance.isConnectDebug)
            {
                yield return null;
                yield break;
            }

            WebApiManager.StudyMapMajorResponse responseMajor = null;
            WebApiManager.ApiConnection conn = null;
            WebApiManager.Error error = null;
            isSuccess = false;
            yield return WebApiManager.Instance.StudyMapMajor(
                (WebApiManager.StudyMapMajorResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    responseMajor = res; conn = apiRet;
                },
                (WebApiManager.Error error_) => { error = error_; }
            );
            // A null response, as when only the error callback ran, leaves the rates and
            // isGetMajor unchanged and isSuccess false.
            if (responseMajor != null)
            {
                isSuccess = responseMajor.responseCode == 0;

                totalClearRate = responseMajor.totalClearRate;
                questClearRate = responseMajor.questClearRate;
                storyClearRate = responseMajor.storyClearRate;
                trainingClearRate = responseMajor.trainingClearRate;
                specialClearRate = responseMajor.specialClearRate;

                isGetMajor = true;

                // スタックの初期化
                mediumStackDict.Clear();
                smallStackDict.Clear();
            }
            yield break;
        }

        public IEnumerator Medium(int contentsId)
        {
            if (PlayData.Instance.isConnectDebug)
            {
                yield return null;
                yield break;
            }
            WebApiManager.StudyMapMediumResponse responseMedium = null;
            WebApiManager.ApiConnection conn = null;
            WebApiManager.Error error = null;
            isSuccess = false;
            yield return WebApiManager.Instance.StudyMapMedium(
                contentsId,
                (WebApiManager.StudyMapMediumResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    responseMedium = res; conn = apiRet;
                },
                (WebApiManager.Error error_) =>
                {
                    error = error_;
                }
            );
            if (responseMedium != null)
            {
                isSuccess = responseMedium.responseCode == 0;

                // A new list is made on each call, so a list already stored in mediumStackDict is
                // not changed by later fetches.
                mediumItemList = new List<StudyChartMediumItem>();
                mediumItemList.AddRange(responseMedium.mediumItemList);

                // Dictionary.Add throws if the key is already stored, so a contents id can be
                // cached only once between Major calls.
                mediumStackDict.Add(contentsId.ToString(), mediumItemList);
            }
            yield break;
        }

        public IEnumerator Small(int contentsId, int subContentsId)
        {
            if (PlayData.Instance.isConnectDebug)
            {
                yield return null;
                yield break;
            }
            WebApiManager.StudyMapSmallResponse responseSmall = null;
            WebApiManager.ApiConnection conn = null;
            WebApiManager.Error error = null;
            isSuccess = false;
            yield return WebApiManager.Instance.StudyMapSmall(
                contentsId, subContentsId,
                (WebApiManager.StudyMapSmallResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    responseSmall = res; conn = apiRet;
                },
                (WebApiManager.Error error_) =>
                {
                    error = error_;
                }
            );
            if (responseSmall != null)
            {
                isSuccess = responseSmall.responseCode == 0;

                smallItemList = new List<StudyChartSmallItem>();
                smallItemList.AddRange(responseSmall.smallItemList);

                // The same rule as in Medium applies here: the key must not be present until Major
                // clears the cache.
                smallStackDict.Add(string.Format("{0}{1}", contentsId, subContentsId), smallItemList);
            }
            yield break;
        }
    }
}
