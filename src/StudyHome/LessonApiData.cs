/*
 * Wraps the learning-history start and end Web API calls as coroutines for callers to yield on.
 * Each method nulls its public response field, then yields on WebApiManager with callbacks that
 * copy the response into locals. It stores the response only when it is non-null with responseCode
 * 0, and also copies one of its values into PlayData. After the coroutine finishes, a null field
 * means the call failed or returned a nonzero code.
 */
namespace Project.StudyHome
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.Events;
	using Project.Common;


	public class LessonApiData : MonoBehaviour
	{

       /// <summary>
		/// 学習履歴開始のWebAPIのレスポンスを格納する変数
		/// </summary>
		public WebApiManager.OrganizationStartResponse    isOrganizationStartResponse = null;

        /// <summary>
		/// 学習履歴終了のWebAPIのレスポンスを格納する変数
		/// </summary>
		public WebApiManager.OrganizationEndResponse    isOrganizationEndResponse = null;
 
		//=================================================
		// 学習履歴開始WEBAPI
		//=================================================
 		/// <summary>
		/// 学習開始データ
		/// </summary>
		public IEnumerator LessonStart( int contentCase, int contentID )
		{
			// 変数を初期化
			isOrganizationStartResponse = null;

			// 初期化
			WebApiManager.OrganizationStartResponse webApiManagerRespons = null;
			// The callbacks assign these captured locals, and the stored response is checked only
			// after the yield has returned.
			WebApiManager.ApiConnection             webApiManagerConnect = null;
			WebApiManager.Error                     webApiManagerError   = null;

			// 学習履歴開始API
			yield return WebApiManager.Instance.OrganizationStart(
				contentCase,
				contentID,
				(WebApiManager.OrganizationStartResponse _webApiManagerRespons, WebApiManager.ApiConnection _webApiManagerConnect) =>
				{
					webApiManagerRespons = _webApiManagerRespons;
					webApiManagerConnect = _webApiManagerConnect;
				},
				delegate (WebApiManager.Error error)
				{
					webApiManagerError = error;
				}
			);

			// レスポンスを格納
			if( webApiManagerRespons != null && webApiManagerRespons.responseCode == 0 )
			{
				// PlayData's child check flag is updated only on responseCode 0; otherwise it
				// keeps its previous value.
				isOrganizationStartResponse = webApiManagerRespons;
				PlayData.Instance.isisChildCheckEnabled = webApiManagerRespons.isKJE;
			}
		}

        /// <summary>
		/// 学習終了データ
		/// </summary>
		public IEnumerator LessonEnd()
		{
			// 変数を初期化
			isOrganizationEndResponse = null;

			// 初期化
			WebApiManager.OrganizationEndResponse webApiManagerRespons = null;
			// The request sent is read from PlayData.Instance.ORGEndRequest, so it has to be set
			// before LessonEnd is started.
			WebApiManager.ApiConnection           webApiManagerConnect = null;
			WebApiManager.Error                   webApiManagerError   = null;

			// 学習履歴終了API
			yield return WebApiManager.Instance.OrganizationEnd(
				PlayData.Instance.ORGEndRequest,
				(WebApiManager.OrganizationEndResponse _webApiManagerRespons, WebApiManager.ApiConnection _webApiManagerConnect) =>
				{
					webApiManagerRespons = _webApiManagerRespons;
					webApiManagerConnect = _webApiManagerConnect;
				},
				delegate (WebApiManager.Error error)
				{
					webApiManagerError = error;
				}
			);

			// レスポンスを格納
			if( webApiManagerRespons != null && webApiManagerRespons.responseCode == 0 )
			{
				isOrganizationEndResponse = webApiManagerRespons;
				// As in LessonStart, StudyEnd is left unchanged unless the response has
				// responseCode 0.
				PlayData.Instance.StudyEnd = webApiManagerRespons.studyEnd;
			}
		}
    }
}
