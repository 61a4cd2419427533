/*
 * Builds the list of purchasable plan buttons from the billing items fetched into the shared
 * ChargesApiData. A plan is shown only if its product ID has IAP text data and the purchaser
 * returns a product for it. Each plan becomes an instance of the button prefab, with a separator
 * line placed after every button except the last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;
using static Project.Common.WebApiManager;

using UnityEngine.UI;

namespace Project.Home
{
	public class ChargesButtonGroupController : MonoBehaviour
	{
		private List<PlanInfo> m_chargesInfoList = new List<PlanInfo>();
		[SerializeField]
		private GameObject m_buttonObjectPrefab;
		[SerializeField]
		private GameObject m_linePrefab;

		private ChargesApiData isRecordApiData;

		// バナー情報の取得と設定
		public void SetStart()
		{
			// 設定データ初期化
			isRecordApiData = HomeManager.Instance().isChargesApiData;
			// Cleared so that a repeated SetStart does not add duplicate plans.
			m_chargesInfoList.Clear();


			for (int n = 0; n < isRecordApiData.isBillingImtes.Count; n++)
			{
				if (IAPManager.Instance.isIAPTextDatas.ContainsKey(isRecordApiData.isBillingImtes[n].productID))
				{
					UnityEngine.Purchasing.Product outProduct = PurchaserManager.Instance.GetProduct(isRecordApiData.isBillingImtes[n].productID);

					if (outProduct != null)
					{
						PlanInfo addinfo = new PlanInfo();
						string tmpProductID = isRecordApiData.isBillingImtes[n].productID;
						addinfo.planName = "";
						addinfo.feeValue = isRecordApiData.isBillingImtes[n].period + " " + outProduct.metadata.localizedPriceString;
						addinfo.explain = isRecordApiData.isBillingImtes[n].comment;
						string sourceStr = addinfo.explain;
						string[] sepStr = new string[] { @"\n" };
						// The separator is the two-character literal backslash-n from the server
						// text, because the string is verbatim; for example "A\nB" becomes "A",
						// newline, "B", newline, since each piece, the last included, gets a real
						// line break.
						string[] newsourceStr = sourceStr.Split(sepStr, System.StringSplitOptions.None);
						addinfo.explain = string.Empty;
						for (int c = 0; c < newsourceStr.Length; c++)
						{
							addinfo.explain += newsourceStr[c] + "\n";
						}
						addinfo.isProduct = outProduct;
						m_chargesInfoList.Add(addinfo);
					}
				}
			}

			// With 3 plans this is 2, so separators follow the first and second buttons only; with
			// 0 plans it is -1 and the loop does not run.
			int lineCnt = (m_chargesInfoList.Count - 1);
			Debug.Log(lineCnt);
			// バナーのプレハブを生成し設定
			foreach (PlanInfo info in m_chargesInfoList)
			{
				GameObject child = Instantiate(m_buttonObjectPrefab);
				child.transform.SetParent(this.gameObject.transform, false);
				child.GetComponent<ChargesButtonObjectController>().Setup(info);
				// Set after Setup, because Setup reads only the fee text and not the product.
				child.GetComponent<ChargesButtonObjectController>().isProduct = info.isProduct;

				if (lineCnt > 0)
				{
					Instantiate(m_linePrefab, this.gameObject.transform, false);
					lineCnt--;
				}
			}
		}
	}

	public class PlanInfo
	{
		public string planName = string.Empty;
		public string feeValue = string.Empty;
		public string explain = string.Empty;
		public UnityEngine.Purchasing.Product isProduct;
		public bool isButtonClose = false;
	}
}
