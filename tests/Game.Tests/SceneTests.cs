using Project.Common;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Loads the scene with the transition: its cover comes up (covered holds) while the old
        /// scene is still there, the scene changes (to lands if given), then the cover lifts and is removed.
        /// </summary>
        static void ChangeScene(GameHost game, SceneChanger.Scene scene, SceneChanger.TransType type, string cover, System.Func<Transform, bool> covered, string lands = null)
        {
            string before = game.Scene, name = lands ?? SceneChanger.isSceneName[scene];
            SceneChanger.LoadScene(scene, type);
            Transform controller = SceneController.Instance.transform;
            Assert.True(SceneController.Instance.isChangeScene);
            Assert.NotNull(controller.Find(cover));

            Assert.True(game.Until(() => covered(controller.Find(cover)) || game.Scene != before, 5f));
            Assert.Equal(before, game.Scene);
            Assert.True(game.Until(() => game.Scene == name, 5f));

            Assert.True(game.Until(() => !SceneController.Instance.isChangeScene, 5f));
            game.Wait(0.1f);
            Assert.Null(controller.Find(cover));
            Assert.Equal(name, SceneController.m_nowSceneName);
        }

        [Fact]
        public void LoadSceneCoversLoadsAndUncoversWithEachTransition()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                // fade: black at full alpha, drawn above the scenes
                ChangeScene(game, SceneChanger.Scene.OrganizationRegistTitle, SceneChanger.TransType.Base, "ColorFade", fade =>
                    fade.GetComponent<Canvas>().sortingOrder == 20000
                    && fade.Find("ColoFadeImage").GetComponent<Image>().color == Color.black);

                // loading: the loading layout loops its stay animation and a clear image takes the taps
                ChangeScene(game, SceneChanger.Scene.OrganizationRegist, SceneChanger.TransType.Loading, "LoadingObj", loading =>
                {
                    Transform layout = loading.Find("root_loading_trans_layout_root(Clone)");
                    ViewBase view = layout.GetComponent<UguiInfoComponent>().View;
                    return view.IsLoop && layout.Find("tap").GetComponent<Image>().raycastTarget;
                });

                // none: an empty cover
                ChangeScene(game, SceneChanger.Scene.OrganizationRegistQR, SceneChanger.TransType.Non, "Null", none => true);

                // an organization player asking for Home lands on the study home
                PlayData.Instance.isOrganization = true;
                ChangeScene(game, SceneChanger.Scene.Home, SceneChanger.TransType.Non, "Null", none => true, "StudyHome");
            }
        }

        [Fact]
        public void SceneCanvasGetsMainAndLetterBoxOfTheReferenceSize()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                RectTransform main = GameObject.Find("uGuiCanvas/Main").GetComponent<RectTransform>();
                RectTransform letterBox = GameObject.Find("uGuiCanvas/Main/LetterBox").GetComponent<RectTransform>();
                Assert.Equal(Example.Scenes.ReferenceResolution, main.rect.size);
                Assert.Equal(Example.Scenes.ReferenceResolution, letterBox.rect.size);
                Assert.Equal(main.childCount - 1, letterBox.GetSiblingIndex());

                // the screen's layout under Main has its textures pasted and its texts set up
                GameObject login = GameObject.Find("uGuiCanvas/Main/root_group_login_layout_root(Clone)");
                Assert.True(login.GetComponent<LayoutUGUIRuntime>().IsUpdate);
                Text title = login.transform.Find("m_titleText").GetComponent<Text>();
                Assert.Equal(0.7f, title.lineSpacing, 3);
                Assert.Equal(HorizontalWrapMode.Wrap, title.horizontalOverflow);
            }
        }
    }
}
