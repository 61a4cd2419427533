/*
 * One entry in a speech training list, shown for one SpeachTrainingType. Start looks up the
 * button, the explanation text and two animation tables by fixed child paths, then wires the click
 * and applies the look for the current type. The type defaults to Repeat and is set by Setup,
 * which must run before Start for the look to match. A click stores the type in PlayData and jumps
 * to the speech training genre page.
 */
using UnityEngine;
using UnityEngine.UI;
using ToolSystem.Gfx;
using Project.Common;

namespace Project.Home
{
    public class TrainingListController : PrefabObjectBase
    {
        /// <summary>
        /// Read when Setting runs in Start and again on each click, so a later Setup changes where
        /// a click leads but not the icon, label or text.
        /// </summary>
        private PlayData.SpeachTrainingType m_nodeType = PlayData.SpeachTrainingType.Repeat;

        private LayoutUGUIButton m_trainingButton;
        private Text m_explanationText;
        private UguiInfoComponent m_iconTable;
        private UguiInfoComponent m_labelTable;

        private readonly string Explain = "ヘッドセットがあると、より正確にプレイできるよ！";

        // 初期化
        private void Start()
        {
            // Find returns null for a missing path, so a prefab without these children makes the
            // calls below throw.
            m_trainingButton = gameObject.transform.Find("bt_list_training (AbsoluteLayout)").GetComponent<LayoutUGUIButton>();
            m_explanationText = gameObject.transform.Find("bt_list_training (AbsoluteLayout)/oth_training_list (AbsoluteLayout)/txt_explanation (TextView)").GetComponent<Text>();
            m_iconTable = gameObject.transform.Find("bt_list_training (AbsoluteLayout)/oth_training_list (AbsoluteLayout)/tbl_training_ico (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
            m_labelTable = gameObject.transform.Find("bt_list_training (AbsoluteLayout)/oth_training_list (AbsoluteLayout)/tbl_training_fnt (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
            m_trainingButton.onClick.AddListener(() =>
            {
                this.TrainingButton_OnClick();
            });
            this.Setting();
        }

        // 初期設定
        private void Setting()
        {
            // Only Shadowing shows the headset note and an icon. Repeat and Check hide the icon
            // with "non" and differ only in label, "00" or "02", while any other type leaves the
            // views as the prefab set them.
            switch (m_nodeType)
            {
                case PlayData.SpeachTrainingType.Repeat:
                    m_explanationText.text = string.Empty;
                    StartTableAnim(m_iconTable, "non");
                    StartTableAnim(m_labelTable, "00");
                    break;
                case PlayData.SpeachTrainingType.Shadowing:
                    m_explanationText.text = Explain;
                    StartTableAnim(m_iconTable, "00");
                    StartTableAnim(m_labelTable, "01");
                    break;
                case PlayData.SpeachTrainingType.Check:
                    m_explanationText.text = string.Empty;
                    StartTableAnim(m_iconTable, "non");
                    StartTableAnim(m_labelTable, "02");
                    break;
            }
        }

        // テーブル内の全ビューのアニメーション切替
        private void StartTableAnim(UguiInfoComponent table, string animName)
        {
            // Plays the same animation on every view in the table, so all of its children switch
            // together.
            var area = table.View as AbsoluteLayout;
            for (int i = 0; i < area.viewCount; i++)
            {
                area[i].StartAnimGoStop(animName);
            }
        }

        // "ボタン選択"ボタンのクリックイベント
        private void TrainingButton_OnClick()
        {
            // SE再生
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            
            // スピーチトレーニングのジャンルを選択する画面へ
            PlayData.Instance.SelectedSpeachTrainingType = m_nodeType;
            Debug.Log("RSC: " + m_nodeType.ToString() + "を選択");
            HomeManager.Instance().PageJump(HomeManager.PageType.SpeachTrainingGenre);
        }

        // 内容紐付け
        public void Setup(PlayData.SpeachTrainingType type)
        {
            m_nodeType = type;
        }

        // ボタンの有効化設定
        public void ButtonSetValid(bool value)
        {
            // m_trainingButton is assigned in Start, so this method must not be called before
            // Start has run.
            m_trainingButton.GetComponent<LayoutUGUIButton>().SetValid(value);
        }
    }
}
