/*
 * Drives one plan button: it sizes the row, runs the purchase flow and opens the terms or privacy
 * pages. A click starts the Purchase coroutine, which asks IAPManager to buy and then polls its
 * status every frame until it reports pending or error. On pending it stores the validated payload
 * and signature in PlayData and sends them to ChargesApiData.Purchase; on error it shows a popup
 * chosen by the failure reason. isPurchaseButtonStatus blocks repeated clicks until the flow ends.
 * m_fPrivCnt is counted down in Update to throttle the privacy link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ToolSystem.Gfx;
using UnityEngine.UI;
using UnityEngine.Events;
using Project.Common;

namespace Project.Home
{
	public class ChargesButtonObjectController : Project.Common.PrefabObjectBase
	{
		[SerializeField]
		private LayoutUGUIButton m_purchaseButton;
		private const float BUTTON_VERTICAL_MARGIN = 10f;
		private const float BUTTON_HEIGHT = 78f;
		private const float TEXT_MARGIN = 5f;
		[SerializeField]
		private Text m_explainText;
		[SerializeField]
		private Text m_feeValueText;
		[SerializeField]
		private LayoutUGUIButton m_btnTerms;
		[SerializeField]
		private LayoutUGUIButton m_btnPolicy;
		public UnityEngine.Purchasing.Product isProduct;
		/// <summary>
		/// Seconds left before the privacy link can open again; OpenPrivacyPolicy sets it and
		/// Update lowers it.
		/// </summary>
		private float m_fPrivCnt = 0;
		private ChargesApiData isChargesApiData;
		/// <summary>
		/// True while a purchase coroutine is running; it is set on click and cleared on each exit
		/// path of Purchase.
		/// </summary>
		private bool isPurchaseButtonStatus = false;


		// Start is called before the first frame update
		void Start()
		{
			isChargesApiData = HomeManager.Instance().isChargesApiData;
			this.m_purchaseButton.onClick.AddListener(this.PurchaseButton_OnClick);
			this.m_btnPolicy.onClick.AddListener(this.OpenPrivacyPolicy);
			this.m_btnTerms.onClick.AddListener(this.OpenTerms);
			// The button is disabled when the player already has a recorded purchase.
			if (PlayData.Instance.isIAP)
			{
				m_purchaseButton.SetValid(false);
			}


			float textFrameHeight = this.m_explainText.gameObject.GetComponent<RectTransform>().sizeDelta.y;
			float descriptionTextObjHeight = BUTTON_HEIGHT + BUTTON_VERTICAL_MARGIN;
			float height = 0;
			// The row height is the larger of 88 (78 plus a 10 margin) and the text frame height;
			// a frame 60 high gives 88, one 120 high gives 120.
			if (descriptionTextObjHeight > textFrameHeight)
			{
				height = descriptionTextObjHeight;
			}
			else
			{
				height = textFrameHeight;
			}
			this.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(this.gameObject.GetComponent<RectTransform>().sizeDelta.x, height);
		}
		void Update()
		{
			if (m_fPrivCnt > 0)
			{
				m_fPrivCnt -= Time.deltaTime;
			}
		}

		private void PurchaseButton_OnClick()
		{
			Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);
			Debug.Log("購入ボタン押下");

			// 処理の連続押しを防ぐ
			if (!isPurchaseButtonStatus && isProduct != null)
			{
				isPurchaseButtonStatus = true;
				Common.FadeManager.CreateConnectObject();
				StartCoroutine(Purchase());
			}
		}

		IEnumerator Purchase()
		{
			yield return null;
			// The connect overlay and the click guard are released here, because the early exit
			// skips the cleanup at the end.
			if (!Project.Common.WebApiManager.Instance.IsNetworkReachable())
			{
				Common.FadeManager.ReleaseConnectObject();
				isPurchaseButtonStatus = false;
				yield break;
			}
			Project.Common.IAPManager.Instance.BuyProduct(isProduct.definition.id);
			// The loop waits one frame at a time and has no timeout; it ends only when IAPManager
			// reports BuyPending or BuyPendingError.
			do
			{
				yield return null;
			} while (Project.Common.IAPManager.Instance.isIPAStatus != Project.Common.IAPManager.IPAStatus.BuyPending && Project.Common.IAPManager.Instance.isIPAStatus != Project.Common.IAPManager.IPAStatus.BuyPendingError);
			Project.Common.FadeManager.ReleaseConnectObject();


			//購入成功
			bool apidata = false;
			Debug.Log("isIPAStatus:" + Project.Common.IAPManager.Instance.isIPAStatus.ToString());
			if (Project.Common.IAPManager.Instance.isIPAStatus == Project.Common.IAPManager.IPAStatus.BuyPending)
			{
				yield return null;
				Project.Common.IAPManager.IAPValidPurchas Purchas = Project.Common.IAPManager.Instance.ValidPurchas(isProduct);
				// The run status, payload and signature go to PlayData, and PlayerPrefs.Save runs
				// before the server request is sent.
				Project.Common.PlayData.Instance.isIAPRun = Common.PlayData.IAPRunStatus.Server;
				Project.Common.PlayData.Instance.isIAPPayload = Purchas.isPayload;
				Project.Common.PlayData.Instance.isIAPSignature = Purchas.isSignature;
				PlayerPrefs.Save();
				yield return isChargesApiData.Purchase(Purchas.isPayload, Purchas.isSignature);
				// apidata turns true only on this path, when the server step reports success.
				if (isChargesApiData.isSuccess)
				{
					apidata = true;
				}
			}
			else if (Project.Common.IAPManager.Instance.isIPAStatus == Project.Common.IAPManager.IPAStatus.BuyPendingError)
			{
				//Failureの処理
				PurchaseFailureEvent(Project.Common.IAPManager.Instance.m_purchaseFailureReason);
			}

			//課金
			Common.FadeManager.CreateConnectObject();
			yield return null;
			if (apidata)
			{
				// The product is confirmed with IAPManager only after the server accepted the
				// purchase.
				Project.Common.IAPManager.Instance.PendingProduct(isProduct.definition.id);
				Debug.Log("IAPManager.Instance.PendingProduct : " + isProduct.definition.id);

				Project.Common.PlayData.Instance.isIAP = true;

				if (Project.Common.PlayData.Instance.isIAP)
				{
					// Closing this popup loads the Download scene.
					Project.Common.PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().OkPopup(
						PopupS_Controller.TitleType.Empty,
						PopupS_Controller.InfoLevel.Normal,
						"購入を完了しました。",
						() =>
						{
							Project.Common.SceneChanger.LoadScene(Project.Common.SceneChanger.Scene.Download, Project.Common.SceneChanger.TransType.Loading);
						},
						false);
				}
			}
			// Reached on success, on failure and after a failed server step alike, so the overlay
			// and the click guard are always released here.
			Common.FadeManager.ReleaseConnectObject();
			isPurchaseButtonStatus = false;
		}




		private void PurchaseFailureEvent(UnityEngine.Purchasing.PurchaseFailureReason _purchaseFailureReason)
		{
			// Cancel and decline show a small popup that only closes itself; the listed store-side
			// failures, and any other reason, show a support popup that restarts at the Boot
			// scene.
			switch (_purchaseFailureReason)
			{
				case UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled:
					Project.Common.PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().OkPopup(
						PopupS_Controller.TitleType.Empty,
						PopupS_Controller.InfoLevel.Normal,
						Common.DataManager.Instance.GetPurchaseFailureText(UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled).text,
						() =>
						{
							Project.Common.PopupManager.ReleasePopup();
						},
						false
					);
					break;

				case UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined:
					Project.Common.PopupManager.GetPopupSmall().GetComponent<PopupS_Controller>().OkPopup(
						PopupS_Controller.TitleType.Empty,
						PopupS_Controller.InfoLevel.Normal,
						Common.DataManager.Instance.GetPurchaseFailureText(UnityEngine.Purchasing.PurchaseFailureReason.PaymentDeclined).text,
						() =>
						{
							Project.Common.PopupManager.ReleasePopup();
						},
						false
					);
					break;

				case UnityEngine.Purchasing.PurchaseFailureReason.PurchasingUnavailable:
				case UnityEngine.Purchasing.PurchaseFailureReason.ExistingPurchasePending:
				case UnityEngine.Purchasing.PurchaseFailureReason.ProductUnavailable:
				case UnityEngine.Purchasing.PurchaseFailureReason.SignatureInvalid:
				case UnityEngine.Purchasing.PurchaseFailureReason.DuplicateTransaction:
				case UnityEngine.Purchasing.PurchaseFailureReason.Unknown:
					Project.Common.PopupManager.GetPopupMiddle().GetComponent<PopupM_Controller>().OkPopup(
						PopupM_Controller.TitleType.Support,
						() =>
						{
							Project.Common.SceneChanger.LoadScene(Project.Common.SceneChanger.Scene.Boot, Project.Common.SceneChanger.TransType.Base);
						},
						Common.DataManager.Instance.GetPurchaseFailureText(_purchaseFailureReason).text,
						false
					);
					break;

				// Unlisted reasons reuse the text for Unknown.
				default:
					Project.Common.PopupManager.GetPopupMiddle().GetComponent<PopupM_Controller>().OkPopup(
						PopupM_Controller.TitleType.Support,
						() =>
						{
							Project.Common.SceneChanger.LoadScene(Project.Common.SceneChanger.Scene.Boot, Project.Common.SceneChanger.TransType.Base);
						},
						Common.DataManager.Instance.GetPurchaseFailureText(UnityEngine.Purchasing.PurchaseFailureReason.Unknown).text,
						false
					);
					break;
			}

		}



		// バナー情報の設定
		public void Setup(PlanInfo info)
		{
			this.m_feeValueText.text = info.feeValue;
			// The description is a fixed text from DataManager, the same for every plan;
			// info.explain is not used here.
			this.m_explainText.text = Project.Common.DataManager.Instance.GetIapDialogText(Project.Common.DataManager.IapDialogTextType.FixedAreaText).text;

		}

		private void OpenPrivacyPolicy()
		{
			// The link opens at most about once per second, because each open sets the countdown
			// to 1.0.
			if (m_fPrivCnt <= 0)
			{
				Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);
				Application.OpenURL("https://www.privacy-policy.example/priv/");
				m_fPrivCnt = 1.0f;
			}
		}

		/// <summary>
		/// Unlike the privacy link, this has no cooldown.
		/// </summary>
		private void OpenTerms()
		{
			Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ButtonSelect, false);
			HomeManager.Instance().PageJump(HomeManager.PageType.Terms);
		}
	}



}
