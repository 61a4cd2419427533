/*
 * Scans QR codes from a device camera and reports organization login data through the readSuccess
 * event. Start picks and starts a camera, and CameraSetup waits for real frames, sizes the
 * RawImage and sets isScan. Update then launches one decode at a time, with QrCodeReadAsync
 * copying the frame and decoding it on a worker thread. CheckReadText parses the text and either
 * confirms the codes with the server through OrganizationConfirm or raises the event directly.
 * After a decode starts, isScan is set again only when nothing is read, the text is rejected or
 * the server check fails.
 */
using Project.Common;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using HTTPStatusCode = BestHTTP.HTTPStatusCode;
using UnityEngine;
using System;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Random = UnityEngine.Random;
using ToolSystem;
using ToolSystem.Tool.Util;
using UnityEngine.Purchasing;
using static Project.Common.PlayData.Entity;
using ToolSystem.Tool.Gfx.Loading;
using ToolSystem.Gfx;
using ZXing;
using UnityEngine.Events;
using UnityEngine.Scripting;
using UnityEngine.UI;
using ToolSystem;
using UnityEngine;

namespace Project.OrganizationRegist
{
    public class QRReaderController : MonoBehaviour
    {
        /// <summary>
        /// Qr読み取り成功時のクラス
        /// </summary>
        public class ReadSuccessEvent : UnityEvent<ReadResult>
        {
        }
        /// <summary>
        /// Qr読み取り結果
        /// </summary>
        public class ReadResult
        {
            /// <summary>
            /// Organization code, affiliation code and login ID come from the QR text; the two
            /// names come from the server response, or stay empty when the server check is skipped.
            /// </summary>
            public string organizationCode;
            public string organizationName;
            public string affiliationCode;
            public string affiliationName;
            public string loginId;
        }

        /// <summary>
        /// Qr読み取り成功時に呼び出されるイベント
        /// </summary>
        public ReadSuccessEvent readSuccess = new ReadSuccessEvent();
        String readText = "";
        [SerializeField]
        RawImage m_rawImage;
        WebCamTexture webCam;
        /// <summary>
        /// True while a new decode may start; Update clears it before starting one, so only one
        /// decode is in progress at a time.
        /// </summary>
        bool isScan;

        InputField inputQrganizationCode;
        InputField inputQrganizationName;
        InputField inputAffiliationCode;
        InputField inputAffiliationName;
        InputField inputloginId;

        /// <summary>
        /// When false, the next valid code goes to readSuccess without a server check;
        /// CheckReadText sets it back to true after every valid code, so a false value set from
        /// outside affects one read only.
        /// </summary>
        public bool isSend = true;
        public String ReadText
        {
            get { return readText; }
        }
        /// <summary>
        /// Preferred camera name; it must be set through SetDeviceName before Start to affect the
        /// choice, and Start then overwrites it with the name of the camera actually opened.
        /// </summary>
        public string _deviceName = "";
        public WebCamDevice[] Devices;
        IEnumerator CameraSetup()
        {
            //デバイスから描画範囲の取得
            Vector2 size = ((RectTransform)this.transform).sizeDelta;
            //カメラの映像が取得できるまで待つ
            while (webCam.width == 16)
            {
                // Yields one frame per check while the width is still 16, which the code treats as
                // no camera frame delivered yet.
                yield return null;
            }
            Debug.Log("CameraInfo" +
                "\nwidth : " + webCam.width +
                "\nheight : " + webCam.height +
                "\n");
            //読み取り用の正方領域を作る
            float webCamWidth = Mathf.Min(webCam.width, webCam.height);//小さい方の辺
            // vSize scales the frame by panel width over the frame's shorter side; if its x is
            // below the panel height, x becomes that height and y becomes x times f. Example:
            // panel 720x1600, camera 1280x720 gives f = 0.5625 and vSize = (1280, 720); 1280 <
            // 1600, so vSize becomes (1600, 900).
            float webCamHeight = Mathf.Max(webCam.width, webCam.height);//大きい方の辺
            //f=小さい辺 / 大きい辺
            var f = webCamWidth / webCamHeight;
            //映像のサイズを取得
            var vSize = new Vector2(webCam.width, webCam.height) * (size.x / webCamWidth);
            //映像のサイズが画面のyサイズより小さい時
            if (vSize.x < size.y)
            {
                //読み取るとこのサイズ調整（横を基準に取る）
                vSize.x = size.y;
                //比に則り長辺をかける
                vSize.y = vSize.x * f;

            }

            m_rawImage.rectTransform.sizeDelta = vSize;
            //カメラ、rawイメージに反映
            m_rawImage.texture = webCam;
            Debug.Log("size : " + m_rawImage.rectTransform.sizeDelta.ToString());

            //スキャン開始
            isScan = true;
        }

        public void SetDeviceName(string name)
        {
            _deviceName = name;
        }

        /// <summary>
        /// Does nothing when Start has not opened a camera.
        /// </summary>
        public void WebCamStop()
        {
            if (webCam != null)
            {
                webCam.Stop();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {
            // num ends at the index of the device named _deviceName, or at the device count when
            // no name matches; for devices [A, B], the name B gives 1 and an unknown name gives 2,
            // which the check below turns into 0, the first device.
            var deviceLength = WebCamTexture.devices;
            var num = 0;

            Devices = deviceLength;

            if (!string.IsNullOrEmpty(_deviceName))
            {
                for (var i = 0; i < deviceLength.Length; ++i)
                {
                    if (deviceLength[i].name == _deviceName)
                    {
                        break;
                    }
                    ++num;
                }
            }

            //カメラがついていないか見つからなかった場合は終了
            if (deviceLength == null || deviceLength.Length == 0) {
                // With no camera, an OK popup sends the user back to the Title scene and scanning
                // never starts.
                PopupManager.GetOkPopupSmall("カメラが見つかりませんでした", () => {
                    PopupManager.ReleasePopup();
                        SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
                    });

                return;
            }

            if (deviceLength.Length <= num)
            {
                num = 0;
            }
            //カメラデバイスから適切な領域へ描画する
            _deviceName = deviceLength[num].name;
            // The texture is requested at screen size and 15 fps; the real frame size is known
            // only once CameraSetup sees frames.
            webCam = new WebCamTexture(deviceLength[num].name, Screen.width, Screen.height, 15);
            //カメラ開始処理
            webCam.Play();
            //映像読み取り処理
            StartCoroutine(CameraSetup());

        }


        /// <summary>
        /// Confirms the scanned codes with the server and retries once when the first attempt
        /// returns error code -232; any error on the retry, or any other code on the first attempt,
        /// counts as failure.
        /// </summary>
        IEnumerator OrganizationConfirm(string organizationCode, string affiliationCode , string loginId)
        {
            var isRetry = false;
            var isError = false;
            yield return StartCoroutine(SendOrganizationConfirm(organizationCode, affiliationCode, loginId, (errorcode) =>
            {
                //初回通信失敗時-232を返すとリトライの可能性あり
                if (errorcode.Equals("-232"))
                {
                    isRetry = true;
                    return;
                }
                isError = true;
                return;
            }));
            if (isRetry)
            {
                Debug.Log("ret SendOrganizationConfirm");
                yield return StartCoroutine(SendOrganizationConfirm(organizationCode, affiliationCode, loginId, (errorcode) =>
                {
                    isError = true;
                    return;
                }));
            }

            //通信に失敗していた場合エラーダイアログを表示したので再読込できるようにする
            if (isError)
            {
                // After a failure, scanning resumes one second later; after a success isScan stays
                // false, so this reader stops scanning.
                yield return new WaitForSeconds(1.0f);
                isScan = true;
            }
        }

        /// <summary>
        /// Waits for the OrganizationConfirm API call; a response raises readSuccess with codes
        /// from the QR text and names from the server, and an error passes its errorCode to
        /// isErrorAction.
        /// </summary>
        IEnumerator SendOrganizationConfirm(string organizationCode, string affiliationCode, string loginId, UnityAction<string> isErrorAction)
        {
            WebApiManager.OrganizationConfirmResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection apiConnection = null;
            WebApiManager.Error webApiManagerError = null;
            PlayData.GetVersion();
            PlayData.GetPushToken();
            yield return WebApiManager.Instance.OrganizationConfirm(organizationCode, affiliationCode, loginId,
                    (WebApiManager.OrganizationConfirmResponse res, WebApiManager.ApiConnection apiRet) =>
                    {
                        webApiManagerRespons = res;
                        apiConnection = apiRet;
                    },
                    (WebApiManager.Error error) =>
                    {
                        webApiManagerError = error;
                    });

            if (webApiManagerRespons != null)
            {
                ReadResult result = new ReadResult();
                result.organizationCode = organizationCode;
                result.organizationName = webApiManagerRespons.organizationName;
                result.affiliationCode = affiliationCode;
                result.affiliationName = webApiManagerRespons.affiliationName;
                result.loginId = loginId;
                readSuccess.Invoke(result);
            }

            if (webApiManagerError != null)
            {
                isErrorAction.Invoke(webApiManagerError.errorCode);
            }
        }

        /// <summary>
        /// isScan is cleared before the decode starts, so later frames start nothing until
        /// CheckReadText or OrganizationConfirm sets it again.
        /// </summary>
        void Update()
        {
            //スキャン中ではない かつ 映像が取得出来ている時
            if (isScan && webCam != null)
            {
                //QRデータ読み込み
                isScan = false;
                //読み込みが終わったら結果を返す
                StartCoroutine(QrCodeReadAsync(webCam, CheckReadText));
                //回転対策
                if (webCam.isPlaying)
                {
                    // Turns the preview by the negative of the camera's reported rotation angle.
                    m_rawImage.transform.localEulerAngles = new Vector3(0, 0, -1f * webCam.videoRotationAngle);
                }
            }
        }

        void CheckReadText(string readText)
        {
            if (!string.IsNullOrEmpty(readText))
            {
                Debug.Log("readText : " + readText);
                // Valid text has the form omtnc/organization/affiliation/loginId and splits into
                // exactly four parts; omtnc/A1/B2/U3 yields A1, B2 and U3, while omtnc/A1/B2 or
                // text with an extra slash is rejected.
                string[] dataArray = readText.Split('/');
                if (readText.StartsWith("omtnc/") && dataArray.Length == 4)
                {
                    Debug.Log("" +
                        "organizationCode : " + dataArray[1] +
                        "\naffiliationCode : " + dataArray[2] +
                        "\nloginId : " + dataArray[3]);

                    // QR読込のみで組織と所属検索を行わない場合
                    //上記に相当する場合 false
                    if((String.IsNullOrEmpty(dataArray[1]) && String.IsNullOrEmpty(dataArray[2]) && !String.IsNullOrEmpty(dataArray[3])) 
                        || (dataArray[1].Equals("xxxxxxxx") && String.IsNullOrEmpty(dataArray[2]) && dataArray[3].Equals("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx")))
                    {
                        // The server check is skipped when only a login ID is present, as in
                        // omtnc///U3, or for one fixed organization code and login ID pair with an
                        // empty affiliation.
                        isSend = false;
                    }

                    if (isSend)
                    {
                        StartCoroutine(OrganizationConfirm(dataArray[1], dataArray[2], dataArray[3]));
                    }
                    else
                    {
                        ReadResult result = new ReadResult();
                        result.organizationCode = dataArray[1];
                        result.organizationName = "";
                        result.affiliationCode = dataArray[2];
                        result.affiliationName = "";
                        result.loginId = dataArray[3];
                        readSuccess.Invoke(result);

                    }
                    // 組織、所属を指定でリセットする必要があるため、
                    //初期値に戻しておく
                    isSend = true;
                }
                else
                {
                    // Text in the wrong format shows a popup, and scanning resumes only after the
                    // user taps OK.
                    PopupManager.GetOkPopupSmall("おもてなCityのQRコードでは\nございません", () =>
                    {
                        isScan = true;
                        PopupManager.ReleasePopup();
                    });
                }

            }
            else
            {
                // Nothing was decoded from this frame, so the next Update starts another decode.
                isScan = true;
            }

        }

        /// <summary>
        /// Pixels and size are copied on the main thread, ZXing decodes them inside Task.Run, and
        /// the coroutine polls crearFlg every frame before passing the text to act. An empty frame
        /// shows a popup and returns to Title without calling act.
        /// </summary>
        IEnumerator QrCodeReadAsync(WebCamTexture tex, UnityAction<string> act)
        {
            var crearFlg = false;
            var resultTxt = "";
            var pixel32s = tex.GetPixels32();
            var w = tex.width;
            var h = tex.height;
            Debug.Log("ScanStart");
            if (pixel32s == null || ( pixel32s != null && pixel32s.Length == 0 )) {

                PopupManager.GetOkPopupSmall("カメラの取得に失敗しました。", () => {
                PopupManager.ReleasePopup();
            SceneChanger.LoadScene(SceneChanger.Scene.Title, SceneChanger.TransType.Loading);
            });

            yield break;
        }

            // The decode runs on a thread-pool thread; the result comes back through crearFlg,
            // polled once per frame.
            System.Threading.Tasks.Task.Run(() =>
            {
                try {
                    // A frame with no QR code leaves resultTxt empty, and an exception also gives
                    // empty text; both paths set crearFlg so the polling loop ends.
                    var readData = new BarcodeReader().Decode(pixel32s, w, h);
                    if (readData != null) {
                        resultTxt = readData.Text;
                    }
                    crearFlg = true;
                }
                catch {
                    crearFlg = true;
                    resultTxt = "";
                }
            });
            //スレッドが開始するのを待つ　	そのままだと取得前にTEXTが返ってきてしまいエラーになる
            yield return new WaitForSeconds(0.1f);
            while(!crearFlg)
            {
                yield return null;
            }
            // Runs on the main thread in the coroutine, so act may touch Unity objects.
            act(resultTxt);
            Debug.Log("ScanEnd");
        }




        /// <summary>
        /// Stops the camera only if it is still playing when this component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (webCam != null)
			{
				if (webCam.isPlaying)	
				{
					webCam.Stop();
				}
			}
        }
    }


}
