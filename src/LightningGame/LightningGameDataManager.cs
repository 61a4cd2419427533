/*
 * Loads and validates the data for one lightning game round, then serves it to the game. Init
 * reads four text assets in a fixed order: scoring parameters, word list, question parameters and
 * question list. Each asset comes from DataManager for
 * PlayData.Instance.PlayGameInfo.smallItem.id, through an organization or a general getter chosen
 * by PlayData.Instance.isOrganization. Each stage after the first runs only while no error has
 * been raised, and each fills one public field: isParameter, isWordInfos, isQuestionParameter or
 * isQuestions. After a clean load ChkPara checks the choice counts; on any failure, or when no
 * question was read, the loaded data is dumped to the log and Init returns false.
 * PlayQuestionVoice then plays a question's audio through PlayMp3Sound, and GetCarutaText maps a
 * word ID to its display text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Project.Common;

#pragma warning disable 0219

namespace Project.LightningGame
{
    /// <summary>
    /// LightningDataManager クラス ライトニングゲームで必要なデータを取得するクラス
    /// </summary>
    public class LightningDataManager : MonoBehaviour
    {
        #region 定数
            /// <summary>
            /// 問題数
            /// </summary>
            private const int QUESTION_COUNT = 10;
            /// <summary>
            /// 選択肢数
            /// </summary>
            private const int CHOICE_COUNT = 5;
            /// <summary>
            /// テキスト長さ上限 1
            /// </summary>
            private const int TEXT_COUNT_LIMIT_1 = 10;
            /// <summary>
            /// テキスト長さ上限 2
            /// </summary>
            private const int TEXT_COUNT_LIMIT_2 = 20;
            /// <summary>
            /// レベル：上限値
            /// </summary>
            private const int LEVEL_LIMIT = 100;
            /// <summary>
            /// レベル：上限値倍率
            /// </summary>
            private const float LEVEL_LIMIT_RATE = 0.01f;
            /// <summary>
            /// クリア率上限値
            /// </summary>
            private const int CLEAR_PERCENT_LIMIT_MAX = 100;
            /// <summary>
            /// クリア率下限値
            /// </summary>
            private const int CLEAR_PERCENT_LIMIT_MIN = 0;
            /// <summary>
            /// タッチパラメタの列数
            /// </summary>
            private const int TOUCH_PARA_CNT = 3;
        #endregion

        #region 変数
        /// <summary>
        /// Scoring values from the first line of the parameter asset. Init either rescales them by
        /// level or turns the bonuses into offsets from the base score, depending on
        /// isOrganization.
        /// </summary>
        public Parameter isParameter = new Parameter();
        /// <summary>
        /// Word entries keyed by their parsed ID. When an ID repeats in the asset, only its first
        /// line is kept. GetCarutaText reads from here.
        /// </summary>
        public Dictionary<int, WordInfo> isWordInfos = new Dictionary<int, WordInfo>();

        /// <summary>
        /// Per-question time limit, clear threshold (0 to 100) and shuffle flag, all read from the
        /// first line of the question parameter asset.
        /// </summary>
        public QuestionParameter isQuestionParameter = new QuestionParameter();

        /// <summary>
        /// Questions in asset order. Init appends without clearing this or the word dictionary, so
        /// a second Init call adds to what the first loaded.
        /// </summary>
        public List<Question> isQuestions = new List<Question>();

        /// <summary>
        /// Last failure reason set by Init or ChkPara. Paths that set no message, such as a caught
        /// exception, a missing word or parameter asset, or too few candidate IDs, leave it at the
        /// default or at an older message.
        /// </summary>
        public string errorMessage = "Error";
        #endregion

        #region 初期化
        /// <summary>
        /// Returns true only when all four assets parsed, ChkPara found nothing and at least one
        /// question was loaded. Errors do not throw out of here: each stage sets isError, later
        /// stages are skipped, and values already parsed stay in the fields.
        /// </summary>
        public bool Init()
        {
            // Once set to true, isError is never reset in this method, and it gates every later
            // stage.
            bool isError = false;

            #region パラメータデータの取得
            // Any exception in this stage, including reading the text of a null asset, is caught
            // below and only sets isError, without a message.
            try {
                TextAsset textAsset = null;
                if ( PlayData.Instance.isOrganization ) {
                    textAsset = DataManager.Instance.GetLightningGameParameterORG( PlayData.Instance.PlayGameInfo.smallItem.id );
                    Debug.Log( "textAsset Para : " + textAsset.text );
                }
                else {
                    textAsset = DataManager.Instance.GetLightningGameParameter( PlayData.Instance.PlayGameInfo.smallItem.id );
                    Debug.Log( "textAsset Para : " + textAsset.text );
                }

                if ( textAsset != null ) {
                    StringReader reader = new StringReader( textAsset.text );

                    // Only the first line is read. An empty asset, or a line with fewer than five
                    // comma-separated columns, leaves the fields at their defaults without an
                    // error.
                    if ( reader.Peek() > -1 ) {
                        string line = reader.ReadLine();
                        string[] splitString = line.Split( new string[] { "," }, System.StringSplitOptions.None );
                        Debug.Log( "splitString " + splitString.Length );

                        if ( splitString.Length >= 5 ) {
                            int cnt = 0;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            // Columns in order are base score, bonus score and second bonus score
                            // (ints), then two times (floats). A failed parse stores 0 and
                            // replaces errorMessage, so with several failures the message names
                            // the last one; parsing still runs to the fifth column.
                            if ( int.TryParse( splitString[cnt], out isParameter.isBasePoint ) ) {
                                Debug.Log( "基礎得点の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "基礎点数の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            if ( int.TryParse( splitString[cnt], out isParameter.isBonusPoint ) ) {
                                Debug.Log( "ボーナス点数の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "ボーナス点数の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            if ( int.TryParse( splitString[cnt], out isParameter.isBonusPoint2 ) ) {
                                Debug.Log( "ボーナス点数_2 の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "ボーナス点数_2 の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            // Both times are stored as read; the level scaling below does not
                            // touch them.
                            if ( float.TryParse( splitString[cnt], out isParameter.isBaseTime ) ) {
                                Debug.Log( "ボーナス時間の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "ボーナス時間の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            if ( float.TryParse( splitString[cnt], out isParameter.isBaseTime2 ) ) {
                                Debug.Log( "ボーナス時間_2 の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "ボーナス時間_2 の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                        }
                    }

                    // This adjustment runs even when a column failed to parse, since isError is
                    // only checked after this block.
                    if (PlayData.Instance.isOrganization)
                    {
                        Debug.Log("団体Before: " + "基礎点数: " + isParameter.isBasePoint.ToString() + ", ボーナス点1: "+ isParameter.isBonusPoint.ToString()
                        + ", ボーナス点2: " + isParameter.isBonusPoint2.ToString());

                        // Organization data keeps the base score and turns both bonuses into
                        // offsets from it. For example, base 100, bonus 150 and bonus2 200 become
                        // bonus 50 and bonus2 100. isLevalData and isComboBase are not set on this
                        // path.
                        int basePoint = isParameter.isBasePoint;
                        isParameter.isBonusPoint = isParameter.isBonusPoint - basePoint;
                        isParameter.isBonusPoint2 = isParameter.isBonusPoint2 - basePoint;

                        Debug.Log("団体After: " + "基礎点数: " + isParameter.isBasePoint.ToString() + ", ボーナス点1: " + isParameter.isBonusPoint.ToString()
                                    + ", ボーナス点2: " + isParameter.isBonusPoint2.ToString());
                    }
                    else
                    {
                        // The unscaled base is saved first, because isBasePoint is overwritten
                        // below and both bonus offsets must be taken from the original value.
                        int basePoint = isParameter.isBasePoint;

                        // The cast truncates the magnification, so 150.9 becomes 150.
                        int level = (int)PlayData.Instance.MiniGameStart.levelMagnification;
                        Debug.Log("レベル倍率: " + level.ToString() + ", レベル上限: " + LEVEL_LIMIT.ToString()  + ", レベル補正: " + isParameter.isLevalData.ToString());

                        Debug.Log("一般Before: " + "基礎点数: " + isParameter.isBasePoint.ToString()
                         + ", ボーナス点1: " + isParameter.isBonusPoint.ToString()
                         + ", ボーナス点2: " + isParameter.isBonusPoint2.ToString()
                         + ", コンボ: " + isParameter.isComboBase.ToString()
                         );

                        // Levels under 100 are raised to 100, so the factor computed next is never
                        // below 1.0.
                        if ( level < LEVEL_LIMIT ) {
                            level = LEVEL_LIMIT;
                        }
                        // The factor is level × 0.01. Adding 0.5 before each int cast below rounds
                        // non-negative results to the nearest integer. With level 150, base 100,
                        // bonus 150 and bonus2 200: factor 1.5, base 150, bonus (150 − 100) × 1.5
                        // = 75, bonus2 150, combo 200 × 1.5 + 0.5 = 300.5, which becomes 300.
                        isParameter.isLevalData = level * LEVEL_LIMIT_RATE;

                        // 基礎点数 * レベル補正
                        isParameter.isBasePoint = (int)(isParameter.isBasePoint * isParameter.isLevalData + 0.5f);

                        // (ボーナス点1 - 基礎点数) * レベル補正
                        int deviatioin = isParameter.isBonusPoint - basePoint;
                        // Unlike the organization branch, the offset is scaled too, so bonus
                        // points here are level-adjusted differences from the original base.
                        isParameter.isBonusPoint = (int)(deviatioin * isParameter.isLevalData + 0.5f);

                        // (ボーナス点2 - 基礎点数) * レベル補正
                        int deviatioin2 = isParameter.isBonusPoint2 - basePoint;
                        // The combo score that follows uses the literal 200, not the stored
                        // isComboBase, so it is always 200 times the current factor.
                        isParameter.isBonusPoint2 = (int)(deviatioin2 * isParameter.isLevalData + 0.5f);

                        // コンボ得点 * レベル補正
                        isParameter.isComboBase = (int)(200 * isParameter.isLevalData + 0.5f);
                        Debug.Log("レベル補正: " + isParameter.isLevalData.ToString() + ", 基礎点数: " + isParameter.isBasePoint.ToString() + ", ボーナス点1: " + isParameter.isBonusPoint.ToString()
                           + ", ボーナス点2: " + isParameter.isBonusPoint2.ToString() + ", コンボボーナス: " + isParameter.isComboBase.ToString());
                    }
                }
                else {
                    isError = true;
                }
            }
            catch {
                isError = true;
            }
            // The word stage is the else branch of this check, so it runs only when the parameter
            // stage raised no error.
            if ( isError ) {
                Debug.Log("読込エラー: " + isError.ToString());
            }
            #endregion

            #region 単語データの取得
            else {
                // As in the first stage, exceptions here are caught and only set isError.
                try {
                    TextAsset textAsset = null;
                    if ( PlayData.Instance.isOrganization ) {
                        textAsset = DataManager.Instance.GetLightningGameWordInfosORG( PlayData.Instance.PlayGameInfo.smallItem.id );
                        Debug.Log( "textAsset Word : " + textAsset.text );
                    }
                    else {
                        textAsset = DataManager.Instance.GetLightningGameWordInfos( PlayData.Instance.PlayGameInfo.smallItem.id );
                        Debug.Log( "textAsset Word : " + textAsset.text );
                    }

                    // A missing word asset is an error, with no message set.
                    if ( textAsset != null ) {
                        Dictionary<string, int> stringV = new Dictionary<string, int>();

                        StringReader reader = new StringReader(textAsset.text);
                        while ( reader.Peek() > -1 ) {
                            WordInfo word = new WordInfo();

                            string line = reader.ReadLine();
                            // Splitting on quote-comma-quote expects every field wrapped in double
                            // quotes. The leading quote stays on the first field and is removed
                            // below.
                            string[] splitString = line.Split( new string[] { "\",\"" }, System.StringSplitOptions.None );
                            Debug.Log( "splitString " + splitString.Length );

                            // Columns are ID, display text, voice text and voice file name.
                            if ( splitString.Length >= 4 ) {
                                int cnt = 0;
                                Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );

                                // Removes the leading quote, so "12 becomes 12. A field of one
                                // character is left as it is.
                                splitString[0] = (splitString[0].Length > 1 ? splitString[0].Substring( 1 ) : splitString[0]);
                                if ( int.TryParse( splitString[cnt], out word.isId ) ) {
                                    Debug.Log( "ID の取得に成功" );
                                }
                                else {
                                    isError = true;
                                    errorMessage = "ID の取得に失敗しました";
                                    Debug.Log( errorMessage );
                                }
                                cnt++;
                                Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                                // Empty display text is an error, because GetCarutaText returns
                                // this text and the duplicate check below keys on it.
                                if ( string.IsNullOrEmpty( splitString[cnt] ) ) {
                                    isError = true;
                                    errorMessage = "文字列が空です";
                                    Debug.Log( errorMessage );
                                }
                                else {
                                    word.isString = splitString[cnt];
                                }
                                cnt++;
                                Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                                // Voice text and voice file name are copied as read; empty values
                                // are allowed.
                                word.isVoiceTextString = splitString[cnt];
                                cnt++;
                                Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                                word.isVoiceTextFileString = splitString[cnt];
                                cnt++;

                            }

                            // Stops reading at the first bad line, before that line is stored.
                            if ( isError ) {
                                Debug.Log( "エラーが発生したので終了" + isError.ToString() );
                                break;
                            }
                                // A repeated ID is skipped without error, keeping the first line's
                                // entry. A new ID whose text already belongs to another ID is an
                                // error. stringV maps each accepted text to its ID and is used
                                // only for this check.
                                if ( !isWordInfos.ContainsKey( word.isId ) ) {
                                    if ( stringV.ContainsKey( word.isString ) ) {
                                        errorMessage = "同じ文字列が存在します";
                                        Debug.Log( errorMessage );
                                        isError = true;
                                        break;
                                    } else {
                                        stringV.Add( word.isString, word.isId );
                                    }

                                    isWordInfos.Add( word.isId, word );
                                }
                        }
                    }
                    else {
                        isError = true;
                    }
                }
                catch {
                    isError = true;
                }
            }
            #endregion

            // The question parameter stage runs only if both earlier stages succeeded.
            if ( isError ) {
                Debug.Log( "問題パラメータにエラー" );
            }
            else {
                #region 問題パラメータデータの取得
                try {
                    TextAsset textAsset = null;
                    if ( PlayData.Instance.isOrganization ) {
                        textAsset = DataManager.Instance.GetLightningGameQuestionParameterORG( PlayData.Instance.PlayGameInfo.smallItem.id );
                        Debug.Log( "textAsset : " + textAsset.text );
                    }
                    else {
                        textAsset = DataManager.Instance.GetLightningGameQuestionParameter( PlayData.Instance.PlayGameInfo.smallItem.id );
                        Debug.Log( "textAsset : " + textAsset.text );
                    }

                    if ( textAsset != null ) {
                        StringReader reader = new StringReader( textAsset.text );

                        // Only the first line is used. An empty asset is not an error and leaves
                        // the defaults, including isQuestionShuffle = 1.
                        if ( reader.Peek() > -1 ) {
                            string line = reader.ReadLine();
                            string[] splitString = line.Split( new string[] { "\",\"" }, System.StringSplitOptions.None );
                            Debug.Log( "splitString line シャッフル: " + line );
                            Debug.Log( "splitString " + splitString.Length );

                            // Columns are per-question time (float), clear threshold (float) and
                            // shuffle flag. Fewer than three columns is an error with its own
                            // message.
                            if ( splitString.Length >= 3 ) {
                                int cnt = 0;
                                Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                                // Strips the first field's leading quote, as for words, before the
                                // time is parsed.
                                splitString[0] = (splitString[0].Length > 1 ? splitString[0].Substring( 1 ) : splitString[0]);
                                if ( float.TryParse( splitString[cnt], out isQuestionParameter.isTime ) ) {
                                    Debug.Log( "単体制限時間の取得に成功" );
                                }
                                else {
                                    isError = true;
                                    errorMessage = "単体制限時間の取得に失敗しました";
                                    Debug.Log( errorMessage );
                                }
                                cnt++;
                                Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                                // The threshold must lie in 0..100 inclusive. For example, 80
                                // passes, while 100.5 or −1 fail with a message naming the bound
                                // crossed.
                                if ( float.TryParse( splitString[cnt], out isQuestionParameter.isPercent ) ) {
                                    if ( isQuestionParameter.isPercent < CLEAR_PERCENT_LIMIT_MIN ) {
                                        isError = true;
                                        errorMessage = "ノルマ値が " + CLEAR_PERCENT_LIMIT_MIN.ToString() + " より小さいです: " + isQuestionParameter.isPercent.ToString();
                                        Debug.Log( errorMessage );
                                    }
                                    else if ( isQuestionParameter.isPercent > CLEAR_PERCENT_LIMIT_MAX ) {
                                        isError = true;
                                        errorMessage = "ノルマ値が " + CLEAR_PERCENT_LIMIT_MAX.ToString() + " より大きいです: " + isQuestionParameter.isPercent.ToString();
                                        Debug.Log( errorMessage );
                                    }
                                    else {
                                        Debug.Log( "ノルマ値の取得に成功: " + isQuestionParameter.isPercent.ToString() );
                                    }
                                }
                                else {
                                    isError = true;
                                    errorMessage = "ノルマ値の取得に失敗しました";
                                    Debug.Log( errorMessage );
                                }

                                cnt++;
                                Debug.Log( "splitString c: " + cnt + ": " + splitString[cnt] + ": 出題順シャッフルフラグ" );
                                // The shuffle flag never causes an error. An empty or non-integer
                                // value gives 0 (off), any other integer is kept, and the log
                                // treats every non-zero value as on.
                                if ( string.IsNullOrEmpty( splitString[cnt] ) ) {
                                    isQuestionParameter.isQuestionShuffle = 0;
                                    Debug.Log( "データ無し: シャッフル無効として処理: " + isQuestionParameter.isQuestionShuffle);
                                }
                                else if ( int.TryParse( splitString[cnt], out isQuestionParameter.isQuestionShuffle ) ) {
                                    Debug.Log( "取得に成功: データシャッフル" + (isQuestionParameter.isQuestionShuffle == 0 ? "無効" : "有効") );
                                }
                                else {
                                    isQuestionParameter.isQuestionShuffle = 0;
                                    Debug.Log( "取得に失敗: シャッフル無効として処理: " + isQuestionParameter.isQuestionShuffle );
                                }
                                cnt++;

                            }
                            else {
                                isError = true;
                                errorMessage = "必要なデータが不足しています。";
                                Debug.Log( errorMessage + "lightning_touch_para.csv のデータを確認してください。");
                            }
                        }
                    }
                    else {
                        isError = true;
                        errorMessage = "TextAsset データが存在しません";
                        Debug.Log( errorMessage );
                    }
                }
                catch {
                    isError = true;
                }
                #endregion
            }

            #region 問題データの取得
            // Runs only when everything before it succeeded. Each parsed question line is appended
            // to isQuestions.
            if ( !isError ) {
                try {
                    TextAsset textAsset = null;
                    if ( PlayData.Instance.isOrganization ) {
                        textAsset = DataManager.Instance.GetLightningGameQuestionsORG( PlayData.Instance.PlayGameInfo.smallItem.id );
                        Debug.Log( "textAsset : " + textAsset.text );
                    }
                    else {
                        textAsset = DataManager.Instance.GetLightningGameQuestions( PlayData.Instance.PlayGameInfo.smallItem.id );
                        Debug.Log( "textAsset : " + textAsset.text );
                    }

                    if ( textAsset != null ) {
                        StringReader reader = new StringReader( textAsset.text );

                        while ( reader.Peek() > -1 ) {
                            Question question = new Question();

                            string line = reader.ReadLine();
                            string[] splitString = line.Split( new string[] { "\",\"" }, System.StringSplitOptions.None );
                            Debug.Log( "splitString " + splitString.Length );
                            // A short line, including a blank one, which splits into a single
                            // empty field, ends the list without an error; any lines after it are
                            // ignored.
                            if ( splitString.Length < 7 ) {
                                break;
                            }
                            int cnt = 0;
                            // Strips the leading quote from the question number, as in the earlier
                            // stages.
                            splitString[0] = (splitString[0].Length > 1 ? splitString[0].Substring( 1 ) : splitString[0]);
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            // Columns are question number, question text, voice text, voice file,
                            // choice count and correct ID, followed by candidate IDs from column
                            // 6.
                            if ( int.TryParse( splitString[cnt], out question.IsNo ) ) {
                                Debug.Log( "問題番号の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "問題番号の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            question.isString = splitString[cnt];
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            question.isVoiceText = splitString[cnt];
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            question.isVoiceFile = splitString[cnt];
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            // isSelect is the choice count, which ChkPara later caps at
                            // QUESTION_COUNT (10).
                            if ( int.TryParse( splitString[cnt], out question.isSelect ) ) {
                                Debug.Log( "選択肢数の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "選択肢数の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            // Init does not check the correct ID against the candidates or against
                            // isWordInfos.
                            if ( int.TryParse( splitString[cnt], out question.isCorrect ) ) {
                                Debug.Log( "正解ID の取得に成功" );
                            }
                            else {
                                isError = true;
                                errorMessage = "正解ID の取得に失敗しました";
                                Debug.Log( errorMessage );
                            }
                            cnt++;
                            Debug.Log( "splitString c " + cnt + ":" + splitString[cnt] );
                            // count = 6 + CHOICE_COUNT + 21 = 32, so at most 26 candidate IDs
                            // (columns 6 to 31) are read. The loop stops at the first empty or
                            // non-integer field. Indexing past the last field of a line throws,
                            // and the catch below turns that into an error.
                            for ( int count = cnt + CHOICE_COUNT + 21 ; cnt < count ; cnt++ ) {
                                Debug.Log( " splitString[cnt] : " + splitString[cnt] );
                                if ( string.IsNullOrEmpty( splitString[cnt] ) ) {
                                    Debug.Log( " splitString[cnt] NULL: " + splitString[cnt] );
                                    break;
                                }
                                int val = 0;
                                if ( !int.TryParse( splitString[cnt], out val ) ) {
                                    break;
                                }
                                // Candidate IDs are stored as parsed and are not looked up in
                                // isWordInfos here.
                                question.isIncorrect.Add( val );
                            }
                                cnt++;
                            // Each question needs at least isSelect − 1 candidate IDs, so isSelect
                            // 4 with only 2 candidates is an error. No message is set, and the
                            // break below stops reading without adding this question.
                            if ( question.isSelect > question.isIncorrect.Count + 1 ) {
                                //問題数チェック
                                isError = true;
                            }
                            if (isError) {
                                break;
                            }
                            // Only a question that passed every check on its line is added.
                            isQuestions.Add( question );
                        }
                    }
                    else {
                        isError = true;
                    }
                }
                catch {
                    Debug.Log( " Try 1 NULL: " );
                    isError = true;
                }
                #endregion
            }

            #region SE音声以外のパラメータ値チェック
            if ( !isError ) {
                // ChkPara returns true on error, so its result is assigned to isError directly. It
                // also writes a dump of all loaded data to the log first.
                isError = ChkPara();
            }
            #endregion

            if ( isError ) {
                Debug.Log("ErrorChk");
                ExceptionOccurred();
                return false;
            } else {
                // Even with no parse errors, an empty question list fails Init, and errorMessage
                // is not updated for this case.
                if ( isQuestions.Count == 0 ) {
                    Debug.Log("isQuestions.Count");
                    ExceptionOccurred();
                    return false;
                }

                return true;
            }
        }
        #endregion 

        #region エラー報告
        /// <summary>
        ///エラー報告
        /// </summary>
        private void ExceptionOccurred()
        {
            // Only writes the loaded parameters, words, question parameters and questions, with
            // their candidate IDs, to the log. It changes no state, so ChkPara also calls it on
            // the success path.
            Debug.Log( "isParameter : " + isParameter.isBasePoint.ToString() + ":" +
                                            isParameter.isBaseTime.ToString() + ":" +
                                            isParameter.isBaseTime2.ToString() +
                                            isParameter.isBonusPoint.ToString() + ":" +
                                            isParameter.isBonusPoint.ToString() );
            foreach ( KeyValuePair<int, WordInfo> word in isWordInfos ) {
                Debug.Log( "W " + word.Value.isId.ToString() + ": " + word.Value.isString + ":" + 
                                                                      word.Value.isVoiceTextFileString + ":" + 
                                                                      word.Value.isVoiceTextString );
            }
            Debug.Log( "QuestionParameter : " + isQuestionParameter.isPercent.ToString() + ":" +
                                                isQuestionParameter.isTime.ToString() );
            for ( int cnt = 0 ; cnt < isQuestions.Count ; cnt++ ) {
                Debug.Log( "Q " + isQuestions[cnt].IsNo.ToString() + ";" +
                    isQuestions[cnt].isCorrect.ToString() + ":" +
                    isQuestions[cnt].isSelect.ToString() + ":" +
                    isQuestions[cnt].isSelect.ToString() + ":" +
                    isQuestions[cnt].isString + ":" +
                    isQuestions[cnt].isVoiceFile + ";" +
                    isQuestions[cnt].isVoiceText );
                string txt = "In ";
                for ( int cn = 0 ; cn < isQuestions[cnt].isIncorrect.Count ; cn++ ) {
                    txt += isQuestions[cnt].isIncorrect[cn].ToString() + ":";
                }
                Debug.Log( txt );
            }
        }
        #endregion

        #region パラメータ値チェック
        /// <summary>
        /// SE音声以外のパラメータ値チェック
        /// </summary>
        private bool ChkPara()
        {
            // Returns true when a question fails a check. One failure is more than QUESTION_COUNT
            // (10) choices, such as isSelect 11, which sets a message. The other is fewer
            // candidate IDs than isSelect − 1, which sets none. Checking stops at the first
            // failing question.
            bool isError = false;

            Debug.Log("ChkPara");

            // The data dump is logged on every call, including when all checks pass.
            ExceptionOccurred();

            for ( int cnt = 0 ; cnt < isQuestions.Count ; cnt++ ) {
                if ( isQuestions[cnt].isSelect > QUESTION_COUNT ) {
                    //問題数チェック
                    errorMessage = "問題数が " + QUESTION_COUNT.ToString() + " より大きいです";
                    Debug.Log( errorMessage );
                    Debug.Log("ChkPara 1" + isQuestions[cnt].isSelect.ToString());
                    isError = true;
                    break;
                } 
                else if ( isQuestions[cnt].isSelect > isQuestions[cnt].isIncorrect.Count + 1 ) {
                    Debug.Log("ChkPara 2" + isQuestions[cnt].isIncorrect.Count.ToString() + 1.ToString());
                    isError = true;
                    break;
                }
                if ( isError ) {
                    break;
                }
            }
            return isError;
        }
        #endregion

        #region パラメータID問題チェック用
        /// <summary>
        /// パラメータID問題チェック用
        /// </summary>
        /// <param name="inId"></param>
        /// <returns></returns>
        private bool ChkIds( int inId, int len )
        {
            // Returns true on error. One case is an ID missing from isWordInfos, with no message
            // set. The other is text too long for len: when len exceeds CHOICE_COUNT (5) the limit
            // is TEXT_COUNT_LIMIT_1 (10), otherwise TEXT_COUNT_LIMIT_2 (20). For example, len 6
            // with a 12-character text fails, while len 5 with the same text passes.
            Debug.Log("パラメータIDチェック開始");
            bool isError = false;

            if ( isWordInfos.ContainsKey( inId ) ) {
                if ( len > CHOICE_COUNT ) {
                    if ( isWordInfos[inId].isString.Length > TEXT_COUNT_LIMIT_1 ) {
                        isError = true;
                        errorMessage = "文字数が " + TEXT_COUNT_LIMIT_1.ToString() + " より大きいデータがあります";
                        Debug.Log( errorMessage + ", [" + inId.ToString() + "] " + isWordInfos[inId].isString );
                    }
                } 
                else {
                    if ( isWordInfos[inId].isString.Length > TEXT_COUNT_LIMIT_2 ) {
                        isError = true;
                        errorMessage = "文字数が " + TEXT_COUNT_LIMIT_2.ToString() + " より大きいデータがあります";
                        Debug.Log( errorMessage + ", [" +inId.ToString( ) + "] " + isWordInfos[inId].isString );
                    }
                }
            }
            else {
                isError = true;
            }

            return isError;
        }
        #endregion

        #region 再生
        /// <summary>
        /// 再生処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator PlayQuestionVoice( Question question, AudioSource audioSource, Action<bool> result )
        {
            // The coroutine never waits, so all its work happens on the first step. A name in
            // isVoiceFile is played directly. Otherwise, when isVoiceText is set and
            // PlayData.Instance.isIAP is true, a clip named q_<IsNo>_w_0 is played (IsNo 3 gives
            // q_3_w_0) and its success is passed to result. With neither, result gets false.
            System.Action<bool> action = b => result( b );

            Debug.Log( "LDataManager: Chromeプレイ: " + PlayData.IsChromeBook() + ", Android団体: " + PlayData.IsAndroidOrganization()  + ", ファイル名: " + question.isVoiceFile + ", VoiceText: " + question.isVoiceText );

            if (!string.IsNullOrEmpty(question.isVoiceFile)) {
                PlayMp3Sound(audioSource, question.isVoiceFile);
            } else if (!string.IsNullOrEmpty(question.isVoiceText) && PlayData.Instance.isIAP) {
                string playFileName = question.isVoiceFile;
                playFileName = "q_" + question.IsNo.ToString() + "_w_0";
                Debug.Log("LDataManager: Chrome版: " + playFileName);
                result.Invoke(PlayMp3Sound(audioSource, playFileName));
            } else {
                Debug.Log("LDataManager: 指定なし終了");
                action( false );
                yield break;
            }
        }

        #region 再生処理
        /// <summary>
        /// 再生処理
        /// </summary>
        /// <returns>成功したかどうか</returns>
        private bool PlayMp3Sound( AudioSource audioSource, string fileName )
        {
            //音声専用のフォルダに入れたAudioClipをロード
            #region ロード部分
            AudioClip audioClip = null;
            
            //ファイル名指定の場合
            if ( PlayData.Instance.isOrganization ) {
                // The clip lookup uses the organization or general DataManager getter for the
                // current small item, matching how Init chooses its assets.
                audioClip = DataManager.Instance.GetLightningAudioClip( fileName, PlayData.Instance.PlayGameInfo.smallItem.id ); //指定あり
                Debug.Log( "LDataManager: 指定あり: 団体" );
            }
            else {
                audioClip = DataManager.Instance.GetLightningAudioClipNomal( fileName, PlayData.Instance.PlayGameInfo.smallItem.id ); //指定あり
                Debug.Log( "LDataManager: 指定あり: 一般" );
            }
            
            #endregion

            // PlayOneShot starts the clip at volume PlayData.Instance.VolumeVoice without stopping
            // other sounds on the same source. A true result means a clip was found and started.
            if (audioClip != null) {
                audioSource.volume = PlayData.Instance.VolumeVoice;
                audioSource.PlayOneShot(audioClip, 1.0f);
                Debug.Log( "LDataManager: 音声データあり: " + audioClip.name );
                return true;
            }

            // A missing clip is reported in the log and on screen through DebugViewLog, and false
            // is returned.
            Debug.Log( "LDataManager: 音声ファイルのAssetBundleがない" );
            DebugViewLog.PrintLog("音声ファイル「" + fileName + "」が見つかりませんでした", 3.0f);
            return false;
        }
        #endregion
        #endregion

        #region カルタ文字列取得
        /// <summary>
        /// カルタのテキストを取得します。
        /// </summary>
        /// <param name="inId"></param>
        /// <returns></returns>
        public string GetCarutaText( int inId )
        {
            // An unknown ID gives an empty string instead of throwing.
            string str = "";
            if ( isWordInfos.ContainsKey( inId ) ) {
                str = isWordInfos[inId].isString;
            }
            return str;
        }
        #endregion

    }

    #region パラメータ
    /// <summary>
    /// Parameter パラメータ クラス
    /// </summary>
    [System.Serializable]
    public class Parameter
    {
        /// <summary>
        /// 基礎得点
        /// </summary>
        public int isBasePoint;
        /// <summary>
        /// ボーナス得点
        /// </summary>
        public int isBonusPoint;

        /// <summary>
        /// Second bonus score. After Init it holds an offset from the base score, like
        /// isBonusPoint.
        /// </summary>
        public int  isBonusPoint2;
        /// <summary>
        /// Both times hold the values read from the parameter asset; Init does not scale them.
        /// </summary>
        public float isBaseTime;
        public float isBaseTime2;
        /// <summary>
        /// レベル補正値
        /// </summary>
        public float isLevalData = 1;
        /// <summary>
        /// The organization path keeps this default of 200. The general path overwrites it with 200
        /// × isLevalData, rounded.
        /// </summary>
        public int isComboBase = 200;
    }
    #endregion

    #region 単語情報
    /// <summary>
    /// WordInfo 単語情報 クラス
    /// </summary>
    [System.Serializable]
    public class WordInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public int isId;
        /// <summary>
        /// 文字
        /// </summary>
        public string isString = "";
        /// <summary>
        /// かんたんTTS音声
        /// </summary>
        public string isVoiceTextString = "";
        /// <summary>
        /// 自然音デフォルト音声 文法
        /// </summary>
        public string isVoiceTextFileString = "";
    }
    #endregion

    #region 問題情報パラメータ
    /// <summary>
    /// QuestionParameter 問題情報パラメータ クラス
    /// </summary>
    [System.Serializable]
    public class QuestionParameter
    {
        /// <summary>
        /// 単体制限時間
        /// </summary>
        public float isTime;
        /// <summary>
        /// ノルマ値
        /// </summary>
        public float isPercent;
        /// <summary>
        /// シャッフルフラグ
        /// </summary>
        public int isQuestionShuffle = 1;
    }
    #endregion

    #region 問題情報
    /// <summary>
    /// Question 問題情報 クラス
    /// </summary>
    [System.Serializable]
    public class Question
    {
        /// <summary>
        /// 問題番号
        /// </summary>
        public int IsNo;
        /// <summary>
        /// 選択肢数
        /// </summary>
        public int isSelect;
        /// <summary>
        /// 正解ID
        /// </summary>
        public int isCorrect;
        /// <summary>
        /// 問題文
        /// </summary>
        public string isString = "";
        /// <summary>
        /// かんたんTTS音声
        /// </summary>
        public string isVoiceText = "";
        /// <summary>
        /// 自然音デフォルト音声
        /// </summary>
        public string isVoiceFile = "";
        /// <summary>
        /// 候補IDリスト
        /// </summary>
        public List<int> isIncorrect = new List<int>();
    }
    #endregion
}
