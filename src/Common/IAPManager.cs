/*
 * Runs the in-app purchase flow around PurchaserManager: store initialization, buying, confirming
 * a pending purchase, restoring purchases, and a login-plus-charges check against the game's web
 * API. The public entry points only start the shared Request coroutine, which picks its branch by
 * an integer code. The private isStatus gates each entry point, so a new request starts only while
 * no other is running. Store callbacks report back by setting isIPAStatus and isProduct, which the
 * coroutine polls each frame and callers can read. Pending transactions are sent to the server
 * through ChargesApiData before they are confirmed with the store, and the server's answer is kept
 * in PlayData.Instance.isIAP.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Net.System;
using System.Text;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

namespace Project.Common
{
    public class IAPManager : MonoBehaviour
    {
        /// <summary>
        /// Lazily created singleton. It lives as a component on the PlayData object rather than on
        /// its own GameObject.
        /// </summary>
        private static IAPManager instance;
        public static IAPManager Instance
        {
            get
            {
                // On first access this adds both this component and a ChargesApiData component to
                // the same object. Later calls return the cached reference.
                if (instance == null)
                {
                    GameObject go = PlayData.Instance.gameObject;

                    instance = go.AddComponent<IAPManager>();

                    instance.isChargesApiData = go.AddComponent<Project.Home.ChargesApiData>();
                }


                return instance;
            }
        }
        /// <summary>
        /// Server-side charges API used by PendingCheck and IAPCheck. Its isSuccess and isIAP
        /// fields are read after each yielded call.
        /// </summary>
        public Project.Home.ChargesApiData isChargesApiData;

        public string isReceipt = "";

        /// <summary>
        /// Data sent to ChargesApiData.Purchase for one pending product, as built by ValidPurchas.
        /// </summary>
        public class IAPValidPurchas
        {
            public Platfome isPlatform;

            public string isPayload = "";

            public string isSignature = "";
        }

        /// <summary>
        /// One row of the IAP text table. The dictionary below keys it by product ID, and those
        /// keys become the product list handed to the store.
        /// </summary>
        public class IAPTextData
        {
            public string isProductID;
            public string isPlanName;
            public string isBliingHead;
            public string isText;
        }

        /// <summary>
        /// Filled only by Request code 0. Its keys are the product IDs registered with
        /// PurchaserManager.
        /// </summary>
        public Dictionary<string, IAPTextData> isIAPTextDatas = new Dictionary<string, IAPTextData>();

        /// <summary>
        /// Request gate: non means idle. Send covers the whole coroutine, and Response lasts a
        /// single frame before it returns to non.
        /// </summary>
        private enum Status
        {
            non = 0,
            Send,
            Response,
        }

        private Status isStatus;

        /// <summary>
        /// Purchase state visible to other code. Store callbacks, Request and RestoreComplete all
        /// write it, and Request's wait loops read it.
        /// </summary>
        public enum IPAStatus
        {
            non,
            Initialize, 
            InitializeError,
            BuyStart,
            BuyPending,
            BuyPendingError,
            Buy,
            Restore,
        }

        public IPAStatus isIPAStatus;

        /// <summary>
        /// Seconds of accumulated Time.deltaTime the restore branch waits before calling
        /// RestoreNoPending.
        /// </summary>
        private const float RESTORE_TIME_OUT = 15f;

        /// <summary>
        /// Product from the latest success callback. PendingProduct (code 2) confirms this product
        /// with the store.
        /// </summary>
        private Product isProduct;

        public PurchaseFailureReason m_purchaseFailureReason { get; private set; }

        public enum Platfome
        {
            unity,
            google,
            apple,
        }


        /// <summary>
        /// Code 0: initializes the store. Ignored while another request is running.
        /// </summary>
        public void StartInit()
        {
            if (isStatus != Status.non)
            {
                return;
            }


            StartCoroutine(Request(0,""));
        }

        
        /// <summary>
        /// Code 1: buys a product. isIPAStatus is set to BuyStart before the coroutine's first
        /// frame, so readers see the purchase start at once.
        /// </summary>
        public void BuyProduct(string inProductId)
        {
            if (isStatus != Status.non)
            {
                return;
            }

            isIPAStatus = IPAStatus.BuyStart;
            StartCoroutine(Request(1, inProductId));
        }

        /// <summary>
        /// Code 2: confirms the product held in isProduct.
        /// </summary>
        public void PendingProduct(string inProductId)
        {
            if (isStatus != Status.non)
            {
                return;
            }

            StartCoroutine(Request(2, inProductId));
        }

        /// <summary>
        /// Code 3: restores purchases. The connect overlay is created before the reachability and
        /// busy checks.
        /// </summary>
        public void RestorePurchases()
        {
            FadeManager.CreateConnectObject();

            if (!WebApiManager.Instance.IsNetworkReachable())
            {
                return;
            }

            if (isStatus != Status.non)
            {
                return;
            }


            StartCoroutine(Request(3,""));
        }

        /// <summary>
        /// Single worker for every request. cnt selects the branch: 0 init, 1 buy, 2 confirm
        /// pending, 3 restore. isStatus returns to non only when the coroutine reaches its end, or
        /// in the restore branch when the user declines a retry.
        /// </summary>
        IEnumerator Request(int cnt,string inProductId)
        {
            isStatus = Status.Send;
            yield return null;

            switch (cnt)
            {
                case 0:

                    // Clears the stored purchase markers before the product list is rebuilt.
                    PlayData.Instance.isIAPRun = PlayData.IAPRunStatus.non;
                    PlayData.Instance.isIAPSignature = "";
                    PlayData.Instance.isIAPPayload = "";

                    isIAPTextDatas.Clear();

                    //IAP文言精査
                    var isIAPText = DataManager.Instance.GetIAPText();
                    if(isIAPText != null)
                    {
                        List<string[]> csvDatas = new List<string[]>();
                        {
                            // Each line is split on the three-character separator "," (quote,
                            // comma, quote), so fields are expected quoted. Field 0 has its
                            // remaining quotes stripped, and each line must yield at least four
                            // fields.
                            System.IO.StringReader reader = new System.IO.StringReader(isIAPText.text);
                            while (reader.Peek() > -1)
                            {
                                string line = reader.ReadLine();
                                csvDatas.Add(line.Split(new string[] { "\",\"" }, System.StringSplitOptions.None));
                            }
                        }

                        //オブジェクトにデータを転写
                        for (int i = 0; i < csvDatas.Count; ++i)
                        {
                            IAPTextData setData = new IAPTextData();
                            setData.isProductID = csvDatas[i][0].Replace("\"", "");
                            setData.isPlanName = csvDatas[i][1];
                            setData.isBliingHead = csvDatas[i][2];
                            setData.isText = csvDatas[i][3];

                            {
                                // Turns each literal backslash-n pair into a real newline and adds
                                // one after the last piece. For example, the stored text a\nb
                                // becomes "a", newline, "b", newline.
                                string[] strs = setData.isText.Split(new string[] { @"\n" }, System.StringSplitOptions.None);
                                setData.isText = "";
                                for (int s = 0; s < strs.Length; ++s)
                                {
                                    setData.isText += strs[s] + '\n';
                                }
                            }
                            

                            // Dictionary.Add throws if two rows share a product ID.
                            isIAPTextDatas.Add(setData.isProductID, setData);
                        }
                    }
                    

                    //アイテム産出
                    List<string> datas = new List<string>();
                    foreach (var data in isIAPTextDatas)
                    {
                        datas.Add(data.Key);
                    }

                    PurchaserManager.Instance.SetSubscriptionProducts(datas);

                    // The final false argument is passed through to PurchaserManager unchanged.
                    // The success callback records the product as pending. The failure callback
                    // stores the reason for callers to read.
                    PurchaserManager.Instance.Initialize(product =>
                    {
                        isProduct = product;
                        isIPAStatus = IPAStatus.BuyPending;
                        Debug.Log(""+product);
                    }, (product, purchaseFailureReason) =>
                    {
                        isIPAStatus = IPAStatus.BuyPendingError;
                        m_purchaseFailureReason = purchaseFailureReason;
                    },false);

                    // Polls once per frame until the store leaves the Initializeing state. Any
                    // pending transactions are then checked with the server before the outcome is
                    // recorded.
                    while (true)
                    {
                        yield return null;

                        if (PurchaserManager.Instance.isState != PurchaserManager.State.Initializeing)
                        {
                            Product[] pendingProducts = PurchaserManager.Instance.GetPendingProducts();
                            Debug.Log("pendingProducts:" + pendingProducts);

                            if (pendingProducts != null)
                            {
                                yield return PendingCheck(pendingProducts);
                            }

                            if (PurchaserManager.Instance.isState == PurchaserManager.State.Successful)
                            {
                                // 初期化済み
                                isIPAStatus = IPAStatus.Initialize;
                            }
                            else if (PurchaserManager.Instance.isState == PurchaserManager.State.Failure)
                            {
                                // 購入機能無効な状態
                                isIPAStatus = IPAStatus.InitializeError;
                                // A failed init shows a network error, and pressing OK returns to
                                // the Boot scene.
                                ApiPopupController.Instance.ShowOkPopup(LanguageTextManager.Instance.GetString(MultilingualString.StringType.error_network), () =>
                                {
                                    SceneChanger.LoadScene(SceneChanger.Scene.Boot, SceneChanger.TransType.Base);
                                });
                            }
                            break;
                        }
                    }
                    break;
                case 1:

                    // The Start marker is written and PlayerPrefs saved to disk before the store
                    // flow begins.
                    PlayData.Instance.isIAPRun = PlayData.IAPRunStatus.Start;
                    PlayerPrefs.Save();

                    // A non-non error return means the purchase never started. The support popup
                    // is shown, and pressing OK restarts from Boot.
                    if (PurchaserManager.Instance.BuyProductID(inProductId, product =>
                        {
                            isProduct = product;
                            isIPAStatus = IPAStatus.BuyPending;
                            Debug.Log("BuyPending"+product);
                        }, (product, purchaseFailureReason) =>
                        {
                            // A failure reported after a success callback is ignored, so
                            // BuyPending is never overwritten.
                            if (isIPAStatus != IPAStatus.BuyPending)
                            {
                                isIPAStatus = IPAStatus.BuyPendingError;
                                m_purchaseFailureReason = purchaseFailureReason;
                                Debug.Log("BuyPendingError" +product);
                            }
                            
                        }) != PurchaserManager.Error.non)
                    {
                        FadeManager.ReleaseConnectObject();
                        PopupManager.GetPopupMiddle().GetComponent<PopupM_Controller>()
                            .OkPopup(PopupM_Controller.TitleType.Support,
                            () =>
                            {
                                //リセット処理実行
                                SceneChanger.LoadScene(SceneChanger.Scene.Boot, SceneChanger.TransType.Base);
                            },
                            DataManager.Instance.GetPurchaseFailureText(PurchaseFailureReason.Unknown).text
                            , false
                            );

                        yield break;
                    }

                    // Waits one frame at a time until either store callback has fired. There is no
                    // timeout here.
                    do
                    {
                        yield return null;
                    }
                    while (isIPAStatus != IPAStatus.BuyPending && isIPAStatus != IPAStatus.BuyPendingError);
                    Debug.Log("BuyEnd");
                    break;
                case 2:

                    // Confirmation is sent whenever a product is held. The markers are cleared and
                    // the status reset only if a success callback set BuyPending.
                    if (isProduct != null)
                    {
                        PurchaserManager.Instance.ConfirmPendingPurchase(isProduct);

                        if(isIPAStatus == IPAStatus.BuyPending)
                        {
                            PlayData.Instance.isIAPRun = PlayData.IAPRunStatus.non;
                            PlayData.Instance.isIAPSignature = "";
                            PlayData.Instance.isIAPPayload = "";

                            isIPAStatus = IPAStatus.non;
                        }
                    }

                    break;
                case 3:
                    bool restoreRetry = false;
                    bool restoreFailedWait = false;
                    bool restoreSuspension = false;
                    isIPAStatus = IPAStatus.Restore;

                    
                    while(true)
                    {
                        // Flags are reset for each attempt. The failure popup's callbacks set
                        // them, and the loop below reads them.
                        restoreRetry = false;
                        restoreFailedWait = false;
                        restoreSuspension = false;

                        // On success, pending transactions are checked in a separate coroutine.
                        // This coroutine does not wait for that check.
                        PurchaserManager.Instance.RestorePurchases(product =>
                        {
                            StartCoroutine(RestoreConsumablePurchasesCo());
                        }, (product, purchaseFailureReason) =>
                        {
                            // Failure closes the overlay and sets restoreFailedWait, which holds
                            // the loop until the user answers the popup.
                            FadeManager.ReleaseConnectObject();

                            isIPAStatus = IPAStatus.BuyPendingError;

                            restoreFailedWait = true;

                            m_purchaseFailureReason = purchaseFailureReason;
                            Debug.Log("BuyPendingError" + product);

                            //↓ 解約に失敗しました。
                            //↓ もう一度解約操作を行いますか？
                            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);

                            PopupM_Controller popup = PopupManager.GetPopupMiddle().GetComponent<PopupM_Controller>();

                            popup.YesNoPopup(PopupM_Controller.TitleType.Empty, DataManager.Instance.GetSubscriptionCancel(DataManager.PurchaseCheckType.FailedRestore).ToString(),
                                () => // Yes Callback
                                {
                                    // Yes re-enters Restore and reopens the overlay. retry is
                                    // true, so the outer loop calls RestorePurchases again.
                                    PopupManager.ReleasePopupM();

                                    isIPAStatus = IPAStatus.Restore;

                                    restoreRetry = true;
                                    restoreFailedWait = false;
                                    FadeManager.CreateConnectObject();
                                },
                                () => // No Callback / Optional
                                {
                                    // No ends the request. isStatus is set to non here, because
                                    // the yield break below skips the normal reset at the end of
                                    // Request.
                                    PopupManager.ReleasePopupM();

                                    restoreSuspension = true;

                                    isStatus = Status.non;

                                    restoreRetry = false;
                                    restoreFailedWait = false;
                                },PopupM_Controller.ButtonType.OkCancel
                            );

                        });


                        // Ends when isIPAStatus becomes non, or after RESTORE_TIME_OUT seconds.
                        // For example, at 60 fps with deltaTime near 0.0167 s, the timeout comes
                        // after about 900 frames, and then RestoreNoPending is called.
                        float time = 0f;
                        while (isIPAStatus != IPAStatus.non)
                        {
                            yield return null;

                            time += Time.deltaTime;
                            if (time >= RESTORE_TIME_OUT)
                            {
                                PurchaserManager.Instance.RestoreNoPending();
                                break;
                            }
                        }
                        while (restoreFailedWait)
                        {
                            yield return null;
                        }

                        if (restoreSuspension)
                        {
                            yield break;
                        }

                        yield return null;

                        // Reached after a plain success, a timeout, or a popup the user has
                        // already answered. Only a Yes answer loops again.
                        if (restoreRetry == false)
                        {
                            RestoreComplete();
                            break;
                        }
                    }
                    break;
            }

            // Holds Response for one frame before the gate reopens.
            isStatus= Status.Response;
            yield return null;

            isStatus = Status.non;
        }

        /// <summary>
        /// Ends a restore: closes the overlay, sets the status to Initialize and shows the success
        /// message. Scenes change only when PlayData.Instance.isIAP is true.
        /// </summary>
        private void RestoreComplete()
        {
            FadeManager.ReleaseConnectObject();
            isIPAStatus = IPAStatus.Initialize;
            //リストア成功
            PopupManager.GetPopupSmall().
                GetComponent<PopupS_Controller>().
                OkPopup
                (
                    PopupS_Controller.TitleType.Empty,
                    PopupS_Controller.InfoLevel.Normal,
                    DataManager.Instance.GetSubscriptionCancel(DataManager.PurchaseCheckType.SucsessRestore).ToString(),
                    () =>
                    {
                        PopupManager.ReleasePopup();
                        if (PlayData.Instance.isIAP == true)
                        {
                            //ホームリセット
                            SceneChanger.Scene scene = SceneChanger.Scene.Boot;
                            // From the Title scene the game reloads Boot, and from any other scene
                            // it loads Download.
                            if(SceneController.m_nowSceneName == SceneChanger.isSceneName[SceneChanger.Scene.Title])
                            {
                                scene = SceneChanger.Scene.Boot;
                            }
                            else
                            {
                                scene = SceneChanger.Scene.Download;
                            }

                            SceneChanger.LoadScene(scene,SceneChanger.TransType.Loading);
                        }
                    }
                );
        }

        /// <summary>
        /// Started from the restore success callback. It reuses PendingCheck on whatever pending
        /// products the store reports.
        /// </summary>
        IEnumerator RestoreConsumablePurchasesCo()
        {
            Product[] pendingProducts = null;

            //トランザクション確認
            if ((pendingProducts =PurchaserManager.Instance.GetPendingProducts()) != null)
            {
                yield return PendingCheck(pendingProducts);
            }

            Debug.Log("RestoreConsumablePurchasesCo_End");
        }

        /// <summary>
        /// Sends pending products to the server one at a time. The loop stops at the first one the
        /// server accepts, marks isIAP true and confirms only that product with the store. While
        /// isIAP is already true, the remaining products are skipped without any server call.
        /// </summary>
        IEnumerator PendingCheck(Product[] _pendingProducts)
        {
            int pendingcnt = 0;
            while (pendingcnt < _pendingProducts.Length)
            {
                if (PlayData.Instance.isIAP == false)
                {
                    //内部処理の為有料解約中の処理を遮る
                    yield return new WaitForSeconds(0.1f);

                    // Each product gets a fresh request object from ValidPurchas.
                    IAPValidPurchas validPurchas = Instance.ValidPurchas(_pendingProducts[pendingcnt]);

                    yield return isChargesApiData.Purchase(validPurchas.isPayload, validPurchas.isSignature);

                    // If the server rejects this product, it is left unconfirmed and the next one
                    // is tried.
                    if (isChargesApiData.isSuccess == true)
                    {
                        PlayData.Instance.isIAP = true;
                        PurchaserManager.Instance.ConfirmPendingPurchase(_pendingProducts[pendingcnt]);
                        yield break;
                    }
                }
                pendingcnt++;
            }
        }

        
        /// <summary>
        /// Builds the server request for a product. The platform is set to unity, and the payload
        /// and signature keep their field initializers because the product is not read.
        /// </summary>
        public IAPValidPurchas ValidPurchas(Product inProduct)
        {
            IAPValidPurchas sendData = new IAPValidPurchas();
            sendData.isPlatform = Platfome.unity;

            Debug.Log(sendData.isPlatform);
            Debug.Log(sendData.isPayload);
            Debug.Log(sendData.isSignature);

            return sendData;
        }


        /// <summary>
        /// Logs in, then reads the charges list. The callback gets false on a login error, a
        /// missing response, or a failed charges call, and true only when both calls succeed.
        /// </summary>
        public System.Collections.IEnumerator IAPCheck(Action<bool> isSuccess)
        {
            //ログイン
            WebApiManager.AuthLoginResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection apiConnection = null;
            WebApiManager.Error webApiManagerError = null;

            string loginId = PlayData.Instance.LoginId;
            int isVersion = PlayData.GetVersion();
            int isDataVersions = PlayData.Instance.DataVersion;
            string isLanguageSetting = "";

            // The login callbacks only capture their arguments. They are checked after the yield
            // returns.
            yield return WebApiManager.Instance.AuthLogin(
                loginId,
                isVersion,
                isDataVersions,
                isLanguageSetting,
                (WebApiManager.AuthLoginResponse res, WebApiManager.ApiConnection apiRet) =>
                {
                    webApiManagerRespons = res;
                    apiConnection = apiRet;
                },
                (WebApiManager.Error error) =>
                {
                    webApiManagerError = error;
                }
            );

            if (webApiManagerError != null)
            {
                isSuccess(false);
                yield break;
            }
            else if (webApiManagerRespons != null)
            {
                PlayData.Instance.UserID = webApiManagerRespons.userId;
                WebApiManager.Instance.sessionId = webApiManagerRespons.sessionId;
                PlayData.Instance.Nickname = webApiManagerRespons.isName;

                //トランザクションチェック
                PlayData.Instance.isIAP = webApiManagerRespons.GetIAP();

                PlayData.Instance.PhonemeSendProbability = webApiManagerRespons.phonemeSendProbability;
            }
            else
            {
                isSuccess(false);
                yield break;
            }

            yield return isChargesApiData.GetList();

            if (isChargesApiData.isSuccess == true)
            {
                // On success the charges API value overrides the login value.
                PlayData.Instance.isIAP = isChargesApiData.isIAP;
                isSuccess(true);
            }
            else
            {
                isSuccess(false);
            }
        }
    }
}
