/*
 * Looks up text sizes per organization and applies them to UI Text components. A single instance
 * is created on first use, and its constructor reads the FontParam CSV once into a dictionary. The
 * dictionary key is the font ID, scene ID and location ID joined with underscores. SetFontParam
 * builds the same key from PlayData's current fontID and the caller's scene and location
 * constants. On a hit it overrides fontSize, and in every case it then turns best-fit shrinking on
 * or off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 団体ごとのフォント設定。シーン(FNSC_)と文字の場所(LOC_)ごとに大きさを決める
    /// </summary>
    public class Font_Ctr
    {
        /// <summary>
        /// 文字の大きさの決め方
        /// </summary>
        public enum FontType
        {
            /// <summary>枠に合わせて自動で縮める</summary>
            AUTO,
            /// <summary>決まった大きさ</summary>
            FIXED,
        }

        /// <summary>リザルト画面のシーンIDの基準</summary>
        public const int RESULT_ID = 1000;

        #region シーンID（レッスンIDを100000で割った値と同じ）
        /// <summary>
        /// Each lesson scene ID is the integer value of the matching content case, and the CSV's
        /// second column must hold these same numbers.
        /// </summary>
        public const int FNSC_INTERVIEW = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW;
        public const int FNSC_INTRODUCTION = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.INTRODUCTION;
        public const int FNSC_LIGHTNING_GAME = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING;
        public const int FNSC_NUMBER = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.NUMBER;
        public const int FNSC_PICTURE = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.PICTURE;
        public const int FNSC_PRONUNCIATION = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.PRONUNCIATION;
        public const int FNSC_READING = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.READING;
        public const int FNSC_ROLE_PLAYING = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.ROLEPLAYING;
        public const int FNSC_SENTENCE_SCRAMBLE = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE;
        public const int FNSC_TOEIC_QUIZ_1 = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ1;
        public const int FNSC_TOEIC_QUIZ_2 = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ2;
        public const int FNSC_TRANSLATION_SENTENS = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Sentences;
        public const int FNSC_TRANSLATION_WORDS = (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Words;
        /// <summary>
        /// A result scene ID adds RESULT_ID to the lesson value, so a content case of 3 gives 1003.
        /// Result IDs stay apart from lesson IDs only while every content case value is below 1000.
        /// </summary>
        public const int FNSC_INTERVIEW_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.INTERVIEW;
        public const int FNSC_INTRODUCTION_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.INTRODUCTION;
        public const int FNSC_LIGHTNING_GAME_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.LIGHTNING;
        public const int FNSC_NUMBER_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.NUMBER;
        public const int FNSC_PICTURE_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.PICTURE;
        public const int FNSC_PRONUNCIATION_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.PRONUNCIATION;
        public const int FNSC_READING_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.READING;
        public const int FNSC_ROLE_PLAYING_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.ROLEPLAYING;
        public const int FNSC_SENTENCE_SCRAMBLE_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.SENTENCESCRAMBLE;
        public const int FNSC_TOEIC_QUIZ_1_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ1;
        public const int FNSC_TOEIC_QUIZ_2_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TOEICQUIZ2;
        public const int FNSC_TRANSLATION_SENTENS_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Sentences;
        public const int FNSC_TRANSLATION_WORDS_RESULT = RESULT_ID + (int)WebApiManager.OrganizationLessonListResponse.ContentCase.TRANSLATION_Words;
        #endregion

        #region 文字の場所
        /// <summary>
        /// These location numbers go in the CSV's third column, and each is distinct.
        /// </summary>
        public const int LOC_TITLE = 1;
        public const int LOC_UP_WINDOW_NAME = 2;
        public const int LOC_UP_WINDOW_ENG = 3;
        public const int LOC_UP_WINDOW_JPN = 4;
        public const int LOC_DOWN_ANSWER = 5;
        public const int LOC_DOWN_MESSAGE = 6;
        public const int LOC_BOARD_TIME = 7;
        public const int LOC_BOARD_HINT = 8;
        public const int LOC_BOARD_Q_TEXT = 9;
        public const int LOC_TOUCH_TEXT = 10;
        public const int LOC_TOUCH_QUES = 11;
        public const int LOC_SENTENCE_ANSWER = 12;
        public const int LOC_SENTENCE_ANSWER_JPN = 13;
        public const int LOC_RESULT_EVAL_SCENE_NAME = 14;
        public const int LOC_RESULT_EVAL_TOPIC_NAME = 15;
        public const int LOC_RESULT_EVAL_CHARA_WORDS_JPN = 16;
        public const int LOC_RESULT_EVAL_QNUM = 17;
        public const int LOC_RESULT_EVAL_COMBOMAX = 18;
        public const int LOC_RESULT_EVAL_SCORE1 = 19;
        public const int LOC_RESULT_EVAL_SCORE2 = 20;
        public const int LOC_RESULT_EVAL_SCORE3 = 21;
        public const int LOC_RESULT_REV_QUESTION_TEXT_ENG = 22;
        public const int LOC_RESULT_REV_ANSWER_TEXT_ENG = 23;
        public const int LOC_RESULT_REV_ANSWER_TEXT_JPN = 24;
        public const int LOC_RESULT_REV_YOUR_ANSWER_TEXT_ENG = 25;
        public const int LOC_RESULT_REV_YOUR_ANSWER_TEXT_JPN = 26;
        public const int LOC_RESULT_REV_CLEAR_TIME = 27;
        #endregion

        /// <summary>
        /// フォントの設定ファイル(Resources/Master/FontParam.csv: 団体フォントID,シーンID,場所ID,大きさ)
        /// </summary>
        const string FONT_PARAM_PATH = "Master/FontParam";

        /// <summary>
        /// Kept for the rest of the run, so the CSV is read only once and later edits to the asset
        /// are not picked up.
        /// </summary>
        static Font_Ctr s_instance;

        /// <summary>インスタンス</summary>
        public static Font_Ctr Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new Font_Ctr();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Keys are "fontID_sceneID_locationID" strings and values are font sizes. For example, a
        /// row 2,5,9,28 is stored as "2_5_9" → 28.
        /// </summary>
        readonly Dictionary<string, int> m_sizes = new Dictionary<string, int>();

        Font_Ctr()
        {
            // If the asset is missing, the dictionary stays empty. Every SetFontParam call then
            // keeps the current fontSize and only changes the best-fit settings.
            TextAsset asset = Resources.Load<TextAsset>(FONT_PARAM_PATH);
            if (asset == null)
            {
                return;
            }
            foreach (string line in asset.text.Split('\n'))
            {
                // Trimming the whole line first removes a trailing carriage return left by Windows
                // line endings.
                string[] cols = line.Trim().Split(',');
                int size;
                // Rows with fewer than four columns, or whose size does not parse, are skipped; a
                // header or blank line falls in this case. Columns past the fourth are ignored,
                // and int.TryParse accepts spaces around the size.
                if (cols.Length < 4 || !int.TryParse(cols[3], out size))
                {
                    continue;
                }
                // The ID columns are kept as trimmed text. A later row with the same key replaces
                // an earlier one, and an ID written with a leading zero such as 05 never matches
                // the plain integer SetFontParam formats.
                m_sizes[cols[0].Trim() + "_" + cols[1].Trim() + "_" + cols[2].Trim()] = size;
            }
        }

        /// <summary>
        /// 文字の大きさを設定する。設定が無ければ元の大きさのまま
        /// </summary>
        /// <param name="text">対象</param>
        /// <param name="sceneId">シーンID(FNSC_)</param>
        /// <param name="locationId">場所ID(LOC_)</param>
        /// <param name="type">大きさの決め方</param>
        public void SetFontParam(Text text, int sceneId, int locationId, FontType type = FontType.AUTO)
        {
            if (text == null)
            {
                return;
            }
            int size;
            // The key parts are joined in the same order as in the constructor. With no matching
            // row, the Text keeps its current fontSize.
            if (m_sizes.TryGetValue(PlayData.Instance.fontID + "_" + sceneId + "_" + locationId, out size))
            {
                text.fontSize = size;
            }
            if (type == FontType.AUTO)
            {
                // AUTO uses the possibly overridden fontSize as the upper bound. Best fit can
                // shrink the text down to 1 to fit its rect but never makes it larger.
                text.resizeTextMaxSize = text.fontSize;
                text.resizeTextMinSize = 1;
                text.resizeTextForBestFit = true;
            }
            else
            {
                // FIXED turns best fit off, so the text stays at fontSize even if it overflows.
                text.resizeTextForBestFit = false;
            }
        }
    }
}
