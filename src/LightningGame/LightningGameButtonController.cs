/*
 * Runs a timed card-tapping quiz screen in Unity. On start it loads questions through a
 * LightningDataManager, builds ten card buttons and adds one result record per question to the
 * shared PlayData. It then hands control to a chain of nested state objects. States are swapped
 * only through ChangeState, which calls StateOut on the old state and StateIn on the new one,
 * while Update forwards every frame to the current state. The normal loop is Wait, Question (show
 * the prompt, play the voice, lay out the cards), Main (run the timer) and Answer (score the tap
 * or count a miss). It repeats until three misses or no questions remain, then goes to Finish,
 * which posts the results and loads a result scene. Pause, Menu and Retry branch off Main and
 * return to it.
 */
using UnityEngine;

using UnityEngine.Events;



using ToolSystem.Math;

using UnityEngine.UI;

using System.Collections;

using System.Collections.Generic;

using ToolSystem;

using ToolSystem.Gfx;

namespace Project.LightningGame
{

    /// <summary>
    /// Scene controller that owns the UI references, the score counters and the current state
    /// object. The nested state classes read and write its private fields directly through their
    /// context reference, so renaming or re-typing a field affects those classes too.
    /// </summary>
    public class LightningGameButtonController : Project.Common.PrefabObjectBase
    {

        /// <summary>
        /// Shows totalScore. CoUpdateScore counts it up from whatever number it currently shows, so
        /// the shown value can lag behind totalScore for up to one second.
        /// </summary>
        [SerializeField]
        private LayoutUGUINumber scoreNumber;
        /// <summary>
        /// Its animation frame is set from the ratio elapsedTime / limitTime while Main runs.
        /// ClearObject sets it to frame 200, the same frame Main reaches when the ratio is 1.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent timeGauge;
        /// <summary>
        /// A click on its LayoutUGUIButton requests the Pause state. Its sibling index is also the
        /// reference point for placing the card area, the time dummy and the pause filter.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent pauseButton;
        /// <summary>
        /// Its LayoutUGUIToggle click requests the Menu state. Main enables it, and Wait and Main's
        /// StateOut disable it, so it only works while a question is live.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent menuToggle;
        /// <summary>
        /// This and the next two overlay texts are hidden in Start. Pause shows the pause text, and
        /// Finish shows the game-over text after three misses.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent pauseFnt;
        [SerializeField]
        private UguiInfoComponent timesUpFnt;
        [SerializeField]
        private UguiInfoComponent gameOverFnt;
        /// <summary>
        /// The side menu is moved to the last sibling in Start so it draws above the cards. When it
        /// opens, the black filter is inserted at its sibling index, just beneath it.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent sideMenu;
        /// <summary>
        /// Gets the pause button's sibling index in Start and is shifted 10 units on X. Nothing
        /// else in this class touches it.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent remainTimeDummy;
        /// <summary>
        /// The question label. It holds the question string, or the literal "SOUND ONLY" when the
        /// question has no display text.
        /// </summary>
        [SerializeField]
        private Text wordText;
        /// <summary>
        /// Opens the retire confirmation popup.
        /// </summary>
        [SerializeField]
        private LayoutUGUIButton m_retireButton;
        /// <summary>
        /// Opens the how-to-play popup.
        /// </summary>
        [SerializeField]
        private LayoutUGUIButton m_helpButton;
        [SerializeField]
        private RectTransform m_helpButtonBack;
        /// <summary>
        /// Its click is wired to RetryButton_OnClick, so pressing it replays the current question
        /// through the Retry state. It is switched on or off per question depending on whether a
        /// voice can play.
        /// </summary>
        [SerializeField]
        private LayoutUGUIButton m_soundButton;
        /// <summary>
        /// These three marks are filled left to right by MissCount, one per miss, up to three.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent missCountTbl1;
        [SerializeField]
        private UguiInfoComponent missCountTbl2;
        [SerializeField]
        private UguiInfoComponent missCountTbl3;
        /// <summary>
        /// Average time digits. AverageTimeSet writes the hundredths to Few1, the tenths to Few2,
        /// the ones to Int1 and the tens to Int2.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent averageTimeInt1;
        [SerializeField]
        private UguiInfoComponent averageTimeInt2;
        [SerializeField]
        private UguiInfoComponent averageTimeFew1;
        [SerializeField]
        private UguiInfoComponent averageTimeFew2;
        /// <summary>
        /// Total time digits. TotalTimeTimeSet writes the hundredths to Few1, the tenths to Few2,
        /// the ones to Int1, the tens to Int2 and the hundreds to Int3.
        /// </summary>
        [SerializeField]
        private UguiInfoComponent totalTimeInt3;
        [SerializeField]
        private UguiInfoComponent totalTimeInt1;
        [SerializeField]
        private UguiInfoComponent totalTimeInt2;
        [SerializeField]
        private UguiInfoComponent totalTimeFew1;
        [SerializeField]
        private UguiInfoComponent totalTimeFew2;
        /// <summary>
        /// Shows the full question count at start. The clear counter below is updated after each
        /// correct answer.
        /// </summary>
        [SerializeField]
        private LayoutUGUINumber questionTotalNumber;
        [SerializeField]
        private LayoutUGUINumber questionClearNumber;

        /// <summary>
        /// Added as a component in Start. EndConnect and RetireConnect yield on its calls and read
        /// isSuccess afterwards.
        /// </summary>
        private Home.MiniGameApiData isMiniGameApiData;

        /// <summary>
        /// Added and initialised in Start. It supplies the questions, timing and score parameters,
        /// the card texts by id, and voice playback.
        /// </summary>
        private LightningDataManager isLightningDataManager;

        /// <summary>
        /// There is at most one black filter at a time. CreateFilter does nothing while one exists
        /// and RemoveFilter destroys it. The Pause state uses its presence to tell pausing apart
        /// from resuming.
        /// </summary>
        private GameObject m_blackFilter;

        /// <summary>
        /// Non-null while a score count-up coroutine is running. UpdateScore uses it to decide
        /// between starting a count-up and snapping to the final value.
        /// </summary>
        private Coroutine updateScoreCoroutine;

        /// <summary>
        /// An invisible full-screen button that swallows taps while the cards are being rearranged
        /// and while an answer is being evaluated.
        /// </summary>
        private GameObject m_clearFilter;

        /// <summary>
        /// Seconds allowed per question, taken from the question parameters with the fraction
        /// dropped.
        /// </summary>
        public int limitTime;

        /// <summary>
        /// Seconds spent on the current question. It is reset only in ClearObject, advanced only by
        /// MainLightningGameState.Update, and read by Answer for scoring and for the result
        /// records.
        /// </summary>
        private float elapsedTime;

        /// <summary>
        /// Sum of every addScore awarded, capped at 9999999 in UpdateScore.
        /// </summary>
        public int totalScore;

        /// <summary>
        /// Sum of the time-adjusted base points only, without bonus or combo points. EndConnect
        /// subtracts it when deriving comboScore.
        /// </summary>
        public int score;

        /// <summary>
        /// Highest isComboCount value seen at the moment a correct answer was scored.
        /// </summary>
        public int comboCount;

        /// <summary>
        /// Sum of the bonus points awarded for fast answers, each counted as zero if the parameter
        /// is negative.
        /// </summary>
        public int lighningScore;

        /// <summary>
        /// lighningCount counts correct answers faster than isBaseTime but not faster than
        /// isBaseTime2. lighningCount2 counts those faster than isBaseTime2.
        /// </summary>
        public int lighningCount;

        public int lighningCount2;

        /// <summary>
        /// Copied into the debug statistics record when the game finishes.
        /// </summary>
        public float answerTime;

        /// <summary>問題リスト</summary>

        public List<Question> isQuestions;

        //ライトニング

        /// <summary>かるたオブジェクトリスト</summary>

        public List<LightningCarutaData> isCarutas = new List<LightningCarutaData>();

        /// <summary>音声再生用オーディオ</summary>

        public AudioSource isAudioSource = null;

        /// <summary>かるたオブジェクト</summary>

        public RectTransform isCarutaRect = null;
        /// <summary>


        /// 試行回数.

        /// </summary>

        public int isQuestionCount = 0;




        /// <summary>


        /// ミス回数.

        /// </summary>

        public int isMissCount = 0;




        /// <summary>


        /// 正解回数.

        /// </summary>

        public int isCorrectCount = 0;




        /// <summary>


        /// 現在試行中の問題.
        /// </summary>


        public Question isSelectQuestion
        {

            // Past the end of the list this falls back to the first question, so code that runs
            // after the last answer still gets a Question rather than an index error.
            get
            {

                if (isQuestions.Count > isQuestionCount)
                {

                    return (isQuestions[isQuestionCount]);
                }
                return (isQuestions[0]);
            }
        }
        //他


        /// <summary>


        /// コンボ加算回数.

        /// </summary>

        public int isComboCount = 0;
        /// <summary>
        /// Minimum card size. The width is the floor for short texts, and the height is used for
        /// every card.
        /// </summary>
        [SerializeField]

        protected Vector2 m_defaultSize = new Vector2(240f, 107f);
        /// <summary>
        /// Horizontal padding added to the measured text width. Half of it becomes the left inset
        /// when a long text is left-aligned.
        /// </summary>
        [SerializeField]

        protected float m_cardMarginSize = 40f;



        // 文字サイズ



        private float m_charSize = 12f;



        /// <summary>
        /// Top-left corners of ten layout cells in two columns of five, 204 units apart vertically.
        /// They are used with a cell size of 367 by 204 when more than five cards are shown.
        /// </summary>
        List<Vector2> startPoint10 = new List<Vector2>





        {

  new Vector2(5f,-5f),



            new Vector2(5f,-209f),



            new Vector2(5f,-413f),



            new Vector2(5f,-617f),



          new Vector2(5f,-821f),



           new Vector2(377f,-5f),



            new Vector2(377f,-209f),



            new Vector2(377f,-413f),



            new Vector2(377f,-617f),



            new Vector2(377f,-821f)



        };



        /// <summary>
        /// A single column of five cells with the same vertical spacing, used with a cell size of
        /// 740 by 204 when five or fewer cards are shown.
        /// </summary>
        List<Vector2> startPoint5 = new List<Vector2>


        {




            new Vector2(5f,-5f),



            new Vector2(5f,-209f),



            new Vector2(5f,-413f),



            new Vector2(5f,-617f),



            new Vector2(5f,-821f)



        };

        /// <summary>タップされたかるたの番号（-1は時間切れ）</summary>

        public int isTapCarutaCount;

        /// <summary>
        /// Null until Start reaches ChangeState(Wait). It stays null if data loading fails, so
        /// Update then does nothing.
        /// </summary>
        private LightningGameStateBase currentState;

        /// <summary>
        /// Whether the current question's voice can be played. The menu uses it to decide whether
        /// to turn the sound button back on when it closes.
        /// </summary>
        private bool m_isPlayVoice;

        /// <summary>
        /// Flipped on every entry into the Menu state and by CloseMenu. MenuButton reads it to
        /// choose between the open and close animations.
        /// </summary>
        private bool isMenuOpen;

        /// <summary>
        /// A re-entry guard shared by the retire, help and menu handlers. While it is true, further
        /// clicks on these are ignored.
        /// </summary>
        private bool m_isClick;

        // デバッグ用 //


        private void SetDebug()
        {

            // Debug-only helper. It adds a half-transparent "answer" button that taps card 0,
            // which CoResetField always fills with the correct answer.
            RectTransform buttonObj = Common.InterfaceButton.Make("answer", Common.InterfaceRectTransformType.UpperLeft, new Vector2(50f, -150f), new Vector2(100f, 100f), "正解");

            buttonObj.SetParent(transform, false);

            buttonObj.GetComponentInChildren<Image>().color = new Color(1f, 1f, 1f, 0.5f);

            buttonObj.gameObject.GetComponent<Button>().onClick.AddListener(() =>
           {

               // Limited to Main so the debug tap cannot start an Answer from other states.
               if (currentState.State == LightningGameStateBase.GameState.Main)
               {

                   carutaTap(0);

               }

           });


        }


        // Use this for initialization //



        void Start()
        {



            // Clears the previous result first, so the orgPlayError records added below start at
            // index 0 and line up with the question indices used by the Answer state.
            Common.PlayData.Instance.GameResultClear();



            // Init's result controls the rest of Start. Parameter reads are skipped when it fails,
            // and the method returns early before any state is set.
            isLightningDataManager = transform.gameObject.AddComponent<LightningDataManager>();



            bool result = isLightningDataManager.Init();



            if (result == true)
            {



                // The required percentage from the question parameters is stored as the result's
                // Noruma, with the fraction dropped.
                Common.PlayData.Instance.GameResult.Noruma = (int)isLightningDataManager.isQuestionParameter.isPercent;



            }
            // デバッグ用 //


            if (Project.Common.PlayData.Instance.isDebugBuild == true)
            {

                // Debug builds start each play with fresh statistics, which
                // FinishLightningGameState later appends to.
                Project.Common.PlayData.Instance.statistics = new Project.Common.Statistics();

                Project.Common.PlayData.Instance.statisticsList = new List<Common.Statistics>();

            }




            m_clearFilter = null;



            // The button listeners are attached once here. The handlers themselves check the state
            // and the m_isClick guard, so clicks at the wrong time are ignored.
            pauseButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(PauseButton_OnClick);



            menuToggle.GetComponent<LayoutUGUIToggle>().onClick.AddListener(MenuButton_OnClick);



            // Initial toggle position. MenuLightningGameState syncs it to isMenuOpen on each
            // entry.
            menuToggle.GetComponent<Toggle>().isOn = true;





            m_helpButton.onClick.AddListener(HelpButton_OnClick);







            m_retireButton.onClick.AddListener(RetireButton_OnClick);



            // Created here so both the end-of-game and retire coroutines can use the same
            // instance.
            isMiniGameApiData = gameObject.AddComponent<Home.MiniGameApiData>();


            // Putting the side menu last makes it draw above the cards and the later-created
            // controls.
            sideMenu.transform.SetAsLastSibling();




            // The sound button replays the question through Retry. It starts disabled, and each
            // question's StateIn decides whether to enable it.
            m_soundButton.onClick.AddListener(RetryButton_OnClick);



            m_soundButton.SetValid(false);





            RectTransform parent = gameObject.GetComponent<RectTransform>();



            // The container for all cards: 750 by 1030, anchored upper-left and offset 160 down
            // inside this object's RectTransform.
            isCarutaRect = Common.InterfaceUI.CreateUI(parent, "Caruta");



            Common.InterfaceRectTransform.SetType(isCarutaRect, Common.InterfaceRectTransformType.UpperLeft, new Vector2(0, -160), new Vector2(750f, 1030f));





            // Both the card area and the time dummy are reordered at the pause button's sibling
            // index, which keeps them in draw order relative to that button.
            isCarutaRect.transform.SetSiblingIndex(pauseButton.transform.GetSiblingIndex());





            remainTimeDummy.transform.SetSiblingIndex(pauseButton.transform.GetSiblingIndex());





            remainTimeDummy.View.MoveX = -10f;






            if (result == true)
            {



                // Only read when loading succeeded. Otherwise limitTime keeps its serialized or
                // default value, though no state runs in that case.
                limitTime = (int)isLightningDataManager.isQuestionParameter.isTime;



            }
            // OFFにしておく //


            pauseFnt.View.enabled = false;



            // Hidden at start. Pause and Finish turn these on when needed.
            timesUpFnt.View.enabled = false;



            gameOverFnt.View.enabled = false;





            // 音声用オーディオ取得 //


            isAudioSource = gameObject.AddComponent<AudioSource>();


            // The label starts empty and is filled by the Question state.
            wordText.text = "";






            // Applies the shared font parameters for this game's question label before any text is
            // shown.
            SetFontStatus();








            // Resets the miss marks and both time readouts to zero before the first question.
            MissCount(0);



            AverageTimeSet(0);



            TotalTimeTimeSet(0);





            // 全問数表示 //


            if (result == true)
            {



                // Skipped on failure, so the counter keeps its prefab value in that case.
                questionTotalNumber.SetNumber(isLightningDataManager.isQuestions.Count);



            }
            // クリア数表示 //


            questionClearNumber.SetNumber(0);





            // On load failure only the error popup is scheduled. No cards are built and no state
            // is entered, so the rest of Start must not run.
            if (result == false)
            {



                // データの取得に失敗しました //


                StartCoroutine(EndPopup());



                return;
            }




            // かるたオブジェクト生成 //


            for (int i = 0; i < 10; i++)
            {



                // Ten cards are always built, whatever each question's card count. CoResetField
                // later enables only as many as the current question needs.
                Component lightningCaruta = (Instantiate(Resources.Load<Button>("Prefabs/150_LightningGame/CarutaButton")) as Button).transform;



                RectTransform carutaRect = lightningCaruta.transform.GetComponent<RectTransform>();



                // worldPositionStays false keeps the prefab's local layout inside the card area.
                lightningCaruta.transform.SetParent(isCarutaRect.transform, false);



                // Each card starts at 160 by 107 in the middle. carutaSet resizes and moves it
                // every question.
                Common.InterfaceRectTransform.SetType(carutaRect, Common.InterfaceRectTransformType.MiddleCenter, new Vector2(0, 0), new Vector2(160f, 107f));



                LightningCarutaData lcaruta = lightningCaruta.gameObject.AddComponent<LightningCarutaData>();



                // Each card's isCount holds its index in isCarutas, and context points back here.
                lcaruta.init();



                lcaruta.isId = 0;



                lcaruta.isCount = i;



                // The card's index in isCarutas matches isCount. carutaTap and Answer use that
                // index to find the tapped card.
                lcaruta.context = this;



                isCarutas.Add(lcaruta);



            }





            // Card 0 always holds the correct answer, so it is drawn above the others where cards
            // overlap.
            isCarutas[0].gameObject.transform.SetAsLastSibling();





            // 問題を一旦まとめる //


            isQuestions = new List<Question>(isLightningDataManager.isQuestions);



            // 問題の出題順を設定 //

            // [シャッフル対象テスト用] 問題出題順デバッグフラグ //
            if (Project.Common.PlayData.Instance.isQuestRandomDebug == false && isLightningDataManager.isQuestionParameter.isQuestionShuffle != 0) //出題順デバッグフラグ逆読み
            {


                // The list is a copy, so shuffling leaves the data manager's order untouched. It
                // is shuffled only when the debug order flag is off and the shuffle parameter is
                // non-zero.
                isQuestions.Shuffle();
                Debug.Log("問題をシャッフル");


            }



            // Logs both flags and whether shuffling took effect, using the same condition as
            // above.
            Debug.Log("出題順デバッグフラグ: " + Project.Common.PlayData.Instance.isQuestRandomDebug + ", シャッフルフラグ: " + isLightningDataManager.isQuestionParameter.isQuestionShuffle);
            Debug.Log("瞬間タッチ: データシャッフル" + (Project.Common.PlayData.Instance.isQuestRandomDebug == false && isLightningDataManager.isQuestionParameter.isQuestionShuffle != 0 ? "有効" : "無効"));


            // Must exist before any state runs, because CoResetField and the Answer state activate
            // it without a null check.
            CreateClearFilter();



            for (int iii = 0; iii < isQuestions.Count; iii++)



            {



                // One record per question, in play order. Answer later updates the record at
                // isQuestionCount, and EndConnect turns the records into the submitted results.
                Common.OrgPlayError playError = new Common.OrgPlayError();



                // Id starts as the correct card's id. A wrong tap overwrites it with the tapped
                // card's id.
                playError.Id = isQuestions[iii].isCorrect;



                playError.isString = isQuestions[iii].isString;

                // Questions without display text fall back to their voice text, so the record
                // always has a prompt string if either exists.
                if (string.IsNullOrEmpty(playError.isString))
                {

                    playError.isString = isQuestions[iii].isVoiceText;

                }

                playError.answerEn = isLightningDataManager.GetCarutaText(isQuestions[iii].isCorrect);



                playError.answerJp = "";



                playError.errorEn = "";



                playError.errorJp = "";



                playError.crrect = false;



                // time and realTime start at the full time limit. A miss or timeout never changes
                // time, so such questions count as the full limit in the totals and averages.
                playError.time = isLightningDataManager.isQuestionParameter.isTime;



                playError.realTime = isLightningDataManager.isQuestionParameter.isTime;



                // isNo is one-based: the first question is 1.
                playError.isNo = iii + 1;



                playError.VoiceText = isQuestions[iii].isVoiceText;



                playError.lightningIsNo = isQuestions[iii].IsNo;



                Common.PlayData.Instance.GameResult.orgPlayError.Add(playError);



            }









            // Hands control to the state machine. Everything after this happens in the state
            // objects, driven by Update and coroutines.
            ChangeState(LightningGameStateBase.GameState.Wait);




            // デバッグ用 //


            if (Project.Common.PlayData.Instance.isDebugBuild == true)
            {

                // The debug answer button is added last, so it draws above the other children.
                SetDebug();

            }






        }

        private void SetFontStatus()
        {

            // Uses the shared font controller with this game's screen and text-slot identifiers.
            Common.Font_Ctr.Instance.SetFontParam(wordText, Common.Font_Ctr.FNSC_LIGHTNING_GAME, Common.Font_Ctr.LOC_TOUCH_QUES, Common.Font_Ctr.FontType.AUTO);

        }


        // 問題取得時にエラーが出たときの画面表示 //


        IEnumerator EndPopup()
        {

            // Waits one second before showing the error popup.
            yield return (new WaitForSeconds(1.0f));

            string errorMessage = "データの取得に失敗しました。";
            // デバッグ機能 //

            if (Project.Common.PlayData.Instance.isDebugBuild == true)

            {

                // Debug builds show the data manager's detailed error text instead of the generic
                // message.
                errorMessage = isLightningDataManager.errorMessage;

            }

            Debug.Log("エラーダイアログ表示" + (Project.Common.PlayData.Instance.isDebugBuild ? "(デバッグビルド): " : ": ") + errorMessage);

            Common.PopupManager.ShowErrorPopup(errorMessage, () =>

          {

              // Closing the popup releases it, records which home page to open, and loads the Home
              // scene.
              Release();

              // Organization play sets its own flag. Other play stores the current game's category
              // so Home opens on that page.
              if (Common.PlayData.Instance.isOrganization == true)
              {



                  Common.PlayData.Instance.isPageTopORG = true;



              }
              else
              {



                  Common.PlayData.Instance.isPageTop = Common.PlayData.Instance.PlayGameInfo.category;



              }

              Common.SceneChanger.LoadScene(Common.SceneChanger.Scene.Home, Common.SceneChanger.TransType.Loading);



          }, null);



        }




        /// <summary>
        /// Fills as many marks as inCnt, from zero to two. Any other value, including three or more
        /// and negatives, fills all three. Callers pass isMissCount + 1 before incrementing, so the
        /// marks already show the new count.
        /// </summary>
        public void MissCount(int inCnt)
        {

            switch (inCnt)
            {

                case 0:



                    ((AbsoluteLayout)missCountTbl1.View).StartAllAnimGoStop ("non");



                    ((AbsoluteLayout)missCountTbl2.View).StartAllAnimGoStop ("non");



                    ((AbsoluteLayout)missCountTbl3.View).StartAllAnimGoStop ("non");



                    break;



                case 1:



                    ((AbsoluteLayout)missCountTbl1.View).StartAllAnimGoStop ("00");



                    ((AbsoluteLayout)missCountTbl2.View).StartAllAnimGoStop ("non");



                    ((AbsoluteLayout)missCountTbl3.View).StartAllAnimGoStop ("non");



                    break;



                case 2:



                    ((AbsoluteLayout)missCountTbl1.View).StartAllAnimGoStop ("00");



                    ((AbsoluteLayout)missCountTbl2.View).StartAllAnimGoStop ("00");



                    ((AbsoluteLayout)missCountTbl3.View).StartAllAnimGoStop ("non");



                    break;



                // This case covers every value other than 0, 1 and 2.
                default:



                    ((AbsoluteLayout)missCountTbl1.View).StartAllAnimGoStop ("00");



                    ((AbsoluteLayout)missCountTbl2.View).StartAllAnimGoStop ("00");



                    ((AbsoluteLayout)missCountTbl3.View).StartAllAnimGoStop ("00");



                    break;



            }



        }




        /// <summary>
        /// Shows seconds as four digits with two decimals. The value is scaled to hundredths and
        /// digits are peeled off from the lowest. For example, 12.34 becomes 1234, giving Few1 4,
        /// Few2 3, Int1 2 and Int2 1. The tens digit is hidden when it is zero.
        /// </summary>
        public void AverageTimeSet(float inData)
        {

            float ttl = inData * 100f;

            // The clamp checks the unscaled input, so it applies only at 10000 seconds or more,
            // and then shows 99.99.
            if (inData >= 10000)
            {

                ttl = 9999;

            }

            int ttl2 = (int)ttl;

            Debug.Log("ave Set1  " + ttl2);



            // Each step takes the lowest decimal digit, then divides by ten to drop it.
            int wk1 = ttl2 % 10;



            ttl2 = ttl2 / 10;



            averageTimeFew1.View.StartAnimGoStop(wk1.ToString("00"));

            Debug.Log("ave Set1  " + ttl2 + ":" + wk1);





            int wk2 = ttl2 % 10;



            ttl2 = ttl2 / 10;



            averageTimeFew2.View.StartAnimGoStop(wk2.ToString("00"));

            Debug.Log("ave Set2  " + ttl2 + ":" + wk2);





            int wk3 = ttl2 % 10;



            ttl2 = ttl2 / 10;



            averageTimeInt1.View.StartAnimGoStop(wk3.ToString("00"));

            Debug.Log("ave Set3  " + ttl2 + ":" + wk3);





            int wk4 = ttl2 % 10;



            ttl2 = ttl2 / 10;





            // Only the tens place is hidden when it is zero. Ones and decimals always show, so
            // 3.05 reads as 3.05.
            if (wk4 == 0)
            {



                averageTimeInt2.View.enabled = false;



            }
            else
            {



                averageTimeInt2.View.enabled = true;



            }



            // The digit is formatted with two places, so it is played as an animation named "00"
            // to "09".
            averageTimeInt2.View.StartAnimGoStop(wk4.ToString("00"));

            Debug.Log("ave Set4  " + ttl2 + ":" + wk4);





        }




        /// <summary>
        /// Shows seconds as five digits with two decimals. For example, 123.45 becomes 12345,
        /// giving Few1 5, Few2 4, Int1 3, Int2 2 and Int3 1.
        /// </summary>
        public void TotalTimeTimeSet(float inData)
        {



            float ttl = inData * 100;



            if (inData >= 10000)
            {



                ttl = 99.99f;



            }



            int ttl2 = (int)ttl;



            // As in AverageTimeSet, each step takes the lowest digit, then divides by ten.
            int wk1 = ttl2 % 10;



            ttl2 = ttl2 / 10;





            totalTimeFew1.View.StartAnimGoStop(wk1.ToString("00"));





            int wk2 = ttl2 % 10;



            ttl2 = ttl2 / 10;





            totalTimeFew2.View.StartAnimGoStop(wk2.ToString("00"));





            int wk3 = ttl2 % 10;



            ttl2 = ttl2 / 10;





            totalTimeInt1.View.StartAnimGoStop(wk3.ToString("00"));





            int wk4 = ttl2 % 10;



            ttl2 = ttl2 / 10;





            // After the division, ttl2 % 10 is the hundreds digit. The tens digit is hidden only
            // when both tens and hundreds are zero, so 105.00 still shows its zero tens digit.
            if (ttl2 % 10 == 0)
            {

                if (wk4 == 0)
                {

                    totalTimeInt2.View.enabled = false;

                }
                else
                {

                    totalTimeInt2.View.enabled = true;

                }

            }
            else
            {

                totalTimeInt2.View.enabled = true;

            }





            totalTimeInt2.View.StartAnimGoStop(wk4.ToString("00"));





            int wk5 = ttl2 % 10;





            // The hundreds digit is hidden when it is zero, so times under 100 seconds show at
            // most two whole-number digits.
            if (wk5 == 0)
            {



                totalTimeInt3.View.enabled = false;



            }
            else
            {



                totalTimeInt3.View.enabled = true;



            }



            totalTimeInt3.View.StartAnimGoStop(wk5.ToString("00"));



        }




        /// <summary>
        /// Prepares the screen for a new question. It resets the timer and gauge and hides every
        /// card. The Question state calls it before the cards are rearranged.
        /// </summary>
        public void ClearObject()
        {

            // This is the only reset of elapsedTime, so time spent in Pause, Menu or Retry is not
            // lost or added.
            elapsedTime = 0.0f;



            ((AbsoluteLayout)timeGauge.View).StartAllAnimGoStopFrame(200, 200);





            // かるた非表示 //


            for (int i = 0; i < isCarutas.Count; i++)
            {



                // Cards are deactivated, not destroyed, because the same ten objects are reused
                // for every question.
                isCarutas[i].gameObject.SetActive(false);



            }
        }





        /// <summary>


        ///  カルタの再配置を開始する.
        /// </summary>


        void ResetField()
        {



            // The rearrangement runs as a coroutine so the clear filter can stay up for one frame
            // while the new layout settles.
            StartCoroutine(CoResetField());



        }






        /// <summary>


        /// 有効なカルタを再表示する.
        /// </summary>


        void ReViewField()
        {



            // Reactivates only cards whose isEnable flag is set. Cards left disabled by
            // CoResetField or carutaTap stay hidden.
            for (int i = 0; i < isCarutas.Count; i++)
            {



                if (isCarutas[i].isEnable == true)
                {



                    isCarutas[i].gameObject.SetActive(true);



                }
            }
        }






        /// <summary>


        /// カルタ再配置のコルーチン処理.
        /// </summary>


        private IEnumerator CoResetField()
        {



            // Blocks taps while the cards change, and is turned off one frame after the layout.
            m_clearFilter.SetActive(true);



            Question quest = isQuestions[isQuestionCount];



            // Card 0 always receives the correct answer. The tap handler and Answer rely on index
            // 0 being correct.
            isCarutas[0].isText.text = isLightningDataManager.GetCarutaText(isSelectQuestion.isCorrect);



            isCarutas[0].isId = isSelectQuestion.isCorrect;



            isCarutas[0].isEnable = true;



            isCarutas[0].isCorrect = true;





            // Shuffling the wrong answers picks a different subset and order each time when a
            // question has more of them than it shows.
            isSelectQuestion.isIncorrect.Shuffle();





            // isSelect is the number of cards shown, including the correct one. For example, with
            // isSelect 4, cards 1 to 3 take isIncorrect[0] to [2] and cards 4 to 9 are disabled.
            // isIncorrect needs at least isSelect - 1 entries.
            for (int i = 1; i < isCarutas.Count; i++)
            {



                isCarutas[i].isCorrect = false;



                if (i < isSelectQuestion.isSelect)
                {



                    isCarutas[i].isEnable = true;



                    isCarutas[i].isText.text = isLightningDataManager.GetCarutaText(isSelectQuestion.isIncorrect[i - 1]);



                    isCarutas[i].isId = isSelectQuestion.isIncorrect[i - 1];



                }
                else
                {



                    // Disabled cards still get positioned below but are not activated.
                    isCarutas[i].isEnable = false;



                }
            }


            List<int> ffList;


            // More than five cards use the two-column grid of ten cells. Otherwise the single
            // column of five wider cells is used.
            if (isSelectQuestion.isSelect > 5)



            {



                ffList = new List<int>{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

            }



            else



            {


                ffList = new List<int>{ 0, 1, 2, 3, 4 };

            }



            // The cell indices are shuffled, so the correct card lands in a random cell each
            // question.
            ffList.Shuffle();







            // i is the cell index and ffList[i] is the card placed in it. With the five-cell
            // layout only cards 0 to 4 are positioned.
            for (int i = 0; i < ffList.Count; i++)



            {



                LightningCarutaData ccc = isCarutas[ffList[i]];



                if (isSelectQuestion.isSelect > 5)



                {



                    carutaSet(ccc, startPoint10[i], new Vector2(367f, 204f));



                }
                else
                {



                    carutaSet(ccc, startPoint5[i], new Vector2(740f, 204f));



                }
            }







            // Only the cards enabled above are shown.
            for (int i = 0; i < isCarutas.Count; i++)



            {



                if (isCarutas[i].isEnable == true)



                {



                    isCarutas[i].gameObject.SetActive(true);



                }
            }






            // Waits one frame with the filter still active, so a tap cannot reach cards
            // mid-layout.
            yield return (null);





            // After this the cards can be tapped. Main is entered from the Question state right
            // after this frame.
            m_clearFilter.SetActive(false);



        }







        /// <summary>



        /// カルタのサイズ計算と揃えの処理.



        /// </summary>



        public void carutaSet(LightningCarutaData data,Vector2 startPoint,Vector2 pointSize)



        {







            // Sizes the card to its text within the cell, then places it at a random point that
            // keeps it inside the cell.
            RectTransform carutaRect = data.gameObject.GetComponent<RectTransform>();



            // The text child is centred by default. Only the overflow case below switches it to
            // left-aligned with an inset.
            Text t = carutaRect.Find("Text").GetComponent<Text>();
            t.alignment = TextAnchor.MiddleCenter;





            RectTransform tr = carutaRect.Find("Text").GetComponent<RectTransform>();







            // Average glyph width, used to turn a character count into a width when wrapping. For
            // example, a preferred width of 200 over 20 characters gives 10.
            m_charSize = data.isText.preferredWidth / data.isText.text.Length;







            //カルタのサイズを決める演算



            if (data.isText.preferredWidth + m_cardMarginSize < m_defaultSize.x)



            {
                //テキスト幅＋マージン量の結果が最低幅に満たなかった場合のみ最低幅を返す。



                carutaRect.sizeDelta = m_defaultSize;



                // Short texts get the minimum size. For example, text 150 wide plus margin 40 is
                // 190, which is below 240, so the card is 240 by 107.
                Debug.Log("carutaSet: デフォルトサイズ内に収まる");



            }

            else if (data.isText.preferredWidth + m_cardMarginSize > pointSize.x)



            {
                //テキスト幅がカルタ指定領域を超える場合は折り返しのためデフォルトサイズに。



                carutaRect.sizeDelta = new Vector2(pointSize.x, m_defaultSize.y);



                // When text plus margin is wider than the cell, the card starts at the cell width
                // with left-aligned text, then is narrowed to the last word break that fits.
                t.alignment = TextAnchor.MiddleLeft;



                // Insets the text by half the margin on the left and none on the right.
                tr.offsetMin = new Vector2(m_cardMarginSize * 0.5f, 0);



                tr.offsetMax = Vector2.zero;



                // Returns a character index just before the last space that fits.
                int indexCount = WordWrapCheck(data, pointSize.x, m_cardMarginSize, m_charSize);



                // Width is that index times the average glyph width, plus the margin. For example,
                // an index of 27 with a glyph width of 10 and margin 40 gives 310.
                carutaRect.sizeDelta = new Vector2((indexCount * m_charSize) + m_cardMarginSize, m_defaultSize.y);

                Debug.Log("carutaSet: 画面サイズオーバー");

            }



            else



            {
                //テキストが指定した領域に収まるので、それプラスマージン量でサイズを更新。



                carutaRect.sizeDelta = new Vector2(data.isText.preferredWidth + m_cardMarginSize, m_defaultSize.y);

                // Medium texts fit the cell, so the card is text width plus margin. For example,
                // 250 + 40 = 290 in a 367 cell.
                Debug.Log("carutaSet: 横サイズ調整");

            }







            // Y counts downward from the cell's top edge, so the Y range runs from the top minus
            // half the card height to the bottom plus half the card height.
            float rectY = 0.0f;



            float rectX = 0.0f;






            // The Y range keeps the whole card height inside the cell. For example, with top -5,
            // cell height 204 and card height 107, the centre Y falls between -58.5 and -155.5.
            rectY = UnityEngine.Random.Range(startPoint.y - carutaRect.sizeDelta.y / 2, startPoint.y - pointSize.y + carutaRect.sizeDelta.y / 2);



            // X is chosen the same way, between the left edge plus half the width and the right
            // edge minus half the width.
            rectX = UnityEngine.Random.Range(startPoint.x + carutaRect.sizeDelta.x / 2, startPoint.x + pointSize.x - carutaRect.sizeDelta.x / 2);



            carutaRect.anchoredPosition = new Vector2(rectX, rectY);







        }







        // 折り返し位置の確認



        int WordWrapCheck(LightningCarutaData data, float cardSizeX, float margin, float normalSize)



        {






            // Scans the card text for spaces. It keeps the last space index below the number of
            // characters that fit in cardSizeX minus margin, at normalSize per character.
            int checkWordIndex = 0;



            int returnCheck = 0;







            // For example, with a limit of 32.7 characters and spaces at 10, 28 and 35, it keeps
            // 28, stops at 35 and returns 27.
            while (checkWordIndex != -1)



            {



                // Each search starts at checkWordIndex, so the increment below is needed to move
                // past the space just found and reach the next one.
                checkWordIndex = data.isText.text.IndexOf(" ", checkWordIndex);



                if (checkWordIndex == -1) break;







                // The first space at or beyond the fitting width ends the scan. Earlier spaces
                // have already been recorded.
                if (checkWordIndex >= (cardSizeX - margin) / normalSize) break;



                returnCheck = checkWordIndex;







                // Without this step IndexOf would keep finding the same space and the loop would
                // never end.
                checkWordIndex++;
                Debug.Log("carutaSet: IndexOf: " + returnCheck + " 文字目に空白");





            }



            Debug.Log("carutaSet: IndexOf: 最大折り返し: " + (returnCheck - 1));
            // Returns one less than the kept space index, so a text with no space before the limit
            // returns -1.
            return returnCheck - 1;



        }









        /// <summary>


        /// かるたのタップイベント.
        /// </summary>


        public void carutaTap(int inCount)
        {

            // Clears every card's enable flag first, so later ReViewField calls during this answer
            // show no cards.
            for (int i = 0; i < isCarutas.Count; i++)
            {



                isCarutas[i].isEnable = false;



            }
            // Taps after the Answer state has begun are ignored, so a double tap cannot evaluate
            // the question twice.
            if (currentState.State != LightningGameStateBase.GameState.Answer)
            {



                // The tapped card's text goes into the current question's record, and the card
                // index is kept for the Answer state. ChangeState switches to Answer only when the
                // current state is Main.
                Common.PlayData.Instance.GameResult.orgPlayError[isQuestionCount].isAnser = isCarutas[inCount].isText.text;



                isTapCarutaCount = inCount;





                ChangeState(LightningGameStateBase.GameState.Answer);



            }
        }





        private void Release()
        {



            // Closes the current popup through the shared popup manager.
            Common.PopupManager.ReleasePopup();

            Debug.Log("ポップアップ破棄完了");

        }




        /// <summary>
        /// Turns the per-question records into submitted results, waits for the server call, and on
        /// success copies the score summary and loads the result scene. If the call does not
        /// succeed, the scene stays as it is.
        /// </summary>
        private IEnumerator EndConnect()



        {







            // Organization play sends detailed per-question data with labelled answers. Other play
            // sends only time and correctness.
            if (Common.PlayData.Instance.isOrganization == true)



            {



                // Counts incorrect records. Once it reaches three, the loop stops after adding the
                // third miss, so records after it are not submitted.
                int flag = 0;



                for (int i = 0; i < Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)



                {



                    Common.OrgGame org_game = new Common.OrgGame();



                    org_game.Id = Common.PlayData.Instance.GameResult.orgPlayError[i].Id;



                    // Times are sent in whole milliseconds. For example, 2.345 seconds becomes
                    // 2345.
                    org_game.timeUp = (int)(Common.PlayData.Instance.GameResult.orgPlayError[i].time * 1000);



                    // realTime is the tap time, or the full limit when the question timed out.
                    int wktime = (int)(Common.PlayData.Instance.GameResult.orgPlayError[i].realTime * 1000);



                    string strAnser = Common.PlayData.Instance.GameResult.orgPlayError[i].isAnser;



                    if (Common.PlayData.Instance.GameResult.orgPlayError[i].crrect == true)



                    {



                        org_game.Count = 1;



                    }
                    else
                    {



                        org_game.Count = 0;



                        // An incorrect record whose realTime reached the limit is labelled with
                        // the timeout text instead of the tapped answer.
                        if (flag >= 3)
                        {

                            strAnser = "ゲームオーバー（未回答）";

                        }
                        else if (wktime >= limitTime * 1000)
                        {

                            strAnser = DefineText.ANSWER_TEXT_TIMEUP;

                        }


                        // Counts only incorrect records. The break check below uses the updated
                        // count.
                        flag++;


                    }






                    Common.PlayData.Instance.AddORGameInfo(org_game);

                    Common.PlayData.Instance.AddORGameInfo2(Common.PlayData.Instance.GameResult.orgPlayError[i].isNo, org_game.Count, org_game.timeUp, Common.PlayData.Instance.GameResult.orgPlayError[i].isString, Common.PlayData.Instance.GameResult.orgPlayError[i].answerEn, strAnser);









                    // Stops right after the third miss has been added.
                    if (flag >= 3)
                    {



                        break;



                    }


                }



                // Sums time across all records, including unanswered ones that still hold the full
                // limit. Adding 0.005 before truncating to milliseconds means 12.3449 becomes
                // 12349.
                float wkTime = 0;
                for (int i = 0; i < Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
                {
                    wkTime = wkTime + Common.PlayData.Instance.GameResult.orgPlayError[i].time;
                    Debug.Log("Total " + wkTime + ";" + i);
                }
                // ミニゲームの回答時間を保存

                Common.PlayData.Instance.AddMinigameTotalTime((int)((wkTime + 0.005) * 1000));

                // Yielding the returned enumerator runs it as a nested coroutine, so isSuccess is
                // read only after the request finishes.
                yield return (isMiniGameApiData.MiniGameEnd2ORG());



                // Only on success are the popups released, the summary copied and the scene
                // changed. On failure the coroutine ends here.
                if (isMiniGameApiData.isSuccess == true)
                {



                    Release();



                    Common.PlayData.Instance.MiniGameEnd.score = score;
                    Common.PlayData.Instance.MiniGameEnd.totalScore = totalScore;
                    Common.PlayData.Instance.MiniGameEnd.comboCount = comboCount;
                    Common.PlayData.Instance.MiniGameEnd.lighningScore = lighningScore;
                    Common.PlayData.Instance.MiniGameEnd.lighningCount = lighningCount;
                    Common.PlayData.Instance.MiniGameEnd.lighningCount2 = lighningCount2;
                    // Combo points are what remains of the total after base and bonus points,
                    // floored at zero. For example, a total of 1500 minus 1000 and 300 gives 200.
                    int wk = totalScore - score - Common.PlayData.Instance.MiniGameEnd.lighningScore;
                    if (wk < 0)
                    {
                        wk = 0;
                    }
                    Common.PlayData.Instance.MiniGameEnd.comboScore = wk;





                    // Organization play goes to its own result scene.
                    Common.SceneChanger.LoadScene(Common.SceneChanger.Scene.ResultORG, Common.SceneChanger.TransType.Loading);



                }



            }
            else
            {





                // Non-organization play records every question's time and correctness without
                // labels or a cutoff after three misses.
                for (int i = 0; i < Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)



                {



                    Common.OrgGame org_game = new Common.OrgGame();



                    org_game.timeUp = (int)(Common.PlayData.Instance.GameResult.orgPlayError[i].time * 1000);



                    if (Common.PlayData.Instance.GameResult.orgPlayError[i].crrect == true)



                    {



                        org_game.Count = 1;



                    }
                    else
                    {



                        org_game.Count = 0;



                    }
                    Common.PlayData.Instance.AddGameInfo(org_game);
                }

                // Same total-time computation as the organization branch.
                float wkTime = 0;
                for (int i = 0; i < Common.PlayData.Instance.GameResult.orgPlayError.Count; i++)
                {
                    wkTime = wkTime + Common.PlayData.Instance.GameResult.orgPlayError[i].time;
                    Debug.Log("Total " + wkTime + ";" + i);
                }
                // ミニゲームの回答時間を保存

                Common.PlayData.Instance.AddMinigameTotalTime((int)((wkTime + 0.005) * 1000));

                // The final score is passed with the end request.
                yield return (isMiniGameApiData.MiniGameEnd2(totalScore));



                // 成功時 //


                if (isMiniGameApiData.isSuccess == true)
                {



                    Release();



                    Common.PlayData.Instance.MiniGameEnd.score = score;
                    Common.PlayData.Instance.MiniGameEnd.totalScore = totalScore;
                    Common.PlayData.Instance.MiniGameEnd.comboCount = comboCount;
                    Common.PlayData.Instance.MiniGameEnd.lighningScore = lighningScore;
                    Common.PlayData.Instance.MiniGameEnd.lighningCount = lighningCount;
                    Common.PlayData.Instance.MiniGameEnd.lighningCount2 = lighningCount2;
                    int wk = totalScore - score - Common.PlayData.Instance.MiniGameEnd.lighningScore;
                    if (wk < 0)
                    {
                        wk = 0;
                    }
                    Common.PlayData.Instance.MiniGameEnd.comboScore = wk;





                    // Same summary as the organization branch, but it loads the normal result
                    // scene.
                    Common.SceneChanger.LoadScene(Common.SceneChanger.Scene.Result, Common.SceneChanger.TransType.Loading);



                }



            }



            // Ends the coroutine one frame later whether or not the call succeeded.
            yield return (null);



        }




        /// <summary>
        /// Builds the invisible tap blocker once. Later calls do nothing while it exists.
        /// </summary>
        private void CreateClearFilter()
        {




            if (m_clearFilter == null)
            {



                // Adding an Image turns the object into a UI element with a RectTransform, which
                // the anchor settings below need.
                m_clearFilter = new GameObject();



                m_clearFilter.transform.SetParent(GameObject.Find("uGuiCanvas").transform);



                m_clearFilter.name = "clearFilter";



                // Fully transparent: it blocks taps without changing what the player sees.
                m_clearFilter.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);





                RectTransform filterRect = m_clearFilter.GetComponent<RectTransform>();



                // Stretching to both anchor corners with zero offsets makes the filter cover its
                // whole parent.
                filterRect.anchorMin = Vector2.zero;



                filterRect.anchorMax = Vector2.one;



                filterRect.offsetMin = Vector2.zero;



                filterRect.offsetMax = Vector2.zero;





                // A Button with no listener catches taps so they do not reach the cards
                // underneath.
                m_clearFilter.AddComponent<Button>();





                // Reparented under this controller, without keeping its world position, so it
                // covers this screen.
                m_clearFilter.transform.SetParent(transform, false);



                // Last sibling, so it sits above the cards and every control.
                m_clearFilter.transform.SetAsLastSibling();





                // It starts inactive and is switched on only while the cards change or an answer
                // is being shown.
                m_clearFilter.SetActive(false);



            }


        }




        /// <summary>
        /// Builds a dimming full-screen button that runs action when tapped. It is placed at the
        /// sibling index of the given transform, so it sits just under that object and above
        /// everything drawn before it.
        /// </summary>
        private void CreateFilter(UnityAction action, Transform SetSiblingTransform)



        {
            // Only one black filter can exist. A call while one is present does nothing, and the
            // action passed in is not attached.
            if (m_blackFilter == null)



            {



                m_blackFilter = new GameObject();



                m_blackFilter.transform.SetParent(GameObject.Find("uGuiCanvas").transform);



                m_blackFilter.name = "blackFilter";



                // A quarter-opacity black layer dims the screen behind the menu or pause text.
                m_blackFilter.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.25f);





                RectTransform filterRect = m_blackFilter.GetComponent<RectTransform>();



                filterRect.anchorMin = Vector2.zero;



                filterRect.anchorMax = Vector2.one;



                filterRect.offsetMin = Vector2.zero;



                filterRect.offsetMax = Vector2.zero;





                // Tapping the dimmed area runs the caller's action. Menu uses this to close
                // itself, while Pause and Finish pass empty actions so the filter only blocks
                // taps.
                Button btn = m_blackFilter.AddComponent<Button>();



                btn.onClick.AddListener(action);





                m_blackFilter.transform.SetParent(transform, false);



                // Taking the target's sibling index pushes the target one step later, leaving the
                // filter directly beneath it.
                m_blackFilter.transform.SetSiblingIndex(SetSiblingTransform.GetSiblingIndex());



            }


        }





        /// <summary>
        /// Destroys the black filter and clears the field, so the next CreateFilter builds a new
        /// one and Pause treats the next press as pausing.
        /// </summary>
        private void RemoveFilter()
        {



            if (m_blackFilter != null)



            {



                Destroy(m_blackFilter.gameObject);



                m_blackFilter = null;



            }
        }





        /// <summary>
        /// The Pause state handles both pausing and resuming. A second press while paused re-enters
        /// Pause, which then resumes.
        /// </summary>
        public void PauseButton_OnClick()
        {



            ChangeState(LightningGameStateBase.GameState.Pause);



        }





        /// <summary>
        /// Ignored while a menu animation or popup holds the click guard.
        /// </summary>
        public void MenuButton_OnClick()
        {

            if (m_isClick == false)
            {

                ChangeState(LightningGameStateBase.GameState.Menu);

            }

        }





        /// <summary>
        /// The question label, used by the states to set its text.
        /// </summary>
        public Text GetQuestionText()
        {



            return wordText;



        }





        /// <summary>
        /// Returns the current question's display string, or an empty string past the last
        /// question. The Question and Retry states treat an empty result as a sound-only question.
        /// </summary>
        public string GetQuestion()

        {

            if (isQuestions.Count > isQuestionCount)



            {











                Debug.Log("isQuesconCount " + isQuestionCount + ":" + isQuestions[isQuestionCount].isString);



                return isQuestions[isQuestionCount].isString;



            }
            else
            {



                return "";



            }





        }





        /// <summary>
        /// Per-frame work is delegated to the current state. Only Main does anything here.
        /// </summary>
        void Update()



        {



            if (currentState != null)



            {



                currentState.Update();



            }
        }





        /// <summary>
        /// Reports None before the first state is set or when data loading failed.
        /// </summary>
        public LightningGameStateBase.GameState State

        {

            get

            {
                if (currentState == null)

                {

                    return LightningGameStateBase.GameState.None;

                }

                return currentState.State;

            }

        }





        /// <summary>
        /// The single place where states change. Requests that are not allowed from the current
        /// state are dropped, and the current state stays active without StateOut or StateIn being
        /// called.
        /// </summary>
        private void ChangeState(LightningGameStateBase.GameState newState)

        {



            // Set to false by the guarded cases to cancel the switch.
            bool fStage = true;



            LightningGameStateBase state = null;



            switch (newState)



            {



                // Wait, Question, Main and Finish are accepted from any state.
                case LightningGameStateBase.GameState.Wait:



                    state = new WaitLightningGameState(this);



                    break;



                case LightningGameStateBase.GameState.Question:



                    state = new QuestionLightningGameState(this);



                    break;



                case LightningGameStateBase.GameState.Main:



                    state = new MainLightningGameState(this);



                    break;



                // Answer is accepted only from Main, so taps or timeouts in other states cannot
                // start an evaluation.
                case LightningGameStateBase.GameState.Answer:



                    if (currentState.State == LightningGameStateBase.GameState.Main)



                    {



                        state = new AnswerLightningGameState(this);



                    }
                    else
                    {



                        fStage = false;



                    }



                    break;



                case LightningGameStateBase.GameState.Finish:



                    state = new FinishLightningGameState(this);



                    break;



                // Also accepted from Pause, because re-entering Pause while paused is how the game
                // resumes.
                case LightningGameStateBase.GameState.Pause:



                    if (currentState.State == LightningGameStateBase.GameState.Main || currentState.State == LightningGameStateBase.GameState.Pause)



                    {



                        state = new PauseLightningGameState(this);



                    }
                    else
                    {



                        fStage = false;



                    }



                    break;



                // Also accepted from Menu, so each toggle press while the menu is open runs
                // MenuButton again.
                case LightningGameStateBase.GameState.Menu:



                    if (currentState.State == LightningGameStateBase.GameState.Main || currentState.State == LightningGameStateBase.GameState.Menu)



                    {



                        state = new MenuLightningGameState(this);



                    }
                    else
                    {



                        fStage = false;



                    }



                    break;



                // Replay is accepted from Main or Pause. Retry reports itself as Question, so a
                // second replay request while one is running is refused.
                case LightningGameStateBase.GameState.Retry:



                    if (currentState.State == LightningGameStateBase.GameState.Main || currentState.State == LightningGameStateBase.GameState.Pause )



                    {



                        state = new RetryLightningGameState(this);



                    }
                    else
                    {



                        fStage = false;



                    }



                    break;



                // None, or any other unlisted value, leaves state null.
                default:



                    state = null;



                    break;



            }





            // The old state's StateOut runs before the new state's StateIn. For example, Main
            // disables the menu and pause controls on exit before Pause re-enables the pause
            // button on entry.
            if (fStage == true)



            {



                if (currentState != null)



                {



                    // Most states start coroutines on the controller itself, so their coroutines
                    // keep running after the state is replaced.
                    currentState.StateOut();



                }



                currentState = state;



                // StateIn often calls ChangeState again, either at once or from a coroutine, so
                // transitions can chain.
                currentState.StateIn();



                Debug.Log("Change " + newState);
            }
        }



        // 音声を再生したかどうか？ //

        public bool isPlayVoice
        {

            // Set per question by the Question state.
            get
            {

                return m_isPlayVoice;

            }

            set
            {

                m_isPlayVoice = value;

            }

        }


        /// <summary>
        /// Asks for confirmation before retiring. The message is extended when the game's battery
        /// count is above zero. The guard stays set after confirming, so other menu actions stay
        /// blocked while the retire request and scene change run.
        /// </summary>
        public void RetireButton_OnClick()





        {

            // Ignored while another guarded action is in progress.
            if (m_isClick == false)
            {



                m_isClick = true;



                // When a popup is already open, nothing is shown and the guard is released at
                // once.
                if (Common.PopupManager.IsExistPopUp() == false)



                {



                    Common.SoundManager.Instance.PlaySE(Common.SoundManager.AudioData.ButtonSelect, false);



                    string msg = "リタイアしますか？";



                    // The battery note is appended only when the current game's battery count is
                    // positive.
                    if (Common.PlayData.Instance.PlayGameInfo.smallItem.battery > 0)
                    {



                        msg = msg + "\n※バッテリーは消費されます。";



                    }



                    // Confirm starts the retire request. Cancel closes the popup and releases the
                    // guard.
                    Common.PopupManager.GetOkCancelPopupSmall(msg, () =>

                    {
                        StartCoroutine(RetireConnect());

                    }, () =>

                    {



                        // Only the cancel path clears m_isClick.
                        Common.PopupManager.ReleasePopup();

                        m_isClick = false;



                    });



                }
                else


                {



                    // Releases the guard when a popup already exists.
                    m_isClick = false;



                }
            }
        }





        /// <summary>
        /// Shows the how-to-play popup for this game, unless another popup is already open.
        /// </summary>
        public void HelpButton_OnClick()



        {
            if (m_isClick == false)



            {

                m_isClick = true;



                if (Common.PopupManager.IsExistPopUp() == false)



                {



                    Common.SoundManager.Instance.PlaySE(Common.SoundManager.AudioData.ButtonSelect, false);



                    // The guard is released right after opening the popup, so it only blocks
                    // clicks within this same call.
                    Common.PopupManager.GetHowToPlayPopup(13, true);



                    m_isClick = false;



                }
                else
                {



                    m_isClick = false;



                }
            }
        }


        /// <summary>
        /// Leaves the game for Home. Organization play leaves at once without a server call. Other
        /// play first waits for the retire request and then leaves whatever its result.
        /// </summary>
        private IEnumerator RetireConnect()





        {



            // Organization play sets its page flag and loads Home directly.
            if (Common.PlayData.Instance.isOrganization == true)



            {



                Release();



                Common.PlayData.Instance.isPageTopORG = true;



                Common.SceneChanger.LoadScene(Common.SceneChanger.Scene.Home, Common.SceneChanger.TransType.Loading);



            }

            else
            {



                // Yielding runs the retire request as a nested coroutine, with the current game's
                // id, before leaving.
                yield return (isMiniGameApiData.MiniGameRetire(Common.PlayData.Instance.PlayGameInfo.smallItem.id));







                // The popups are released and the game's category recorded so Home opens on that
                // page.
                Release();



                Common.PlayData.Instance.isPageTop = Common.PlayData.Instance.PlayGameInfo.category;



                Common.SceneChanger.LoadScene(Common.SceneChanger.Scene.Home, Common.SceneChanger.TransType.Loading);



            }



        }



        /// <summary>
        /// Wired to the sound button, so pressing it asks for a replay of the current question.
        /// </summary>
        public void RetryButton_OnClick()

        {

            Debug.Log("Lightning: RetryButton_OnClick(): ステート: " + LightningGameStateBase.GameState.Retry);
            ChangeState(LightningGameStateBase.GameState.Retry);
        }







        /// <summary>
        /// Common base for the states. It holds the controller as context and a fixed state tag,
        /// and offers empty StateIn, StateOut and Update hooks that ChangeState and the
        /// controller's Update call.
        /// </summary>
        public class LightningGameStateBase


        {
            /// <summary>
            /// The value returned by State. ChangeState checks it to decide which transitions are
            /// allowed.
            /// </summary>
            public enum GameState

            {
                None,
                Wait,
                Pause,
                Menu,
                Question,
                Main,
                Answer,
                Finish,
                Retry,

            }
            /// <summary>
            /// Fixed at construction. A subclass can report a tag different from its class, as
            /// Retry does.
            /// </summary>
            public GameState State { get { return (state); } }
            GameState state;

            /// <summary>
            /// The controller that owns this state. Its fields and methods are used freely by the
            /// states.
            /// </summary>
            protected LightningGameButtonController context;
            public LightningGameStateBase(LightningGameButtonController cxt, GameState st)


            {



                context = cxt;



                state = st;



            }
            /// <summary>
            /// The default hooks do nothing, so a state only overrides the phases it needs.
            /// </summary>
            public virtual void StateIn() { }
            public virtual void StateOut() { }
            public virtual void Update() { }
        }





        /// <summary>
        /// The opening state. It disables the menu and pause controls, waits for the touch-to-start
        /// overlay to go away, starts the background music outside organization play, and moves to
        /// the first question.
        /// </summary>
        public class WaitLightningGameState : LightningGameStateBase


        {

            public WaitLightningGameState(LightningGameButtonController context)
                : base(context, GameState.Wait)
            {



            }

            public override void StateIn()

            {

                context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(false);



                context.pauseButton.GetComponent<LayoutUGUIButton>().SetValid(false);



                // Runs on the controller so the wait continues regardless of later state changes.
                context.StartCoroutine(ShowTouchToStart());



            }

            public override void StateOut()
            {



            }
            /// <summary>
            /// Creates the touch-to-start prefab under the controller's parent and waits each frame
            /// until it has been destroyed.
            /// </summary>
            public IEnumerator ShowTouchToStart()
            {







                // The overlay is created as a sibling of this controller, so it covers the whole
                // game screen.
                GameObject touch = Project.Common.ResourceAccessor.GetPrefab("root_touch_to_start_layout_root", context.transform.parent);



                // A destroyed Unity object compares equal to null, so this loop ends once the
                // overlay removes itself.
                while (touch != null)



                {



                    yield return (null);



                }
                // Background music plays only outside organization play.
                if (Common.PlayData.Instance.isOrganization == false)
                {


                    Common.SoundManager.Instance.PlayBGM(Common.SoundManager.AudioData.MiniGame);

                }

                // Starts the first question.
                context.ChangeState(LightningGameStateBase.GameState.Question);
            }
        }





        /// <summary>
        /// Sets up each question. StateIn decides whether the sound button is usable, then a
        /// coroutine resets the screen, plays the voice, shows the text, lays out the cards and
        /// enters Main.
        /// </summary>
        public class QuestionLightningGameState : LightningGameStateBase


        {



            public QuestionLightningGameState(LightningGameButtonController context)
                : base(context, GameState.Question)
            {



            }



            /// <summary>
            /// The sound button is off until the checks below show a voice is available.
            /// </summary>
            public override void StateIn()



            {
                context.m_soundButton.SetValid(false); // ボイスボタンを通し状態に



                string words = context.GetQuestion();


                Debug.Log("QuestionLightningGameState :" + words + ":" + context.isSelectQuestion.isVoiceFile + ":" + context.isSelectQuestion.isVoiceText);



                // No display text makes this a sound-only question, and the sound button is always
                // enabled.
                if (string.IsNullOrEmpty(words))

                {
                    // テキスト表示なしのケース //

                    context.m_soundButton.SetValid(true);

                    context.isPlayVoice = true;

                    Debug.Log("Lightning: StateIn(): サウンドオンリー: " + true);

                }

                else
                {
                    // テキスト表示ありのケース //

                    if (string.IsNullOrEmpty(context.isSelectQuestion.isVoiceFile))
                    {
                        Debug.Log("Lightning: StateIn(): ファイルなし");
                        // With text but no voice file, the button is enabled only when isIAP is
                        // set and the question has voice text.
                        if (Common.PlayData.Instance.isIAP == true)
                        {
                            if (string.IsNullOrEmpty(context.isSelectQuestion.isVoiceText))
                            {

                                context.m_soundButton.SetValid(false);

                                context.isPlayVoice = false;
                                Debug.Log("Lightning: StateIn(): ファイルなし: ボイスなし");
                            }
                            else
                            {

                                context.m_soundButton.SetValid(true);

                                context.isPlayVoice = true;
                                Debug.Log("Lightning: StateIn(): ファイルなし: ボイスあり");
                            }

                        }
                        else
                        {
                            // isIAP not set and no voice file, so no replay is offered.
                            context.m_soundButton.SetValid(false);
                            context.isPlayVoice = false;
                            Debug.Log("Lightning: StateIn(): 無課金: ボタンOFF");
                        }




                    }

                    else

                    {
                        // ファイルが存在する場合 //

                        context.m_soundButton.SetValid(true);

                        context.isPlayVoice = true;
                        Debug.Log("Lightning: StateIn(): ファイルあり: ボタンON");

                    }

                }






                // The rest runs as a coroutine so the voice can be waited for across frames.
                context.StartCoroutine(ShowQuestionText());



            }



            public override void StateOut()



            {
            }


            /// <summary>
            /// Order matters: ClearObject resets the timer and hides the cards, the voice starts,
            /// the text appears, the cards are laid out, and only then does Main start timing.
            /// Loading time is therefore never counted against the player.
            /// </summary>
            private IEnumerator ShowQuestionText()


            {
                // ※ゲームへの影響軽減のためにOneFrame待ちを追加 //


                yield return null;



                // Runs one frame after StateIn, after the frame wait above.
                context.ClearObject();



                // Waits for the end of the frame so the hidden cards are applied before new
                // content is shown.
                yield return (new WaitForEndOfFrame());



                if (string.IsNullOrEmpty(context.GetQuestion()) == true)
                {

                    Debug.Log("Lightning: テキストなし");

                    context.GetQuestionText().text = "SOUND ONLY";



                    bool playResult = false;

                    Debug.Log("Question: SetPlaySound()");
                    // The data manager reports through the callback whether playback was started.
                    // The coroutine waits for it to finish before checking.
                    yield return context.isLightningDataManager.PlayQuestionVoice(context.isSelectQuestion, context.isAudioSource, x => playResult = x);

                    if (playResult)
                    {
                        // If playback was started, this waits until the AudioSource actually
                        // reports playing, so the cards appear with the voice and not before it.
                        while (!context.isAudioSource.isPlaying)



                        {



                            yield return null;



                        }
                    }
                }
                else
                {
                    Debug.Log("Lightning: テキストあり");

                    bool playResult = false;

                    Debug.Log("Question: SetPlaySound()");
                    yield return context.isLightningDataManager.PlayQuestionVoice(context.isSelectQuestion, context.isAudioSource, x => playResult = x);

                    if (playResult)
                    {
                        while (!context.isAudioSource.isPlaying)



                        {



                            yield return null;



                        }
                    }



                    // With text, the label is filled only after the voice has started, so text and
                    // voice appear together.
                    context.GetQuestionText().text = context.GetQuestion();



                }



                // CoResetField does its layout before its first yield, so the cards are placed
                // before this coroutine continues.
                context.ResetField();



                yield return (null);



                // Main re-shows the enabled cards and starts counting time.
                context.ChangeState(LightningGameStateBase.GameState.Main);



            }

            /// <summary>
            /// Gives the label and question text to the canvas's TextControl and waits while it
            /// reports the text as monitored.
            /// </summary>
            public IEnumerator SetViewText()

            {
                Debug.Log("Question: SetViewText()");

                Project.Common.TextControl textCtrl = GameObject.Find("uGuiCanvas").GetComponent<Project.Common.TextControl>();



                // The TextControl component is looked up on the object named "uGuiCanvas" each
                // time.
                textCtrl.SetMonitoringText(context.GetQuestionText(), context.GetQuestion());



                while (textCtrl.isMonitored)



                {



                    yield return null;



                }
            }



        }



        /// <summary>
        /// Replays the current question's voice without a new layout or a timer reset. It hides the
        /// cards, replays, shows the same cards again and returns to Main.
        /// </summary>
        public class RetryLightningGameState : LightningGameStateBase

        {

            /// <summary>
            /// The tag is Question, not Retry. While a replay runs, State reports Question, so
            /// pause, menu, answer and further retry requests are refused.
            /// </summary>
            public RetryLightningGameState(LightningGameButtonController context) : base(context, GameState.Question) { }

            public override void StateIn()

            {

                Debug.Log("OverrideStateIn");
                context.m_soundButton.SetValid(false); // ボイスボタンを通し状態に
                Debug.Log("Lightning: StateIn()");

                // The sound button stays off during the replay and is turned back on at the end.
                context.StartCoroutine(ShowQuestionText());
            }

            public override void StateOut()

            {
            }
            /// <summary>
            /// elapsedTime is not reset here, and Main's Update does not run during the replay, so
            /// the timer resumes where it stopped.
            /// </summary>
            private IEnumerator ShowQuestionText()
            {
                Debug.Log("Lightning: ShowQuestionText()");
                for (int i = 0; i < context.isCarutas.Count; i++)
                {

                    Debug.Log("Lightning: ShowQuestionText(): かるた非表示");
                    context.isCarutas[i].gameObject.SetActive(false);
                }
                // Waits for the end of the frame so the hidden cards are applied before the voice
                // starts.
                yield return (new WaitForEndOfFrame());



                if (string.IsNullOrEmpty(context.GetQuestion()) == true)
                {

                    Debug.Log("Lightning: ShowQuestionText(): テキストなし");

                    context.GetQuestionText().text = "SOUND ONLY";
                    bool playResult = false;

                    Debug.Log("Retry: SetPlaySound()");
                    yield return context.isLightningDataManager.PlayQuestionVoice(context.isSelectQuestion, context.isAudioSource, x => playResult = x);

                    if (playResult)
                    {
                        while (!context.isAudioSource.isPlaying)



                        {



                            yield return null;



                        }
                    }
                }
                else
                {
                    Debug.Log("Lightning: ShowQuestionText(): テキストあり");

                    bool playResult = false;

                    Debug.Log("Retry: SetPlaySound()");
                    yield return context.isLightningDataManager.PlayQuestionVoice(context.isSelectQuestion, context.isAudioSource, x => playResult = x);

                    if (playResult)
                    {
                        while (!context.isAudioSource.isPlaying)



                        {



                            yield return null;



                        }
                    }



                    context.GetQuestionText().text = context.GetQuestion();

                }
                // Shows the same cards as before, since their enable flags were not changed by the
                // replay.
                context.ReViewField();
                // Waits 0.2 seconds before returning to Main.
                yield return new WaitForSeconds(0.2f);
                context.ChangeState(LightningGameStateBase.GameState.Main);
                // Re-enabled after switching to Main. Main's StateIn does not touch the sound
                // button.
                context.m_soundButton.SetValid(true);

            }

            public IEnumerator SetViewText()
            {

                Debug.Log("Retry: SetViewText()");
                Project.Common.TextControl textCtrl = GameObject.Find("uGuiCanvas").GetComponent<Project.Common.TextControl>();



                textCtrl.SetMonitoringText(context.GetQuestionText(), context.GetQuestion());



                while (textCtrl.isMonitored)



                {



                    yield return null;



                }
            }
        }


        /// <summary>
        /// The timed play phase. It enables the menu and pause controls, shows the cards and label,
        /// and each frame advances the timer and gauge until a tap or a timeout moves to Answer.
        /// </summary>
        public class MainLightningGameState : LightningGameStateBase


        {


            public MainLightningGameState(LightningGameButtonController context)

                : base(context, GameState.Main)
            {



            }



            /// <summary>
            /// Entered both for a fresh question and when returning from Pause, Menu or Retry. In
            /// each case it re-shows the cards still enabled and the label.
            /// </summary>
            public override void StateIn()



            {



                context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(true);



                context.pauseButton.GetComponent<LayoutUGUIButton>().SetValid(true);







                // After a tap, carutaTap has cleared every enable flag, so nothing is re-shown.
                context.ReViewField();








                context.wordText.enabled = true;
            }



            /// <summary>
            /// Every exit from Main locks the menu and pause controls. The next state re-enables
            /// what it needs.
            /// </summary>
            public override void StateOut()



            {



                context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(false);



                context.pauseButton.GetComponent<LayoutUGUIButton>().SetValid(false);



            }







            /// <summary>
            /// Runs only while Main is the current state, so the timer is frozen in every other
            /// state.
            /// </summary>
            public override void Update()



            {



                // Below the limit the timer advances. Once it equals the limit, the next frame's
                // Update reports a timeout.
                if (context.elapsedTime < context.limitTime)



                {







                    context.elapsedTime += Time.deltaTime;



                    // Clamped so elapsedTime never goes past the limit. Scoring and the result
                    // records therefore see at most the full limit.
                    if (context.elapsedTime > context.limitTime)



                    {



                        context.elapsedTime = context.limitTime;



                    }
                    // The gauge frame is 200 times the used fraction. For example, 2.5 of 10
                    // seconds gives a rate of 0.25 and frame 50.
                    float rate = context.elapsedTime / context.limitTime;



                    ((AbsoluteLayout)context.timeGauge.View).StartAllAnimGoStopFrame((int)(200f * rate), (int)(200f * rate));



                }
                else
                {



                    // -1 marks a timeout for the Answer state.
                    context.isTapCarutaCount = -1;



                    context.ChangeState(LightningGameStateBase.GameState.Answer);



                }
            }
        }





        /// <summary>
        /// Opens and closes the side menu. Each entry flips isMenuOpen, hides the cards and label,
        /// and runs MenuButton. Closing returns to Main, while opening stays in Menu until the next
        /// toggle press or a tap on the dimmed area.
        /// </summary>
        public class MenuLightningGameState : LightningGameStateBase


        {



            public MenuLightningGameState(LightningGameButtonController context)

                : base(context, GameState.Menu)
            {



            }



            public override void StateIn()



            {



                context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(true);



                // Cards and label are hidden whether the menu is opening or closing. Main re-shows
                // them on return.
                for (int i = 0; i < context.isCarutas.Count; i++)
                {



                    context.isCarutas[i].gameObject.SetActive(false);



                }



                context.wordText.enabled = false;



                // Entry toggles between open and closed. CloseMenu flips the same flag without
                // re-entering the state.
                context.isMenuOpen = !context.isMenuOpen;



                context.menuToggle.GetComponent<Toggle>().isOn = context.isMenuOpen;



                // Runs on the controller so the animation waits outlive this state object.
                context.StartCoroutine(MenuButton());



            }



            public override void StateOut()



            {



            }



            /// <summary>
            /// Guarded by m_isClick so overlapping presses cannot start two animations. The guard
            /// and the toggle lock are released only at the end.
            /// </summary>
            private IEnumerator MenuButton()



            {



                // A press during a running animation is dropped. isMenuOpen has already been
                // flipped in that case.
                if (context.m_isClick == false)
                {



                    context.m_isClick = true;



                    // Locks the toggle during the animation.
                    context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(false, true);



                    if (context.isMenuOpen == true)
                    {



                        // The dimmed filter sits just under the side menu. Tapping it calls
                        // CloseMenu.
                        context.CreateFilter(CloseMenu, context.sideMenu.transform);



                        ((AbsoluteLayout)context.sideMenu.View).StartAllAnimGoStop("st_wait", "st_stop_k01");



                        // The sound button is turned off while the menu is open so the voice
                        // cannot be replayed behind it.
                        if (context.isPlayVoice == true)
                        {



                            context.m_soundButton.SetValid(false);

                            Debug.Log("MenuLightningGameState: MenuButton(): 音声ボタンOFF");

                            yield return (new WaitForSeconds(0.2f));



                        }
                    }
                    else
                    {



                        ((AbsoluteLayout)context.sideMenu.View).StartAllAnimGoStop("go_out_k01", "st_out_k01");



                        // Waits 0.2 seconds for the slide-out before the filter is removed and
                        // play resumes.
                        yield return (new WaitForSeconds(0.2f));



                        context.RemoveFilter();



                        // Main's StateIn re-shows the cards and label. This coroutine keeps
                        // running afterwards because it belongs to the controller.
                        context.ChangeState(LightningGameStateBase.GameState.Main);



                        // The sound button is restored 0.2 seconds after returning to Main, and
                        // only if the question has a playable voice.
                        if (context.isPlayVoice == true)
                        {



                            yield return (new WaitForSeconds(0.2f));



                            context.m_soundButton.SetValid(true);

                            Debug.Log("MenuLightningGameState: MenuButton(): 音声ボタンON");



                        }
                    }



                    // Unlocks the toggle for the next press.
                    context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(true, true);



                    context.m_isClick = false;



                }
            }



            /// <summary>
            /// Handler for the dimmed filter. It flips the open flag and runs the close animation
            /// from the Menu state without another ChangeState.
            /// </summary>
            private void CloseMenu()



            {



                if (context.m_isClick == false)
                {



                    // The flag goes from open to closed, so MenuButton takes the closing branch.
                    context.isMenuOpen = !context.isMenuOpen;



                    context.menuToggle.GetComponent<Toggle>().isOn = true;



                    context.StartCoroutine(MenuButton());



                }
            }
        }





        /// <summary>
        /// Pausing and resuming both go through this state. The presence of the black filter tells
        /// which one this entry is.
        /// </summary>
        public class PauseLightningGameState : LightningGameStateBase


        {



            public PauseLightningGameState(LightningGameButtonController context)

                : base(context, GameState.Pause)
            {



            }



            public override void StateIn()



            {



                Common.SoundManager.Instance.PlaySE(Common.SoundManager.AudioData.ButtonSelect, false);



                // The pause button stays usable while paused so it can be pressed again to resume.
                context.pauseButton.GetComponent<LayoutUGUIButton>().SetValid(true);



                for (int i = 0; i < context.isCarutas.Count; i++)
                {



                    context.isCarutas[i].gameObject.SetActive(false);



                }



                context.wordText.enabled = false;



                // With no filter present this entry pauses. Otherwise it is the second press and
                // resumes play.
                if (context.m_blackFilter == null)
                {



                    // Shows the pause text, looping frames 0 to 49.
                    context.pauseFnt.View.enabled = true;



                    ((AbsoluteLayout)context.pauseFnt.View).StartAllAnimLoopFrame(0, 49);



                    // The menu is locked while paused so it cannot open over the pause layer.
                    context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(false, false);



                    // The filter has an empty action, so tapping the dimmed area does nothing. It
                    // sits just under the pause button, which stays clickable.
                    context.CreateFilter(() =>



                    {





                    }, context.pauseButton.transform);



                }
                else
                {



                    // Resuming restores the menu toggle, hides the pause text and removes the
                    // filter.
                    context.menuToggle.GetComponent<LayoutUGUIToggle>().SetValid(true, true);



                    context.pauseFnt.View.enabled = false;



                    context.RemoveFilter();



                    // Main re-shows the cards and label, and the timer continues from where it
                    // stopped.
                    context.ChangeState(LightningGameStateBase.GameState.Main);



                }
            }



            public override void StateOut()



            {



            }
        }





        /// <summary>
        /// Evaluates the tap or timeout. It shows the result marks, updates the result record, time
        /// readouts, score and counters, then chooses the next question or Finish.
        /// </summary>
        public class AnswerLightningGameState : LightningGameStateBase


        {



            public AnswerLightningGameState(LightningGameButtonController context)

                : base(context, GameState.Answer)
            {



            }



            public override void StateIn()


            {
                context.StartCoroutine(CoStateIn());



            }



            /// <summary>
            /// The clear filter goes up here and stays up until the next CoResetField, so no card
            /// can be tapped during evaluation.
            /// </summary>
            private IEnumerator CoStateIn()


            {



                Debug.Log("context.isTapCarutaCount" + context.isTapCarutaCount);



                // The filter is taken from the controller and was created in Start.
                context.m_clearFilter.SetActive(true);





                // Timeout: a mark is shown on the correct card and the question counts as a miss.
                if (context.isTapCarutaCount == -1)



                {
                    // 該当なし



                    GameObject evalmark = GameObject.Instantiate(Resources.Load("Prefabs/UI/oth_evalmark_layout_root")) as GameObject;



                    evalmark.transform.SetParent(context.isCarutas[0].gameObject.transform, false);



                    // The mark prefab is loaded from Resources each time and destroyed after its
                    // animation, followed by an unload of unused assets.
                    Common.SoundManager.Instance.PlaySE(Common.SoundManager.AudioData.QuestionIncorrect, false);



                    LiohitningGameEvalmarkController lem = evalmark.GetComponent<LiohitningGameEvalmarkController>();



                    yield return lem.CorectOnly(0.5f);



                    GameObject.Destroy(evalmark);



                    Resources.UnloadUnusedAssets();




                    // Shows the miss count including this miss before the counter is incremented
                    // below.
                    context.MissCount(context.isMissCount + 1);



                    // The record's time stays at the full limit set in Start, so a timeout adds
                    // the whole limit to the totals.
                    if (context.isQuestionCount < Common.PlayData.Instance.GameResult.orgPlayError.Count)



                    {



                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].crrect = false;



                    }

                    // Both readouts include the current question, because SetTotalTime and
                    // SetAveTime sum up to and including its index.
                    SetTotalTime(context.isQuestionCount);



                    SetAveTime(context.isQuestionCount);



                    // A timeout counts as a miss, resets the combo, and moves on to the next
                    // question.
                    context.isMissCount += 1;



                    context.isComboCount = 0;



                    // The question counter advances here, after every record update that used the
                    // old index.
                    context.isQuestionCount += 1;





                }
                else if (context.isTapCarutaCount == 0)



                {
                    // 正解だったケース //



                    context.isCorrectCount++;



                    // The clear counter is updated right away, before the mark animation.
                    context.questionClearNumber.SetNumber(context.isCorrectCount);





                    // 得点 //



                    int addScore = 0;



                    // basePoint is scaled by the remaining time. timeTemp runs from 2 for an
                    // instant tap down to 1 at the limit.
                    int basePoint = context.isLightningDataManager.isParameter.isBasePoint;

                    float timeTemp = 0;

                    // For example, with a 10-second limit and a tap at 2.4 seconds, timeTemp is 1
                    // + 7.6 / 10 = 1.76.
                    timeTemp = 1f + (context.isLightningDataManager.isQuestionParameter.isTime - context.elapsedTime) / context.isLightningDataManager.isQuestionParameter.isTime;

                    // Adding 0.5 before truncating rounds to the nearest point. For example, 100 ×
                    // 1.76 = 176, plus 0.5 gives 176.5, which truncates to 176.
                    basePoint = (int)(basePoint * timeTemp + 0.5f);

                    GameObject evalmark = GameObject.Instantiate(Resources.Load("Prefabs/UI/oth_evalmark_layout_root")) as GameObject;



                    evalmark.transform.SetParent(context.isCarutas[0].gameObject.transform, false);



                    LiohitningGameEvalmarkController lem = evalmark.GetComponent<LiohitningGameEvalmarkController>();





                    // Three speed tiers. Under isBaseTime2 adds bonus 2, under isBaseTime adds the
                    // other bonus, and otherwise there is no bonus. Each tier adds comboBase times
                    // the current combo.
                    if (context.elapsedTime < context.isLightningDataManager.isParameter.isBaseTime2)

                    {

                        yield return lem.Corect1(context.elapsedTime, context.isComboCount, 0.5f);

                        // コンボ分加算する //

                        if (context.isComboCount == 0)

                        {

                            // For example, a base of 176, bonus 50, comboBase 10 and combo 2 give
                            // 176 + 50 + 20 = 246. With combo 0 the combo term is zero anyway.
                            addScore = context.isLightningDataManager.isParameter.isBonusPoint2 + basePoint;

                        }

                        else

                        {

                            addScore = context.isLightningDataManager.isParameter.isBonusPoint2 + basePoint + context.isLightningDataManager.isParameter.isComboBase * context.isComboCount;

                        }

                        // Negative bonus settings still change addScore but are counted as zero in
                        // lighningScore.
                        int wkP = context.isLightningDataManager.isParameter.isBonusPoint2;

                        if ( wkP < 0)

                        {

                            wkP = 0;

                        }
                        // Only the bonus part is collected here. EndConnect subtracts it when
                        // deriving comboScore.
                        context.lighningScore += wkP;

                        // Counts answers in the fastest tier.
                        context.lighningCount2++;

                        Debug.Log("スコアログ" +

                    " 問題 " + context.isQuestionCount +

                    " コンボ回数 " + (context.isComboCount -1) +

                    " タッチ時間 " + context.elapsedTime +
                    " 瞬間タッチ２ "+
                    " タイム補正値 " + timeTemp +
                    " ベース点数 " + basePoint +

                     " コンボ点数 " + (context.isLightningDataManager.isParameter.isComboBase * context.isComboCount) +

                     " ボーナス点 " + context.isLightningDataManager.isParameter.isBonusPoint2 +

                     " 総合点数 " + addScore

                    );
                    }

                    else if (context.elapsedTime < context.isLightningDataManager.isParameter.isBaseTime)

                    {

                        // Middle tier, identical to the fastest tier except that it uses
                        // isBonusPoint and counts into lighningCount.
                        yield return lem.Corect2(context.elapsedTime, context.isComboCount, 0.5f);

                        // コンボ分加算する //

                        if (context.isComboCount == 0)

                        {

                            addScore = context.isLightningDataManager.isParameter.isBonusPoint + basePoint;

                        }

                        else

                        {

                            addScore = context.isLightningDataManager.isParameter.isBonusPoint + basePoint + context.isLightningDataManager.isParameter.isComboBase * context.isComboCount;

                        }

                        int wkP = context.isLightningDataManager.isParameter.isBonusPoint;

                        if (wkP < 0)

                        {

                            wkP = 0;

                        }
                        context.lighningScore += wkP;

                        // Counts answers in the middle tier.
                        context.lighningCount++;

                        Debug.Log("スコアログ" +

                    " 問題 " + context.isQuestionCount +

                    " コンボ回数 " + (context.isComboCount - 1) +

                    " タッチ時間 " + context.elapsedTime +
                    " 瞬間タッチ " +
                    " タイム補正値 " + timeTemp +

                       " ベース点数 " + basePoint +

                     " コンボ点数 " + (context.isLightningDataManager.isParameter.isComboBase * context.isComboCount) +

                     " ボーナス点 " + context.isLightningDataManager.isParameter.isBonusPoint +

                     " 総合点数 " + addScore

                    );

                    }

                    else

                    {

                        // Slowest tier: base points plus combo, with no bonus and no bonus
                        // counter.
                        yield return lem.Corect(context.elapsedTime, context.isComboCount, 0.5f);

                        // コンボ分加算する //

                        if (context.isComboCount == 0)

                        {

                            addScore = basePoint;

                        }

                        else

                        {

                            addScore = basePoint + context.isLightningDataManager.isParameter.isComboBase * context.isComboCount;

                        }

                        Debug.Log("スコアログ" +

                    " 問題 " + context.isQuestionCount +

                    " コンボ回数 " + (context.isComboCount - 1) +

                    " タッチ時間 " + context.elapsedTime +
                    " 通常タッチ "+
                    " タイム補正値 " + timeTemp +

                       " ベース点数 " + basePoint +

                     " コンボ点数 " + (context.isLightningDataManager.isParameter.isComboBase * context.isComboCount) +

                     " 総合点数 " + addScore

                    );
                    }



                    // score collects only the time-adjusted base points, without bonus or combo.
                    context.score = context.score + basePoint;



                    GameObject.Destroy(evalmark);



                    Resources.UnloadUnusedAssets();



                    yield return (null);





                    // A correct answer records the actual tap time in both time fields, replacing
                    // the full limit set at start.
                    if (context.isQuestionCount < Common.PlayData.Instance.GameResult.orgPlayError.Count)



                    {



                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].time = context.elapsedTime;



                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].realTime = context.elapsedTime;



                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].crrect = true;



                    }

                    // The readouts are refreshed after the record is updated, so they include this
                    // answer's time.
                    SetTotalTime(context.isQuestionCount);



                    SetAveTime(context.isQuestionCount);







                    // Adds the full award to totalScore and animates the score display.
                    UpdateScore(addScore);





                    // The highest streak is taken before the increment. For example, three correct
                    // answers in a row score with combo values 0, 1 and 2, so comboCount ends at
                    // 2.
                    if (context.comboCount < context.isComboCount)



                    {



                        context.comboCount = context.isComboCount;



                    }



                    // The combo grows only on correct answers. A timeout or wrong tap resets it to
                    // 0.
                    context.isComboCount++;



                    context.isQuestionCount += 1;

                }
                else
                {


                    // 不正解 //

                    if (context.isTapCarutaCount < context.isSelectQuestion.isSelect)

                    {

                        // Marks are shown only when the tapped index is within the shown cards. A
                        // cross goes on the tapped card, then the correct card is highlighted.
                        GameObject evalmark = GameObject.Instantiate(Resources.Load("Prefabs/UI/oth_evalmark_layout_root")) as GameObject;



                        // Both mark animations run one after the other, each waiting 0.5 seconds.
                        evalmark.transform.SetParent(context.isCarutas[context.isTapCarutaCount].gameObject.transform, false);



                        LiohitningGameEvalmarkController lem = evalmark.GetComponent<LiohitningGameEvalmarkController>();



                        yield return lem.Incorect(0.5f);



                        // The second mark goes on card 0, which always holds the correct answer.
                        GameObject evalmark2 = GameObject.Instantiate(Resources.Load("Prefabs/UI/oth_evalmark_layout_root")) as GameObject;



                        evalmark2.transform.SetParent(context.isCarutas[0].gameObject.transform, false);



                        LiohitningGameEvalmarkController lem2 = evalmark2.GetComponent<LiohitningGameEvalmarkController>();



                        yield return lem2.CorectOnly(0.5f);



                        GameObject.Destroy(evalmark2);



                        GameObject.Destroy(evalmark);



                        Resources.UnloadUnusedAssets();



                    }





                    // Same order as the timeout case: the miss is displayed before the counter is
                    // incremented.
                    context.MissCount(context.isMissCount + 1);



                    if (context.isQuestionCount < Common.PlayData.Instance.GameResult.orgPlayError.Count)



                    {



                        // For a wrong tap the record's Id and errorEn are replaced with the tapped
                        // card's id and text. realTime gets the tap time, while time stays at the
                        // full limit.
                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].crrect = false;



                        // isAnser was already set by carutaTap.
                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].Id = context.isCarutas[context.isTapCarutaCount].isId;



                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].errorEn = context.isLightningDataManager.GetCarutaText(context.isCarutas[context.isTapCarutaCount].isId);



                        // realTime is the tap time. The totals keep using the record's unchanged
                        // time field.
                        Common.PlayData.Instance.GameResult.orgPlayError[context.isQuestionCount].realTime = context.elapsedTime;



                    }



                    SetTotalTime(context.isQuestionCount);



                    SetAveTime(context.isQuestionCount);



                    // The miss counter, combo reset and question advance match the timeout case.
                    context.isMissCount += 1;



                    context.isComboCount = 0;



                    context.isQuestionCount += 1;



                }





                ChangeState();





            }
            /// <summary>
            /// Decides where play continues after the counters have been updated.
            /// </summary>
            private void ChangeState()

            {



                // Three misses end the game at once, even if questions remain.
                if (context.isMissCount >= 3)


                {



                    context.ChangeState(LightningGameStateBase.GameState.Finish);



                }
                else
                {



                    // isQuestionCount has already been advanced, so this checks whether another
                    // question exists.
                    if (context.isQuestions.Count > context.isQuestionCount)



                    {



                        context.ChangeState(LightningGameStateBase.GameState.Question);



                    }
                    else
                    {



                        context.ChangeState(LightningGameStateBase.GameState.Finish);



                    }
                }
            }



            /// <summary>
            /// Sums the record times of questions 0 through inCnt and shows the sum. For example,
            /// times 2.5, 10 (a miss at the full limit) and 3.1 give 15.6.
            /// </summary>
            private void SetTotalTime(int inCnt)



            {



                // inCnt is the index of the question just answered, so the count includes it.
                int ddCnt = inCnt + 1;



                float wkTime = 0;



                for (int i = 0; i < ddCnt; i++)



                {



                    // Indices beyond the record list are skipped.
                    if (i < Common.PlayData.Instance.GameResult.orgPlayError.Count)



                    {



                        wkTime = wkTime + Common.PlayData.Instance.GameResult.orgPlayError[i].time;



                        Debug.Log("Total " + wkTime + ";" + i);



                    }
                }



                context.TotalTimeTimeSet(wkTime);



            }



            /// <summary>
            /// Average of the same sum over inCnt + 1 questions. For example, 15.6 over three
            /// questions shows 5.20.
            /// </summary>
            private void SetAveTime(int inCnt)



            {



                int ddCnt = inCnt + 1;



                float wkTime = 0;



                for (int i = 0; i < ddCnt; i++)



                {



                    if (i < Common.PlayData.Instance.GameResult.orgPlayError.Count)



                    {



                        wkTime = wkTime + Common.PlayData.Instance.GameResult.orgPlayError[i].time;



                        Debug.Log("ave " + wkTime + ";" + i);



                    }
                }



                // Divides by the number of questions played, which is at least one, not by the
                // number of records found.
                float ave = wkTime / ddCnt;



                Debug.Log("ave end " + ave);







                // Passes the average to the four-digit display.
                context.AverageTimeSet(ave);



            }





            /// <summary>
            /// Adds the award to totalScore, capped at 9999999, and updates the display. A second
            /// award while a count-up is running stops it and snaps the display to the new total,
            /// and no new count-up starts for that award.
            /// </summary>
            void UpdateScore(int addScore)



            {



                // totalScore is updated at once. Only the display is animated.
                context.totalScore += addScore;



                if (context.totalScore > 9999999)



                {



                    context.totalScore = 9999999;



                }


                // With no count-up running, one is started from the currently shown number.
                if (context.updateScoreCoroutine == null)



                {



                    context.updateScoreCoroutine = context.StartCoroutine(CoUpdateScore(addScore));



                }
                else
                {



                    // Snapping leaves updateScoreCoroutine null, so the next award starts a fresh
                    // count-up.
                    context.StopCoroutine(context.updateScoreCoroutine);



                    context.scoreNumber.SetNumber(context.totalScore);



                    context.updateScoreCoroutine = null;



                }
            }





            /// <summary>
            /// Counts the display linearly from its current number to totalScore over one second.
            /// For example, going from 100 to 346, the display shows 223 at 0.5 seconds.
            /// </summary>
            IEnumerator CoUpdateScore(int addScore)



            {



                // The start value is whatever the display shows now, which may already match
                // totalScore.
                int dispNum = context.scoreNumber.Number;



                float elapsedTime = 0.0f;



                // The count-up always takes one second, whatever the size of the difference.
                float lerpTime = 1f;






                while (true)

                {



                    elapsedTime += Time.deltaTime;



                    // Clamping makes elapsedTime equal lerpTime exactly, so the equality check
                    // below ends the loop.
                    elapsedTime = Mathf.Min(elapsedTime, lerpTime);





                    // Target is read each frame from totalScore, so a change during the count-up
                    // is followed.
                    float f = Tween.Evaluate((Tween.EasingFunc)Tween.LINEAR, dispNum, context.totalScore, elapsedTime / lerpTime);





                    context.scoreNumber.SetNumber((int)f);





                    // On the last frame the handle is cleared so UpdateScore starts a new count-up
                    // next time.
                    if (elapsedTime == lerpTime)



                    {



                        context.updateScoreCoroutine = null;



                        yield break;



                    }
                    else
                    {



                        yield return null;



                    }
                }
            }



            public override void StateOut()



            {



            }
        }



        /// <summary>
        /// End of play. It stores debug statistics, shows the game-over text or the end animation,
        /// waits two seconds, and then runs the result submission.
        /// </summary>
        public class FinishLightningGameState : LightningGameStateBase


        {

            public FinishLightningGameState(LightningGameButtonController context)

                : base(context, GameState.Finish)
            {



            }





            /// <summary>
            /// Everything runs in a coroutine on the controller.
            /// </summary>
            public override void StateIn()



            {



                context.StartCoroutine(GameClearEffect());



            }



            public override void StateOut()



            {



            }

            /// <summary>
            /// The game-over branch is chosen by the miss count, not by how many questions were
            /// answered.
            /// </summary>
            private IEnumerator GameClearEffect()
            {

                // Debug builds append a statistics entry with the miss count from the shared
                // statistics and this controller's answerTime.
                if (Project.Common.PlayData.Instance.isDebugBuild == true)
                {

                    string wk = "";

                    Common.Statistics statistics = new Common.Statistics();

                    statistics.question = wk;

                    statistics.missCount = Project.Common.PlayData.Instance.statistics.missCount;

                    statistics.answerTime = context.answerTime;









                    Project.Common.PlayData.Instance.statisticsList.Add(statistics);


                }



                // Three misses show the game-over text. Running out of questions plays the end
                // animation instead.
                if (context.isMissCount >= 3)



                {



                    // The dim filter has an empty action and sits just under the game-over text,
                    // blocking taps on the cards and controls.
                    context.CreateFilter(() =>



                    {





                    }, context.gameOverFnt.transform);



                    // The game-over text is shown with a sound and its in-animation.
                    context.gameOverFnt.View.enabled = true;



                    AbsoluteLayout fnt = context.gameOverFnt.View as AbsoluteLayout;



                    Common.SoundManager.Instance.PlaySE(Common.SoundManager.AudioData.Timeup, false);



                    fnt.StartAllAnimGoStop("go_in", "st_in");



                }
                else



                {



                    // The end animation is created under this controller and moved to the top, and
                    // the coroutine waits while it plays.
                    GameObject goodWork = Project.Common.ResourceAccessor.GetPrefab("root_quest_end_anim_layout_root", context.transform);



                    goodWork.transform.SetAsLastSibling();



                    // Polls the animation component each frame until it reports it has stopped.
                    while (goodWork.GetComponent<Project.Quest.QuestEndAnimation>().IsPlaying())



                    {



                        yield return (null);



                    }
                    // After the animation the cached prefab is cleared and the instance destroyed.
                    Project.Common.ResourceAccessor.Clear("root_quest_end_anim_layout_root");



                    UnityEngine.Object.Destroy(goodWork.gameObject);



                    goodWork = null;



                }
                // A two-second pause on the final screen before results are submitted.
                yield return (new WaitForSeconds(2f));



                // Runs EndConnect as a nested coroutine. The scene changes only if the submission
                // succeeds.
                yield return (context.EndConnect());





            }
        }
    }
}
