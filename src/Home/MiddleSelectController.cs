/*
 * Drives one selectable cell in a list of middle-level items such as places, episodes or
 * subcategories. A Set...Info method stores the item, a cell type and the parent view rect, then
 * calls FirstVisibleCheck. Unity's Start runs later, after the caller has set up the cell right
 * after Instantiate. Start wires the click handler, fills the English and Japanese titles, and
 * sets the type badge and number. Clicking records the item in PlayData.PlayGameInfo and then
 * opens a popup or jumps to a page chosen from the cell type and the selected training type.
 */
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.UI;
using Project.Common;

namespace Project.Home
{
    public class MiddleSelectController : PrefabObjectBase
    {
        [SerializeField]
        private UguiInfoComponent m_cellButton;
        [SerializeField]
        private UguiInfoComponent m_sceneType;
        [SerializeField]
        private UguiInfoComponent m_middleItemNo;
        [SerializeField]
        private Text m_titleText;
        [SerializeField]
        private Text m_titleJpText;

        // シナリオ、エピソード情報取得
        private MiddleItem m_middleItem;

        //ミニゲーム
        private MiniGameInfo m_miniGameItem;


        /// <summary>
        /// Defaults to Quest, the first enum member, until a setter assigns it.
        /// </summary>
        private CellType m_cellType;
        /// <summary>
        /// View rect passed in by the list owner and used for the visibility checks.
        /// </summary>
        private Rect m_parentRect;

        public enum CellType
        {
            Quest,
            Story,
            SayIt,
            Roleplay,
            MiniGame,
            Special,
        }

        public enum Direction
        {
            up,
            down,
        }

        private void Start()
        {
            m_cellButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(Cell_OnClick);
            // Reads m_middleItem, so one of the setters must have run before Start; otherwise this
            // line throws.
            m_titleText.text = m_middleItem.middleItemNameEn;
            m_titleJpText.text = m_middleItem.middleItemNameJp;

            SetTitleType();

        }

        /// <summary>
        /// @brief シナリオ情報設定
        /// </summary>
        public void SetScenarioInfo(PlaceInfo placeInfo, Rect rect)
        {
            m_cellType = CellType.Quest;
            m_middleItem = placeInfo;
            m_parentRect = rect;

            FirstVisibleCheck(m_parentRect);
        }
        /// <summary>
        /// @brief エピソード情報設定
        /// </summary>
        public void SetEpisodeInfo(EpisodeInfo episodeInfo, Rect rect)
        {
            m_cellType = CellType.Story;
            m_middleItem = episodeInfo;
            m_parentRect = rect;

            FirstVisibleCheck(m_parentRect);
        }

        /// <summary>
        /// @brief SayIt情報設定
        /// </summary>
        public void SetSayItInfo(MiddleItem sayItInfo, Rect rect)
        {
            m_cellType = CellType.SayIt;
            m_middleItem = sayItInfo;
            m_parentRect = rect;

            FirstVisibleCheck(m_parentRect);
        }

        /// <summary>
        /// @brief ロールプレイ設定
        /// </summary>
        public void SetRoleplayInfo(SubCategoryInfo subCategoryInfo, Rect rect)
        {
            m_cellType = CellType.Roleplay;
            m_middleItem = subCategoryInfo;
            m_parentRect = rect;

            FirstVisibleCheck(m_parentRect);
        }

        public void SetSpecialInfo(PlaceInfo placeInfo, Rect rect)
        {
            m_cellType = CellType.Special;
            m_middleItem = placeInfo;
            m_parentRect = rect;

            FirstVisibleCheck(m_parentRect);
        }

        public void SetSelectedMiddleItem(MiddleItem middleItemInfo)
        {
            // Unlike the other setters, this one disables the button, derives the type from
            // PlayData's selected category, and does not set the rect or run a visibility check.
            m_cellButton.GetComponent<LayoutUGUIButton>().SetValid(false);
            switch(PlayData.Instance.SelectedCategory)
            {
                case PlayData.Category.Quest:
                    m_cellType = CellType.Quest;
                    break;
                case PlayData.Category.Story:
                    m_cellType = CellType.Story;
                    break;
                case PlayData.Category.Training:
                    {
                        // A Training category whose training type is not SayIt leaves m_cellType
                        // unchanged, as does any category without a case here.
                        if (PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.SayIt)
                        {
                            m_cellType = CellType.SayIt;
                        }
                    }
                    break;
                case PlayData.Category.Special:
                    m_cellType = CellType.Special;
                    break;
            }
            m_middleItem = middleItemInfo;
        }

        public int GetNo()
        {
            return m_middleItem.id;
        }

        private void SetTitleType()
        {
            AbsoluteLayout viewAbsolute = m_sceneType.View as AbsoluteLayout;
            // Every sub-view of the badge layout receives the same animation. Roleplay has no
            // case, so its badges keep their current state.
            for (int i = 0; i < viewAbsolute.viewCount; i++)
            {
                switch (m_cellType)
                {
                    case CellType.Quest:
                        viewAbsolute[i].StartAnimGoStop("00");
                        break;
                    case CellType.Story:
                        viewAbsolute[i].StartAnimGoStop("02");

                        break;
                    case CellType.SayIt:
                        viewAbsolute[i].StartAnimGoStop("non");
                        break;
                    case CellType.MiniGame:
                        viewAbsolute[i].StartAnimGoStop("non");
                        break;
                    case CellType.Special:
                        viewAbsolute[i].StartAnimGoStop("00");
                        break;
                }
            }
            // The displayed number is orderNo plus 100. For example, an orderNo of 3 shows as 103.
            m_middleItemNo.GetComponent<LayoutUGUINumber>().SetNumber(m_middleItem.orderNo+100);

        }

        public void Cell_OnClick()
        {
            SoundManager.Instance.PlaySE(SoundManager.AudioData.ButtonSelect);
            // The item is stored before any branch so that whichever page or popup opens next can
            // read it from PlayData.
            PlayData.Instance.PlayGameInfo.middleItem = m_middleItem;
            if (m_cellType == CellType.SayIt)
            {
                HomeManager.Instance().PageJump(HomeManager.PageType.SayItSelectPack);
                return;
            }

            if (m_cellType == CellType.MiniGame)
            {
                // クエスト詳細画面
                PopupManager.GetPopupQuestDetail(new SmallItem
                {
                    id = m_miniGameItem.miniGameId,
                    level = m_miniGameItem.level,
                    battery = m_miniGameItem.battery,
                    gold = m_miniGameItem.gold,
                    isClear = true,
                    ConstantReward = m_miniGameItem.reward
                });
                return;
            }

            // This check reads the training type even for Quest, Story or Special cells. Any cell
            // other than SayIt or MiniGame goes to the speech-training topic page whenever that
            // training type is selected.
            if (PlayData.Instance.SelectedTrainingType == PlayData.TrainingType.SpeachTraining)
            {
                HomeManager.Instance().PageJump(HomeManager.PageType.SpeachTrainingTopic);
                return;
            }
            HomeManager.Instance().PageJump(HomeManager.PageType.SmallItemSelect);
        }

        public void ButtonSetValid(bool value)
        {
            // Enables or disables the cell's button without changing its data.
            m_cellButton.GetComponent<LayoutUGUIButton>().SetValid(value);
        }
    }
}
