/*
 * Drives the result screen shown after an organization lesson or mini-game ends. Start wires the
 * buttons, caches the StudyEnd record and launches EntryPage. EntryPage reads the content case
 * from PlayData, picks one of seven evaluation layouts (pattrn/tblCnt 0–6), fills that layout's
 * counts, speech ratings, mini-game scores or lightning times, and then plays the judgement
 * effect. The next button runs ResultPerform, which may reorder PlayData's orgPlayError list and
 * builds one scrollable review panel per entry, optionally with a voice button served by
 * CoModelPlayVoice. All button handlers share the isTap flag, so only one action runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ToolSystem.Gfx;
using UnityEngine.EventSystems;
using Project.Common;

namespace Project.Result
{
    /// <summary>
    /// リザルト画面全てを管理するクラス
    /// </summary>
    public class GeneralResultControllerORG : Project.Common.PrefabObjectBase
    {
        /// <summary>
        /// リザルト画面アイコン.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_icon;
        /// <summary>
        /// リザルト画面タイトル.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_subTitle;
        /// <summary>
        /// リザルト画面タイトル.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_lptMode;
        /// <summary>
        /// Receives the fixed content label that EntryPage picks for each case. FontUpdate styles
        /// it with the scene-name location when the case has a font mapping.
        /// </summary>
        [SerializeField]
        public Text m_middleNameText;
        /// <summary>
        /// Receives StudyEnd.middleItemName in EntryPage. For several cases its own
        /// UguiInfoComponent, when one is attached, is switched to the "01" state.
        /// </summary>
        [SerializeField]
        public Text m_smallNameText;
        /// <summary>
        /// 評価遷移
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_evalType;
        /// <summary>
        /// 00評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_00Eval;
        /// <summary>
        /// 01評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_01Eval;
        /// <summary>
        /// 02評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_02Eval;
        /// <summary>
        /// 03評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_03Eval;
        /// <summary>
        /// 04評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_04Eval;
        /// <summary>
        /// 05評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_05Eval;
        /// <summary>
        /// 06評価
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_06Eval;

        /// <summary>
        /// 答え率(通常)
        /// </summary>
        [SerializeField]
        public LayoutUGUINumber answerRateNum;

        /// <summary>
        /// 答え率(RAINBOW)
        /// </summary>
        [SerializeField]
        public LayoutUGUINumber answerRateRainbowNum;

        /// <summary>
        /// 答え率(RAINBOW)FRAMEコントローラー
        /// </summary>
        [SerializeField]
        public UguiInfoComponent answerRateRainbowController;

        /// <summary>
        /// ORG所要時間整数部１桁目画像.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeInt0_ORGSS;

        /// <summary>
        /// ORG所要時間整数部２桁目画像.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeInt1_ORGSS;

        /// <summary>
        /// ORG所要時間小数部１桁目画像.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeInt2_ORGSS;

        /// <summary>
        /// ORG所要時間小数部２桁目画像.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimePoint_ORGSS;

        /// <summary>
        /// ORG所要時間1/10の位画像.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeFew1_ORGSS;

        /// <summary>
        /// ORG所要時間1/100の位画像.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeFew2_ORGSS;




        /// <summary>
        /// 所要時間画像群.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeTbl;

        /// <summary>
        /// 所要時間整数部１桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeInt0;

        /// <summary>
        /// 所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeInt1;

        /// <summary>
        /// 所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeInt2;

        /// <summary>
        /// 所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimePoint;

        /// <summary>
        /// 所要時間出の１桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeFew1;

        /// <summary>
        /// 所要時間出の２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent totalTimeFew2;




        /// <summary>
        /// ベスト所要時間画像群.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bestTotalTimeInt0;

        /// <summary>
        /// ベスト所要時間整数部１桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bestTotalTimeInt1;

        /// <summary>
        /// ベスト所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bestTotalTimeInt2;

        /// <summary>
        /// ベスト所要時間出の１桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bastTotalTimeFew1;

        /// <summary>
        /// ベスト所要時間出の２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bastTotalTimeFew2;







        /// <summary>
        /// 所要時間画像群.
        /// </summary>
        [SerializeField]
        UguiInfoComponent averageTimeTbl;

        /// <summary>
        /// 所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent averageTimeInt1;

        /// <summary>
        /// 所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent averageTimeInt2;

        /// <summary>
        /// 所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent averageTimePoint;

        /// <summary>
        /// 所要時間出の１桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent averageTimeFew1;

        /// <summary>
        /// 所要時間出の２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent averageTimeFew2;




        /// <summary>
        /// ベスト所要時間画像群.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bestAverageTimeInt1;

        /// <summary>
        /// ベスト所要時間整数部２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bestAverageTimeInt2;

        /// <summary>
        /// ベスト所要時間出の１桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bastAverageTimeFew1;

        /// <summary>
        /// ベスト所要時間出の２桁目.
        /// </summary>
        [SerializeField]
        UguiInfoComponent bestAverageTimeFew2;

        /// <summary>
        /// スコア.
        /// </summary>
        [SerializeField]
        public Text scoreNum;

        /// <summary>
        /// コンボ数.
        /// </summary>
        [SerializeField]
        public Text comboCountNum;

        /// <summary>
        /// コンボスコア.
        /// </summary>
        [SerializeField]
        public Text comboScoreNum;

        /// <summary>
        /// ボーナス数.
        /// </summary>
        [SerializeField]
        public Text bonusCountNum;

        /// <summary>
        /// ボーナススコア.
        /// </summary>
        [SerializeField]
        public Text bonusScoreNum;

        /// <summary>
        /// トータルスコア.
        /// </summary>
        [SerializeField]
        public LayoutUGUINumber totalScoreNum;

        /// <summary>
        /// ミニゲーム : 本数.
        /// </summary>
        [SerializeField] public LayoutUGUINumber[] minigame_score;

        /// <summary>
        /// ミニゲーム : 速さボーナス.
        /// </summary>
        [SerializeField] public LayoutUGUINumber[] minigame_timeBonusScore;

        /// <summary>
        /// ミニゲーム : 倍率.
        /// </summary>
        [SerializeField] public UguiInfoComponent[] minigame_levelMultiplier;

        /// <summary>
        /// ミニゲーム : トータル.
        /// </summary>
        [SerializeField] public LayoutUGUINumber[] minigame_totalScore;

        /// <summary>
        /// 質問数.
        /// </summary>
        [SerializeField] public LayoutUGUINumber[] m_questionNums;

        /// <summary>
        /// 正解数.
        /// </summary>
        [SerializeField] public LayoutUGUINumber[] m_correctNums;

        /// <summary>
        /// 正解数/レインボー表示.
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_correctRainbowView;

        /// <summary>
        /// 正解数/レインボー数.
        /// </summary>
        [SerializeField] public LayoutUGUINumber[] m_correctRainbowNums;

        /// <summary>
        /// 発音評価
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_pronunciatis;

        /// <summary>
        /// 印象評価
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_impressionEval;

        /// <summary>
        /// 流暢さ評価
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_fluencyEval;

        /// <summary>
        /// 会話内容評価
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_contentEvaluations;

        /// <summary>
        /// 会話評価="Retry"(通常) or "Retry(1回完了)"or"Again(1回完了)"(全正解)
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_Effects;

        /// <summary>
        /// 会話評価="Complete!"
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_completeEffects;

        /// <summary>
        /// 会話評価="Try agein!"
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_tryAgeinEffects;

        /// <summary>
        /// QCR評価(totalQuestion>0のQuize) or "cubic"(totalQuestion==0のQuize) or "Again(1回完了)" or “RetryでResultくる”
        /// </summary>
        [SerializeField] public UguiInfoComponent[] m_Effects2;

        /// <summary>
        /// 戻るボタン.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_nextButton;

        /// <summary>
        /// リトライボタン.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_retryButton;

        /// <summary>
        /// 次の問題ボタン.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_nextQuestButton;

        /// <summary>
        /// 戻るボタンイメージ.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_returnButtons;

        /// <summary>
        /// 最初に戻るボタン.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_trainingTopButton;

        /// <summary>
        /// ボタンコントローラー.
        /// </summary>
        [SerializeField]
        public UguiInfoComponent m_buttonController;

        /// <summary>
        /// コメント.
        /// </summary>
        [SerializeField]
        public Text m_commentJp;

        /// <summary>
        /// Parent of the review panels built by ResultPerform. That method adds a
        /// VerticalLayoutGroup and a ContentSizeFitter here when they are missing, so panels stack
        /// downward and the content height grows to fit them.
        /// </summary>
        [SerializeField]
        public Transform scrollContent;

        /// <summary>
        /// 上部プレハブ.
        /// </summary>
        [SerializeField]
        public GameObject objectPrefab;
        /// <summary>
        /// 上部プレハブ.
        /// </summary>
        [SerializeField]
        public GameObject objectNumPrefab;

        /// <summary>
        /// Cached in Start from PlayData.Instance.StudyEnd and read by EntryPage and the time
        /// setters. For INTERVIEW, EntryPage writes questionsNum and correctNum into it before they
        /// are displayed.
        /// </summary>
        Project.Common.StudyEnd m_studyEnd = null;
        

        /// <summary>
        /// Root layout of this prefab, read in Start from LayoutUGUIRuntime. EntryPage and
        /// ResultPerform play screen-wide animations on it, and ResultPerform waits on IsPlaying
        /// before it builds the list.
        /// </summary>
        AbsoluteLayout m_root;

        /// <summary>
        /// スコアの上限値
        /// </summary>
        const int SCORE_LIMIT = 99999999;

        /// <summary>
        /// 質問数の上限値
        /// </summary>
        const int QUESTION_NUM_LIMIT = 99;

        /// <summary>
        /// クリアタイムの上限値
        /// </summary>
        const float CLEAR_TIME_LIMIT = 99.99f;

        /// <summary>
        /// Folder prefix joined to every image name in the CreatePanelImage overloads. For example,
        /// "g_r_l_ans_00" is requested as "Textures/group_result_list/g_r_l_ans_00".
        /// </summary>
        const string IMAGE_PATH = "Textures/group_result_list/";
        /// <summary>
        /// Offset added to the integer value of the content case in ResultPerform. The sum is the
        /// font scene ID that SetFontStatus applies to every review text.
        /// </summary>
        const int RESULT_REV_ID = 3000;

        /// <summary>
        /// Set by EntryPage. It is true for SENTENCESCRAMBLE, and for other cases except
        /// GIVEEXAMPLE when orgPlayError has entries. When true, EntryPage leaves the return, retry
        /// and next-lesson buttons untouched, and ResultPerform sets them after the list is built.
        /// </summary>
        bool isListButton = false;
        /// <summary>
        /// Guard shared by the next, retry, next-question and footer handlers. The first tap sets
        /// it, and ResultPerform or RetryButton clears it when finished, so taps during an
        /// animation or popup start nothing new. The footer path never clears it because it loads
        /// another scene.
        /// </summary>
        bool isTap = false;
        

#region StartDataSetting
        // Use this for initialization
        void Start()
        {
            // Order matters in Start. The root layout and listeners must be ready before EntryPage
            // runs, m_studyEnd must be cached before EntryPage and the time setters read it, and
            // the AudioSource must exist before CoModelPlayVoice looks it up. Turning off
            // multiTouchEnabled is a global Input setting, not limited to this screen.
            UnityEngine.Input.multiTouchEnabled = false;
            m_root = GetComponent< LayoutUGUIRuntime >().Layout.Root;

            // The next button starts ResultPerform. Retry and next-question both reach RetryButton
            // with different lesson indexes. The training-top button leaves for the home scene.
            m_nextButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(NextButton_OnClick);
            m_retryButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(RetryButton_OnClick);	
            m_nextQuestButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(NextQuestionButton_OnClick);	
            m_trainingTopButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(FooterButton_OnClick);	

            m_studyEnd = Project.Common.PlayData.Instance.StudyEnd;

            // Applies per-case fonts to the name and comment texts, and for LIGHTNING to the score
            // texts, before EntryPage writes them.
            FontUpdate();

            // CoModelPlayVoice fetches this component with GetComponent and does nothing when it
            // is absent, so without this line the review voice buttons play no sound.
            gameObject.AddComponent<AudioSource>();

            StartCoroutine(EntryPage());
        }

        /// <summary>
        /// Maps the current content case to a Font_Ctr scene ID and applies it to the two name
        /// texts and the comment text. LIGHTNING also styles the five score, combo and bonus texts
        /// that only its layout fills. GIVEEXAMPLE and every case without a branch here, such as
        /// SIMULATION or PHONICSFESTIVAL, return before any font is set, so their texts keep the
        /// prefab fonts.
        /// </summary>
        private void FontUpdate()
        {
            int sceneID = 0;
            switch(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase)
			{
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTRODUCTION:
					sceneID = Font_Ctr.FNSC_INTRODUCTION_RESULT;
					break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.READING:
					sceneID = Font_Ctr.FNSC_READING_RESULT;
					break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PICTURE:
                    sceneID = Font_Ctr.FNSC_PICTURE_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.NUMBER:
                    sceneID = Font_Ctr.FNSC_NUMBER_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PRONUNCIATION:
                    sceneID = Font_Ctr.FNSC_PRONUNCIATION_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Words:
		            sceneID = Font_Ctr.FNSC_TRANSLATION_WORDS_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Sentences:
		            sceneID = Font_Ctr.FNSC_TRANSLATION_SENTENS_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ1:
		            sceneID = Font_Ctr.FNSC_TOEIC_QUIZ_1_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ2:
		            sceneID = Font_Ctr.FNSC_TOEIC_QUIZ_2_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.ROLEPLAYING:
		            sceneID = Font_Ctr.FNSC_ROLE_PLAYING_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:
		            sceneID = Font_Ctr.FNSC_INTERVIEW_RESULT;
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING:
		            // Only LIGHTNING sets fonts on the score fields, because only layout 5 writes
		            // to them later in EntryPage.
		            sceneID = Font_Ctr.FNSC_LIGHTNING_GAME_RESULT;

	                Font_Ctr.Instance.SetFontParam(scoreNum, sceneID, Font_Ctr.LOC_RESULT_EVAL_SCORE1, Font_Ctr.FontType.AUTO);
	                Font_Ctr.Instance.SetFontParam(comboCountNum, sceneID, Font_Ctr.LOC_RESULT_EVAL_COMBOMAX, Font_Ctr.FontType.AUTO);
	                Font_Ctr.Instance.SetFontParam(comboScoreNum, sceneID, Font_Ctr.LOC_RESULT_EVAL_SCORE2, Font_Ctr.FontType.AUTO);
	                Font_Ctr.Instance.SetFontParam(bonusCountNum, sceneID, Font_Ctr.LOC_RESULT_EVAL_QNUM, Font_Ctr.FontType.AUTO);
	                Font_Ctr.Instance.SetFontParam(bonusScoreNum, sceneID, Font_Ctr.LOC_RESULT_EVAL_SCORE3, Font_Ctr.FontType.AUTO);
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE:
                        sceneID = Font_Ctr.FNSC_SENTENCE_SCRAMBLE_RESULT;
                        break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.GIVEEXAMPLE:
                        return;
                default:
                        return;
			}

		    // Reached by every mapped case except GIVEEXAMPLE, which returns early.
		    Font_Ctr.Instance.SetFontParam(m_middleNameText, sceneID, Font_Ctr.LOC_RESULT_EVAL_SCENE_NAME, Font_Ctr.FontType.AUTO);
		    Font_Ctr.Instance.SetFontParam(m_smallNameText, sceneID, Font_Ctr.LOC_RESULT_EVAL_TOPIC_NAME, Font_Ctr.FontType.AUTO);
		    Font_Ctr.Instance.SetFontParam(m_commentJp, sceneID, Font_Ctr.LOC_RESULT_EVAL_CHARA_WORDS_JPN, Font_Ctr.FontType.AUTO);
        }

        /// <summary>
        /// Fills the evaluation screen in stages. It decides isListButton, maps the content case to
        /// pattrn while starting the icon and mode-label states, then sets tblCnt equal to pattrn.
        /// tblCnt selects the m_evalType state and is also the index into every per-layout array
        /// (m_questionNums, m_pronunciatis, minigame_score and others), so each array needs an
        /// entry at every index its section uses. Blocks then run by layout group, and the comment,
        /// buttons and judgement effect follow.
        /// </summary>
        public IEnumerator EntryPage()
		{
            isListButton = false;
            // GIVEEXAMPLE never enables the review list and SENTENCESCRAMBLE always does. Every
            // other case enables it only when the game recorded at least one orgPlayError entry.
            if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.GIVEEXAMPLE)
            {
            }
            else if (Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE)
            {
                isListButton = true;
            }
            else
            {
                Debug.Log("その他リザルト画面: カウント数: " + Project.Common.PlayData.Instance.GameResult.orgPlayError.Count);
                if(Project.Common.PlayData.Instance.GameResult.orgPlayError.Count != 0)
                {
                    isListButton = true;
                }
            }

            // Stays 0 for ContentCase.Non and for any case without a branch below, which selects
            // the quiz layout.
            int pattrn = 0;

            switch (Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase)
			{
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION:
                        m_middleNameText.text = "SIMULATION";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("03");
						// For the lpt-driven cases (SIMULATION, READING, ROLEPLAYING) the mode
						// label state is lpt minus one in two digits, so lpt 3 gives "02". An lpt
						// of 3 then selects layout 1, and any other value selects layout 2.
						m_lptMode.View.StartAnimGoStop((m_studyEnd.lpt - 1).ToString("00"));
                        if(m_studyEnd.lpt == 3)
                        {
                            pattrn = 1;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTRODUCTION:
                        m_middleNameText.text = "INTRODUCTION";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        // The small-name text may carry its own UguiInfoComponent. The null check
                        // lets prefabs without one skip this state change.
                        UguiInfoComponent sstLpt = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if(sstLpt != null)
                        {
                            sstLpt.View.StartAnimGoStop("01");
                        }
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("01");
						m_lptMode.View.StartAnimGoStop("non");
                        pattrn = 2;
						break;
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.READING:
                        m_middleNameText.text = "READING";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("01");
						m_lptMode.View.StartAnimGoStop((m_studyEnd.lpt - 1).ToString("00"));
                        if(m_studyEnd.lpt == 3)
                        {
                            pattrn = 1;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PICTURE:
                        m_middleNameText.text = "PICTURE";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("00");
                        Debug.Log("PlayData.Instance.SelectedSayItMode " + Project.Common.PlayData.Instance.SelectedSayItMode);
                        // SetQCRPatern sets the mode label from SelectedSayItMode. Quiz mode then
                        // selects layout 0 and any other mode selects layout 2. PICTURE, NUMBER,
                        // PRONUNCIATION, both TRANSLATION cases and TOEICQUIZ2 follow this rule.
                        SetQCRPatern();
                        if(Project.Common.PlayData.Instance.SelectedSayItMode == Project.Common.PlayData.SayItMode.Quiz)
                        {
                            pattrn = 0;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.NUMBER:
                        m_middleNameText.text = "NUMBER";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("00");
						SetQCRPatern();
                        if(Project.Common.PlayData.Instance.SelectedSayItMode == Project.Common.PlayData.SayItMode.Quiz)
                        {
                            pattrn = 0;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PRONUNCIATION:
                        m_middleNameText.text = "PRONUNCIATION";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("00");
						SetQCRPatern();
                        if(Project.Common.PlayData.Instance.SelectedSayItMode == Project.Common.PlayData.SayItMode.Quiz)
                        {
                            pattrn = 0;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
				case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.GIVEEXAMPLE:
                        m_middleNameText.text = "GIVE EXAMPLE";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        UguiInfoComponent sstGy = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if(sstGy != null)
                        {
                            sstGy.View.StartAnimGoStop("01");
                        }
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("00");
						m_lptMode.View.StartAnimGoStop("non");
                        pattrn = 2;
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Words:
                        m_middleNameText.text = "TRANSLATION";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("00");
						SetQCRPatern();
                        if (Project.Common.PlayData.Instance.SelectedSayItMode == Project.Common.PlayData.SayItMode.Quiz)
                        {
                            pattrn = 0;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Sentences:
                        m_middleNameText.text = "TRANSLATION";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("01");
						SetQCRPatern();
                        if(Project.Common.PlayData.Instance.SelectedSayItMode == Project.Common.PlayData.SayItMode.Quiz)
                        {
                            pattrn = 0;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ1:
                        m_middleNameText.text = "TOEIC QUIZ 1";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						// TOEIC QUIZ 1 always uses layout 0 whatever the SayIt mode, although its
						// mode label still follows the mode.
						SetQCRPatern();
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("04");
                        pattrn = 0;
                        break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ2:
                        m_middleNameText.text = "TOEIC QUIZ 2";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("04");
						SetQCRPatern();
                        if(Project.Common.PlayData.Instance.SelectedSayItMode == Project.Common.PlayData.SayItMode.Quiz)
                        {
                            pattrn = 0;
                        }
                        else
                        {
                            pattrn = 2;
                        }
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.ROLEPLAYING:
                        m_middleNameText.text = "ROLE PLAYING";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("02");
						m_lptMode.View.StartAnimGoStop((m_studyEnd.lpt - 1).ToString("00"));
                        if(m_studyEnd.lpt == 3)
                        {
                            pattrn = 1;
                        }
                        else
                        {
                            pattrn = 2;
                        }
                        Debug.Log("LPT: T..1, LP..2: " + pattrn);
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:
                        m_middleNameText.text = "INTERVIEW";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        UguiInfoComponent sstIv = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if(sstIv != null)
                        {
                            sstIv.View.StartAnimGoStop("01");
                        }
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("04");
						m_lptMode.View.StartAnimGoStop("non");
                        // INTERVIEW uses layout 0. Its question and correct counts are replaced
                        // further down from SwitchCount and MaxPointCount.
                        pattrn = 0;
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE:
                    // Both branches set the same labels and states. Only the layout differs: 3
                    // when PlayData.isOrganization is false, 6 when it is true.
                    if (!Project.Common.PlayData.Instance.isOrganization)
                    {
                        m_middleNameText.text = "SENTENCE SCRAMBLE";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        UguiInfoComponent top01 = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if (top01 != null)
                        {
                            top01.View.StartAnimGoStop("01");
                        }
                        ((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("05");
                        m_lptMode.View.StartAnimGoStop("non");
                        //Quizと同じように見せる
                        pattrn = 3;
                    }
                    else
                    {
                        m_middleNameText.text = "SENTENCE SCRAMBLE";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        UguiInfoComponent top01 = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if (top01 != null)
                        {
                            top01.View.StartAnimGoStop("01");
                        }
                        ((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("05");
                        m_lptMode.View.StartAnimGoStop("non");
                        //通常リザルト表示にする
                        pattrn = 6;
                    }
                        break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PHONICSFESTIVAL:
                        m_middleNameText.text = "PHONICS FESTIVAL";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        UguiInfoComponent top02 = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if(top02 != null)
                        {
                            top02.View.StartAnimGoStop("01");
                        }
						((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("05");
						m_lptMode.View.StartAnimGoStop("non");
						pattrn = 4;
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING:
                        m_middleNameText.text = "瞬間タッチ";
                        m_smallNameText.text = Project.Common.PlayData.Instance.StudyEnd.middleItemName;
                        UguiInfoComponent top03 = m_smallNameText.GetComponent<UguiInfoComponent>();
                        if(top03 != null)
                        {
                            top03.View.StartAnimGoStop("01");
                        }
                        ((AbsoluteLayout)m_icon.View).StartAllAnimGoStop("05");
						m_lptMode.View.StartAnimGoStop("non");
                        //２種類に分ける
						pattrn = 5;
						break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.Non:
					break;
			}


            // The switch covers every value pattrn can take, so tblCnt always ends equal to pattrn
            // and its initial 1 is never kept. The m_evalType state "00" to "06" is started to
            // match.
            int tblCnt = 1;

            switch (pattrn)
            {
                case 0:
                    tblCnt = 0;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("00");
                    break;
                case 1:
                    tblCnt = 1;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("01");
                    Debug.Log("tblCnt: " + tblCnt);
                    break;
                case 2:
                    tblCnt = 2;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("02");
                    break;
                case 3:
                    tblCnt = 3;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("03");
                    break;
                case 4:
                    tblCnt = 4;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("04");
                    break;
                case 5:
                    tblCnt = 5;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("05");
                    break;
                case 6:
                    tblCnt = 6;
                    ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("06");
                    break;
            }
      
            // One frame passes after the layout state is started and before its numbers are
            // written.
            yield return null;
            // Layouts 0, 3, 4, 5 and 6 show question and correct counts. Layout 3 takes the
            // judgement-based branch, the others the count comparison. For SENTENCESCRAMBLE
            // (layouts 3 and 6) these counters are written again later from MiniGameEnd.
            bool isTbl = false;

            if (tblCnt == 0)  isTbl = true;
            if (tblCnt == 3)  isTbl = true;
            if (tblCnt == 4)  isTbl = true;
            if (tblCnt == 5)  isTbl = true;
            if (tblCnt == 6)  isTbl = true;

            var workRqst = Project.Common.PlayData.Instance.ORGEndRequest;

            if (isTbl)
            {
                //テスト通常以外の問題数と正解数
                if (tblCnt != 3)
                {
                    //面談
                    if (Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW)
                    {
                        // For INTERVIEW the record's counts are replaced before the shared
                        // clamping: SwitchCount becomes the question count and MaxPointCount the
                        // correct count.
                        m_studyEnd.questionsNum = Project.Common.PlayData.Instance.SwitchCount;
                        m_studyEnd.correctNum = Project.Common.PlayData.Instance.MaxPointCount;
                        Debug.Log("Interview: カウント:正解数: " + m_studyEnd.correctNum);
                    }

                    Debug.Log("m_studyEnd.questionsNum : " + m_studyEnd.questionsNum);
                    
                    // A count of -1 is shown as 0 and anything above 99 is shown as 99; for
                    // example, 120 questions display as 99.
                    int questionNum = m_studyEnd.questionsNum;
                    if (m_studyEnd.questionsNum == -1)
                    {
                        questionNum = 0;
                    }
                    else if (questionNum > QUESTION_NUM_LIMIT)
                    {
                        questionNum = QUESTION_NUM_LIMIT;
                    }
                    
                    m_questionNums[tblCnt].SetNumber(questionNum);

                    int correctCnt = m_studyEnd.correctNum;
                    if (m_studyEnd.correctNum == -1)
                    {
						correctCnt = 0;
                    }
                    else if (correctCnt > QUESTION_NUM_LIMIT)
                    {
                        correctCnt = QUESTION_NUM_LIMIT;
                    }

                    // Equal clamped counts switch the row to its rainbow state and write to the
                    // rainbow counter; unequal counts use the plain counter. For example, 10 of 10
                    // takes the rainbow path and 7 of 10 the plain one.
                    if (questionNum == correctCnt)
                    {
                        ((AbsoluteLayout)m_correctRainbowView[tblCnt].View).StartAllAnimGoStop("01");
                        Debug.Log("m_studyEnd.correctNum 1: 3択: " + correctCnt);
                        m_correctRainbowNums[tblCnt].SetNumber(1);
                        m_correctRainbowNums[tblCnt].SetNumber(correctCnt);
                    }
                    else
                    {
                        m_correctNums[tblCnt].SetNumber(1);
                        Debug.Log("m_studyEnd.correctNum 2: 3択: " + correctCnt);
                        m_correctNums[tblCnt].SetNumber(correctCnt);
                    }
                }
                else
                {
                    // Layout 3 shows only the correct count, clamped the same way. It chooses the
                    // rainbow state ("01") or the plain state ("00") by judgement == 1 instead of
                    // by comparing counts.
                    int correctCnt = m_studyEnd.correctNum;
                    if (m_studyEnd.correctNum == -1)
                    {
						correctCnt = 0;
                    }
                    else if (correctCnt > QUESTION_NUM_LIMIT)
                    {
                        correctCnt = QUESTION_NUM_LIMIT;
                    }

					if (m_studyEnd.judgement == 1)
					{
                        //全問正解
						((AbsoluteLayout)m_correctRainbowView[tblCnt].View).StartAllAnimGoStop("01");
                        Debug.Log("m_studyEnd.correctNum 1: " + correctCnt);
                        m_correctRainbowNums[tblCnt].SetNumber(correctCnt);
					}
					else
					{
                        //それ以外
						((AbsoluteLayout)m_correctRainbowView[tblCnt].View).StartAllAnimGoStop("00");
						m_correctNums[tblCnt].SetNumber(1);
                        Debug.Log("m_studyEnd.correctNum 2: " + correctCnt);
						m_correctNums[tblCnt].SetNumber(correctCnt);
					}

                }
            }

            // Speech ratings (pronunciation, impression, fluency) are shown only for layouts 0, 1
            // and 2, each read from m_studyEnd.
            isTbl = false;

            if (tblCnt == 0) isTbl = true;
            if (tblCnt == 1) isTbl = true;
            if (tblCnt == 2) isTbl = true;

            if (isTbl)
            {
                Debug.Log("発話評価: " + isTbl);
                //発音評価
                int getPronunciation = m_studyEnd.pronunciationEval;
                string getPronunciationStr = "";

                // A rating of 5 or less maps to the state one below its value; higher ratings keep
                // their own value. So 3 becomes "02", 5 becomes "04" and 7 becomes "07". The
                // impression and fluency ratings below use the same mapping.
                if (getPronunciation <= 5)
                {
                    getPronunciationStr = (getPronunciation - 1).ToString("00");
                }
                else
                {
                    getPronunciationStr = getPronunciation.ToString("00");
                }

                m_pronunciatis[tblCnt].View.StartAnimGoStop(getPronunciationStr);
                Debug.Log("発音ランク: " + getPronunciation);

                //印象評価
                int getImpressionEval = m_studyEnd.impressionEval;
                string getImpressionEvalStr = "";

                if (getImpressionEval <= 5)
                {
                    getImpressionEvalStr = (getImpressionEval - 1).ToString("00");
                }
                else
                {
                    getImpressionEvalStr = getImpressionEval.ToString("00");
                }

                m_impressionEval[tblCnt].View.StartAnimGoStop(getImpressionEvalStr);
                Debug.Log("印象ランク: " + getImpressionEval);

                //流暢さ
                int getFluencyEval = m_studyEnd.fluencyEval;
                string getFluencyEvalStr = "";

                if (getFluencyEval <= 5)
                {
                    getFluencyEvalStr = (getFluencyEval - 1).ToString("00");
                }
                else
                {
                    getFluencyEvalStr = getFluencyEval.ToString("00");
                }

                m_fluencyEval[tblCnt].View.StartAnimGoStop(getFluencyEvalStr);
                Debug.Log("流暢ランク: " + getFluencyEval);
            }

            isTbl = false;

            // The conversation-content rating appears only in layouts 0 and 1.
            if (tblCnt == 0) isTbl = true;
            if (tblCnt == 1) isTbl = true;

            if (isTbl)
            {
                //会話評価
                int getTalk = m_studyEnd.talkEval;

                string getTalkStr = "";

                // Values up to 4 map to the state one below, so 4 becomes "03". Values above 4
                // keep their own number, so 6 becomes "06".
                if (getTalk <= 4)
                {
                    getTalkStr = (getTalk - 1).ToString("00");
                }
                else if(getTalk == -1)
                {
                    getTalk = 3;
                    getTalkStr = getTalk.ToString("00");
                }
                else
                {
                    getTalkStr = getTalk.ToString("00");
                }

                m_contentEvaluations[tblCnt].View.StartAnimGoStop(getTalkStr);
                Debug.Log("会話内容ランク: " + getTalk);
            }


            isTbl = false;

            // Layouts 3 and 4 show the mini-game score, level multiplier and total. Only layout 4
            // also shows the time bonus. Every score is capped at SCORE_LIMIT, 99999999.
            if (tblCnt == 3)  isTbl = true;
            if (tblCnt == 4)  isTbl = true;

            if (isTbl)
            {
                int getMiniScore = 0;
                string magnificationCalc = "";

                minigame_score[tblCnt].SetNumber(1);
                getMiniScore = Project.Common.PlayData.Instance.MiniGameEnd.score;
                if (getMiniScore > SCORE_LIMIT)
                {
                    getMiniScore = SCORE_LIMIT;
                }
                minigame_score[tblCnt].SetNumber(getMiniScore);

                if (tblCnt == 4)
                {
                    minigame_timeBonusScore[tblCnt].SetNumber(1);
                    getMiniScore = Project.Common.PlayData.Instance.MiniGameEnd.timeBonusScore;
                    if (getMiniScore > SCORE_LIMIT)
                    {
                        getMiniScore = SCORE_LIMIT;
                    }
                    minigame_timeBonusScore[tblCnt].SetNumber(getMiniScore);  
                }

                // The level multiplier's string form is split on '.', so 1.5 gives ["1","5"] and 2
                // gives ["2"]. Both digit images are reset to "00" before any digit is written.
                string[] strMagnification = Project.Common.PlayData.Instance.MiniGameStart.levelMagnification.ToString().Split('.');

                // These child paths are looked up by object name on every use, so renaming the
                // multiplier prefab's children would break this block.
                minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_1 (AbsoluteLayout)/num_l_ws (ImageView)").GetComponent<UguiInfoComponent>().View.StartAnimGoStop("00");
                minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_2 (AbsoluteLayout)/num_l_ws (ImageView)").GetComponent<UguiInfoComponent>().View.StartAnimGoStop("00");
                
                Debug.Log("strMagnification " + strMagnification.Length);

                // The fraction digit is written to numx_l_ws_1 only when the text after the point
                // parses below 10. So 1.5 shows "05", while 1.25 parses to 25 and leaves that
                // image at "00".
                if (strMagnification.Length == 2)
                {
                    int formCng_OP = 0;
                    int.TryParse(strMagnification[1], out formCng_OP);
                    if (formCng_OP < 10)
                    {
                        minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_1 (AbsoluteLayout)/num_l_ws (ImageView)").GetComponent<UguiInfoComponent>().View.StartAnimGoStop(formCng_OP.ToString("00"));
                    }
                }

                int formCnt = 0;
                int.TryParse(strMagnification[0], out formCnt);
                // The whole part is capped at 99. Below 10 it is a single digit on numx_l_ws_2,
                // and the mark image loses its UguiInfoComponent so its RectTransform can be
                // placed directly at x -75 and rotated 45 degrees.
                if (formCnt >= 100)
                {
                    formCnt = 99;
                }
                
                if (formCnt < 10)
                {
                    minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_2 (AbsoluteLayout)/num_l_ws (ImageView)").GetComponent<UguiInfoComponent>().View.StartAnimGoStop(formCnt.ToString("00"));
                    var nasgarAsaAsaWa = minigame_levelMultiplier[tblCnt].transform.Find("tbl_reward_item_mark (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
                    var nasgarAsaAsaWaRect =  nasgarAsaAsaWa.GetComponent<RectTransform>();
                    Destroy(nasgarAsaAsaWa);
                    nasgarAsaAsaWaRect.anchoredPosition = new Vector2(-75, 0);
                    nasgarAsaAsaWaRect.localRotation = Quaternion.Euler(0,0,45);
                }
                else
                {
                    Debug.Log("1０を超えた");
                    // For 10 to 99 the tens digit goes first onto numx_l_ws_2; 12 gives temp 1.
                    // The original image is later switched to the ones digit (12 % 10 = 2), and
                    // the mark moves further left to x -103 to make room for two digits.
                    int temp = formCnt / 10;
                    Debug.Log(temp);
                    minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_2 (AbsoluteLayout)/num_l_ws (ImageView)").GetComponent<UguiInfoComponent>().View.StartAnimGoStop(temp.ToString("00"));

                    yield return null;

                    // The clone is taken one frame after the tens digit was set, placed at x -77,
                    // and its digit image is detached from its UguiInfoComponent. Its uvRect x is
                    // then shifted by temp multiples of a fixed step, so the clone keeps its own
                    // digit while the original changes.
                    GameObject Add = GameObject.Instantiate(minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_2 (AbsoluteLayout)").gameObject);
                    Add.transform.SetParent(minigame_levelMultiplier[tblCnt].transform, false);
                    Add.GetComponent<RectTransform>().anchoredPosition = new Vector2(-77, 0);
                    var test = Add.transform.Find("num_l_ws (ImageView)").GetComponent<UguiInfoComponent>();
                    Debug.Log("cmp1 " + test + ":" + Add.name);
                    var nasgarAsaAsaWaRect =  test.GetComponent<RectTransform>();
                    Destroy(test);
                    nasgarAsaAsaWaRect.anchoredPosition = new Vector2(-12, 16);
                    RawImageEx message = nasgarAsaAsaWaRect.GetComponent<RawImageEx>();
                    message.uvRect = new Rect(message.uvRect.x + temp * 0.025390629f, message.uvRect.y, message.uvRect.width, message.uvRect.height);

                    int temp2 = formCnt % 10;

                    minigame_levelMultiplier[tblCnt].transform.Find("numx_l_ws_2 (AbsoluteLayout)/num_l_ws (ImageView)").GetComponent<UguiInfoComponent>().View.StartAnimGoStop(temp2.ToString("00"));
                    var nasgarAsaAsaWao = minigame_levelMultiplier[tblCnt].transform.Find("tbl_reward_item_mark (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
                    var nasgarAsaAsaWaoRect =  nasgarAsaAsaWao.GetComponent<RectTransform>();
                    Destroy(nasgarAsaAsaWao);
                    nasgarAsaAsaWaoRect.anchoredPosition = new Vector2(-103, 0);
                    nasgarAsaAsaWaoRect.localRotation = Quaternion.Euler(0,0,45);
                }

                // The total score uses the same SCORE_LIMIT cap as the score and time bonus above.
                minigame_totalScore[tblCnt].SetNumber(1);
                getMiniScore = Project.Common.PlayData.Instance.MiniGameEnd.totalScore;
                if (getMiniScore > SCORE_LIMIT)
                {
                    getMiniScore = SCORE_LIMIT;
                }
                minigame_totalScore[tblCnt].SetNumber(getMiniScore);
            }

            // Layout 5 (LIGHTNING) shows the answer rate, the clear and average times with their
            // best records, and the score breakdown.
            if (tblCnt == 5)
            {
                //理解度
                int getAccuracy = m_studyEnd.accuracy;

                // judgement 0 shows the plain rate clamped to 0–99. Any other judgement switches
                // to the rainbow frame and allows up to 100, so 100 can appear only in the rainbow
                // counter.
                if (m_studyEnd.judgement == 0)
                {
                    if (getAccuracy < 0)
                    {
                        getAccuracy = 0;
                    }
                    else if (getAccuracy > QUESTION_NUM_LIMIT)
                    {
                        getAccuracy = QUESTION_NUM_LIMIT;
                    }

                    answerRateNum.SetNumber(1);
                    Debug.Log("answerRateNum : " + getAccuracy);
                    answerRateNum.SetNumber(getAccuracy);
                }
                else
                {
                    if (getAccuracy < 0)
                    {
                        getAccuracy = 0;
                    }
                    else if (getAccuracy > 100)
                    {
                        getAccuracy = 100;
                    }

                    ((AbsoluteLayout)answerRateRainbowController.View).StartAllAnimGoStop("01");
                    Debug.Log("answerRateRainbowController : " + getAccuracy);
                    answerRateRainbowNum.SetNumber(1);
                    answerRateRainbowNum.SetNumber(getAccuracy);
                }

                //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
                //所要時間
                //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
                if (m_studyEnd.bestTime == 0)
                {
                    //ベストTIMEの初記録
                    ((AbsoluteLayout)totalTimeTbl.View).StartAllAnimGoStop("01");

                    // A bestTime of 0 selects the "01" table state and writes only the current
                    // time. Otherwise the "00" state shows both current and best. The current time
                    // always comes from ORGEndRequest.minigameTotalTime.
                    SetClearTime(Project.Common.PlayData.Instance.ORGEndRequest.minigameTotalTime);
                }
                else
                {
                    ((AbsoluteLayout)totalTimeTbl.View).StartAllAnimGoStop("00");
                    SetClearTime(Project.Common.PlayData.Instance.ORGEndRequest.minigameTotalTime);
                    SetBestClearTime(m_studyEnd.bestTime);
                }

                //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
                //レスポンス
                //＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝＝
                if (m_studyEnd.bestAverageTime == 0)
                {
                    //ベストTIMEの初記録
                    ((AbsoluteLayout)averageTimeTbl.View).StartAllAnimGoStop("01");
                    // When bestAverageTime is 0, the "01" state is used and the first inner on/off
                    // block is set to "00". Its time_sec child then loses its UguiInfoComponent
                    // and is moved to x 102 before the average is written.
                    var ws3 = averageTimeTbl.transform.Find("tbl_time_sec_onoff1 (AbsoluteLayout)").GetComponent<UguiInfoComponent>();

                    ((AbsoluteLayout)ws3.View).StartAllAnimGoStop("00");


                    if (ws3 != null)
                    {
                        var NAKI = ws3.transform.Find("time_sec (AbsoluteLayout)").GetComponent<UguiInfoComponent>();
                        var huhuf = NAKI.GetComponent<RectTransform>();
                        Destroy(NAKI);
                        huhuf.anchoredPosition = new Vector2(102, 0);
                    }
                    SetAveTime(m_studyEnd.averageTime);
                }
                else
                {
                    // With a recorded best, the table's "00" state shows both the current average
                    // and the best average.
                    averageTimeTbl.View.StartAnimGoStop("00");
                    SetAveTime(m_studyEnd.averageTime);
                    SetBestAveTime(m_studyEnd.bestAverageTime);
                }



                // Score, combo score and bonus score are capped at SCORE_LIMIT and formatted with
                // group separators; 1234567 becomes "1,234,567" under a comma-grouping culture.
                // Best-fit sizing up to 23 keeps long values inside the text box.
                int score = Project.Common.PlayData.Instance.MiniGameEnd.score;
                if (score > SCORE_LIMIT)
                {
                    score = SCORE_LIMIT;
                }
				string buf = string.Format("{0:#,0}", score );
                scoreNum.text = buf;
                scoreNum.resizeTextForBestFit = true;
                scoreNum.resizeTextMaxSize = 23;

                // Counts are capped at 99 so they stay within two digits.
                int comboCount = Project.Common.PlayData.Instance.MiniGameEnd.comboCount;
                if (comboCount >= 100)
                {
                    comboCount = 99;
                }
                comboCountNum.text = comboCount.ToString();

                int comboScore = Project.Common.PlayData.Instance.MiniGameEnd.comboScore;
                if (comboScore > SCORE_LIMIT)
                {
                    comboScore = SCORE_LIMIT;
                }
				string compoScoreText = string.Format("{0:#,0}", comboScore );
				comboScoreNum.text = compoScoreText;
                comboScoreNum.resizeTextForBestFit = true;
                comboScoreNum.resizeTextMaxSize = 23;

                // The bonus count is the sum of lighningCount and lighningCount2, capped at 99.
                int lighningCount = Project.Common.PlayData.Instance.MiniGameEnd.lighningCount  + Project.Common.PlayData.Instance.MiniGameEnd.lighningCount2;
                if (lighningCount >= 100)
                {
                    lighningCount = 99;
                }
                bonusCountNum.text = lighningCount.ToString();

                int lightningScoer = Project.Common.PlayData.Instance.MiniGameEnd.lighningScore;
                if(lightningScoer > SCORE_LIMIT)
                {
                    lightningScoer = SCORE_LIMIT;
                }
                string lightningScoreText = string.Format("{0:#,0}", lightningScoer );
                bonusScoreNum.text = lightningScoreText;
                bonusScoreNum.resizeTextForBestFit = true;
                bonusScoreNum.resizeTextMaxSize = 23;

                int totalScoorGet = Project.Common.PlayData.Instance.MiniGameEnd.totalScore;
                if (totalScoorGet > SCORE_LIMIT)
                {
                    totalScoorGet = SCORE_LIMIT;
                }
                totalScoreNum.SetNumber(1);
                totalScoreNum.SetNumber(totalScoorGet);
            }

            //単語並び替え専用
            if (Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE)
            {
                // SENTENCESCRAMBLE (layout 3 or 6) rewrites the question and correct counters from
                // MiniGameEnd rather than m_studyEnd, and shows the total score in the five _ORGSS
                // digit images.
                int questionNum = Project.Common.PlayData.Instance.MiniGameEnd.questionsNum;
                int correctCnt = Project.Common.PlayData.Instance.MiniGameEnd.correctNum;
                int totalScorr = Project.Common.PlayData.Instance.MiniGameEnd.totalScore;
                int minCount = 0;

                //質問数
                if (questionNum < 0)
                {
                    minCount = 0;
                }
                else if (questionNum > QUESTION_NUM_LIMIT)
                {
                    minCount = QUESTION_NUM_LIMIT;
                }
                else
                {
                    minCount = questionNum;
                }
                m_questionNums[tblCnt].SetNumber(minCount);

                //正解数
                if (correctCnt < 0)
                {
                    minCount = 0;
                }
                else if (correctCnt > QUESTION_NUM_LIMIT)
                {
                    minCount = QUESTION_NUM_LIMIT;
                }
                else
                {
                    minCount = correctCnt;
                }
                // The rainbow choice compares the raw question and correct counts; 8 of 8 takes
                // the rainbow row.
                if (questionNum == correctCnt)
                {
						((AbsoluteLayout)m_correctRainbowView[tblCnt].View).StartAllAnimGoStop("01");
                        m_correctRainbowNums[tblCnt].SetNumber(1);
                        m_correctRainbowNums[tblCnt].SetNumber(correctCnt);
                }
                else
                {
                    m_correctNums[tblCnt].SetNumber(1);
                    m_correctNums[tblCnt].SetNumber(correctCnt);
                }
                
                //トータルスコア
                if(totalScorr < 0)
                {
                    minCount = 0;
                }
                else if(totalScorr >= 100000)
                {
                    minCount = 99999;
                }
                else
                {
                    minCount = totalScorr;
                }

                // On judgement 0 the last digit's UguiInfoComponent is destroyed, its RawImageEx
                // uvRect, position and size are set directly to a fixed texture region, and the
                // other four digit images are hidden.
                if(m_studyEnd.judgement == 0)
                {
                    //失敗だったら
                    RawImageEx message = totalTimeFew2_ORGSS.GetComponent<RawImageEx>();
				    RectTransform rect2 = totalTimeFew2_ORGSS.GetComponent< RectTransform >();
                    Destroy(totalTimeFew2_ORGSS);
                    message.uvRect = new Rect(0.2773438f,0.5869141f,0.02148438f,0.02148438f); 
				    rect2.anchoredPosition = new Vector2(-6, 8);	
                    rect2.sizeDelta = new Vector2(22,22);

                    totalTimeFew1_ORGSS.View.enabled = false;
                    totalTimePoint_ORGSS.View.enabled = false;
                    totalTimeInt2_ORGSS.View.enabled = false;
                    totalTimeInt1_ORGSS.View.enabled = false;
                    totalTimeInt0_ORGSS.View.enabled = false;
                }
                else
                {
				    // The score is split into five decimal digits, lowest first, so 1234 gives 4,
				    // 3, 2, 1, 0. The top image is hidden when its digit is 0, and the next one
				    // too when it is also 0. So 234 shows three digits, while 1204 keeps its inner
				    // zero.
				    int temp2 = minCount % 10;
				    int temp3 = (minCount/10) % 10;
				    int temp4 = (minCount/100) % 10;
				    int temp5 = (minCount/1000) % 10;
				    int temp6 = (minCount/10000) % 10;

				    totalTimeFew2_ORGSS.View.StartAnimGoStop(temp2.ToString("00"));
				    totalTimeFew1_ORGSS.View.StartAnimGoStop(temp3.ToString("00"));
				    totalTimeInt2_ORGSS.View.StartAnimGoStop(temp4.ToString("00"));
				    totalTimeInt1_ORGSS.View.StartAnimGoStop(temp5.ToString("00"));
				    totalTimeInt0_ORGSS.View.StartAnimGoStop(temp6.ToString("00"));

				    if(temp6 == 0)
				    {
					    totalTimeInt0_ORGSS.View.enabled = false;
					    if(temp5 == 0)
					    {
						    totalTimeInt1_ORGSS.View.enabled = false;
					    }
				    }
                }
            }

            // One more frame passes before the comment, buttons and effects are set up.
            yield return null;

            //コメント文
            m_commentJp.GetComponent<RectTransform>().sizeDelta = new Vector2(420,142);
			// The comment box is resized to 420x142 before its text is set. SENTENCESCRAMBLE and
			// LIGHTNING take their comment from judgement, PHONICSFESTIVAL from correctNum, and
			// every other case from the four speech ratings.
			string getCommnent = "";

            switch(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase)
            {
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE:
                    getCommnent = EvalComment.GetCommnentORG_SentenceScramble(m_studyEnd.judgement);
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PHONICSFESTIVAL:
                    getCommnent = EvalComment.GetCommnentORG_PhonicsFestival(m_studyEnd.correctNum);
                    break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING:
                    getCommnent = EvalComment.GetCommnentORG_LIGHTNING(m_studyEnd.judgement);
                    break;
                default:
                    getCommnent = EvalComment.GetCommnentORG(m_studyEnd.pronunciationEval, m_studyEnd.impressionEval, m_studyEnd.fluencyEval, m_studyEnd.talkEval);
                    break;
            }

			// The text is set through a TextControl component fetched from this same GameObject,
			// so the prefab must carry one.
			GetComponent< Project.Common.TextControl >().SetText( m_commentJp, getCommnent );

			m_root.StartAllAnimGoStop("go_eval_pattern", "st_stop_k01");

            //次へボタンとリトライボタン＆評価
			if( !isListButton )
			{
				((AbsoluteLayout)m_returnButtons.View).StartAllAnimGoStop("06");
				((AbsoluteLayout)m_buttonController.View).StartAllAnimGoStop("go_in_k02", "st_stop_k02");

				// Without a review list the buttons appear at once, with retry and next-lesson
				// shown and next hidden. The next-lesson button is made invalid when there is no
				// lesson list or the current index is the last one; index 4 of 5 lessons gives 4 +
				// 1 >= 5.
				m_retryButton.View.enabled = true;
				m_nextButton.View.enabled = false;
				m_nextQuestButton.View.enabled = true;	

                if(Project.Common.PlayData.Instance.isOrganizationLessonLists == null)
                {
                    m_nextQuestButton.GetComponent<LayoutUGUIButton>().SetValid(false);
                }
                else if(Project.Common.PlayData.Instance.isOrganizationCount + 1 >= Project.Common.PlayData.Instance.isOrganizationLessonLists.contens.Count)
                {
                    m_nextQuestButton.GetComponent<LayoutUGUIButton>().SetValid(false);
                }	
			}
            // Layouts 5 and 6 start the judgement animation from "st_wait_k01", all other layouts
            // from "st_wait".
            if(pattrn == 6)
            {
                ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("st_wait_k01", "go_judgement");
            }
            else if(pattrn == 5)
            {
                ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("st_wait_k01", "go_judgement");
            }
            else
            {
                ((AbsoluteLayout)m_evalType.View).StartAllAnimGoStop("st_wait", "go_judgement");
            }
			
            // judgement 0 plays the m_Effects2 logo and any other value plays m_Effects; layout 1
            // swaps the two. The chosen effect runs its one-shot pair, the coroutine waits until
            // no non-looping animation is playing, and then the looping "logo" to "loen" pair
            // starts.
            bool isMinigame = false;

            if (m_studyEnd.judgement == 0)
            {
                isMinigame = true;
            }
            else
            {
                isMinigame = false;
            }

            if(pattrn == 1)
            {
                if (m_studyEnd.judgement == 0)
                {
                    isMinigame = false;
                }
                else
                {
                    isMinigame = true;
                }
            }
            
            if (isMinigame)
            {
                yield return null;
                ((AbsoluteLayout)m_Effects2[tblCnt].View).StartAllAnimGoStop("st_wait","st_stop");
                while ( ((AbsoluteLayout)m_Effects2[tblCnt].View).IsPlayingAllNotLoop() == true) { yield return null; }
                Debug.Log("m_Effects3");
				((AbsoluteLayout)m_Effects2[tblCnt].View).StartAllAnimLoop("logo", "loen");
            }
            else
            {
                yield return null;
                ((AbsoluteLayout)m_Effects[tblCnt].View).StartAllAnimGoStop("st_wait","st_stop");
                while ( ((AbsoluteLayout)m_Effects[tblCnt].View).IsPlayingAllNotLoop() == true) { yield return null; }
                Debug.Log("m_Effects4");
				((AbsoluteLayout)m_Effects[tblCnt].View).StartAllAnimLoop("logo", "loen");
            }

            Debug.Log(pattrn + ":" + m_studyEnd.pronunciationEval + ":" + m_studyEnd.impressionEval + ":" + m_studyEnd.fluencyEval);

            StartCoroutine(DelayPlayBGM());
		}

        //============================
        // 所要時間処理
        //============================
		public void SetClearTime(int inData)
		{

            // Writes a time into the six totalTime digit images. On judgement 0 the last digit is
            // replaced by a fixed texture region and the rest are hidden, ignoring inData.
            // Otherwise the value is rounded at the ones place (+5 then /10), capped, and split
            // into five digits lowest first. For example, 12345 becomes 12350, then 1235: few2 5,
            // few1 3, int2 2, int1 1, int0 0 (hidden). int1 is hidden only when it and the digit
            // above are both 0, so 2345 becomes 235 and hides int1 and int0.
            if (m_studyEnd.judgement == 0)
            {
                //失敗だったら
                RawImageEx message = totalTimeFew2.GetComponent<RawImageEx>();
				RectTransform rect2 = totalTimeFew2.GetComponent< RectTransform >();
                Destroy(totalTimeFew2);
                message.uvRect = new Rect(0.2773438f,0.5869141f,0.02148438f,0.02148438f); 
				rect2.anchoredPosition = new Vector2(-6, 8);	
                rect2.sizeDelta = new Vector2(22,22);

                totalTimeFew1.View.enabled = false;
                totalTimePoint.View.enabled = false;
                totalTimeInt2.View.enabled = false;
                totalTimeInt1.View.enabled = false;
                totalTimeInt0.View.enabled = false;
                return;
            }

            Debug.Log("SetBestClearTime " + inData);

            float totalTimeGet = inData;
            totalTimeGet = totalTimeGet + 5;

            //9999.99を超えない様にする
            if (totalTimeGet >= 1000000)
            {
                // Capping at 999999 leaves at most 99999 after the division by 10, which fits the
                // five digit images.
                totalTimeGet = 999999;
            }

            // The (int) cast applies before the division, so the float is truncated to an integer
            // first.
            int cell = (int)totalTimeGet / 10;

            Debug.Log("cell val " + cell);

            int temp2 = cell % 10;
            cell = cell / 10;
            totalTimeFew2.View.StartAnimGoStop(temp2.ToString("00"));

            int temp3 = cell % 10;
            cell = cell / 10;
            totalTimeFew1.View.StartAnimGoStop(temp3.ToString("00"));

            int temp4 = cell % 10;
            cell = cell / 10;
            totalTimeInt2.View.StartAnimGoStop(temp4.ToString("00"));
            
            int temp5 = cell % 10;
            cell = cell / 10;
            totalTimeInt1.View.StartAnimGoStop(temp5.ToString("00"));

            if (((cell % 10) == 0) && (temp5 == 0))
            {
                totalTimeInt1.View.enabled = false;
            }
            
            int temp6 = cell % 10;
            cell = cell / 10;
            totalTimeInt0.View.StartAnimGoStop(temp6.ToString("00"));

            if (temp6 == 0)
            {
                totalTimeInt0.View.enabled = false;
            }
        }

		/// <summary>
		/// Uses the same rounding, cap and digit split as SetClearTime but writes the best-time
		/// images and has no judgement check. EntryPage calls it only when bestTime is nonzero.
		/// </summary>
		public void SetBestClearTime( int inData)
		{
            Debug.Log("SetBestClearTime " + inData);

            float totalTimeGet = inData;

            totalTimeGet = totalTimeGet + 5;

            //9999.99を超えない様にする
            if (totalTimeGet >= 1000000)
            {
                totalTimeGet = 999999;
            }

            int cell = (int)totalTimeGet / 10;

            Debug.Log("cell val " + cell);

            int temp2 = cell % 10;
            cell = cell / 10;
            bastTotalTimeFew2.View.StartAnimGoStop(temp2.ToString("00"));

            int temp3 = cell % 10;
            cell = cell / 10;
            bastTotalTimeFew1.View.StartAnimGoStop(temp3.ToString("00"));

            int temp4 = cell % 10;
            cell = cell / 10;
            bestTotalTimeInt2.View.StartAnimGoStop(temp4.ToString("00"));
            
            int temp5 = cell % 10;
            cell = cell / 10;
            bestTotalTimeInt1.View.StartAnimGoStop(temp5.ToString("00"));
            

            if (((cell % 10) == 0) && (temp5 == 0))
            {
                bestTotalTimeInt1.View.enabled = false;
            }

            int temp6 = cell % 10;
            cell = cell / 10;
            bestTotalTimeInt0.View.StartAnimGoStop(temp6.ToString("00"));

            if (temp6 == 0)
            {
                bestTotalTimeInt0.View.enabled = false;
            }



        }

		/// <summary>
		/// Writes the average response time into four digit images. Exactly 0 takes the same
		/// texture-replacement path that SetClearTime uses for judgement 0. Otherwise the value
		/// gets +5, a cap of 99999, truncation and /10, then four digits lowest first, with the top
		/// digit hidden when it is 0. For example, 1234.6 becomes 1239.6, then 1239, then 123: few2
		/// 3, few1 2, int2 1, int1 0 (hidden).
		/// </summary>
		public void SetAveTime( float inData)
		{
            Debug.Log("SetAveTime " + inData);
            
            if (inData == 0)
            {
                //失敗だったら
                RawImageEx message = averageTimeFew2.GetComponent<RawImageEx>();
				RectTransform rect2 = averageTimeFew2.GetComponent< RectTransform >();
                Destroy(averageTimeFew2);
                message.uvRect = new Rect(0.2773438f,0.5869141f,0.02148438f,0.02148438f); 
				rect2.anchoredPosition = new Vector2(-6, 8);	
                rect2.sizeDelta = new Vector2(22,22);

                averageTimeFew1.View.enabled = false;
                averageTimePoint.View.enabled = false;
                averageTimeInt2.View.enabled = false;
                averageTimeInt1.View.enabled = false;
                return;
            }

            float workAverageTime = inData;

            workAverageTime += 5;
            //9999.99を超えない様にする
            if (workAverageTime >= 100000)
            {
                workAverageTime = 99999;
            }
            int cell = (int)workAverageTime / 10;

            Debug.Log("cell val " + cell);

            int temp2 = cell % 10;
            cell = cell / 10;
            averageTimeFew2.View.StartAnimGoStop(temp2.ToString("00"));

            int temp3 = cell % 10;
            cell = cell / 10;
            averageTimeFew1.View.StartAnimGoStop(temp3.ToString("00"));

            int temp4 = cell % 10;
            cell = cell / 10;
            averageTimeInt2.View.StartAnimGoStop(temp4.ToString("00"));

            int temp5 = cell % 10;
            cell = cell / 10;
            averageTimeInt1.View.StartAnimGoStop(temp5.ToString("00"));

            if(temp5 == 0)
            {
                averageTimeInt1.View.enabled = false;
            }
        }

		/// <summary>
		/// Best-average counterpart of SetAveTime without the zero case. EntryPage calls it only
		/// when bestAverageTime is nonzero.
		/// </summary>
		public void SetBestAveTime( float inData)
		{
            Debug.Log("SetBestAveTime " + inData);

            float workAverageTime = inData;

            workAverageTime += 5;
            //9999.99を超えない様にする
            if (workAverageTime >= 100000)
            {
                workAverageTime = 99999;
            }
            int cell = (int)workAverageTime / 10;

            Debug.Log("cell val " + cell);

            int temp2 = cell % 10;
            cell = cell / 10;
            bestAverageTimeFew2.View.StartAnimGoStop(temp2.ToString("00"));

            int temp3 = cell % 10;
            cell = cell / 10;
            bastAverageTimeFew1.View.StartAnimGoStop(temp3.ToString("00"));

            int temp4 = cell % 10;
            cell = cell / 10;
            bestAverageTimeInt2.View.StartAnimGoStop(temp4.ToString("00"));

            int temp5 = cell % 10;
            cell = cell / 10;
            bestAverageTimeInt1.View.StartAnimGoStop(temp5.ToString("00"));

            if(temp5 == 0)
            {
                bestAverageTimeInt1.View.enabled = false;
            }
        }

        /// <summary>
        /// Counts a number up to score over several frames with a growing step. The shown values
        /// are 0, 1, 12, 33, 64 and so on, as the step rises by 10 each frame. The exact score is
        /// set once the running value reaches or passes it. A score of 0 or less skips the loop and
        /// sets the value at once.
        /// </summary>
        IEnumerator ScoreCounter(LayoutUGUINumber number, int score)
        {
            int workScore = 0;
            int addCnt = 1;
            int addScore = 10;

            while(workScore < score)
            {
                number.SetNumber(workScore);
                workScore += addCnt;
                addCnt += addScore;
                yield return null;
            }

            number.SetNumber(score);
        }

        /// <summary>
        /// Maps SelectedSayItMode to the mode label state: Quiz "03", Check "05", Repeat "04",
        /// anything else "00". The QCR content cases in EntryPage call it.
        /// </summary>
        void SetQCRPatern()
        {
            switch( Project.Common.PlayData.Instance.SelectedSayItMode )
            {
                case Project.Common.PlayData.SayItMode.Quiz:
                    m_lptMode.View.StartAnimGoStop("03");
                    break;
                case Project.Common.PlayData.SayItMode.Check:
                    m_lptMode.View.StartAnimGoStop("05");
                    break;
                case Project.Common.PlayData.SayItMode.Repeat:
                    m_lptMode.View.StartAnimGoStop("04");
                    break;
                default:
                    m_lptMode.View.StartAnimGoStop("00");
                    break;
            }
        }
        #endregion

        #region Effects



        /// <summary>
        /// 1.5秒待機
        /// </summary>
        /// <returns></returns>
        IEnumerator DelayPlayBGM()
        {
            // Only waits 1.5 seconds. EntryPage starts it as its last step.
            yield return new WaitForSeconds(1.5f);
        }

        /// <summary>
        /// １秒後にエンディングのファンファーレ
        /// </summary>
        /// <returns></returns>
        IEnumerator DelayPlaySE1(Project.Common.SoundManager.AudioData audio)
        {
            // Plays the given sound one second after the coroutine starts.
            yield return new WaitForSeconds(1.0f);
			Project.Common.SoundManager.Instance.PlaySE(audio);
        }

        IEnumerator DelayPlaySE2()
        {
            // Plays ResulSE16 0.2 seconds after the coroutine starts.
            yield return new WaitForSeconds( 0.2f );
			Project.Common.SoundManager.Instance.PlaySE(Project.Common.SoundManager.AudioData.ResulSE16);
        }

        /// <summary>
        /// エフェクト1は0.7秒後に表示
        /// </summary>
        /// <returns></returns>
        IEnumerator DelayEffect1(ToolSystem.Gfx.ViewBase effect)
        {
            // After 0.7 seconds, starts the effect's "go_in_k01" to "st_in_k01" pair. DelayEffect2
            // does the same with the k02 pair.
            yield return new WaitForSeconds(0.7f);
			effect.StartAnimGoStop("go_in_k01", "st_in_k01");
        }

        IEnumerator DelayEffect2(ToolSystem.Gfx.ViewBase effect)
        {
            yield return new WaitForSeconds(0.7f);
			effect.StartAnimGoStop("go_in_k02", "st_in_k02");
        }

        #endregion

        #region NextPage
        /// <summary>
        /// 次へボタン処理
        /// </summary>
        public void NextButton_OnClick()
		{
            // The select sound plays on every tap, but ResultPerform starts only when no other
            // button action is in progress. ResultPerform clears isTap once the list is built.
            Project.Common.SoundManager.Instance.PlaySE( Project.Common.SoundManager.AudioData.ButtonSelect );
            if (!isTap)
            {
                isTap = true;
                StartCoroutine(ResultPerform());
            }
        }

        /// <summary>
        /// Invoked by the per-panel voice buttons, each of which is bound to its own orgPlayError
        /// entry.
        /// </summary>
        void ModelPlayButton_OnClick( Project.Common.OrgPlayError orgPlayError )
        {
            StartCoroutine( CoModelPlayVoice( orgPlayError ) );
        }

        /// <summary>
        /// Plays the model voice for one review entry while every button on the screen is invalid,
        /// then makes them valid again. ChromeBook, non-voice-text and Android organization play a
        /// prepared clip through PlayOneShot; otherwise VoiceText.PlayVoice is awaited and its
        /// callback marks that audio was produced. The loops index listVoicePlayBtn by
        /// orgPlayError.Count, which relies on ResultPerform adding one button per entry.
        /// </summary>
        IEnumerator CoModelPlayVoice( Project.Common.OrgPlayError orgPlayError )
        {
            AudioSource audioSource = this.gameObject.GetComponent<AudioSource>();
            if( audioSource )
            {
                //ボタン制限
                m_retryButton.GetComponent<LayoutUGUIButton>().SetValid( false );
                m_nextQuestButton.GetComponent<LayoutUGUIButton>().SetValid( false );
                m_trainingTopButton.GetComponent<LayoutUGUIButton>().SetValid( false );
                for( int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++ )
                {
                    listVoicePlayBtn[i].SetValid( false );
                }
                
                bool bIsVoiceFile = false;
                if( Project.Common.PlayData.IsChromeBook() || !Project.Common.PlayData.Instance.isVoiceText || Project.Common.PlayData.IsAndroidOrganization() )
                {
                    //voice text じゃない場合は、普通の停止しないモードでいつも通りに再生
                    AudioClip clip = GetModelPlayVoiceAudioClip( orgPlayError );
                    if( clip )
                    {
                        // The voice volume from PlayData is applied to the source before the
                        // one-shot plays.
                        audioSource.volume = Project.Common.PlayData.Instance.VolumeVoice;
                        audioSource.PlayOneShot( clip, 1.0f );

                        bIsVoiceFile = true;
                    }
                }
                else
                {
                    // The coroutine resumes only after PlayVoice finishes; bIsVoiceFile is true
                    // only if its success callback ran.
                    yield return VoiceText.PlayVoice( Project.Common.PlayData.Instance.GetSampleVoiceActor(), orgPlayError.VoiceText, audioSource, () => bIsVoiceFile = true, null );
                }


                if( bIsVoiceFile )
                {
                    // Buttons stay invalid until the AudioSource stops, so a second voice cannot
                    // start over the first.
                    while( audioSource.isPlaying )
                    {
                        yield return null;
                    }
                }
                else
                {
                    Debug.Log( "音声ファイルがない" );
                }

                //ボタン解除
                m_retryButton.GetComponent<LayoutUGUIButton>().SetValid( true );
                m_nextQuestButton.GetComponent<LayoutUGUIButton>().SetValid( true );
                m_trainingTopButton.GetComponent<LayoutUGUIButton>().SetValid( true );
                for( int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++ )
                {
                    listVoicePlayBtn[i].SetValid( true );
                }  
            }
        }

        /// <summary>
        /// Picks the clip by content case. READING takes it from the speech-training data by entry
        /// isNo. LIGHTNING builds the key "q_" + lightningIsNo + "_w_0" within the small item's
        /// set. Every other case takes it from SayIt data by entry Id. A null result makes
        /// CoModelPlayVoice log instead of play.
        /// </summary>
        AudioClip GetModelPlayVoiceAudioClip( Project.Common.OrgPlayError orgPlayError )
        {
            AudioClip clip = null;

	        switch(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase)
	        {
		        //ORG Training用
		        case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.READING:
                    clip = Project.Common.DataManager.Instance.GetSpkngTrAudioClipORG(Project.Common.PlayData.Instance.PlayGameId, orgPlayError.isNo, 1);
			        break;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING:
                    string tempLightning = "q_" + orgPlayError.lightningIsNo.ToString() + "_w_" + 0;
                    clip = Project.Common.DataManager.Instance.GetLightningAudioClip( tempLightning, Project.Common.PlayData.Instance.PlayGameInfo.smallItem.id );
			        break;
		        default:
                    clip = Project.Common.DataManager.Instance.GetSayItAudioClip_ChromeMp3(Project.Common.PlayData.Instance.PlayGameId, orgPlayError.Id, 1, 0, 0);
			        break;
	        } 
            
            return clip;
        }

        /// <summary>
        /// Sort order for LIGHTNING review entries: larger realTime first, and on equal realTime
        /// the smaller isNo first. For example, entries (realTime, isNo) of (3.0,2), (5.0,7) and
        /// (5.0,4) sort as (5.0,4), (5.0,7), (3.0,2).
        /// </summary>
        static int CompareByTime(Project.Common.OrgPlayError a, Project.Common.OrgPlayError b)
        {
            if(a.realTime == b.realTime)
            {
                if(a.isNo < b.isNo)
                {
                    return -1;
                }
                return 1;
            }

            if(a.realTime > b.realTime)
            {
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// 次のページへ演出 
        /// </summary>
        /// <returns></returns>
        IEnumerator ResultPerform()
        {
            //結果ログが出た後に戻るボタンを表示する
            m_root.StartAllAnimGoStop("go_out_k01", "st_out_k01");
            // Waits for the root out-animation to finish, then prepares scrollContent. It reorders
            // orgPlayError for SENTENCESCRAMBLE and LIGHTNING, loads the voice bundle when voice
            // buttons are wanted, and builds one panel per entry whose height follows its texts.
            // Finally it shows the buttons and clears isTap. The reordered list replaces the one
            // in PlayData, so voice buttons and CoModelPlayVoice use the new order.
            while (m_root.IsPlaying() == true) { yield return null; }

            Debug.Log("ResultPerform");

            // The group gets 20 left and bottom padding and 20 spacing, and does not resize
            // children, which keep the sizes set per panel. The fitter then sets the content
            // height to the stacked total so the scroll covers every panel.
            VerticalLayoutGroup scrollLayoutGroup = scrollContent.GetComponent<VerticalLayoutGroup>();
            if(scrollLayoutGroup == null)
            {
                scrollLayoutGroup = scrollContent.gameObject.AddComponent<VerticalLayoutGroup>();
            }
            scrollLayoutGroup.padding = new RectOffset( 20, 0, 0, 20 );
            scrollLayoutGroup.spacing = 20.0f;
            scrollLayoutGroup.childControlWidth = false;
            scrollLayoutGroup.childControlHeight = false;
            scrollLayoutGroup.childForceExpandWidth = true;
            scrollLayoutGroup.childForceExpandHeight = true;


            ContentSizeFitter scrollSizeFitter = scrollContent.GetComponent<ContentSizeFitter>();
            if(scrollSizeFitter == null)
            {
                scrollSizeFitter = scrollContent.gameObject.AddComponent<ContentSizeFitter>();
            }
            scrollSizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
            scrollSizeFitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            RectTransform scrollRect = scrollContent.GetComponent<RectTransform>();

            // Wrong entries are moved ahead of correct ones, each group keeping its original
            // order; [ok1, ng1, ok2, ng2] becomes [ng1, ng2, ok1, ok2].
            if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE)
            {
                //正解と間違いを分ける
                List<Project.Common.OrgPlayError> orgPlayError = new List<Project.Common.OrgPlayError>();

                for(int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
                {
                    if(!Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect)
                    {
                        orgPlayError.Add(Project.Common.PlayData.Instance.GameResult.orgPlayError[i]);
                    }
                }
                
                for(int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
                {
                    if(Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect)
                    {
                        orgPlayError.Add(Project.Common.PlayData.Instance.GameResult.orgPlayError[i]);
                    }
                }

                Project.Common.PlayData.Instance.GameResult.orgPlayError = orgPlayError;

            }

            // LIGHTNING keeps at most three wrong entries, sorted by CompareByTime. They are
            // followed by the correct entries that come before the third wrong one in the original
            // list, also sorted. Entries after the third wrong one drop out of the review, so
            // [ok1, ng1, ok2, ng2, ng3, ok3] yields ng1 to ng3 (sorted), then ok1 and ok2.
            if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING)
            {
                List<Project.Common.OrgPlayError> orgPlayError = new List<Project.Common.OrgPlayError>();

                int wrongSet = 0;

                for(int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
                {
                    if(!Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect)
                    {
                        orgPlayError.Add(Project.Common.PlayData.Instance.GameResult.orgPlayError[i]);
                        wrongSet ++;

                        if(wrongSet >= 3)
                        {
                            break;
                        }
                    }
                }

                orgPlayError.Sort(CompareByTime);

                List<Project.Common.OrgPlayError> orgPlayError2 = new List<Project.Common.OrgPlayError>();

                int wrongSet2 = 0;

                for(int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
                {
                    if (Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect) {
                        orgPlayError2.Add(Project.Common.PlayData.Instance.GameResult.orgPlayError[i]);
                    }
                    else
                    {
                        wrongSet2 ++;
                        if(wrongSet2 >= 3)
                        {
                            break;
                        }
                    }
                }

                orgPlayError2.Sort(CompareByTime);

                orgPlayError.AddRange(orgPlayError2);
                Project.Common.PlayData.Instance.GameResult.orgPlayError = orgPlayError;

            }

			// Template for the per-panel voice button, cloned once per entry when isMakingVoiceBTN
			// is true.
			GameObject playVoiceLayout = Project.Common.ResourceAccessor.GetOriginalPrefab("root_playvoice_layout_root");

            // The button list is cleared so it holds only this pass's buttons. READING loads the
            // speech-training bundle, LIGHTNING loads nothing here, and other cases load the SayIt
            // bundle for PlayGameId. FooterButton_OnClick decides unloading with the same
            // IsMakeCheckVoiceBtn check.
            var isMakingVoiceBTN = IsMakeCheckVoiceBtn();
            this.listVoicePlayBtn.Clear();
            if (isMakingVoiceBTN){
                switch( Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase ){
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.READING:
                        Project.Common.DataManager.Instance.LoadSpeachTrainingAssetBundleORG( Project.Common.PlayData.Instance.PlayGameId );
                        break;
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING:
                        break;
                    default:
                        Project.Common.DataManager.Instance.LoadSayItAssetBundle( Project.Common.PlayData.Instance.PlayGameId );
                        break;
                } 
            }

            for(int i = 0; i < Project.Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
            {
                Debug.Log("PlayData.Instance.GameResult.orgPlayError : " + Project.Common.PlayData.Instance.GameResult.orgPlayError[i].isNo + ": " + Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect + ": " + Project.Common.PlayData.Instance.GameResult.orgPlayError[i].time + " : " + Project.Common.PlayData.Instance.GameResult.orgPlayError[i].realTime);

                // Each entry gets a 750x154 ResultPanelBase under scrollRect. Its final height is
                // set after the case blocks below from how far posY has moved.
                var baseObj = Project.Common.InterfaceUI.CreateUI( scrollRect, "ResultPanelBase" );
                Project.Common.InterfaceRectTransform.SetType( baseObj, InterfaceRectTransformType.UpperLeft, new Vector2( 0, 0 ), new Vector2( 750, 154 ) );

                //文章のY座標
                float posY = -39;
                
                //文章の縦幅
                float textHeight = 0;

                //インスタンス
                GameObject cellObj = Instantiate(objectPrefab);
                // The objectPrefab cell must carry an OrgResultListController, because SetRole is
                // called on it without a null check.
                cellObj.transform.SetParent(baseObj, false);
                OrgResultListController cellController = cellObj.GetComponent<OrgResultListController>();

                // PHONICSFESTIVAL numbers cells by list position (i + 1). SENTENCESCRAMBLE passes
                // isNo and the entry score. LIGHTNING passes isNo. Both PHONICSFESTIVAL and
                // LIGHTNING pass colorGry true when the entry score is nonzero; other cases pass
                // isNo only.
                if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PHONICSFESTIVAL)
                {
                    Debug.Log("ミニゲーム: 花火のやつ: ボタン作成開始");

                    bool colorGry = false;
                    if (Project.Common.PlayData.Instance.GameResult.orgPlayError[i].score != 0) colorGry = true;

                    cellController.SetRole(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase, i + 1, 0, colorGry);
                }
				else if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE)
				{
                    Debug.Log("ミニゲーム: 単語並び替えるやつ: ボタン作成開始");

                    cellController.SetRole(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase, Project.Common.PlayData.Instance.GameResult.orgPlayError[i].isNo, Project.Common.PlayData.Instance.GameResult.orgPlayError[i].score, false);
				}
                else if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING)
                {
                    bool colorGry = false;
                    Debug.Log("ミニゲーム: かるたのやつ: ボタン作成開始");

                    if (Project.Common.PlayData.Instance.GameResult.orgPlayError[i].score != 0) colorGry = true;

                    cellController.SetRole(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase, Project.Common.PlayData.Instance.GameResult.orgPlayError[i].isNo, 0, colorGry);
                }
                else
                {
                    Debug.Log("ミニゲーム以外: ボタン作成開始");

                    cellController.SetRole(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase, Project.Common.PlayData.Instance.GameResult.orgPlayError[i].isNo, 0, false);
                }

                Project.Common.InterfaceRectTransform.SetType(cellObj.GetComponent<RectTransform>(),  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(-20, 0f), new Vector2(696f, 0f));

                Debug.Log("ボタンセルの位置調整が完了");
                
                // Font scene ID for review texts is the content case value plus RESULT_REV_ID, so
                // a case whose value is 2 gives 3002.
                int fontParam = (int)Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase + RESULT_REV_ID;

                Debug.Log("コンテンツ区分ごとの処理: 区分: " + Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase );

                switch(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase)
	            {
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SIMULATION:
                        case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTRODUCTION:		
                        case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.ROLEPLAYING:
                        case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:
                            // SIMULATION, INTRODUCTION, ROLEPLAYING and INTERVIEW stack an answer
                            // icon, a background with English and Japanese answer texts, a
                            // your-answer icon, and a background with the English and Japanese
                            // error texts. After each icon posY drops 30, and after each
                            // background by its textHeight. For example, a 40-high English text
                            // gives textHeight 44; a 30-high Japanese text is centered at -(44 +
                            // 14 + 15) = -73 and raises textHeight to 104. With posY -69 the
                            // background is centered at -106, and posY becomes -173.
                            CreatePanelImage( baseObj, "Answer_Icon", "g_r_l_ans_00", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                            posY -= 30;
                            textHeight = 0;
                            // The background is created at a provisional 696x120; its final center
                            // and height are set once both texts are measured.
                            var backImg_01 = CreatePanelImage(true, baseObj, "Answer_Back", "g_r_l_base_01", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                            string wordDatn = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerEn;

                            var text_00 = CreatePanelText(true, backImg_01.rectTransform, "Answer_Text_En", wordDatn, new Vector2(-14, 0), new Vector2(682, 67));
				            SetFontStatus(text_00, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                            text_00.color = new Color32(68, 53, 53, 255);

                            // A same-colour Outline offset by half a pixel is drawn around the
                            // English text, adding weight to its strokes.
                            Outline outline1 = text_00.gameObject.AddComponent<Outline>();
		                    outline1.effectColor = text_00.color;

                            outline1.effectDistance = new Vector2(0.5f,-0.5f);

                            Project.Common.InterfaceRectTransform.SetType( backImg_01.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                            // Height comes from preferredHeight at width 682, so wrapped lines
                            // make the panel taller. The text is then centered 4 units below the
                            // background's top.
                            text_00.rectTransform.sizeDelta = new Vector2(682, text_00.preferredHeight);

                		    Project.Common.InterfaceRectTransform.SetType(text_00.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(text_00.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, text_00.rectTransform.sizeDelta.y));

				            textHeight += text_00.rectTransform.sizeDelta.y + 4;

                            string mearning_00 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerJp;

                            var text_01 = CreatePanelText(true, backImg_01.rectTransform, "Answer_Text_Jp", mearning_00, new Vector2(-14, 0), new Vector2(682, 67));
				            SetFontStatus(text_01, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_JPN, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);

                            Project.Common.InterfaceRectTransform.SetType( backImg_01.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                            text_01.rectTransform.sizeDelta = new Vector2(682, text_01.preferredHeight);
                            
                		    Project.Common.InterfaceRectTransform.SetType(text_01.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(textHeight + (int)14.0f + text_01.rectTransform.sizeDelta.y / 2)), new Vector2(682f, text_01.rectTransform.sizeDelta.y));
						
				            textHeight += text_01.rectTransform.sizeDelta.y + (int)30.0f;

                            Project.Common.InterfaceRectTransform.SetType( backImg_01.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                            posY -= textHeight;

                            // The your-answer block uses the same height arithmetic and starts
                            // where the answer background ended.
                            CreatePanelImage( baseObj, "YourAnswer_Icon", "g_r_l_ans_01", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                            posY -= 30;
                            textHeight = 0;
                            var backImg_02 = CreatePanelImage(true, baseObj, "YourAnswer_Back", "g_r_l_base_00", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                            string workerrorEn_01 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].errorEn;

                            var yourText = CreatePanelText(true, backImg_02.rectTransform, "YourAnswer_Text_En", workerrorEn_01, new Vector2(-14, 0), new Vector2(682, 67));
				            SetFontStatus(yourText, fontParam, Font_Ctr.LOC_RESULT_REV_YOUR_ANSWER_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                            yourText.color = new Color32(68, 53, 53, 255);

                            Outline outline2 = yourText.gameObject.AddComponent<Outline>();
		                    outline2.effectColor = yourText.color;

                            outline2.effectDistance = new Vector2(0.5f,-0.5f);

                            Project.Common.InterfaceRectTransform.SetType( backImg_02.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                            yourText.rectTransform.sizeDelta = new Vector2(682, yourText.preferredHeight);

                		    Project.Common.InterfaceRectTransform.SetType(yourText.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(yourText.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, yourText.rectTransform.sizeDelta.y));

				            textHeight += yourText.rectTransform.sizeDelta.y + 4;

                            string workerR = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].errorJp;

                            var yourTextJp = CreatePanelText(true, backImg_02.rectTransform, "YourAnswer_Text_Jp", workerR, new Vector2(-14, 0), new Vector2(682, 67));
				            SetFontStatus(yourTextJp, fontParam, Font_Ctr.LOC_RESULT_REV_YOUR_ANSWER_TEXT_JPN, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                            yourTextJp.color = new Color32(68, 53, 53, 255);


                            Project.Common.InterfaceRectTransform.SetType( backImg_02.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                            yourTextJp.rectTransform.sizeDelta = new Vector2(682, yourTextJp.preferredHeight);
                            
                		    Project.Common.InterfaceRectTransform.SetType(yourTextJp.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(textHeight + (int)14.0f + yourTextJp.rectTransform.sizeDelta.y / 2)), new Vector2(682f, yourTextJp.rectTransform.sizeDelta.y));
						
				            textHeight += yourTextJp.rectTransform.sizeDelta.y + (int)30.0f;

                            Project.Common.InterfaceRectTransform.SetType( backImg_02.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                            posY -= textHeight;
                            break;	
                    // Quiz-type cases show only the answer icon and one background with English
                    // and Japanese answer texts, using the same height arithmetic as the block
                    // above.
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.READING:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PICTURE:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.NUMBER:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PRONUNCIATION:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Words:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Sentences:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ1:
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ2:
                        CreatePanelImage( baseObj, "Answer_Icon", "g_r_l_ans_00", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                        posY -= 30;
                        textHeight = 0;
                        var backImg_03 = CreatePanelImage(true, baseObj, "Answer_Back", "g_r_l_base_02", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                        string wordDataN_07 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerEn;

                        var text_02 = CreatePanelText(true, backImg_03.rectTransform, "Answer_Text_En", wordDataN_07, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_02, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_02.color = new Color32(68, 53, 53, 255);

                        Outline outline3 = text_02.gameObject.AddComponent<Outline>();
		                outline3.effectColor = text_02.color;

                        outline3.effectDistance = new Vector2(0.5f,-0.5f);

                        Project.Common.InterfaceRectTransform.SetType( backImg_03.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                        text_02.rectTransform.sizeDelta = new Vector2(682, text_02.preferredHeight);

                	    Project.Common.InterfaceRectTransform.SetType(text_02.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(text_02.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, text_02.rectTransform.sizeDelta.y));

				        textHeight += text_02.rectTransform.sizeDelta.y + 4;

                        string mearning_01 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerJp;

                        var text_03 = CreatePanelText(true, backImg_03.rectTransform, "Answer_Text_Jp", mearning_01, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_03, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_JPN, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_03.color = new Color32(68, 53, 53, 255);

                        Project.Common.InterfaceRectTransform.SetType( backImg_03.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                        text_03.rectTransform.sizeDelta = new Vector2(682, text_03.preferredHeight);
                        
                		Project.Common.InterfaceRectTransform.SetType(text_03.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(textHeight + (int)14.0f + text_03.rectTransform.sizeDelta.y / 2)), new Vector2(682f, text_03.rectTransform.sizeDelta.y));
						
				        textHeight += text_03.rectTransform.sizeDelta.y + (int)30.0f;

                        Project.Common.InterfaceRectTransform.SetType( backImg_03.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                        posY -= textHeight;
                        break;
                    // GIVEEXAMPLE adds no texts, so its panel ends 39 high (posY -39).
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.GIVEEXAMPLE:
                        break;
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE:
                        // SENTENCESCRAMBLE stacks three blocks: a question block with the Japanese
                        // text, an answer block with the English text, and a your-answer block
                        // with the player's string. Question and answer backgrounds add 10 under
                        // their text. The your-answer text is narrowed to 592 and shifted left,
                        // leaving a judge column at x 288.5 beside it.
                        textHeight = 0;

                        CreatePanelImage( baseObj, "Question_Icon", "g_r_l_ans_02", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                        posY -= 30;

                        textHeight = 0;

                        var backImg_04 = CreatePanelImage(true, baseObj, "Question_Back", "g_r_l_base_01", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                        string mearning_02 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerJp;

                        var text_04 = CreatePanelText(true, backImg_04.rectTransform, "Question_Text_Jp", mearning_02, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_04, fontParam, Font_Ctr.LOC_RESULT_REV_QUESTION_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_04.color = new Color32(68, 53, 53, 255);

                        Outline outline4 = text_04.gameObject.AddComponent<Outline>();
		                outline4.effectColor = text_04.color;

                        outline4.effectDistance = new Vector2(0.5f,-0.5f);

                        Project.Common.InterfaceRectTransform.SetType( backImg_04.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                        text_04.rectTransform.sizeDelta = new Vector2(682, text_04.preferredHeight);

                		Project.Common.InterfaceRectTransform.SetType(text_04.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(text_04.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, text_04.rectTransform.sizeDelta.y));

				        textHeight += text_04.rectTransform.sizeDelta.y + 4;
						textHeight += (int)10.0f;

                        Project.Common.InterfaceRectTransform.SetType( backImg_04.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                        posY -= textHeight;

                        // The answer block mirrors the question block, with a different background
                        // image and the English answer text.
                        CreatePanelImage( baseObj, "Answer_Icon", "g_r_l_ans_00", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                        posY -= 30;
                        textHeight = 0;

                        var backImg_05 = CreatePanelImage(true, baseObj, "Answer_Back", "g_r_l_base_00", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                        string wordDataN_08 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerEn;

                        var text_05 = CreatePanelText(true, backImg_05.rectTransform, "Answer_Text", wordDataN_08, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_05, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_05.color = new Color32(68, 53, 53, 255);

                        Outline outline5 = text_05.gameObject.AddComponent<Outline>();
		                outline5.effectColor = text_05.color;

                        outline5.effectDistance = new Vector2(0.5f,-0.5f);

                        Project.Common.InterfaceRectTransform.SetType( backImg_05.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                        text_05.rectTransform.sizeDelta = new Vector2(682, text_05.preferredHeight);

                		Project.Common.InterfaceRectTransform.SetType(text_05.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(text_05.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, text_05.rectTransform.sizeDelta.y));

				        textHeight += text_05.rectTransform.sizeDelta.y + 4;

						textHeight += (int)10.0f;

                        Project.Common.InterfaceRectTransform.SetType( backImg_05.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                        posY -= textHeight;

                        CreatePanelImage( baseObj, "YourAnswer_Icon", "g_r_l_ans_01", new Vector2( -20, posY ), new Vector2( 696f, 30 ), UnityEngine.UI.Image.Type.Sliced );

                        posY -= 30;

                        textHeight = 0;

                        var backImg_06 = CreatePanelImage(true, baseObj, "YourAnswer_Back", "g_r_l_base_02", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                        // isString holds the player's own arrangement, shown narrower than the
                        // other texts.
                        string yourString = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].isString;

                        var yourText_02 = CreatePanelText(true, backImg_06.rectTransform, "YourAnswer_Text", yourString, new Vector2(-51, 0), new Vector2(607, 67));
				        SetFontStatus(yourText_02, fontParam, Font_Ctr.LOC_RESULT_REV_YOUR_ANSWER_TEXT_JPN, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);

                        yourText_02.color = new Color32(68, 53, 53, 255);

                        Outline outline6 = yourText_02.gameObject.AddComponent<Outline>();
		                outline6.effectColor = yourText_02.color;
                        outline6.effectDistance = new Vector2(0.5f,-0.5f);

                        yourText_02.rectTransform.sizeDelta = new Vector2(592, yourText_02.preferredHeight);

                		Project.Common.InterfaceRectTransform.SetType(yourText_02.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(-31, -(yourText_02.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(592f, yourText_02.rectTransform.sizeDelta.y));

				        textHeight += yourText_02.rectTransform.sizeDelta.y + 4;

                        yourText_02.alignment = TextAnchor.MiddleLeft;

                        //丸バツが表示されているとこ

                        var judge = CreatePanelImage(true, baseObj, "Judge_Back", "g_r_l_base_00", new Vector2(288.5f, (posY + 30.0f) - (37.0f) - 4.0f), new Vector2(75, 111), UnityEngine.UI.Image.Type.Sliced);

                        // The judge icon sits at the top of the your-answer block (posY + 30),
                        // with its 111-high background just below.
                        var judgeIcon =  CreatePanelImage(true, baseObj, "Judge_Icon", "g_r_l_ans_03", new Vector2(288.5f, (posY + 30.0f)), new Vector2(71, 30), UnityEngine.UI.Image.Type.Sliced);

                        // A correct entry gets the g_r_l_ans_04 mark and its time. The time is
                        // capped at CLEAR_TIME_LIMIT (99.99), otherwise raised by 0.005 before
                        // "f2" formatting. A wrong entry gets only the g_r_l_ans_05 mark, placed
                        // 15 lower.
                        if (Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect)
                        {
                            CreatePanelImage(true, judge.rectTransform, "Judge_Mark", "g_r_l_ans_04", new Vector2(0, 0), Vector2.one * 48.0f, UnityEngine.UI.Image.Type.Sliced, InterfaceRectTransformType.MiddleCenter);
                            float clearTime = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].time;
                            if(clearTime > CLEAR_TIME_LIMIT)
                            {
                                clearTime = CLEAR_TIME_LIMIT;
                            }
                            else
                            {
                                clearTime = clearTime + 0.005f; //四捨五入を切り捨てにしているため
                            }
                            var timeText = CreatePanelText(true, judge.rectTransform, "Judge_Text", clearTime.ToString("f2"), new Vector2(0, -40), new Vector2(75, 100));
				            SetFontStatus(timeText, fontParam, Font_Ctr.LOC_RESULT_REV_CLEAR_TIME, TextAnchor.MiddleCenter, VerticalWrapMode.Truncate);
                        }
                        else
                        {
                            CreatePanelImage(true, judge.rectTransform, "Judge_Mark", "g_r_l_ans_05", new Vector2(0, -15), Vector2.one * 48.0f, UnityEngine.UI.Image.Type.Sliced, InterfaceRectTransformType.MiddleCenter);
                        }

                        // The your-answer background is never shorter than 81, even for a one-line
                        // string.
                        if (textHeight < 81.0f)
                        {
                            textHeight = 81.0f;
                        }

                        Project.Common.InterfaceRectTransform.SetType( backImg_06.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                        posY -= textHeight;
                        break;
                    // PHONICSFESTIVAL has no icon: one background holds the English and Japanese
                    // answer texts. It is moved to the first sibling, so it renders before, and
                    // therefore beneath, the cell and texts added earlier.
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.PHONICSFESTIVAL:
                        textHeight = 0;

                        var backImg_07 = CreatePanelImage(true, baseObj, "PanelBack", "g_r_l_base_00", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);
                        backImg_07.rectTransform.SetAsFirstSibling();

                        string wordDataN_09 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerEn;

                        var text_07 = CreatePanelText(true, backImg_07.rectTransform, "Answer_Text_En", wordDataN_09, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_07, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_07.color = new Color32(68, 53, 53, 255);

                        Outline outline7 = text_07.gameObject.AddComponent<Outline>();
		                outline7.effectColor = text_07.color;

                        outline7.effectDistance = new Vector2(0.5f,-0.5f);

                        text_07.rectTransform.sizeDelta = new Vector2(682, text_07.preferredHeight);

                		Project.Common.InterfaceRectTransform.SetType(text_07.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(text_07.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, text_07.rectTransform.sizeDelta.y));

				        textHeight += text_07.rectTransform.sizeDelta.y + 4;

                        string mearning_06 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerJp;

                        var text_08 = CreatePanelText(true, backImg_07.rectTransform, "Answer_Text_Jp", mearning_06, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_08, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_JPN, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_08.color = new Color32(68, 53, 53, 255);

                        Project.Common.InterfaceRectTransform.SetType( backImg_07.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-14, 0), new Vector2(682, 67) );

                        text_08.rectTransform.sizeDelta = new Vector2(682, text_08.preferredHeight);
                        
                		Project.Common.InterfaceRectTransform.SetType(text_08.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(textHeight + (int)14.0f + text_08.rectTransform.sizeDelta.y / 2)), new Vector2(682f, text_08.rectTransform.sizeDelta.y));

				        textHeight += text_08.rectTransform.sizeDelta.y + (int)30.0f;



                        Project.Common.InterfaceRectTransform.SetType( backImg_07.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                        posY -= textHeight;

                        break;
                    // LIGHTNING shows the question string, or "SOUND ONLY" when it is null or
                    // empty. Then comes the English answer narrowed to 592, with the same judge
                    // column and 81 minimum height as SENTENCESCRAMBLE.
                    case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING:
                        CreatePanelImage( baseObj, "Question_Icon", "g_r_l_ans_02", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                        posY -= 30;
                        textHeight = 0;
                        var backImg_08 = CreatePanelImage(true, baseObj, "Question_Back", "g_r_l_base_01", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                        string isStringLighing = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].isString;

                        if(string.IsNullOrEmpty(isStringLighing))
                        {
                            isStringLighing = "SOUND ONLY";
                        }

                        var text_10 = CreatePanelText(true, backImg_08.rectTransform, "Question_Text", isStringLighing, new Vector2(-14, 0), new Vector2(682, 67));
				        SetFontStatus(text_10, fontParam, Font_Ctr.LOC_RESULT_REV_QUESTION_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_10.color = new Color32(68, 53, 53, 255);

                        Outline outline8 = text_10.gameObject.AddComponent<Outline>();
		                outline8.effectColor = text_10.color;

                        outline8.effectDistance = new Vector2(0.5f,-0.5f);

                        text_10.rectTransform.sizeDelta = new Vector2(682, text_10.preferredHeight);

                        Project.Common.InterfaceRectTransform.SetType(text_10.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(14f, -(text_10.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(682f, text_10.rectTransform.sizeDelta.y));

				        textHeight += text_10.rectTransform.sizeDelta.y + 4;
						textHeight += (int)10.0f;

                        Debug.Log("背景高さ: " + posY + ", テクスチャ: " + textHeight);

                        Project.Common.InterfaceRectTransform.SetType( backImg_08.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );

                        posY -= textHeight;

                        CreatePanelImage( baseObj, "Answer_Icon", "g_r_l_ans_00", new Vector2( -20, posY ), new Vector2( 696f, 30 ) );

                        posY -= 30;
                        textHeight = 0;

                        var backImg_09 = CreatePanelImage(true, baseObj, "Answer_Back", "g_r_l_base_02", new Vector2(-20, posY - 40.0f), new Vector2(696, 120.0f), UnityEngine.UI.Image.Type.Sliced);

                        string wordData09 = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].answerEn;

                        var text_11 = CreatePanelText(true, backImg_09.rectTransform, "Answer_Text", wordData09, new Vector2(-31, -(backImg_09.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(592, backImg_09.rectTransform.sizeDelta.y));
				        SetFontStatus(text_11, fontParam, Font_Ctr.LOC_RESULT_REV_ANSWER_TEXT_ENG, TextAnchor.MiddleLeft, VerticalWrapMode.Overflow);
                        text_11.color = new Color32(68, 53, 53, 255);

                        Outline outline9 = text_11.gameObject.AddComponent<Outline>();
		                outline9.effectColor = text_11.color;

                        outline9.effectDistance = new Vector2(0.5f,-0.5f);

                        text_11.rectTransform.sizeDelta = new Vector2(592, text_11.preferredHeight);

                        Project.Common.InterfaceRectTransform.SetType(text_11.rectTransform,  Project.Common.InterfaceRectTransformType.UpperCenter, new Vector2(-31, -(text_11.rectTransform.sizeDelta.y / 2 + 4)), new Vector2(592f, text_11.rectTransform.sizeDelta.y));

                        textHeight += text_11.rectTransform.sizeDelta.y + 4;

                        // The judge column uses the same placement and sizes as in the
                        // SENTENCESCRAMBLE block.
                        var judge_1 = CreatePanelImage(true, baseObj, "Judge_Back", "g_r_l_base_00", new Vector2(288.5f, (posY + 30.0f) - (37.0f) - 4.0f), new Vector2(75, 111), UnityEngine.UI.Image.Type.Sliced);

                        var judgeIcon_1 = CreatePanelImage(true, baseObj, "Judge_Icon", "g_r_l_ans_03", new Vector2(288.5f, (posY + 30.0f)), new Vector2(71, 30), UnityEngine.UI.Image.Type.Sliced);

                        if (Project.Common.PlayData.Instance.GameResult.orgPlayError[i].crrect)
                        {
                            CreatePanelImage(judge_1.rectTransform, "Judge_Mark", "g_r_l_ans_04", new Vector2(0, 0), Vector2.one * 48.0f, UnityEngine.UI.Image.Type.Sliced, InterfaceRectTransformType.MiddleCenter);
                            float clearTime = Project.Common.PlayData.Instance.GameResult.orgPlayError[i].time;

                            if(clearTime > CLEAR_TIME_LIMIT)
                            {
                                clearTime = CLEAR_TIME_LIMIT;
                            }
                            else
                            {
                                clearTime = clearTime + 0.005f; //四捨五入を切り捨てにしているため
                            }

                            var timeText_1 = CreatePanelText(true, judge_1.rectTransform, "Judge_Text", clearTime.ToString("f2"), new Vector2(0, -40), new Vector2(75, 100));
				            SetFontStatus(timeText_1, fontParam, Font_Ctr.LOC_RESULT_REV_CLEAR_TIME, TextAnchor.MiddleCenter, VerticalWrapMode.Truncate);
                        }
                        else
                        {
                            CreatePanelImage(judge_1.rectTransform, "Judge_Mark", "g_r_l_ans_05", new Vector2(0, -15), Vector2.one * 48.0f, UnityEngine.UI.Image.Type.Sliced, InterfaceRectTransformType.MiddleCenter);
                        }

                        // As in SENTENCESCRAMBLE, the answer background is at least 81 high.
                        if (textHeight < 81.0f)
                        {
                            textHeight = 81.0f;
                        }

                        Project.Common.InterfaceRectTransform.SetType( backImg_09.rectTransform, InterfaceRectTransformType.UpperCenter, new Vector2(-20, posY - textHeight / 2 + 15), new Vector2(696, textHeight) );
                        Debug.Log("Answer_Back 最終サイズ: " + posY + " - " + textHeight + " / 2 + 15");

                        posY -= textHeight;
                        break;	
		        }
                
                //描画のサイズ変更
				Project.Common.InterfaceRectTransform.SetType(baseObj, InterfaceRectTransformType.UpperLeft, new Vector2(0,0), new Vector2(696.0f, -posY));

                //最後にボタンをつける
                if(isMakingVoiceBTN)
                {
				    // The voice button is placed on the panel and bound through the loop copy j. A
				    // lambda that used i directly would share the single loop variable and see its
				    // final value, which is past the end of the list.
				    GameObject listBtnObg = GameObject.Instantiate(playVoiceLayout);
				    listBtnObg.transform.position = new Vector3(650, -34.0f, 0.0f);
				    listBtnObg.transform.SetParent(baseObj, false);	
                    LayoutUGUIButton addAssetBtn = listBtnObg.GetComponentInChildren<LayoutUGUIButton>();
                    int j = i;
				    addAssetBtn.onClick.AddListener(() => ModelPlayButton_OnClick(Project.Common.PlayData.Instance.GameResult.orgPlayError[j]));
                    listVoicePlayBtn.Add( addAssetBtn );
                }	
            }


            //============
            //ボタンの設定
            //============
            //3個とも表示
            ((AbsoluteLayout)m_returnButtons.View).StartAllAnimGoStop("06");
            // After the list is built all three buttons are shown, and the next-lesson check from
            // EntryPage is repeated. isTap is cleared last so the buttons respond only once
            // everything is in place.
            m_root.StartAllAnimGoStop("go_in_k02", "st_stop_k02");
            m_retryButton.View.enabled = true;
            m_nextQuestButton.View.enabled = true;	

            if(Project.Common.PlayData.Instance.isOrganizationLessonLists == null)
            {
                m_nextQuestButton.GetComponent<LayoutUGUIButton>().SetValid(false);
            }
            else if(Project.Common.PlayData.Instance.isOrganizationCount + 1 >= Project.Common.PlayData.Instance.isOrganizationLessonLists.contens.Count)
            {
                    m_nextQuestButton.GetComponent<LayoutUGUIButton>().SetValid(false);
            }

            isTap = false;

		}



        /// <summary>
        /// パネル画像作成
        /// </summary>
        public void CreatePanelImage( RectTransform baseObject, string objName, string imageName, Vector2 pos, Vector2 size, UnityEngine.UI.Image.Type imageType = UnityEngine.UI.Image.Type.Simple, InterfaceRectTransformType anchorType = Project.Common.InterfaceRectTransformType.UpperCenter )
        {
            // Creates an image from IMAGE_PATH + imageName under baseObject, places it with the
            // given anchor, position and size, and turns raycasting off so it never intercepts
            // taps meant for buttons.
            Image createObj = InterfaceUI.CreateImage( baseObject, objName, IMAGE_PATH + imageName );
            createObj.raycastTarget = false;
            createObj.type = imageType;
            InterfaceRectTransform.SetType( createObj.rectTransform, anchorType, pos, size );
        }

        /// <summary>
        /// パネル画像作成
        /// </summary>
        public Image CreatePanelImage( bool getData, RectTransform baseObject, string objName, string imageName, Vector2 pos, Vector2 size, UnityEngine.UI.Image.Type imageType = UnityEngine.UI.Image.Type.Simple, InterfaceRectTransformType anchorType = Project.Common.InterfaceRectTransformType.UpperCenter )
        {
            // Same as the void overload but returns the Image, so callers can resize it once text
            // heights are known. getData only selects this overload.
            Image createObj = InterfaceUI.CreateImage( baseObject, objName, IMAGE_PATH + imageName );
            createObj.raycastTarget = false;
            createObj.type = imageType;
            InterfaceRectTransform.SetType( createObj.rectTransform, anchorType, pos, size );
            return createObj;
        }

        /// <summary>
        /// パネルテキスト作成
        /// </summary>
        public void CreatePanelText( RectTransform baseObject, string objName, string textkey, Vector2 pos, Vector2 size )
        {
            // Passes textkey to InterfaceUI.CreateText and centers the text at pos with the given
            // size. Callers here pass display strings.
            Text createObj = InterfaceUI.CreateText( baseObject, objName, textkey );

            InterfaceRectTransform.SetType( createObj.rectTransform, InterfaceRectTransformType.MiddleCenter, pos, size );

        }

        /// <summary>
        /// パネルテキスト作成
        /// </summary>
        public Text CreatePanelText( bool gaetData, RectTransform baseObject, string objName, string textkey, Vector2 pos, Vector2 size )
        {
            // Returning overload used by ResultPerform, which then measures preferredHeight and
            // re-anchors the text.
            Text createObj = InterfaceUI.CreateText( baseObject, objName, textkey );

            InterfaceRectTransform.SetType( createObj.rectTransform, InterfaceRectTransformType.MiddleCenter, pos, size );

            return createObj;

        }

        /// <summary>
        /// フォントステータス設定
        /// </summary>
        private void SetFontStatus(Text text, int sceneID, int locationID, TextAnchor alignment = TextAnchor.MiddleLeft, VerticalWrapMode wrapMode = VerticalWrapMode.Overflow)
        {
            // Alignment and vertical overflow are set first, then the Font_Ctr parameters for the
            // given scene and location are applied.
            text.alignment = alignment;
            text.verticalOverflow = wrapMode;
            Font_Ctr.Instance.SetFontParam(text, sceneID, locationID, Font_Ctr.FontType.AUTO);
        }

        /// <summary>
        /// リトライボタン処理
        /// </summary>
        public void RetryButton_OnClick()
        {
            // Retry opens the detail popup for the current lesson index.
            Project.Common.SoundManager.Instance.PlaySE( Project.Common.SoundManager.AudioData.ButtonSelect );
            if (!isTap)
            {
                isTap = true;
                StartCoroutine(RetryButton(Project.Common.PlayData.Instance.isOrganizationCount));
            }
        }

        /// <summary>
        /// 次の問題ボタン処理
        /// </summary>
        public void NextQuestionButton_OnClick()
        {
            // Next-question opens the popup for the following index. RetryButton shows nothing
            // when that index is past the end of the list.
            Project.Common.SoundManager.Instance.PlaySE( Project.Common.SoundManager.AudioData.ButtonSelect );
            if(!isTap)
            {
                isTap = true;
                StartCoroutine(RetryButton(Project.Common.PlayData.Instance.isOrganizationCount + 1));
            }
        }

        /// <summary>
        /// リトライボタン演出
        /// </summary>
        private IEnumerator RetryButton(int cnt)
        {
            // Opens the lesson detail popup for index cnt only when the lesson list exists and cnt
            // is below its count; with 5 lessons, cnt 5 shows nothing. isTap is cleared one frame
            // later whether or not a popup appeared.
            yield return null;

            //詳細ポップアップ表示
            if(Project.Common.PlayData.Instance.isOrganizationLessonLists != null && cnt < Project.Common.PlayData.Instance.isOrganizationLessonLists.contens.Count)
            {
                Project.Common.PopupManager.GetPopupQuestDetailGroup(Project.Common.PlayData.Instance.isOrganizationLessonLists.contens[cnt], Project.Common.PlayData.Instance.isOrgChild, cnt);
            }

            yield return null;

            isTap = false;
        }


        /// <summary>
        /// フッターボタン処理
        /// </summary>
        public void FooterButton_OnClick()
        {
            // Leaves the result screen. When isResultEffectDebug is anything but ResultEffect.non,
            // it loads the debug scene. Otherwise it unloads the voice bundle if one was loaded,
            // writes the page-top values into PlayData, and loads the home scene. isTap stays set
            // because the scene changes.
            Project.Common.SoundManager.Instance.PlaySE( Project.Common.SoundManager.AudioData.ButtonSelect );
            if (!isTap)
            {
                isTap = true;

				if( Project.Common.PlayData.Instance.isResultEffectDebug != Project.Common.PlayData.ResultEffect.non )
				{
					Project.Common.SceneChanger.LoadScene( Project.Common.SceneChanger.Scene.Debug, Project.Common.SceneChanger.TransType.Base );	
					return ;
				}

                // Unloads the speech-training bundle for READING and the SayIt bundle for every
                // other case that makes voice buttons.
                if(IsMakeCheckVoiceBtn())
                {
                    if(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase == Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.READING)
                    {
                        Project.Common.DataManager.Instance.UnLoadSpeachTrainingAssetBundleORG();
                    }
                    else
                    {
                        Project.Common.DataManager.Instance.UnloadSayItAssetBundle();
                    }
                }


                // Category.Non and isPageTopORG = true are written to PlayData before the home
                // scene loads.
                Project.Common.PlayData.Instance.isPageTop = Project.Common.PlayData.Category.Non;	

                Project.Common.PlayData.Instance.isPageTopORG = true;
                
                Project.Common.SceneChanger.LoadScene( Project.Common.SceneChanger.Scene.Home, Project.Common.SceneChanger.TransType.Loading );	
            }
        }
        
        /// <summary>
        /// Voice buttons are made for every case except INTERVIEW and SENTENCESCRAMBLE.
        /// ResultPerform and FooterButton_OnClick both call this, so loading and unloading follow
        /// the same rule.
        /// </summary>
        bool IsMakeCheckVoiceBtn(){
            switch(Project.Common.PlayData.Instance.PlayGameInfo.isOrgCase)
	        {
		        //ORG Training用
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW:
                    return false;
                case Project.Common.WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE:
                    return false;
                default:
                    break;
            }
            return true;
        }

		// 速いもの勝ち防止 正解結果ボタン重複防止
		private List< LayoutUGUIButton > listVoicePlayBtn = new List< LayoutUGUIButton >();
        #endregion
    }
}
