/*
 * Confirmation popup for taking over an account: it shows the user name and level passed to Setup
 * and, when the hand-over button is pressed, sends the stored user code and password to the
 * AuthMigration API. A response with code 0 updates PlayData and opens a completion popup that
 * reloads the Boot scene; any other outcome leaves this popup open. Setup may arrive after Start,
 * so Start waits in UpdateLoad until isLoad is set before filling the labels. The close button
 * plays the out animation and destroys the popup.
 */
using Project.Common;

using System.Collections;

using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;
using ToolSystem.Gfx;
using System;

using ToolSystem;
using ToolSystem.Tool.Util;


namespace Project.Title {

    public class HandOverCheckPopup : PrefabObjectBase {

        [SerializeField]
        public UguiInfoComponent m_parent;

        [SerializeField]
        public LayoutUGUIButton m_handOverButton;

        [SerializeField]
        public LayoutUGUIButton m_closeButton;

        [SerializeField]
        public LayoutUGUINumber m_levelNumber;

        [SerializeField]
        public Text m_userNameText;

        [SerializeField]
        public Text m_explain;

        
        /// <summary>
        /// Credentials and display data kept from Setup until the hand-over request is sent.
        /// </summary>
        private string m_userCode = String.Empty;
        private string m_passWord = String.Empty;
        private string m_userName = String.Empty;
        private int m_level = 0;


        private readonly string Explain = "以下のデータで間違いなければ\n『引き継ぎ』ボタンを押してください。";


        private bool isLoad = false;

        /// <summary>
        /// Adds a half-transparent black Image behind the popup content; SetAsFirstSibling makes
        /// uGUI draw it before the other children, and anchors 0 to 1 with zero offsets stretch it
        /// over the whole parent.
        /// </summary>
        public override void OptionSetting() {
            base.OptionSetting();

            //黒背景の生成
            GameObject parent = new GameObject();
            parent.SetParent (this.gameObject, false);
            parent.transform.SetAsFirstSibling();
            parent.name = "blackFilter";

            Image image = parent.AddComponent<Image>();
            image.color = new Color(0f, 0f, 0f, 0.5f);

            RectTransform rectTransform = parent.GetComponent<RectTransform>();
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
        }

        void Start () {

            m_handOverButton.onClick.AddListener(HandOverButton_OnClick);
            m_closeButton.onClick.AddListener(CloseButton_OnClick);
            
            m_userNameText.text = String.Empty;
            m_explain.text = Explain;

            m_parent.View.StartAnimGoStop("st_wait_k01", "st_stop");

            StartCoroutine(UpdateLoad());
            
        }

        /// <summary>
        /// Keeps the name label empty and the level unset until Setup has run, checking once per
        /// frame.
        /// </summary>
        IEnumerator UpdateLoad() {
            while(!isLoad) {
                yield return null;
            }

            m_levelNumber.SetNumber(m_level);
            m_userNameText.text = m_userName;

            yield return null;
        }

        
        /// <summary>
        /// Must be called for the labels to fill; calling it before or after Start both work
        /// because UpdateLoad polls isLoad.
        /// </summary>
        public void Setup(string userCode,string passWord,string userName,int level) {
            m_userCode = userCode;
            m_passWord = passWord;
            m_userName = userName;
            m_level = level;

            isLoad = true;
        }

        private void HandOverButton_OnClick() {
            
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

            StartCoroutine(MigrationCoroutine());

            
        }

        /// <summary>
        /// The user code is written to PlayData only when Migration reports success; the completion
        /// popup's OK closes it, plays the out animation, destroys this popup after 0.1 s and
        /// reloads Boot.
        /// </summary>
        private IEnumerator MigrationCoroutine() {
            bool isSuccess = false;
            yield return Migration(m_userCode, m_passWord , () => {
                isSuccess = true;
            });

            if(isSuccess) {

				PlayData.Instance.UserCode = m_userCode;
				GameObject ok = PopupManager.GetPopupSmall(null);
                ok.GetComponent<PopupS_Controller>().OkPopup(PopupS_Controller.TitleType.Empty, PopupS_Controller.InfoLevel.Normal, "引き継ぎが完了しました。", () => {
                    Destroy(ok);
                    m_parent.View.StartAnimGoStop("go_out", "st_out");

                    Destroy(gameObject, 0.1f);

                    // 引き継ぎ成功後　タイトル画面を再度読込
                    SceneChanger.LoadScene(SceneChanger.Scene.Boot, SceneChanger.TransType.Base);

                }, false);
            }

            
        }


        private IEnumerator Migration(string userCode,string password, UnityAction isSuccess) {

            WebApiManager.AuthMigrationResponse webApiManagerRespons = null;
            WebApiManager.ApiConnection apiConnection = null;
            WebApiManager.Error webApiManagerError = null;
            yield return WebApiManager.Instance.AuthMigration(userCode, password,
                    (WebApiManager.AuthMigrationResponse res, WebApiManager.ApiConnection apiRet) =>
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
                // On code 0, PlayData gets the new login ID, the StoreO store number, login status
                // on, an empty organization code and account type None; the callback only sets a
                // flag, so these writes finish before MigrationCoroutine checks it.
                if (webApiManagerRespons.responseCode == 0)
                {
                    isSuccess();

                    //引き継ぎした際に返されたログインIDを格納する
                    PlayData.Instance.LoginId = webApiManagerRespons.newLoginId;
                    Debug.Log("新しいログインIDは" + PlayData.Instance.LoginId);

                    //引き継ぎした際、ストア○と設定しなおす
                    PlayData.Instance.isStoreNo = (int)StoreNo.StoreO;

                    //ログインは確実に通っているのでログインステータスをONに更新する
                    PlayData.Instance.LoginStatus = true;
                    //稀に所属先選択時にタイトルから戻るを押してしまってOrganizationCodeがのこるので ゲストで起動した際に初期化をする
                    PlayData.Instance.OrganizationCode = "";

                    PlayData.Instance.IsLoginAccountType = PlayData.LoginAccountType.None.ToString();

                }
            }
        }

        /// <summary>
        /// Closing starts the out animation and destroys the popup 0.1 s later, without calling the
        /// API.
        /// </summary>
        private void CloseButton_OnClick() {

            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect, false);

            m_parent.View.StartAnimGoStop("go_out", "st_out");

            Destroy(gameObject,0.1f);
        }
    }

}
