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
                P(game.Screen);
                var main = GameObject.Find("uGuiCanvas/Main").GetComponent<RectTransform>();
                var lb = GameObject.Find("uGuiCanvas/Main/LetterBox").GetComponent<RectTransform>();
                P("main " + main.rect + " lb " + lb.rect + " last " + (lb.GetSiblingIndex() == main.childCount - 1));
                SceneChanger.LoadScene(SceneChanger.Scene.OrganizationRegistTitle, SceneChanger.TransType.Base);
                PlayerLoop.Step(); PlayerLoop.Step();
                P(game.Screen);
            }
        }
    }
}
