/*
 * Wraps the home-related web API calls as coroutines and keeps their results in public fields and
 * in PlayData. Each call resets isSuccess, waits for WebApiManager, and then reads the response
 * only if one arrived, with success meaning responseCode 0. HomeShop copies the store data into
 * PlayData, caches the whole response, sets up the shop interior once, and then fires the callback
 * stored by HomeShopStart before updating stamina and the header. HomeShopNon repeats the last
 * part using the cached response, without a request.
 */
using Project.Common;
using static Project.Common.WebApiManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using ToolSystem.Gfx;

namespace Project.Home
{

	public class HomeApiController : MonoBehaviour
	{
		public int shopNo = 0;
		public int shopExtentionCount = 0;
		public string shopName = string.Empty;
		public bool isNewNews = false;
    public bool isPresent = false;
		public bool isSuccess = false;
		public string isInteriorData = string.Empty;
		public List<HomeShopListResponse.ShopData> shopDataList = new List<HomeShopListResponse.ShopData>();
		/// <summary>
		/// Callback stored by HomeShopStart; HomeShop and HomeShopNon both invoke it.
		/// </summary>
		UnityAction isResponsEvent;

		public void HomeShopStart(UnityAction responsEvent)
		{
			isResponsEvent = responsEvent;
			StartCoroutine(HomeShop());
		}

		public IEnumerator HomeShop()
		{
			HomeShopResponse webApiManagerRespons = null;
			ApiConnection apiConnection = null;
			Error webApiManagerError = null;
			isSuccess = false;

			int isNo = PlayData.Instance.isStoreNo;

			yield return Project.Common.WebApiManager.Instance.HomeShop(isNo,
				(HomeShopResponse res, ApiConnection apiRet) =>
				{
					webApiManagerRespons = res;
					apiConnection = apiRet;
				}, (Error error) =>
				{
					webApiManagerError = error;
				});
			// The fields below are copied whenever a response exists, even when responseCode is
			// nonzero.
			if (webApiManagerRespons != null)
			{
				isSuccess = webApiManagerRespons.responseCode == 0;
				PlayData.Instance.isStoreNo = webApiManagerRespons.shopNo;
				PlayData.Instance.isStoreName = webApiManagerRespons.shopName;
				PlayData.Instance.isStoreExtension = webApiManagerRespons.isStoreExtension;
				isNewNews = webApiManagerRespons.newInfo;
        isPresent = webApiManagerRespons.pboxItem;


				PlayData.Instance.isApiData.startNoticeFlg = webApiManagerRespons.noticeInfo;
				PlayData.Instance.isApiData.loginBonusFlg = webApiManagerRespons.loginBonusInfo;
				PlayData.Instance.isApiData.specialLoginBonusFlg = webApiManagerRespons.spcialLoginBonusInfo;
				PlayData.Instance.isApiData.specialLoginBonusName = webApiManagerRespons.specialLoginBonusName;
				PlayData.Instance.isApiData.popupMessageFlg = webApiManagerRespons.popupMessageInfo;
				// This cached response is what HomeShopNon reads later.
				PlayData.Instance.isApiData.ishomeShopDatas = webApiManagerRespons;

				PlayData.Instance.isStorePossession = webApiManagerRespons.possessionStoreNum;

				string interiorData = webApiManagerRespons.InteriorData;

				// The interior is loaded only once; after isInterior is true, later responses do
				// not reload it. A null or empty interior string initializes an empty layout.
				if (!ShopEditManager.Instance.isInterior)
				{
					ShopEditManager.Instance.isInterior = true;
					if (string.IsNullOrEmpty(interiorData))
					{
						ShopEditManager.Instance.isInteriorController.Clear();
						ShopEditManager.Instance.isInteriorController.init("");
					}
					else
					{
						ShopEditManager.Instance.isInteriorController.Clear();
						ShopEditManager.Instance.isInteriorController.init(interiorData);
					}
				}

				// When no response arrives, neither the callback nor the header refresh runs.
				if (!(isResponsEvent is null))
				{
					isResponsEvent.Invoke();
				}

				Common.PlayData.Instance.StaminaCalculation();

				HomeManager.Instance().SetHeaderInfo();

			}
		}


		/// <summary>
		/// No request is sent here; isSuccess is not reset first, so with no cached response it
		/// keeps its previous value.
		/// </summary>
		public IEnumerator HomeShopNon()
		{

			HomeShopResponse webApiManagerRespons = PlayData.Instance.isApiData.ishomeShopDatas;

			yield return null;
			if (webApiManagerRespons != null)
			{
				isSuccess = webApiManagerRespons.responseCode == 0;


				string interiorData = webApiManagerRespons.InteriorData;

				if (!ShopEditManager.Instance.isInterior)
				{
					ShopEditManager.Instance.isInterior = true;
					if (string.IsNullOrEmpty(interiorData))
					{
						ShopEditManager.Instance.isInteriorController.Clear();
						ShopEditManager.Instance.isInteriorController.init("");
					}
					else
					{
						ShopEditManager.Instance.isInteriorController.Clear();
						ShopEditManager.Instance.isInteriorController.init(interiorData);
					}
				}

				if (!(isResponsEvent is null))
				{
					isResponsEvent.Invoke();
				}

				Common.PlayData.Instance.StaminaCalculation();

				HomeManager.Instance().SetHeaderInfo();

			}
		}


		public IEnumerator HomeShopName(string shopName)
		{
			HomeShopNameResponse webApiManagerRespons = null;
			ApiConnection apiConnection = null;
			Error webApiManagerError = null;
			isSuccess = false;

			int isNo = PlayData.Instance.isStoreNo;
			string shopNames = shopName;

			yield return Project.Common.WebApiManager.Instance.HomeShopName(isNo, shopNames,
				(HomeShopNameResponse res, ApiConnection apiRet) =>
				{
					webApiManagerRespons = res;
					apiConnection = apiRet;
				}, (Error error) =>
				{
					webApiManagerError = error;
				});
			if (webApiManagerRespons != null)
			{
				isSuccess = webApiManagerRespons.responseCode == 0;
			}
		}



		public IEnumerator HomeShopList(int userId)
		{
			// Cleared first so a failed request leaves an empty list; on success the reference is
			// replaced by the response's list.
			shopDataList.Clear();
			HomeShopListResponse webApiManagerRespons = null;
			ApiConnection apiConnection = null;
			Error webApiManagerError = null;
			isSuccess = false;


			yield return Project.Common.WebApiManager.Instance.HomeShopList(userId,
				(HomeShopListResponse res, ApiConnection apiRet) =>
				{
					webApiManagerRespons = res;
					apiConnection = apiRet;
				}, (Error error) =>
				{
					webApiManagerError = error;
				});
			if (webApiManagerRespons != null)
			{
				isSuccess = webApiManagerRespons.responseCode == 0;
				shopDataList = webApiManagerRespons.shopDatas;
			}
		}


		public IEnumerator HomeViewMode(int userId, int storeNo)
		{
			HomeViewModeResponse webApiManagerRespons = null;
			ApiConnection apiConnection = null;
			Error webApiManagerError = null;
			isSuccess = false;

			yield return Project.Common.WebApiManager.Instance.HomeViewMode(userId, storeNo,
				(HomeViewModeResponse res, ApiConnection apiRet) =>
				{
					webApiManagerRespons = res;
					apiConnection = apiRet;
				}, (Error error) =>
				{
					webApiManagerError = error;
				});
			if (webApiManagerRespons != null)
			{
				isSuccess = webApiManagerRespons.responseCode == 0;
				// The view fields change only on success, so a failed call keeps the values of the
				// previous store.
				if (isSuccess)
				{
					shopNo = webApiManagerRespons.storeNo;
					shopName = webApiManagerRespons.storeName;
					shopExtentionCount = webApiManagerRespons.isStoreExtension;
					isInteriorData = webApiManagerRespons.InteriorData;
				}


			}
		}

	}
}
