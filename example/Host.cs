// The host's settings and devices: the game server stand-in on this machine, the content
// folder, the camera picture and the listing of what the screen shows.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class Host
    {
        /// <summary>
        /// Starts the game's server stand-in on a free port of 127.0.0.1 with the seed of the data
        /// folder and points the app's server and content settings at them.
        /// </summary>
        public static GameServer.Server Start(string dataDirectory)
        {
            string seed = Path.Combine(dataDirectory, "seed.json");
            if (!File.Exists(seed))
            {
                seed = Path.Combine(AppContext.BaseDirectory, "data", "seed.json");
            }
            var server = new GameServer.Server(FreePort(), seed);
            server.Start();
            Project.Common.WebApiManager.ServerUrl = server.Url;
            // 新しいサーバーにはまだログインしていない
            Project.Common.WebApiManager.Instance.sessionId = "";
            Project.Common.AssetBundleManager.ContentDirectory = dataDirectory;
            // 課金ストアに登録してある商品の価格（円）
            UnityEngine.Purchasing.StandardPurchasingModule.SetPrice("monthly_plan", 480m);
            UnityEngine.Purchasing.StandardPurchasingModule.SetPrice("yearly_plan", 4800m);
            return server;
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The camera shows a QR code of the text.</summary>
        public static void ShowQrCode(string text)
        {
            var writer = new ZXing.BarcodeWriterGeneric
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.QrCode.QrCodeEncodingOptions { Width = 240, Height = 240, Margin = 2, CharacterSet = "UTF-8" }
            };
            ZXing.Common.BitMatrix matrix = writer.Encode(text);
            int w = matrix.Width, h = matrix.Height;
            var pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    byte v = matrix[x, y] ? (byte)0 : (byte)255;
                    pixels[(h - 1 - y) * w + x] = new Color32(v, v, v, 255);
                }
            }
            WebCamTexture.FrameWidth = w;
            WebCamTexture.FrameHeight = h;
            WebCamTexture.Frame = pixels;
        }

        /// <summary>
        /// The account hand-over confirmation popup as the Title screen opens it (that screen is not in
        /// src/): under uGuiCanvas, filled with the account the player entered.
        /// </summary>
        public static Project.Title.HandOverCheckPopup OpenHandOverPopup(string userCode, string password, string userName, int level)
        {
            GameObject canvas = GameObject.Find("uGuiCanvas") ?? Scenes.Canvas();
            var popup = Project.Common.ResourceAccessor.GetPrefab("root_popup_hand_over_check_layout_root", canvas.transform).GetComponent<Project.Title.HandOverCheckPopup>();
            popup.Setup(userCode, password, userName, level);
            return popup;
        }

        /// <summary>Each active object under uGuiCanvas with the text it shows.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            {
                if (root.name == "uGuiCanvas" || root.name.StartsWith("uGuiCanvas"))
                {
                    Walk(root.transform, root.name, sb);
                }
            }
            return sb.ToString();
        }

        static void Walk(Transform t, string path, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf) { return; }
            Text text = t.GetComponent<Text>();
            InputField input = t.GetComponent<InputField>();
            if (text != null && !string.IsNullOrEmpty(text.text))
            {
                sb.Append(path).Append(" : \"").Append(text.text.Replace("\n", "\\n")).Append("\"\n");
            }
            else if (input != null)
            {
                sb.Append(path).Append(" : [").Append(input.text).Append("]\n");
            }
            else if (t.GetComponent<Button>() != null || t.GetComponent("LayoutUGUIButton") != null)
            {
                sb.Append(path).Append(" (button)\n");
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                Walk(c, path + "/" + c.name, sb);
            }
        }
    }
}
