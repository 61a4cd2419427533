/*
 * Shows a fixed instruction text on the contact screen and, when its button is pressed, plays a
 * click sound and opens the device mail app through a mailto URL. The mail body is a prompt
 * followed by a block holding the user code, app version, device model and OS, which the
 * instruction text tells users not to delete.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using UnityEngine.Networking;
using Project.Common;

using BestHTTP;



namespace Project.Home
{
    public class ContactController : PrefabObjectBase
    {
        private readonly string MailBody =
            "以下に、「お問い合わせの内容」をできるだけ詳細にご記入ください。なお、下記に記載されております「お客様の情報」は消さないでください。";
        private readonly string Explain =
            "サポートセンターへのお問い合わせは、\n" +
                "下記の「お問い合わせ」ボタンを押してください。\n\n" +
                "端末のメールアプリが起動します。\n" +
                "本文中に記載されているユーザーコードは消さずに、\n" +
                "お問い合わせ内容をご記入ください。\n\n" +
                "\n" +
                "＜注意事項＞\n" +
                "お問い合わせ内容によっては、お時間をいただく場合がございます。\n" +
                "普段ご使用になられているメールアドレスで送信してください。\n" +
                "PCメールからの受信を可能な状態にしてください。\n" +
                "ドメイン「@mailhost.example」のメール受信許可設定をお願いします。" +
                "\n\n" +
                "＜せいとのみなさんへ＞\n" +
                "アプリでおかしなことがあったら、せんせいにそうだんして、おといあわせをしてください。";

        [SerializeField]
        private LayoutUGUIButton m_contactButton;
        [SerializeField]
        Text m_explain;

        // Use this for initialization
        void Start()
        {
            m_contactButton.onClick.AddListener(ContactButton_OnClick);
            // Adds 40 to the button view's X position each time Start runs; it is an offset, not
            // an absolute position.
            m_contactButton.GetComponent<UguiInfoComponent>().View.X += 40;
            
            m_explain.text = Explain;
            // Sets the explanation text to opaque black, overriding the color from the prefab.
            m_explain.color = new Color(0,0,0);
        }

        private void ContactButton_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            MailerStart();
        }

        private void MailerStart()
        {
            string email = "support@mailhost.example";
            // 件名を指定
            string subject = "本アプリについて";
            // 本文を指定 改行コードは"\n"
            string deviceName = SystemInfo.deviceModel;

            // The five newlines leave blank space above the separator for the user's message. The
            // lines below the separator carry the identifying data.
            string body = MailBody + "\n\n\n\n\n" + 
                "----\n" +
                "お客様の情報\n" +
                "ユーザーコード：" + PlayData.Instance.UserCode + "\n" +
                "アプリバージョン：" + PlayData.GetVersion() + "\n" +
                "端末：" + deviceName + " " + SystemInfo.operatingSystem;
            // EscapeDataString percent-encodes the Japanese subject and the multi-line body (a
            // newline becomes %0A), so any ? or & inside them cannot split the query string. The
            // address is inserted unescaped.
            Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", email,
                                              Uri.EscapeDataString(subject),
                                              Uri.EscapeDataString(body)));
        }
    }
}
