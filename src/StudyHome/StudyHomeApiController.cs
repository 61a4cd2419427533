/*
 * Fetches the unit list and a unit's lesson list through WebApiManager coroutines, and puts each
 * result in a public field. Each method nulls its field first. A caller yielding on the coroutine
 * then reads null afterward unless the response came back with responseCode 0. The unit list
 * request uses the affiliation and organization IDs held in PlayData.
 */
namespace Project.StudyHome
{
	using System.Collections;
	using UnityEngine;
	using UnityEngine.Events;
	using Project.Common;

	public class StudyHomeApiController : MonoBehaviour
	{
		/// <summary>
		/// 授業一覧CONのWebAPIのレスポンスを格納する変数
		/// </summary>
		public WebApiManager.OrganizationUnitListResponse    isOrganizationUnitListResponse = null;

		/// <summary>
		/// 単元のレッスン一覧CONのWebAPIのレスポンスを格納する変数
		/// </summary>
		public WebApiManager.OrganizationLessonListResponse    isOrganizationLessonListResponse = null;
		
		/// <summary>
		/// 単元情報一覧取得
		/// </summary>
		public IEnumerator UnitList()
		{
			// 変数を初期化
			isOrganizationUnitListResponse = null;

			// 初期化
			WebApiManager.OrganizationUnitListResponse webApiManagerRespons = null;
			// The request takes PlayData's affiliation and organization IDs, so they have to be
			// set before UnitList runs; the second argument is always passed as 0.
			WebApiManager.ApiConnection                webApiManagerConnect = null;
			WebApiManager.Error                        webApiManagerError   = null;

			// 授業一覧API
			yield return WebApiManager.Instance.OrganizationUnitList2(
				PlayData.Instance.isAffiliationID, // 所属ID
				0,	//汎用パラメータ
				PlayData.Instance.isOrganizationID, //組織ID
				(WebApiManager.OrganizationUnitListResponse _webApiManagerRespons, WebApiManager.ApiConnection _webApiManagerConnect) =>
				{
					// The success callback only records the response; its code is checked after
					// the yield.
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
				// 授業一覧情報
				isOrganizationUnitListResponse      = webApiManagerRespons;
			}
		}


		/// <summary>
		/// レッスン情報一覧取得
		/// </summary>
		public IEnumerator LessonList( int unitId )
		{
			// 変数を初期化
			isOrganizationLessonListResponse = null;


			// 初期化
			WebApiManager.OrganizationLessonListResponse webApiManagerRespons = null;
			// Because the field was cleared above, a failed call leaves
			// isOrganizationLessonListResponse null rather than keeping an earlier unit's lessons.
			WebApiManager.ApiConnection                webApiManagerConnect = null;
			WebApiManager.Error                        webApiManagerError   = null;

			// 授業一覧API（授業一覧の取得）
			yield return WebApiManager.Instance.OrganizationLessonList(
				unitId,
				(WebApiManager.OrganizationLessonListResponse _webApiManagerRespons, WebApiManager.ApiConnection _webApiManagerConnect) =>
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
				// 授業一覧情報
				isOrganizationLessonListResponse      = webApiManagerRespons;
			}
		}
	}
}
