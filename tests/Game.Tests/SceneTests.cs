using Project.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SceneTests
    {
        static void P(string s) { System.IO.File.AppendAllText("/tmp/probe16.txt", s + "\n"); }

        [Fact]
        public void Probe()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                foreach (var t in new[] { SceneChanger.TransType.Loading, SceneChanger.TransType.Non })
                {
                    P("== " + t);
                    SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistTitle, t);
                    for (int i = 0; i < 12; i++)
                    {
                        PlayerLoop.Step();
                        var sc = SceneController.Instance.transform;
                        string kids = "";
                        foreach (Transform c in sc) { kids += c.name + "[" + c.childCount + "] "; }
                        P(i + " " + game.Scene + " " + kids + SceneController.Instance.isChangeScene + " " + SceneController.m_nowSceneName);
                    }
                }
                P("== org home");
                PlayData.Instance.isOrganization = true;
                SceneChanger.LoadScene(SceneChanger.Scene.Home);
                game.Until(() => !SceneController.Instance.isChangeScene);
                P(game.Scene + " " + SceneController.m_nowSceneName);
                lock (game.Log) { foreach (var l in game.Log) if (!l.StartsWith("_SceneController (")) P(l); }
            }
        }
    }
}
