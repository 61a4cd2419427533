/*
 * Runs the organization registration scene in one of five modes chosen through isStatusType, which
 * a Set* method must assign before Start runs. The QR modes open a camera reader whose scan result
 * is stored in PlayData and then routed to another scene. The Confirmation mode reads that stored
 * result back and shows it with a register button. The Affiliation mode logs in and lets the user
 * pick an organization and affiliation. Server work runs as coroutines through WebApiManager that
 * write account fields into PlayData and finish by loading the List, Download, Title or Boot
 * scene. The flags isConnection, isLoginWait, isOrgSel and isAffSel block repeated taps and let
 * the Affiliation coroutine wait for button callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ZXing;

using Project.Common;
using ToolSystem.Gfx;
using ToolSystem;

namespace Project.OrganizationRegist
{
	public class OrganizationRegistController : Project.Common.PrefabObjectBase
	{
		/// <summary>
		/// Template for the camera view. CreateQRReader clones it and expects a QRReaderController
		/// component on the clone.
		/// </summary>
		[SerializeField]
		GameObject m_cameraImage;
		/// <summary>
		/// Its children are found by exact name in SetTitleType, and its View is cast to
		/// AbsoluteLayout to play the title animation.
		/// </summary>
		[SerializeField]
		UguiInfoComponent m_titleTable;
		[SerializeField]
		Text m_titleText;
		/// <summary>
		/// Start adds one cancel handler per mode. The Affiliation coroutine removes all handlers
		/// before adding its own, so each screen has exactly one cancel action. In the camera modes
		/// the button's parent and position also place the camera-change button.
		/// </summary>
		[SerializeField]
		LayoutUGUIButton m_cancelButton;
		/// <summary>
		/// Parent transform for the confirmation prefab created in the Confirmation mode.
		/// </summary>
		[SerializeField]
		Transform m_dummyObject;
		/// <summary>
		/// Container for the selection list buttons. Affiliation adds layout components to it if
		/// they are missing, and the selection and cancel handlers destroy its children so each
		/// list starts empty.
		/// </summary>
		[SerializeField]
		Transform m_scrollContent;

		// 団体コード入力プレファブ名（表示切替用）
		const string OrganizationInputPrefabName = "oth_code_layout_root";
		// 団体コード確認プレファブ名（表示切替用）
		const string OrganizationCheckPrefabName = "oth_code_check_layout_root";

		// 画面初期表示
		public StatusType isStatusType = StatusType.QRCode;

		private Project.Common.RuntimePermissionController isRuntimePermissionController;

		/// <summary>
		/// Created on the first tap of the camera-change button and reused on later taps.
		/// </summary>
		private Project.Common.CameraChange _cameraChangePop;

		/// <summary>
		/// Cloned once per list entry; the clone must carry a BtCellButtonController.
		/// </summary>
		[SerializeField]
		private GameObject listButtonPrefab;

		/// <summary>
		/// This field has the same name as its type. It is replaced whenever the user switches
		/// cameras, so the handlers read it at call time rather than capturing a single reader.
		/// </summary>
		private QRReaderController QRReaderController;

		/// <summary>
		/// True while a registration request or the login flow is running. RegistButton_Click
		/// ignores taps while it is set, and the Affiliation coroutine uses it to run the fade-in
		/// only once before clearing it.
		/// </summary>
		private bool isConnection = false;

		/// <summary>
		/// Maps the index of the first isAffiliations entry for each distinct OrganizationID to
		/// that ID. The index is what lets a list button show that entry.
		/// </summary>
		private Dictionary<int, int> dictOrg = new Dictionary<int, int>();
		/// <summary>
		/// Same shape as dictOrg, but holds the distinct affiliation IDs that belong to the chosen
		/// organization.
		/// </summary>
		private Dictionary<int, int> dictAff = new Dictionary<int, int>();

		/// <summary>
		/// Stays true while the organization list is shown; Affiliation polls it and Send2Org
		/// clears it on OK.
		/// </summary>
		private bool isOrgSel = false;
		/// <summary>
		/// Stays true while the affiliation list is shown; it is cleared by Send2Aff on OK or by
		/// the cancel button when several organizations exist.
		/// </summary>
		private bool isAffSel = false;
		/// <summary>
		/// Keeps the organization-then-affiliation selection loop in Affiliation running; it is
		/// cleared when an affiliation is finally chosen.
		/// </summary>
		private bool isMultipleGroups = false;
		/// <summary>
		/// Set when more than one organization was offered, so that cancelling the affiliation list
		/// returns to the organization list instead of the Title scene.
		/// </summary>
		private bool isMultipleOrg = false;

		/// <summary>
		/// Set while a confirm popup from a list button is open, so a second tap cannot open
		/// another popup. Cancel clears it, and Affiliation clears it before each new list.
		/// </summary>
		private bool isLoginWait = false;

		/// <summary>
		/// Start branches on these values. QRCode, QRCodeOrganization and QRCodeNomal create a
		/// camera reader, Confirmation shows a stored scan, and Affiliation runs the login
		/// coroutine.
		/// </summary>
		public enum StatusType
		{
			QRCode,
			Confirmation,
			Affiliation,
			QRCodeOrganization,
			QRCodeNomal,
		}

		/// <summary>
		/// Each value enables one child of m_titleTable, indexed 0 to 3 in declaration order, and
		/// plays the matching animation key "00" to "03".
		/// </summary>
		public enum TitleType
		{
			QRCode,
			Organization,
			Affiliation,
			OrgSelect,
		}

		/// <summary>
		/// Clearing the stored result means the next screen cannot reuse a scan from an earlier
		/// visit.
		/// </summary>
		public void SetQRCode()
		{
			isStatusType = StatusType.QRCode;
			Project.Common.PlayData.Instance.isQRReaderControllerReadResult = null;
		}

		public void SetConfirmation()
		{
			isStatusType = StatusType.Confirmation;
		}

		public void SetAffiliation()
		{
			isStatusType = StatusType.Affiliation;
		}

		/// <summary>
		/// QRCodeの読み取り（団体のみはメニューから遷移なので、TitleSelectedPlayModeは確認しない）
		/// </summary>
		public void SetQRCodeOrganization()
		{
			isStatusType = StatusType.QRCodeOrganization;
			Project.Common.PlayData.Instance.isQRReaderControllerReadResult = null;
		}

		/// <summary>
		/// QRCodeの読み取り（普通版）
		/// </summary>
		public void SetQRCodeNomal()
		{
			isStatusType = StatusType.QRCodeNomal;
			Project.Common.PlayData.Instance.isQRReaderControllerReadResult = null;
		}

		/// <summary>
		/// Runs once per scene load. Its behavior is fixed by whatever isStatusType holds at that
		/// point, because no later code changes the mode's setup.
		/// </summary>
		void Start()
		{
			Debug.Log("isStatusType:" + isStatusType.ToString());
			switch (isStatusType)
			{
			case StatusType.QRCode:
				{
					SetTitleType(TitleType.QRCode);

					// Leaves for the Title scene with a button sound; the same handler is repeated
					// in the other camera modes.
					m_cancelButton.onClick.AddListener(() =>
					{
						SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
						SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
					});

					Debug.Log("StatusType.QRCode");
					QRReaderController = CreateQRReader();

					// CAMERA CHANGE ================================================================================
					if (WebCamTexture.devices.Length > 1)
					{
						Button _changeButton =
							(Instantiate(Resources.Load("Prefabs/000_Common/CameraChange/CameraChangeButton"),
								m_cancelButton.transform.parent) as GameObject).GetComponent<Button>();
						var pos = m_cancelButton.transform.localPosition;
						// Places the switch button 300 units to the right of the cancel button, in
						// the same parent.
						pos.x += 300;
						_changeButton.transform.localPosition = pos;
						_changeButton.onClick.AddListener(() =>
						{
							SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
							// The popup is found under the canvas named "uGuiCanvas" on first use
							// only; after that the same instance is reopened.
							if (!_cameraChangePop)
							{
								var cameraChangePopObj =
									Instantiate(Resources.Load("Prefabs/000_Common/CameraChange/CameraChangePop"),
										GameObject.Find("uGuiCanvas").transform) as GameObject;
								_cameraChangePop = cameraChangePopObj.GetComponentInChildren<CameraChange>();
							}
							// Passes every device name and the current device to the popup. On OK
							// the running camera is stopped, its object is destroyed, and a fresh
							// reader is created for the chosen name, which also re-subscribes
							// QRReadSuccess.
							_cameraChangePop.Open(QRReaderController.Devices.Select(x => x.name).ToArray(),
								(string name) =>
								{
									// ok
									QRReaderController.WebCamStop();
									Destroy(QRReaderController.gameObject);
									QRReaderController = CreateQRReader(name);
								}, QRReaderController._deviceName);
						});
					}
				}
				break;

			case StatusType.Confirmation:
				{
					SetTitleType(TitleType.Organization);

					m_cancelButton.onClick.AddListener(() =>
					{
						SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
						SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
					});

					// The check prefab is created even when no scan is stored. In that case it
					// keeps its default look and gets no handlers.
					CodeCheckController checkController = ResourceAccessor.GetPrefab(OrganizationCheckPrefabName, m_dummyObject).GetComponent<CodeCheckController>();
					QRReaderController.ReadResult result = Project.Common.PlayData.Instance.isQRReaderControllerReadResult;

					if (result != null)
					{
						// An organization name alone uses the Organization view, and both names
						// use the combined view. Any other mix, including an affiliation without
						// an organization, hides the view.
						if (!String.IsNullOrEmpty(result.organizationName) && String.IsNullOrEmpty(result.affiliationName))
						{
							checkController.SetView(true);
							checkController.SetViewType(CodeCheckController.ViewType.Organization);
							checkController.SetOrganizationName(result.organizationName);
						}
						else if (!String.IsNullOrEmpty(result.organizationName) && !String.IsNullOrEmpty(result.affiliationName))
						{
							checkController.SetView(true);
							checkController.SetViewType(CodeCheckController.ViewType.OrganizationAffilation);
							checkController.SetOrganizationName(result.organizationName);
							checkController.SetAffiliationName(result.affiliationName);
						}
						else
						{
							checkController.SetView(false);
						}


						// 【attention】新QRコードの読込で　共用端末（個人識別無し）の場合、
						// 「登録」ボタンを押下するとそのままログイン画面に戻るのを防ぐ
						if(string.IsNullOrEmpty(Project.Common.PlayData.Instance.isQRReaderControllerReadResult.organizationCode)
							&& string.IsNullOrEmpty(Project.Common.PlayData.Instance.isQRReaderControllerReadResult.affiliationCode)
							&& !string.IsNullOrEmpty(Project.Common.PlayData.Instance.isQRReaderControllerReadResult.loginId))
						{
							checkController.ChangeButtonEnable(false);
							checkController.StartOnClick.AddListener(() =>
							{
								SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistList, SceneChanger.TransType.Loading);
							});
						}
						else
						{
							// Any other code mix enables registration and sends the captured scan
							// to RegistButton_Click.
							checkController.ChangeButtonEnable(true);
							checkController.RegistOnClick.AddListener(() => RegistButton_Click(result));
						}

					}
				}
				break;

			case StatusType.Affiliation:
				{
					// A stored scan takes priority over the saved LoginId.
					string isLoginId = "";
					if (Project.Common.PlayData.Instance.isQRReaderControllerReadResult != null)
					{
						isLoginId = Project.Common.PlayData.Instance.isQRReaderControllerReadResult.loginId;
					}
					else
					{

						isLoginId = Project.Common.PlayData.Instance.LoginId;

					}
					StartCoroutine(this.Affiliation(isLoginId));
				}
				break;

			case StatusType.QRCodeOrganization:
				{
					SetTitleType(TitleType.QRCode);

					m_cancelButton.onClick.AddListener(() =>
					{
						SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
						SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
					});

					Debug.Log("StatusType.QRCodeOrganization");
					QRReaderController = CreateQRReader();
					// Only this mode sets the reader's isSend to false; the other camera modes
					// keep the reader's default.
					QRReaderController.isSend = false;
				}
				break;
			case StatusType.QRCodeNomal:
				{
					SetTitleType(TitleType.QRCode);

					m_cancelButton.onClick.AddListener(() =>
					{
						SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
						SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
					});

					Debug.Log("StatusType.QRCodeNomal");
					QRReaderController = CreateQRReader();
				}
				break;
			}
		}

		/// <summary>
		/// Hides the four title children first, then enables the one for titleType. The list order
		/// fixes the indexes used below. If a child is renamed, Find returns null and the
		/// GetComponent call throws.
		/// </summary>
		private void SetTitleType(TitleType titleType)
		{
			List<UguiInfoComponent> entry = new List<UguiInfoComponent>();
			entry.Add(m_titleTable.transform.Find("txt_title_font (TextView)").GetComponent<UguiInfoComponent>());
			entry.Add(m_titleTable.transform.Find("c_f_fnt_title00 (AbsoluteLayout)").GetComponent<UguiInfoComponent>());
			entry.Add(m_titleTable.transform.Find("c_f_fnt_title01 (AbsoluteLayout)").GetComponent<UguiInfoComponent>());
			entry.Add(m_titleTable.transform.Find("c_f_fnt_title02 (AbsoluteLayout)").GetComponent<UguiInfoComponent>());

			foreach (UguiInfoComponent uguiInfo in entry)
			{
				uguiInfo.View.enabled = false;
			}

			switch (titleType)
			{
			case TitleType.QRCode:
				{
					entry[0].View.enabled = true;
					// Only the QRCode title sets the instruction text; the other titles leave
					// m_titleText unchanged.
					m_titleText.text = "画面内に二次元コードが\n表示されるように調整してください。";

					(m_titleTable.View as AbsoluteLayout).StartAllAnimGoStop("00");

					break;
				}
			case TitleType.Organization:
				{
					entry[1].View.enabled = true;

					(m_titleTable.View as AbsoluteLayout).StartAllAnimGoStop("01");

					break;
				}
			case TitleType.Affiliation:
				{
					entry[2].View.enabled = true;

					(m_titleTable.View as AbsoluteLayout).StartAllAnimGoStop("02");
					break;
				}
			case TitleType.OrgSelect:
				{
					entry[3].View.enabled = true;

					(m_titleTable.View as AbsoluteLayout).StartAllAnimGoStop("03");
					break;
				}
			}
		}

		/// <summary>
		/// An empty deviceName is passed through to SetDeviceName; that is the value used at
		/// startup. The success listener is attached before the clone is parented under this
		/// object.
		/// </summary>
		private QRReaderController CreateQRReader(string deviceName = "")
		{
			var cameraImage = Instantiate(m_cameraImage);
			var reader = cameraImage.GetComponent<QRReaderController>();
			reader.SetDeviceName(deviceName);
			reader.readSuccess.AddListener(QRReadSuccess);
			cameraImage.SetParent(this.gameObject, false);

			return reader;
		}

		/// <summary>
		/// Only the three camera modes create a reader, so only they reach this callback. The
		/// result is saved first, because both the delete path and the scenes loaded below read it
		/// from PlayData.
		/// </summary>
		private void QRReadSuccess(QRReaderController.ReadResult result)
		{
			Project.Common.PlayData.Instance.isQRReaderControllerReadResult = result;

			//--------------------------------------------------------------
			// 早期に処理したい場合
			//--------------------------------------------------------------
			if (Project.Common.PlayData.Instance.DeleteQRCodeExecuteFlag)
			{
				Project.Common.PlayData.Instance.DeleteQRCodeExecuteFlag = false;
				StartCoroutine(this.DeleteQRCode(result.organizationCode, result.loginId));
				return;
			}

			//--------------------------------------------------------------

			if (isStatusType == StatusType.QRCode)
			{
				SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistConf, SceneChanger.TransType.Base);
			}
			else if( isStatusType == StatusType.QRCodeOrganization )
			{
				SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistList, SceneChanger.TransType.Base);
			}
			else if( isStatusType == StatusType.QRCodeNomal )
			{
				// The check is for null only, so an empty isQRCodeLoginID still passes. For
				// example, after DeleteQRCode sets it to "" in GeneralMode, a scan goes to the
				// confirmation scene; any other play mode goes to the Title scene.
				if (Project.Common.PlayData.Instance.isQRCodeLoginID != null && Project.Common.PlayData.Instance.isTitleSelectedPlayMode == Project.Common.PlayData.TttleSelectedPlayMode.GeneralMode)
				{
					SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistConf, SceneChanger.TransType.Base);
				}
				else
				{
					SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Base);
				}
			}
		}

		/// <summary>
		/// 団体情報削除
		/// </summary>
		/// <param name="organizationCode">団体コード</param>
		/// <param name="loginId">ログインID</param>
		/// <returns></returns>
		public IEnumerator DeleteQRCode(string organizationCode, string loginId)
		{

			WebApiManager.ApiConnection apiConnection = null;
			WebApiManager.Error webApiManagerError = null;
			WebApiManager.OrganizationDeleteNotifyResponse webApiManagerRespons = null;
			var Version = Project.Common.PlayData.GetVersion();
			var DataVersion = Project.Common.PlayData.Instance.DataVersion;
			var PushToken = Project.Common.PlayData.GetPushToken();

			// Send the apiConnection class to API.
			yield return WebApiManager.Instance.OrganizationDeleteNotify(
				organizationCode,
				loginId,
				 Version,
					 DataVersion,
				   PushToken,
					  (WebApiManager.OrganizationDeleteNotifyResponse res, WebApiManager.ApiConnection apiRet) =>
					  {
						  webApiManagerRespons = res;
						  apiConnection = apiRet;
					  }, (WebApiManager.Error error) =>
					  {
						  webApiManagerError = error;
					  });

			// API Check
			if (webApiManagerError != null)
			{
				SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
			}
			else
			{
				// Clears the login ID, user code, organization code, QR login ID and every
				// purchase flag, and resets the store number to 1 and the account type to None.
				// After this the next start has no saved account.
				Project.Common.PlayData.Instance.OrganizationCode = "";
				if (string.IsNullOrEmpty(Project.Common.PlayData.Instance.LoginId))
				{
					Project.Common.PlayData.Instance.LoginStatus = false;
				}
				Project.Common.PlayData.Instance.isStoreNo = 1; //2020.7.13
				Project.Common.PlayData.Instance.LoginId = ""; //2021.5.11  年度更新クリア
				Project.Common.PlayData.Instance.LoginStatus = false;  //2021.6.17
				Project.Common.PlayData.Instance.UserCode = "";
				Project.Common.PlayData.Instance.OrganizationCode = "";
				Project.Common.PlayData.Instance.isIAP = false;
				Project.Common.PlayData.Instance.isIAPInitRun = false;
				Project.Common.PlayData.Instance.isIAPRun = Project.Common.PlayData.IAPRunStatus.non;
				Project.Common.PlayData.Instance.isIAPSignature = "";
				Project.Common.PlayData.Instance.isIAPPayload = "";

				Project.Common.PlayData.Instance.isQRCodeLoginID = "";

				Project.Common.PlayData.Instance.GeneralModeControlFlag = false;
				Project.Common.PlayData.Instance.IsLoginAccountType = Project.Common.PlayData.LoginAccountType.None.ToString();
   
				//ローカルデータを残したままだと、起動時にログインフロー抜けて購入できない（250/300の選択ができない）問題があるのでデータを削除する
	
				SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);

			}

			yield return null;
		}



		/// <summary>
		/// Shows the error text with one OK button and yields each frame until it is tapped. If the
		/// error asks for Title behavior, the OK handler loads the Boot scene.
		/// </summary>
		private IEnumerator ShowErrorPopup(WebApiManager.Error error)
		{
			bool retButton = false;
			ApiPopupController.Instance.ShowOkPopup(error.errorMessage, () =>
			{
				if (error.isClientBehavior == WebApiManager.Error.ClientBehavior.Title)
				{
					SceneChanger.LoadScene(SceneChanger.Scene.Boot, SceneChanger.TransType.Base);
				}

				retButton = true;
			}, true);

			do
			{
				yield return null;

			} while (retButton == false);
		}

		/// <summary>
		/// Ignored while isConnection is set. If the device already holds a login that belongs to a
		/// different organization, or a login with no organization, the user must first confirm
		/// that the account will be reset. When the stored organization equals the scanned one, no
		/// warning appears. For example, a stored "A" and a scanned "A" registers at once, while a
		/// scanned "B" shows the warning.
		/// </summary>
		private void RegistButton_Click(QRReaderController.ReadResult result)
		{
			if (isConnection == false)
			{
				SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

				// 団体が設定されている場合は、アカウント初期化の注意喚起を促す

				if (!String.IsNullOrEmpty(Project.Common.PlayData.Instance.LoginId) &&
					!String.IsNullOrEmpty(Project.Common.PlayData.Instance.OrganizationCode) &&
					Project.Common.PlayData.Instance.OrganizationCode != result.organizationCode)
				{
					PopupManager.GetOkCancelPopupSmall
						("この端末には既に別の団体アカウントが\n保存されています。\n団体登録を行うとアカウントが\n初期化されます。", () =>
						  {
							  PopupManager.ReleasePopup();

							  //アカウント登録データ（団体コード、学校コード、ログインID）がQRコードで取得できない場合がある
							  if (string.IsNullOrEmpty(result.organizationCode) && string.IsNullOrEmpty(result.affiliationCode) && !String.IsNullOrEmpty(result.loginId))
							  {
								  Debug.Log("新QRコードのアカウントタイプが「共用端末個人識別あり」その２");
								  StartCoroutine(this.OrganizationAccountWithPersonalIdentification(result.loginId));
								  return;

							  }

							  // Setting the flag before starting the coroutine makes further taps
							  // return immediately.
							  isConnection = true;
							  StartCoroutine(this.OrganizationRegist(result.organizationCode, result.affiliationCode, result.loginId));
						  }, () =>
						  {
							  PopupManager.ReleasePopup();
							  // Declining leaves the stored account untouched and returns to the
							  // Title scene.
							  SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
						  });
				}
				// ログインIDの取得しかしておらず、団体情報の取得がない場合はアカウント初期化の注意喚起を促す
				else if (!String.IsNullOrEmpty(Project.Common.PlayData.Instance.LoginId) &&
					String.IsNullOrEmpty(Project.Common.PlayData.Instance.OrganizationCode))
				{
					PopupManager.GetOkCancelPopupSmall
						("この端末には既にアカウントが\n保存されています。\n団体登録を行うとアカウントが\n初期化されます。", () =>
						  {
							  PopupManager.ReleasePopup();

							  //アカウント登録データ（団体コード、学校コード、ログインID）がQRコードで取得できない場合がある
							  if (string.IsNullOrEmpty(result.organizationCode) && string.IsNullOrEmpty(result.affiliationCode) && !String.IsNullOrEmpty(result.loginId))
							  {
								  Debug.Log("新QRコードのアカウントタイプが「共用端末個人識別あり」その１");
								  StartCoroutine(this.OrganizationAccountWithPersonalIdentification(result.loginId));
								  return;

							  }

							  isConnection = true;
							  StartCoroutine(this.OrganizationRegist(result.organizationCode, result.affiliationCode, result.loginId));
						  }, () =>
						  {
							  PopupManager.ReleasePopup();
							  SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
						  });
				}
				else
				{
					// Same routing as in the two warning branches, reached when no earlier account
					// conflicts with the scan.
					if (string.IsNullOrEmpty(result.organizationCode) && string.IsNullOrEmpty(result.affiliationCode) && !String.IsNullOrEmpty(result.loginId))
					{
						Debug.Log("新QRコードのアカウントタイプが「共用端末個人識別あり」その３");
						StartCoroutine(this.OrganizationAccountWithPersonalIdentification(result.loginId));
						return;

					}

					isConnection = true;
					StartCoroutine(this.OrganizationRegist(result.organizationCode, result.affiliationCode, result.loginId));
				}
			}
		}


		/// <summary>
		/// 新QRコードのアカウントタイプが「共用端末個人識別あり」の時の処理
		/// </summary>
		private IEnumerator OrganizationAccountWithPersonalIdentification(string loginId)
		{

			PopupManager.GetOkPopupSmall("登録に成功しました。", () =>
		  {
			  PopupManager.ReleasePopup();
			  SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistList, SceneChanger.TransType.Loading);
		  });
			yield return null;

		}

		/// <summary>
		/// Both organizationCode and loginId must be non-null here, because Equals is called on
		/// them. When they match the fixed values and the affiliation code is empty, no
		/// registration is sent. Instead the user is sent to the registration title scene with
		/// DeleteQRCodeExecuteFlag set.
		/// </summary>
		private IEnumerator OrganizationRegist(string organizationCode, string affiliationCode, string loginId)
		{
			if (organizationCode.Equals("xxxxxxxx") && string.IsNullOrEmpty(affiliationCode) && loginId.Equals("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx"))
			{
				PopupManager.GetOkPopupSmall("解除するアカウントを設定して下さい。", () =>
			  {
				  PopupManager.ReleasePopup();

				  Project.Common.PlayData.Instance.DeleteQRCodeExecuteFlag = true;   //2021.5.18
				  SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistTitle, SceneChanger.TransType.Loading);

			  });
				yield return null;
			}
			else
			{
				isConnection = true;
				bool isRetry = false;
				// The request is retried once, and only when the first attempt reports error code
				// -232. Any other error, or a failure on the second try, ends here with no popup
				// from this method.
				yield return StartCoroutine(this.SendOrganizationRegist(organizationCode, affiliationCode, loginId, (string errorcode) =>
				{
					if (errorcode.Equals("-232"))
					{
						isRetry = true;
					}
				}));

				if (isRetry)
				{
					yield return StartCoroutine(this.SendOrganizationRegist(organizationCode, affiliationCode, loginId, (string errorcode) =>
					{
						// 2回目のリトライは除外しておく
					}));
					// ret_status = -232 は再度やれば通った。
				}

				// Cleared whatever the outcome, so the register button works again after a
				// failure.
				isConnection = false;


			}

		}

		/// <summary>
		/// 20210527 修正（ログイン成功した場合のみ、要素をtrueにする）
		/// </summary>
		/// <param name="organizationCode"></param>
		/// <param name="affiliationCode"></param>
		/// <param name="loginId"></param>
		/// <returns></returns>
		private IEnumerator SendOrganizationRegist(
																string organizationCode,
																string affiliationCode,
																string loginId,
																UnityAction<string> isErrorAction)
		{
			WebApiManager.OrganizationRegistResponse webApiManagerRespons = null;
			WebApiManager.ApiConnection apiConnection = null;
			WebApiManager.Error webApiManagerError = null;
			var Version = Project.Common.PlayData.GetVersion();
			var DataVersion = Project.Common.PlayData.Instance.DataVersion;
			var PushToken = Project.Common.PlayData.GetPushToken();

			// Send the apiConnection class to API.
			yield return WebApiManager.Instance.OrganizationRegist(
				Version,
					  DataVersion,
					  PushToken,
					  organizationCode,
					  affiliationCode,
					  loginId,
					  (WebApiManager.OrganizationRegistResponse res, WebApiManager.ApiConnection apiRet) =>
					  {
						  webApiManagerRespons = res;
						  apiConnection = apiRet;
					  }, (WebApiManager.Error error) =>
					  {
						  webApiManagerError = error;
					  });

			if (webApiManagerRespons != null)
			{
				Debug.Log("isSaveLoginId : " + webApiManagerRespons.isSaveLoginId.ToString());
				Debug.Log("webApiManagerRespons.loginId : " + webApiManagerRespons.loginId);
				Debug.Log("webApiManagerRespons.UserCode : " + webApiManagerRespons.usercode);
				Debug.Log("webApiManagerRespons.UserID : " + webApiManagerRespons.userId);

				Project.Common.PlayData.Instance.OrganizationCode = organizationCode;


				// The server decides whether the login ID is kept. When it is not, the account is
				// marked as the old shared-terminal personal type and the login ID is blanked, but
				// LoginStatus is still set true.
				if (webApiManagerRespons.isSaveLoginId)
				{
					Project.Common.PlayData.Instance.LoginId = webApiManagerRespons.loginId;
					Project.Common.PlayData.Instance.LoginStatus = true; //20210527追加 ログインをtrueにする
				}
				else
				{
					Project.Common.PlayData.Instance.GeneralModeControlFlag = false;
					Project.Common.PlayData.Instance.IsLoginAccountType = Project.Common.PlayData.LoginAccountType.SharedTerminalPersonalOLD.ToString();

					Project.Common.PlayData.Instance.LoginId = "";
					Project.Common.PlayData.Instance.LoginStatus = true; //20210527追加 ログインをtrueにする

				}
				Project.Common.PlayData.Instance.UserCode = webApiManagerRespons.usercode;
				Project.Common.PlayData.Instance.UserID = webApiManagerRespons.userId;
				Debug.Log("★★UserCode=" + Project.Common.PlayData.Instance.UserCode);
				Project.Common.PlayData.Instance.isIAP = false;
				Project.Common.PlayData.Instance.isIAPInitRun = false;
				Project.Common.PlayData.Instance.isIAPRun = Project.Common.PlayData.IAPRunStatus.non;
				Project.Common.PlayData.Instance.isIAPSignature = "";
				Project.Common.PlayData.Instance.isIAPPayload = "";

				PopupManager.GetOkPopupSmall("登録に成功しました。", () =>
			  {
				  PopupManager.ReleasePopup();
				  SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistList, SceneChanger.TransType.Loading);
			  });
			}

			// Checked separately from the response, so the caller hears about an error even after
			// success handling ran.
			if (webApiManagerError != null)
			{
				isErrorAction.Invoke(webApiManagerError.errorCode);
			}
		}
		/// <summary>
		/// Logs in with the scanned or saved codes, then either goes straight to the Download scene
		/// or shows selection lists. It finishes by fading the screen back in if the flow is still
		/// marked as connecting. isConnection is set at the start so the fade-in happens only once
		/// across all the exits below.
		/// </summary>
		private IEnumerator Affiliation(string loginId)
		{
			Debug.Log("Affiliation " + loginId);
			isConnection = true;
			bool isToStore = false;
			bool isError = false;

			Project.Common.FadeManager.FadeOut();

			string tempOrganizationCode, tempAffiliationCode, tempLoginId;

			// A stored scan supplies all three codes; otherwise all three come from the saved
			// account.
			if (Project.Common.PlayData.Instance.isQRReaderControllerReadResult != null)
			{
				tempOrganizationCode = Project.Common.PlayData.Instance.isQRReaderControllerReadResult.organizationCode;
				tempAffiliationCode = Project.Common.PlayData.Instance.isQRReaderControllerReadResult.affiliationCode;
				tempLoginId = Project.Common.PlayData.Instance.isQRReaderControllerReadResult.loginId;

			}
			else
			{
				tempOrganizationCode = Project.Common.PlayData.Instance.OrganizationCode;
				tempAffiliationCode = Project.Common.PlayData.Instance.affilationCode;
				tempLoginId = Project.Common.PlayData.Instance.LoginId;
			}

			Debug.Log("団体ID：" + tempOrganizationCode);
			Debug.Log("所属ID：" + tempAffiliationCode);
			Debug.Log("ログインID：" + tempLoginId);

			bool isLogin2 = false;

			// When both codes are empty and a login ID is present, the login-ID-only sequence is
			// used and its result is later read from isOrganizationLoginResponse2. Every other mix
			// uses the organization sequence, whose result is read from
			// isOrganizationLoginResponse.
			if (String.IsNullOrEmpty(tempOrganizationCode) && String.IsNullOrEmpty(tempAffiliationCode) && !String.IsNullOrEmpty(tempLoginId))
			{
				isLogin2 = true;
				// 初回ダウンロードシーケンス呼び出し
				yield return WebApiManager.Instance.OrganizationLoginSequence2(tempLoginId,
					() => { isToStore = true; },
					(string errorcode) => { isError = true; });
            }
            else
            {
				isLogin2 = false;
				// 初回ダウンロードシーケンス呼び出し
				yield return WebApiManager.Instance.OrganizationLoginSequence(tempOrganizationCode, tempLoginId,
					() => { isToStore = true; },
					(string errorcode) => { isError = true; });
            }

			// Waits for the fade-out started above to finish before any scene change or list is
			// shown.
			while (Project.Common.FadeManager.IsFade())
			{
				yield return null;
			}

			// Store success is checked first, so it wins even if an error callback also ran.
			if (isToStore)
			{
				Project.Common.SceneChanger.LoadScene(Project.Common.SceneChanger.Scene.Boot, Project.Common.SceneChanger.TransType.Base);
			}
			else if (isError)
			{
				// A failed login marks the login check false and shows the network error popup,
				// whose OK restarts from the Boot scene.
				Project.Common.PlayData.Instance.bLoginCheck = false;
				Project.Common.ApiPopupController.Instance.ShowOkPopup(Project.Common.MultilingualString.GetString(Project.Common.MultilingualString.StringType.error_network), () => { SceneChanger.LoadScene(SceneChanger.Scene.Boot, SceneChanger.TransType.Base); }, true);
			}
			else
            {
				if (!isLogin2)
				{
					// If the sequence left no response, nothing else happens here except the final
					// fade-in.
					if (Project.Common.PlayData.Instance.isOrganizationLoginResponse != null)
					{
						Project.Common.PlayData.Instance.UserID = Project.Common.PlayData.Instance.isOrganizationLoginResponse.userId;
						Project.Common.WebApiManager.Instance.sessionId = Project.Common.PlayData.Instance.isOrganizationLoginResponse.sessionId;

						Project.Common.PlayData.Instance.isOrganizationID = Project.Common.PlayData.Instance.isOrganizationLoginResponse.organizationID;
						Project.Common.PlayData.Instance.isAffiliationID = Project.Common.PlayData.Instance.isOrganizationLoginResponse.affiliationID;
						Project.Common.PlayData.Instance.isTeachingMaterialsID = Project.Common.PlayData.Instance.isOrganizationLoginResponse.teachingMaterialsId;

						// A flag of 1 enables general mode; every other value disables it.
						Project.Common.PlayData.Instance.GeneralModeControlFlag = Project.Common.PlayData.Instance.isOrganizationLoginResponse.generalModeControlFlag == 1 ? true : false;

						Project.Common.PlayData.Instance.LoginId = tempLoginId;
						Debug.Log("☆☆☆ログインID保存確認用（なし、専用）☆☆☆=" + Project.Common.PlayData.Instance.LoginId);

						// All three codes present means a dedicated terminal, unless the account
						// is already marked as the old shared-personal type, which is kept. Any
						// missing code means a shared terminal without personal identification.
						if (!String.IsNullOrEmpty(tempOrganizationCode) && !String.IsNullOrEmpty(tempAffiliationCode) && !String.IsNullOrEmpty(tempLoginId))
						{
							if (Project.Common.PlayData.Instance.IsLoginAccountType == Project.Common.PlayData.LoginAccountType.SharedTerminalPersonalOLD.ToString())
							{
								Debug.Log(" ログインアカウントタイプ：共有端末個人識別ありのQRコード旧版:" + Project.Common.PlayData.Instance.IsLoginAccountType);

							}
							else
							{
								Project.Common.PlayData.Instance.IsLoginAccountType = Project.Common.PlayData.LoginAccountType.DedicatedTerminal.ToString();
							Debug.Log(" ログインアカウントタイプ：専用端末:" + Project.Common.PlayData.Instance.IsLoginAccountType);

						}
						}
						else
						{
							// 年度更新では必ずになる　
							Project.Common.PlayData.Instance.IsLoginAccountType = Project.Common.PlayData.LoginAccountType.SharedTerminalNoPersonal.ToString();
							Debug.Log(" ログインアカウントタイプ：共用端末個人識別なし:" + Project.Common.PlayData.Instance.IsLoginAccountType);

						}

						Project.Common.PlayData.Instance.isIAP = true;
						Project.Common.PlayData.Instance.PhonemeSendProbability = Project.Common.PlayData.Instance.isOrganizationLoginResponse.phonemeSendProbability;

						// CoReturnTitle does not stop this coroutine. In general mode a Title load
						// is requested, and the code below still runs afterwards.
						yield return CoReturnTitle();

						// More than one affiliation opens a list. Otherwise the response's
						// affiliationID is used, and when it is 0 the first entry fills it in,
						// which requires the list to hold at least one entry.
						if (Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations.Count > 1)
						{
							// Set ScrollView Content Layout
							var _verticalLayout = m_scrollContent.GetComponent<VerticalLayoutGroup>();
							if (_verticalLayout == null)
							{
								_verticalLayout = m_scrollContent.gameObject.AddComponent<VerticalLayoutGroup>();
							}

							// Stacks buttons vertically with a 20-unit left padding and a 20-unit
							// gap. The fitter grows the content height to fit the buttons so the
							// scroll view can scroll through them.
							_verticalLayout.padding = new RectOffset(20, 0, 0, 0);
							_verticalLayout.spacing = 20;
							_verticalLayout.childControlWidth = false;
							_verticalLayout.childControlHeight = false;
							_verticalLayout.childForceExpandWidth = false;
							_verticalLayout.childForceExpandHeight = true;

							var _fitter = m_scrollContent.GetComponent<ContentSizeFitter>();
							if (_fitter == null)
							{
								_fitter = m_scrollContent.gameObject.AddComponent<ContentSizeFitter>();
							}

							_fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
							_fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

							SetTitleType(TitleType.Affiliation);

							// Replaces any earlier handler so that cancel on this list only
							// returns to the Title scene.
							m_cancelButton.onClick.RemoveAllListeners();
							m_cancelButton.onClick.AddListener(() =>
							{
								SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
								SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
							});

							// One button per affiliation, including duplicates. Tapping a button
							// opens Send's confirm popup for that entry.
							for (int i = 0; i < Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations.Count; i++)
							{
								GameObject temp = GameObject.Instantiate(listButtonPrefab) as GameObject;
								temp.transform.SetParent(m_scrollContent, false);

								temp.GetComponent<BtCellButtonController>()
								.SetRole(Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations[i],
									   (Project.Common.WebApiManager.OrganizationLoginResponse.AffiliationClass data) =>
									   {
										   Send(data);
									   });
							}
							PopupManager.ReleasePopup();
						}
						else
						{
							PopupManager.ReleasePopup();

							if (Project.Common.PlayData.Instance.isAffiliationID == 0)
							{
								Project.Common.PlayData.Instance.isAffiliationID = Project.Common.PlayData.Instance.isOrganizationLoginResponse.isAffiliations[0].affiliationID;
							}
							Project.Common.PlayData.Instance.isOrganization = true;
							SceneChanger.LoadScene(SceneChanger.Scene.Download, SceneChanger.TransType.Loading);
						}
					}
				}
				else
                {
					if (Project.Common.PlayData.Instance.isOrganizationLoginResponse2 != null)
					{
						// This account type has no organization code, so the saved one is cleared.
						Project.Common.PlayData.Instance.OrganizationCode = "";

						Project.Common.PlayData.Instance.UserID = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.userId;
						Project.Common.WebApiManager.Instance.sessionId = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.sessionId;

						Project.Common.PlayData.Instance.isOrganizationID = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.organizationID;
						Project.Common.PlayData.Instance.isAffiliationID = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.affiliationID;
						Project.Common.PlayData.Instance.isTeachingMaterialsID = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.teachingMaterialsId;
						Project.Common.PlayData.Instance.UserCode = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.userCode;

						Project.Common.PlayData.Instance.LoginId = tempLoginId;
						Debug.Log("☆☆☆ログインID保存確認用（あり）☆☆☆=" + Project.Common.PlayData.Instance.LoginId);

						Project.Common.PlayData.Instance.IsLoginAccountType = Project.Common.PlayData.LoginAccountType.SharedTerminalPersonal.ToString();
						Debug.Log(" ログインアカウントタイプ：共用端末個人識別あり:" + Project.Common.PlayData.Instance.IsLoginAccountType);

						Project.Common.PlayData.Instance.isIAP = true;
						Project.Common.PlayData.Instance.PhonemeSendProbability = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.phonemeSendProbability;

						Project.Common.PlayData.Instance.GeneralModeControlFlag = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.generalModeControlFlag == 1 ? true : false;

						yield return CoReturnTitle();

						isMultipleGroups = false;
						isMultipleOrg = false;

						// An empty affiliation list skips selection and goes to the Download scene
						// with the IDs from the response.
						if (Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations.Count <= 0)
						{
							Project.Common.PlayData.Instance.isOrganization = true;
							SceneChanger.LoadScene(SceneChanger.Scene.Download, SceneChanger.TransType.Loading);
						}
						else
						{
							// Set ScrollView Content Layout
							var _verticalLayout = m_scrollContent.GetComponent<VerticalLayoutGroup>();
							if (_verticalLayout == null)
							{
								_verticalLayout = m_scrollContent.gameObject.AddComponent<VerticalLayoutGroup>();
							}

							_verticalLayout.padding = new RectOffset(20, 0, 0, 0);
							_verticalLayout.spacing = 20;
							_verticalLayout.childControlWidth = false;
							_verticalLayout.childControlHeight = false;
							_verticalLayout.childForceExpandWidth = false;
							_verticalLayout.childForceExpandHeight = true;

							var _fitter = m_scrollContent.GetComponent<ContentSizeFitter>();
							if (_fitter == null)
							{
								_fitter = m_scrollContent.gameObject.AddComponent<ContentSizeFitter>();
							}

							_fitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
							_fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

							isMultipleGroups = true;
						}

						// Each pass offers organizations (when there is more than one) and then
						// affiliations. A cancel on the affiliation list in the multi-organization
						// case leaves the flags set, so the loop starts over at organization
						// choice.
						while (isMultipleGroups == true)
						{
							isLoginWait = false;

							isOrgSel = false;
							int listCount = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations.Count;
							dictOrg.Clear();

							// Keeps the first index for each organization. For example,
							// OrganizationIDs [5, 5, 7] give dictOrg {0:5, 2:7}, so two buttons
							// are built from entries 0 and 2.
							for (int i = 0; i < listCount; i++)
							{
								int tempOrg = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[i].OrganizationID;
								if (dictOrg.Count == 0)
								{
									dictOrg.Add(i, tempOrg);
								}
								else
								{
									bool found = false;
									foreach (KeyValuePair<int, int> value in dictOrg)
									{
										if (value.Value == tempOrg)
										{
											found = true;
											break;
										}
									}

									if (found == false)
									{
										dictOrg.Add(i, tempOrg);
									}
								}
							}


							if (dictOrg.Count > 1)
							{
								isMultipleOrg = true;

								SetTitleType(TitleType.OrgSelect);

								m_cancelButton.onClick.RemoveAllListeners();
								m_cancelButton.onClick.AddListener(() =>
								{
									SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

									/////2021.7.21 行き先修正
									if (Project.Common.PlayData.Instance.isTitleSelectedPlayMode == Project.Common.PlayData.TttleSelectedPlayMode.GeneralMode)
									{
										SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
									}
									else
									{
										SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
									}

								});

								foreach (KeyValuePair<int, int> value in dictOrg)
								{

									GameObject temp = GameObject.Instantiate(listButtonPrefab) as GameObject;
									temp.transform.SetParent(m_scrollContent, false);

									temp.GetComponent<BtCellButtonController>()
										.SetRole2(Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[value.Key],
												  (Project.Common.WebApiManager.OrganizationLoginResponse2.AffiliationClass2 data) =>
												  {
													  Send2Org(data);
												  }, true);
								}

								isOrgSel = true;

								// Only the first list shown fades the screen in; later passes find
								// isConnection already false.
								if (isConnection == true)
								{
									Project.Common.FadeManager.FadeIn();

									while (Project.Common.FadeManager.IsFade())
									{
										yield return null;
									}

									isConnection = false;
								}

							}

							PopupManager.ReleasePopup();

							// With a single organization isOrgSel was never set, so this wait is
							// skipped.
							while (isOrgSel == true)
							{
								yield return null;
							}

							isLoginWait = false;

							isAffSel = false;

							// The organization chosen in Send2Org, or the one from the login
							// response, selects which entries count. If it is 0, the first entry's
							// organization is used.
							int OrgId = 0;
							if (Project.Common.PlayData.Instance.isOrganizationID > 0)
							{
								OrgId = Project.Common.PlayData.Instance.isOrganizationID;
							}

							dictAff.Clear();

							// For example, with OrgId 5 and entries (5,10), (5,11), (7,12),
							// dictAff becomes {0:10, 1:11}, so two affiliation buttons are shown.
							for (int i = 0; i < listCount; i++)
							{
								int tempOrg = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[i].OrganizationID;
								int tempAff = Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[i].affiliationID;

								if (i == 0 && OrgId == 0)
								{
									OrgId = tempOrg;
								}

								if (OrgId == tempOrg)
								{
									if (dictAff.Count == 0)
									{
										dictAff.Add(i, tempAff);
									}
									else
									{
										bool found = false;
										foreach (KeyValuePair<int, int> value in dictAff)
										{
											if (value.Value == tempAff)
											{
												found = true;
												break;
											}
										}

										if (found == false)
										{
											dictAff.Add(i, tempAff);
										}
									}
								}
							}

							if (dictAff.Count > 1)
							{
								SetTitleType(TitleType.Affiliation);

								m_cancelButton.onClick.RemoveAllListeners();
								// With several organizations, cancel clears the buttons and
								// releases the wait below, so the outer loop shows the
								// organization list again. Otherwise cancel goes to the Title
								// scene.
								m_cancelButton.onClick.AddListener(() =>
								{
									SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);
									if (isMultipleOrg == true)
									{
										foreach (Transform n in m_scrollContent.transform)
										{
											Destroy(n.gameObject);
										}
										isAffSel = false;

									}
									else
									{
										/////2021.7.21 行き先修正
										if (Project.Common.PlayData.Instance.isTitleSelectedPlayMode == Project.Common.PlayData.TttleSelectedPlayMode.GeneralMode)
										{
											SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
										}
										else
										{
											SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
										}

									}
								});

								foreach (KeyValuePair<int, int> value in dictAff)
								{
									GameObject temp = GameObject.Instantiate(listButtonPrefab) as GameObject;
									temp.transform.SetParent(m_scrollContent, false);

									temp.GetComponent<BtCellButtonController>()
										.SetRole2(Project.Common.PlayData.Instance.isOrganizationLoginResponse2.isAffiliations[value.Key],
												  (Project.Common.WebApiManager.OrganizationLoginResponse2.AffiliationClass2 data) =>
												  {
													  Send2Aff(data);
												  }, false);
								}

								isAffSel = true;

								if (isConnection == true)
								{
									Project.Common.FadeManager.FadeIn();

									while (Project.Common.FadeManager.IsFade())
									{
										yield return null;
									}

									isConnection = false;
								}
							}
							else if (dictAff.Count == 1)
							{
								Debug.Log("団体ID=" + Project.Common.PlayData.Instance.isOrganizationID.ToString() + ", 所属ID=" + Project.Common.PlayData.Instance.isAffiliationID.ToString());

								Project.Common.PlayData.Instance.isOrganization = true;
								SceneChanger.LoadScene(SceneChanger.Scene.Download, SceneChanger.TransType.Loading);

								foreach (Transform n in m_scrollContent.transform)
								{
									Destroy(n.gameObject);
								}
								isAffSel = false;
								isMultipleGroups = false;

							}

							PopupManager.ReleasePopup();

							// Released by Send2Aff on OK or by the cancel handler above.
							while (isAffSel == true)
							{
								yield return null;
							}

							if (isConnection == true)
							{
								Project.Common.FadeManager.FadeIn();

								while (Project.Common.FadeManager.IsFade())
								{
									yield return null;
								}

								isConnection = false;
							}
						}
					}
				}
			}

			// Covers the exits that never reached a fade-in above, such as a missing login
			// response.
			if (isConnection == true)
			{
				Project.Common.FadeManager.FadeIn();

				while (Project.Common.FadeManager.IsFade())
				{
					yield return null;
				}

				isConnection = false;
			}

		}


		/// <summary>
		/// Acts only in general mode, where it marks the login check done and loads the Title
		/// scene; in any other mode it does nothing.
		/// </summary>
		private IEnumerator CoReturnTitle()
		{
			if (Project.Common.PlayData.Instance.isTitleSelectedPlayMode == Project.Common.PlayData.TttleSelectedPlayMode.GeneralMode)
			{
				Project.Common.PlayData.Instance.bLoginCheck = true;
				SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
				yield break;
			}
		}

		/// <summary>
		/// Opens one confirm popup at a time. A negative fontId is changed to 0 on the entry
		/// itself, so -1 becomes 0. OK stores the affiliation, teaching-material and font IDs and
		/// loads the Download scene; cancel clears isLoginWait so another button can be tried.
		/// </summary>
		private void Send(Project.Common.WebApiManager.OrganizationLoginResponse.AffiliationClass data)
		{
			if (isLoginWait == false)
			{
				isLoginWait = true;

				string addmsg = "";

				if (data.fontId <= -1)
				{
					data.fontId = 0;
				}
				PopupManager.GetOkCancelPopupSmall(data.affiliationName + "\nGROUP MODE を開始します。" + addmsg, () =>
			  {
				  PopupManager.ReleasePopup();
				  Project.Common.PlayData.Instance.isAffiliationID = data.affiliationID;
				  Project.Common.PlayData.Instance.isTeachingMaterialsID = data.teachingMaterialsId;

				  Project.Common.PlayData.Instance.fontID = data.fontId;
				  Debug.Log("PlayData.Instance.fontID:" + data.fontId.ToString());

				  Debug.Log("教材ID＝" + Project.Common.PlayData.Instance.isTeachingMaterialsID.ToString());

				  Project.Common.PlayData.Instance.isOrganization = true;
				  SceneChanger.LoadScene(SceneChanger.Scene.Download, SceneChanger.TransType.Loading);
			  },
				  () =>
				  {
					  PopupManager.ReleasePopup();
					  isLoginWait = false;
				  });
			}
		}

		/// <summary>
		/// OK stores the entry's IDs through Send2Action and clears isOrgSel, which lets
		/// Affiliation go on to the affiliation step. isLoginWait stays set here and is reset by
		/// Affiliation before the next list.
		/// </summary>
		private void Send2Org(Project.Common.WebApiManager.OrganizationLoginResponse2.AffiliationClass2 data)
		{
			if (isLoginWait == false)
			{
				isLoginWait = true;

				PopupManager.GetOkCancelPopupSmall(data.OrganizationName + "団体でよろしいですか？", () =>
			  {
				  Send2Action(data);
				  isOrgSel = false;
			  },
				  () =>
				  {
					  PopupManager.ReleasePopup();
					  isLoginWait = false;
				  });
			}
		}

		/// <summary>
		/// Same font normalization as Send. OK stores the IDs, loads the Download scene and clears
		/// both loop flags, which ends the selection loop in Affiliation.
		/// </summary>
		private void Send2Aff(Project.Common.WebApiManager.OrganizationLoginResponse2.AffiliationClass2 data)
		{
			if (isLoginWait == false)
			{
				isLoginWait = true;

				string addmsg = "";

				if (data.fontId <= -1)
				{
					data.fontId = 0;
				}
				PopupManager.GetOkCancelPopupSmall(data.OrganizationName + "\n" + data.affiliationName + "\nGROUP MODE を開始します。" + addmsg, () =>
			  {
				  Send2Action(data);

				  Project.Common.PlayData.Instance.isOrganization = true;
				  SceneChanger.LoadScene(SceneChanger.Scene.Download, SceneChanger.TransType.Loading);

				  isAffSel = false;
				  isMultipleGroups = false;
			  },
				  () =>
				  {
					  PopupManager.ReleasePopup();
					  isLoginWait = false;
				  });
			}
		}

		/// <summary>
		/// Closes the popup and copies the entry's organization, affiliation, teaching-material and
		/// font IDs into PlayData. The login ID is taken from a stored scan when there is one. The
		/// list buttons are then destroyed so the next list starts empty.
		/// </summary>
		private void Send2Action(Project.Common.WebApiManager.OrganizationLoginResponse2.AffiliationClass2 data)
		{
			PopupManager.ReleasePopup();

			Project.Common.PlayData.Instance.isOrganizationID = data.OrganizationID;
			Project.Common.PlayData.Instance.isAffiliationID = data.affiliationID;
			Project.Common.PlayData.Instance.isTeachingMaterialsID = data.teachingMaterialsId;

			Project.Common.PlayData.Instance.fontID = data.fontId;
			Debug.Log("フォントID＝" + data.fontId.ToString());

			Debug.Log("教材ID＝" + Project.Common.PlayData.Instance.isTeachingMaterialsID.ToString());

			if (Project.Common.PlayData.Instance.isQRReaderControllerReadResult != null)
			{
				Project.Common.PlayData.Instance.LoginId = Project.Common.PlayData.Instance.isQRReaderControllerReadResult.loginId;
			}

			foreach (Transform n in m_scrollContent.transform)
			{
				Destroy(n.gameObject);
			}

		}
	}
}
