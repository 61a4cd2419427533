// The host's part of the game: what the Unity player does. It starts the game's server
// stand-in, points the app's settings at it and at the content folder, loads the first scene
// from the scene table (Scenes.cs), runs the frame loop and reads commands from standard input.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Runs the game from a command line. Main reads a scene name and options, starts the game
    /// server with Host.Start, registers the scene builders, optionally fills the play data for a
    /// direct scenario start, and loads the scene. A background thread feeds standard-input lines
    /// into a queue. The main loop steps one frame roughly every 33 ms while the queue is empty,
    /// and passes each line it receives to Execute. The loop ends on "quit" or when standard input
    /// closes, and then the server is stopped.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The scene name must come first; if an option comes first instead, the usage line is
            // printed and the exit code is 2.
            if (args.Length == 0 || args[0].StartsWith("-"))
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- SCENE [--data DIR] [--play ID] [--choice TYPE:MODE:PACK]");
                return 2;
            }
            string scene = args[0];
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            int play = 0;
            // The loop stops one short of the end so that args[i + 1] always exists. For example,
            // with {"Home", "--data"} the loop body never runs and the trailing flag is ignored.
            for (int i = 1; i < args.Length - 1; i++)
            {
                if (args[i] == "--data") { data = Path.GetFullPath(args[i + 1]); }
                if (args[i] == "--choice") { TrainingStart.Choice = args[i + 1]; }
                if (args[i] == "--play") { play = int.Parse(args[i + 1]); }
            }

            GameServer.Server server = Host.Start(data);
            Console.WriteLine("[host] game server " + server.Url + ", content " + data);
            // Registration has to come before LoadScene, because the builder for the requested
            // scene must already be set.
            Scenes.Register();
            // A play id of 0 means --play was not given.
            if (play != 0)
            {
                // シナリオの画面へ直接入る時は、前の画面（レッスンの選択）が決めるものだけを置く
                Scenes.SelectPlay(scene, play);
            }
            SceneManager.LoadScene(scene);

            var commands = new BlockingCollection<string>();
            // Console.ReadLine blocks, so it runs on its own thread and frames keep running while
            // no input arrives; at end of input, CompleteAdding lets the main loop finish.
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) { commands.Add(line); }
                commands.CompleteAdding();
            });
            // As a background thread it cannot keep the process alive after Main returns while
            // ReadLine is still blocked.
            reader.IsBackground = true;
            reader.Start();

            bool quit = false;
            while (!quit)
            {
                // 入力が無い間もフレームを回す
                if (!commands.TryTake(out string command, 33))
                {
                    // IsCompleted becomes true only after input has closed and every queued
                    // command has been taken.
                    if (commands.IsCompleted) { break; }
                    PlayerLoop.Step();
                    continue;
                }
                quit = Execute(command.Trim());
                // Half a second of frames after each command lets its effects settle before the
                // next command runs.
                PlayerLoop.Run(0.5f);
            }
            server.Stop();
            return 0;
        }

        /// <summary>Runs one command line; returns true on quit.</summary>
        public static bool Execute(string line)
        {
            // Blank lines and lines starting with "#" are treated as comments in a command script.
            if (line.Length == 0 || line.StartsWith("#")) { return false; }
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "quit":
                    return true;
                case "tap":
                    Console.WriteLine("[tap] " + rest + (PlayerLoop.Tap(rest) ? "" : " (nothing took the tap)"));
                    break;
                case "type":
                    // For "type uGuiCanvas/Main/Name hello world", path is "uGuiCanvas/Main/Name"
                    // and text is "hello world"; the text after the first space may itself contain
                    // spaces.
                    int sep = rest.IndexOf(' ');
                    string path = sep < 0 ? rest : rest.Substring(0, sep);
                    string text = sep < 0 ? "" : rest.Substring(sep + 1);
                    Console.WriteLine("[type] " + path + (PlayerLoop.TypeText(path, text) ? "" : " (not found)"));
                    break;
                case "say":
                    Julius.JuliusEngine.Say(rest);
                    Console.WriteLine("[say] " + rest);
                    break;
                case "camera":
                    Host.ShowQrCode(rest);
                    Console.WriteLine("[camera] QR code of " + rest);
                    break;
                case "popup":
                    // popup handover CODE PASS NAME LEVEL: タイトル画面が開く引き継ぎ確認ポップアップ
                    string[] a = rest.Split(' ');
                    // Exactly five space-separated tokens are needed, so none of the values can
                    // contain a space.
                    if (a.Length == 5 && a[0] == "handover")
                    {
                        Host.OpenHandOverPopup(a[1], a[2], a[3], int.Parse(a[4]));
                        Console.WriteLine("[popup] " + rest);
                    }
                    else
                    {
                        Console.WriteLine("[host] usage: popup handover CODE PASS NAME LEVEL");
                    }
                    break;
                case "cameras":
                    // 端末のカメラ一覧（カンマ区切り）。次に開く画面から効く
                    WebCamTexture.SetDevices(rest.Split(','));
                    Console.WriteLine("[cameras] " + rest);
                    break;
                case "scene":
                    // 次の画面のスクリプトがsrc/に無い時（Downloadの後のStudyHomeなど）、その先のシーンを開く
                    SceneManager.LoadScene(rest);
                    break;
                case "page":
                    // ホーム内のページを開く（ページのボタンがsrc/に無い時、コードのタップと同じPageJump）
                    Project.Home.HomeManager.PageType page;
                    // Instance() returns null outside the Home scene, and the name must match a
                    // PageType member.
                    if (Project.Home.HomeManager.Instance() == null || !Enum.TryParse(rest, out page))
                    {
                        Console.WriteLine("[host] page NAME works on the Home scene (NAME: a HomeManager.PageType)");
                        break;
                    }
                    Project.Home.HomeManager.Instance().PageJump(page);
                    Console.WriteLine("[page] " + rest);
                    break;
                case "wait":
                    // InvariantCulture makes "0.5" parse the same way under any system locale.
                    PlayerLoop.Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(Host.Show());
                    break;
                default:
                    Console.WriteLine("[host] unknown command: " + line);
                    break;
            }
            // Only "quit" returns true.
            return false;
        }
    }
}
