/*
 * The training type menu, with four buttons for SayIt, speech training, mini lesson and role play.
 * Start wires each button to one shared handler and starts the main view's wait animation. It also
 * registers the entry and exit animations with HomeManager as its fade-in and fade-out actions and
 * clears the selected training type to Non. A click stores the chosen type in PlayData and jumps
 * to the page for that type.
 */
using ToolSystem.Gfx;
using Project.Common;
using UnityEngine;

namespace Project.Home
{
    public class TrainingSelectController : PrefabObjectBase
    {
        [SerializeField]
        public UguiInfoComponent m_mainView;
        [SerializeField]
        public LayoutUGUIButton m_sayItButton;
        [SerializeField]
        public LayoutUGUIButton m_utteranceButton;
        [SerializeField]
        public LayoutUGUIButton m_miniLessonButton;
        [SerializeField]
        public LayoutUGUIButton m_rollPlayButton;
        
        // 初期化
        private void Start()
        {
            m_sayItButton.onClick.AddListener(() =>
            {
                TrainingButton_OnClick(PlayData.TrainingType.SayIt);
            });
            m_utteranceButton.onClick.AddListener(() =>
            {
                TrainingButton_OnClick(PlayData.TrainingType.SpeachTraining);
            });
            m_miniLessonButton.onClick.AddListener(() =>
            {
                TrainingButton_OnClick(PlayData.TrainingType.MiniLesson);
            });
            m_rollPlayButton.onClick.AddListener(() =>
            {
                TrainingButton_OnClick(PlayData.TrainingType.RolePlay);
            });
            m_mainView.View.StartAnimGoStop("st_wait_k01");

            HomeManager.Instance().SetFadeInAction(this.Entry);
            HomeManager.Instance().SetFadeOutAction(this.Exit);

            PlayData.Instance.SelectedTrainingType = PlayData.TrainingType.Non;
        }

        // 入場
        private void Entry()
        {
            // When HomeManager runs the fade-in action, the view plays from its wait state into
            // its stop state.
            m_mainView.View.StartAnimGoStop("st_wait_k01", "st_stop");
        }

        // 退場
        private void Exit()
        {
            // Only starts the out animation. Unlike the study chart menu, it does not set
            // isFadeOutWait, so nothing here holds the fade-out until the animation ends.
            m_mainView.View.StartAnimGoStop("go_out", "st_out");
        }

        // トレーニングボタン共通処理
        private void TrainingButton_OnClick(PlayData.TrainingType type)
        {
            // SE再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // The type is stored before the switch reads it back, so the stored value and the page
            // always match. Non, or any type not listed, is stored and plays the sound but jumps
            // nowhere.
            PlayData.Instance.SelectedTrainingType = type;

            // トレーニング画面へ
            switch (PlayData.Instance.SelectedTrainingType)
            {
                case PlayData.TrainingType.SayIt:
                    HomeManager.Instance().PageJump(HomeManager.PageType.SayItSelect);
                    break;
                case PlayData.TrainingType.SpeachTraining:
                    HomeManager.Instance().PageJump(HomeManager.PageType.SpeachTraining);
                    break;
                case PlayData.TrainingType.MiniLesson:
                    HomeManager.Instance().PageJump(HomeManager.PageType.MiniLesson);
                    break;
                case PlayData.TrainingType.RolePlay:
                    HomeManager.Instance().PageJump(HomeManager.PageType.RolePlay);
                    break;
            }
        }
    }
}
