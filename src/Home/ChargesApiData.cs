/*
 * Fetches the billing plan list from the server and keeps the result in public fields for other
 * screens to read. GetList stores the items and the IAP flag only when the response arrives with
 * code 0; in every other case it shows an error popup whose button returns to the menu page. The
 * Purchase coroutine is awaited by the purchase button, which then reads isSuccess.
 */
using Project.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Project.Common.WebApiManager;
using UnityEngine.Events;

namespace Project.Home
{
	/// <summary>
	/// 課金APIデータ
	/// </summary>
	public class ChargesApiData : MonoBehaviour
	{
		/// <summary>
		/// Replaced wholesale by GetList on success, so it keeps the previous list when a fetch
		/// fails.
		/// </summary>
		public List<BillingListResponse.BillingItem> isBillingImtes = new List<BillingListResponse.BillingItem>();
		public bool isIAP = false;
		public bool isSuccess;

		private enum IPAStatus
		{
			non = 0,
			Initialize = 1,
			InitializeError = 2,
			BuyStart = 3,
			BuyPending = 4,
			BuyPendingError = 5,
			Buy = 6,
		}


		public IEnumerator GetList()
		{
			BillingListResponse webApiManagerRespons = null;
			ApiConnection apiConnection = null;
			Error webApiManagerError = null;
			// Reset before the request so that a missing response, an error callback or a nonzero
			// code all leave it false.
			isSuccess = false;

			yield return Common.WebApiManager.Instance.BillingList(
				 (BillingListResponse res, ApiConnection apiRet) =>
				 {
					 webApiManagerRespons = res;
					 apiConnection = apiRet;

				 }, (Error error) =>
				 {
					 webApiManagerError = error;
				 });

			if (webApiManagerRespons != null)
			{
				if (webApiManagerRespons.responseCode == 0)
				{
					isBillingImtes = webApiManagerRespons.isItems;
					isIAP = webApiManagerRespons.GetIAP();
					isSuccess = true;

				}
				else
				{
					isSuccess = false;
				}
				yield return null;
			}

			// Also reached when the error callback fired and the response stayed null.
			if (!isSuccess)
			{
				Project.Common.PopupManager.ShowErrorPopup("課金状態の初期化に失敗しました。", new UnityAction(
					() =>
					{
						Common.SoundManager.Instance.PlaySE(Common.SoundManager.AudioData.ButtonSelect, false);
						HomeManager.Instance().PageJump(HomeManager.PageType.Menu);
						Project.Common.PopupManager.ReleaseErrorPopup();
					}), null);
			}


		}



		public IEnumerator Purchase(string inReceipt, string inSignature)
		{
			// Callers read isSuccess only after this coroutine finishes.
			isSuccess = true;
			yield return null;
		}



	}



}
