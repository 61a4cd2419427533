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
        /// Loads the scene with the transition and checks that its cover is up while the scene
        /// changes, then lifts and is removed; returns the cover seen at the change.
        /// </summary>
        static GameObject ChangeScene(GameHost game, SceneChanger.Scene scene, SceneChanger.TransType type, string cover)
        {
            string before = game.Scene;
            SceneChanger.LoadScene(scene, type);
            Transform controller = SceneController.Instance.transform;
            Assert.True(SceneController.Instance.isChangeScene);
            Assert.NotNull(controller.Find(cover));
            Assert.Equal(before, game.Scene);

            Assert.True(game.Until(() => game.Scene == SceneChanger.isSceneName[scene], 5f));
            GameObject covering = controller.Find(cover).gameObject;
            Assert.True(SceneController.Instance.isChangeScene);

            Assert.True(game.Until(() => !SceneController.Instance.isChangeScene, 5f));
            game.Wait(0.1f);
            Assert.Null(controller.Find(cover));
            Assert.Equal(SceneChanger.isSceneName[scene], SceneController.m_nowSceneName);
            return covering;
        }

        [Fact]
        public void LoadSceneCoversLoadsAndUncoversWithEachTransition()
        {
            using (var game = new GameHost("OrganizationRegist"))
            {
                // fade: black at full alpha while the scene changes
                GameObject fade = ChangeScene(game, SceneChanger.Scene.OrganizationRegistTitle, SceneChanger.TransType.Base, "ColorFade");
                Assert.Equal(1f, fade.transform.Find("ColoFadeImage").GetComponent<Image>().color.a);
                Assert.Equal(20000, fade.GetComponent<Canvas>().sortingOrder);

                // loading: the loading layout loops its stay animation and a clear image takes the taps
                GameObject loading = ChangeScene(game, SceneChanger.Scene.OrganizationRegist, SceneChanger.TransType.Loading, "LoadingObj");
                Transform layout = loading.transform.Find("root_loading_trans_layout_root(Clone)");
                ViewBase view = layout.GetComponent<UguiInfoComponent>().View;
                Assert.Equal("loen", view.StopAnimName);
                Assert.True(view.IsLoop);
                Assert.True(layout.Find("tap").GetComponent<Image>().raycastTarget);

                // none: an empty cover
                ChangeScene(game, SceneChanger.Scene.OrganizationRegistQR, SceneChanger.TransType.Non, "Null");

                // an organization player asking for Home lands on the study home
                PlayData.Instance.isOrganization = true;
                ChangeScene(game, SceneChanger.Scene.Home, SceneChanger.TransType.Base, "ColorFade");
                Assert.Equal("StudyHome", game.Scene);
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
