/*
 * Drives a role-play lesson as a ScenarioManager subclass. Setup forces trial mode for
 * SpeakingCheck and OPPT, starts the scenario by game id or debug quest name, and can add two
 * debug answer buttons. While the scenario waits at Speak, it polls JuliusManager each frame and
 * moves the mic icon through listening and judging. When recognition ends, one of three checkers
 * runs according to the role-play type, and each one finishes in JuliusResultCheck. CommandSwitch
 * builds the choice list that those checkers match speech against. The end and retire requests use
 * API components that ScenarioInit adds, so ScenarioInit must run before them.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using Project.Home;
using Project.Common;
using Project.StudyHome;
using static Project.Common.ScenarioData;

namespace Project.Training
{
    /// <summary>
    /// ロールプレイシナリオマネージャ
    /// ScenarioManager
    /// </summary>
    public class RolePlayManager : ScenarioManager
    {
        /// <summary>
        /// Null until ScenarioInit adds it. RetireConnect and EndConnect use it only on the
        /// non-organization path.
        /// </summary>
        RoleplayApiData isRolePlayApiData = null;        // ロールプレイに関するAPI通信データ
        /// <summary>
        /// Null until ScenarioInit adds it. Only the organization branch of EndConnect calls it.
        /// </summary>
        LessonApiData   isLessonApiData   = null;        // 受講に関するAPI通信データ


        /******************** シナリオ初期化系  ********************/

        // シナリオ初期化処理
        protected override void ScenarioInit()
        {
            // AddComponent puts both API components on this manager's own GameObject, so they
            // share its lifetime, and each run of ScenarioInit adds another instance.
            isRolePlayApiData = gameObject.AddComponent<RoleplayApiData>();
            isLessonApiData   = gameObject.AddComponent<LessonApiData>();

            // Forcing Try here, before StartScenario, means the LPT checks in StatusSpeakInit and
            // CommandSentence already see trial mode for these two types.
            if ((PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck)
            ||  (PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT))
            {
                // 会話力チェックと外語OPPTは常にトライアルページ仕様
                PlayData.Instance.LPTMode = PlayData.LPT.Try;
            }

            // 通常起動
            if (PlayData.Instance.isQuestDebug == false)
            {
                // The numeric game id, converted to a string, is the scenario name; the debug path
                // passes questNameDebug instead.
                StartScenario(PlayData.Instance.PlayGameId.ToString());
            }
            else
            {
                // デバッグ起動
                StartScenario(PlayData.Instance.questNameDebug);
            }

            // The debug buttons appear only when both the debug-edit flag is on and the type is
            // OPPT or SpeakingCheck.
            if (PlayData.Instance.isDebugEvalEdit)
            {
                if ((PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT)
                ||  (PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck))
                {
                    Debug.Log("デバッグボタン〇✕作成");

                    // デバッグボタン作成（正解）
                    var correctButton = InterfaceButton.Make ( "Correct"
                                                             , InterfaceRectTransformType.UpperRight
                                                             , new Vector2 ( -50f, -500f )
                                                             , new Vector2 ( 100f, 100f )
                                                             , "正解\nで進行"
                                                             );
                    // Parenting with worldPositionStays false keeps the anchored offset given to
                    // Make relative to the letterbox, and SetAsLastSibling draws the button above
                    // the other letterbox children.
                    correctButton.SetParent ( GameObject.Find("uGuiCanvas/Main/LetterBox").transform, false );
                    correctButton.SetAsLastSibling ();
                    // The new CanvasGroup makes the button half transparent so the scene behind it
                    // stays visible.
                    correctButton.gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;
                    // DebugAnswer ignores the press unless the scenario is in Speak status, so
                    // tapping outside a question does nothing.
                    correctButton.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener (
                        () =>
                        {
                            DebugAnswer ( true );
                        }
                    );

                    // デバッグボタン作成（不正解）
                    var incorrectButton = InterfaceButton.Make ( "Incorrect"
                                                               , InterfaceRectTransformType.UpperRight
                                                               , new Vector2 ( -50f, -600f )
                                                               , new Vector2 ( 100f, 100f )
                                                               , "不正解\nで進行"
                                                               );
                    // Built the same way as the correct button but placed 100 units lower, at -600
                    // instead of -500.
                    incorrectButton.SetParent ( GameObject.Find("uGuiCanvas/Main/LetterBox").transform, false );
                    incorrectButton.SetAsLastSibling ();
                    incorrectButton.gameObject.AddComponent<CanvasGroup>().alpha = 0.5f;
                    incorrectButton.gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener (
                        () =>
                        {
                            DebugAnswer ( false );
                        }
                    );                                               
              }
            }
        }


        /******************** IO_SPEAK シナリオ系  ********************/
        /******************** シナリオ状態初期化 ********************/

        protected override void StatusSpeakInit()
        {
            // 外語OPPTはスキップボタンが常にアクティブ
            if (PlayData.Instance.SelectedRolePlayType != PlayData.RolePlayType.OPPT)
            {
                // For every type except OPPT, the skip button is shown on entering Speak and
                // hidden again in StatusPlayInit. OPPT leaves it untouched in both places.
                m_scenarioCtrl.SkipButtonPreview(true);
            }

            // マイクステータスをデフォルトステータスに変更
            m_scenarioCtrl.SetDefaultMicStatus();

            // LPT用ページではお手本ボタンへの不正解カウントは効かない
            if (PlayData.Instance.LPTMode == PlayData.LPT.Try)
            {
                // In trial mode the sample voice button is hidden for the whole Speak phase.
                m_scenarioCtrl.SampleVoiceButtonPreview(false);
            }

            // Recognition starts only with the mic on. With the mic off, StatusSpeakProccess falls
            // through to its mic-off branch or to the debug selection path.
            if (isMicOn)
            {
                StartJulius();
            }
        }


        /******************** シナリオ状態経過中 ********************/

        protected override void StatusSpeakProccess()
        {
            if (isMicOn)
            {
                // The status is polled every frame. Non, Initialize and Start need no action, so
                // they break at once.
                switch (JuliusManager.GetStatus())
                {
                    // 状態：non
                    case JuliusManager.Status.Non:

                        break;

                    // 状態：初期化中
                    case JuliusManager.Status.Initialize:

                        break;

                    // 状態：準備完了
                    case JuliusManager.Status.Start:

                        break;

                    // 状態：認識中
                    case JuliusManager.Status.Recognition:
                        
                        // The mic status changes once, on the first Recognition frame. That is
                        // also where isJudge is set, which is what later lets the End case judge
                        // the input.
                        if (m_scenarioCtrl.GetMicStatus() != ScenarioController.MicStatus.listening)
                        {
                            m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.listening);

                            // 判定フラグ on
                            isJudge = true;
                        }

                        // volume が取れてるかを確認
                        if (JuliusManager.Instance.GetVolume() > 0f)
                        {
                            // volume のカウントの確認
                            if (m_volumeCnt > 1)
                            {
                                // The value passed to ChangeMicVolume ramps from 0 toward 1 in
                                // steps of 0.1 on each frame that has sound, then wraps back to 0.
                                // It animates the meter rather than reporting the real level.
                                m_volumeCnt = 0;
                            }

                            // マイクの可視化反映
                            m_scenarioCtrl.ChangeMicVolume(m_volumeCnt);

                            m_volumeCnt += 0.1f;
                        }

                        break;

                    // 状態：認識終了
                    case JuliusManager.Status.ToEnd:

                        // ToEnd only switches the icon to judging; the result is not read until
                        // End.
                        m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.judging);

                        break;

                    // 状態：判定中
                    case JuliusManager.Status.End:

                        Debug.Log("-- 音声入力受付終了 --");

                        // End can last for several frames, so clearing isJudge makes the judgement
                        // run once per recognition. An End reached without a Recognition phase
                        // just shuts the recognizer down.
                        if (isJudge)
                        {
                            isJudge = false;

                            bool result = false;

                            // The OPPT check is synchronous. SpeakingCheck and the default check
                            // run as coroutines and report back through callbacks, because they
                            // have to wait for recording end, phoneme data or audio loading.
                            if (PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT)
                            {
                                result = JuliusCheckForOppt();

                                Debug.Log("外語OPPT用");

                                // 会話が成立しなかった場合にのみ採点不能扱い
                                if (result == false)
                                {
                                    Debug.Log("RolePlayType.OPPT");

                                    // 採点不能　-1点
                                    m_scenarioCtrl.Evaluation(-1);
                                }

                                // 選択肢が選ばれたかの確認
                                JuliusResultCheck(result);
                            }
                            else if (PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck)
                            {
                                // The SpeakingCheck callback gets only the match flag; that
                                // coroutine records the scores in PlayData itself.
                                StartCoroutine(JuliusCheckForSpeakingCheck(JuliusResult_SpeakingCheck_Callback));
                            }
                            else
                            {
                                // The default path's callback also receives the recognized text,
                                // which it stores before scoring.
                                StartCoroutine(JuliusCheck(JuliusResult_Other_Callback));
                            }
                        }
                        else
                        {
                            // Without a pending judgement the recognizer is exited and the mic
                            // status is left as it is.
                            JuliusManager.Instance.Exit();
                        }

                        break;
                }
            }
            else if (JuliusManager.GetStatus() == JuliusManager.Status.End)
            {
                // ロールプレイのマイクオフ判定時 (Eval LPT型が途中で演習を押された時など)
                JuliusManager.Instance.Exit();
                // With the mic off, a recognizer that has reached End is shut down and the icon
                // returns to the wait state.
                m_scenarioCtrl.ChangeMicStatus(ScenarioController.MicStatus.justawait);
            }


            // デバッグ用 - 選択肢が与えられているは判定をパスする
            if (PlayData.Instance.isDebugEvalEdit)
            {
                // ChoiceControl is looked up among the main object's children on every frame of
                // this debug path.
                var choiceControl = m_mainObj.GetComponentInChildren<ChoiceControl>();

                // A debug selection counts only while the mic is off. With the mic on it is
                // discarded, so an old pick cannot fire later.
                if (isMicOn == false)
                {
                    if (string.IsNullOrEmpty(choiceControl.DebugSelectSentence) == false)
                    {
                        Debug.Log("RolePlayManager: デバッグJulius判定: " + choiceControl.DebugSelectSentence);

                        // When DummyJuliusCheck matches, the value passed to Evaluation is
                        // whatever PlayData.Instance.Score holds after that call, and the scenario
                        // then advances.
                        if (DummyJuliusCheck(choiceControl.DebugSelectSentence))
                        {
                            // 点数の反映
                            m_scenarioCtrl.Evaluation((int)(PlayData.Instance.Score));

                            ReStartScenario();
                        }

                        // Clearing the sentence makes each debug selection act once, whether or
                        // not it matched.
                        choiceControl.DebugSelectSentence = "";
                        return;
                    }
                }
                else
                {
                    choiceControl.DebugSelectSentence = "";
                }
            }
        }

        /******************** シナリオ状態経過中のコールバック関数 ********************/

        private void JuliusResult_SpeakingCheck_Callback ( bool result )
        {
            // Receives the outcome of JuliusCheckForSpeakingCheck. On failure it sends -1 to
            // Evaluation before the shared handling, just as the OPPT branch does.
            Debug.Log ( "会話力チェック用" );

            // 会話が成立しなかった場合にのみ採点不能扱い
            if ( result == false )
            {
                Debug.Log ( "SpeakingCheck" );

                // 採点不能　-1点
                m_scenarioCtrl.Evaluation ( -1 );
            }

            // 選択肢が選ばれたかの確認
            JuliusResultCheck ( result );
        }

        /// <summary>
        /// Called when the default JuliusCheck finishes. It keeps the recognized text in
        /// isOrgAnswerText and passes the current Score to Evaluation whether or not a choice
        /// matched.
        /// </summary>
        private void JuliusResult_Other_Callback ( bool result, string recogText)
        {
            isOrgAnswerText = recogText;

            Debug.Log ( "発話内容を採点" );

            // 点数の反映
            m_scenarioCtrl.Evaluation ( ( int ) ( PlayData.Instance.Score ) );

            // 選択肢が選ばれたかの確認
            JuliusResultCheck ( result );
        }

        // 選択肢が選ばれたかの確認
        private void JuliusResultCheck ( bool result )
        {
            // This is the shared end of every judgement. True restarts the scenario so it moves
            // past the Speak step. False keeps the scenario at Speak and gets ready for another
            // attempt.
            if ( result == false )
            {
                // 前のモーションを記録しておく
                var justBefore = ModelManager.GetJustBeforeMotionAnime ();

                // キャラクターのモーションを失敗モーションに変更
                foreach ( var name in ModelManager.GetLoadedCharName () )
                {
                    // The failure motion is applied to every loaded character. The motion saved
                    // just before is then restored by the SetMotion coroutine.
                    ModelManager.ChangeAnimation ( name, FAILED_MOTION );
                }

                m_scenarioCtrl.StartCoQestionIconSayagain ( false );

                // The restore coroutine is started but not awaited, so the retry setup below runs
                // while the failure motion is still playing.
                StartCoroutine ( ModelManager.SetMotion ( justBefore ) );                

                // 「先生と話す」で判定するとき、判定でマイクを切ってしまうので判定失敗したら再度起動し直す
                if ( m_scenarioCtrl.IsAutoMode () )
                {
                    // Only auto mode restarts the recognizer here. In that mode the judgement
                    // turns the mic off, and without a restart the next attempt would have no
                    // input.
                    JuliusManager.Instance.StartJulius ( false );
                }

                // マイクの状態をデフォルトステータスに
                m_scenarioCtrl.SetDefaultMicStatus ();

                Debug.Log ( "-- 音声入力受付再開 --" );
            }
            else
            {
                // Moves the scenario on from the Speak step after a matched answer.
                ReStartScenario ();
            }
        }


        /******************** NEXT_COMMAND シナリオ系  ********************/
        /******************** シナリオ状態初期化 ********************/

        protected override void StatusPlayInit ()
        {
            // Hides the skip button for every type except OPPT, undoing StatusSpeakInit.
            if ( PlayData.Instance.SelectedRolePlayType != PlayData.RolePlayType.OPPT )
            {
                m_scenarioCtrl.SkipButtonPreview ( false );
            }

            // During ordinary playback the mic icon stays in the wait state.
            m_scenarioCtrl.ChangeMicStatus ( ScenarioController.MicStatus.justawait );
        }


        /******************** シナリオ基本関数  ********************/

        public override IEnumerator CommandSentence ( ScenarioDetails scenarioDetail )
        {
            // プレイヤーの発話
            if (string.IsNullOrEmpty(scenarioDetail.Name)
            ||  scenarioDetail.Name.Equals("Player"))
            {
                // An empty name or "Player" marks the player's own line. It only selects choice
                // "00" and shows the Japanese text, and no audio is played for it.
                m_choiceControl.ChoiceSelect("00");
                m_scenarioCtrl.GetUnderTalkText().text = scenarioDetail.JapaneseText;
            }
            else
            {
                bool result;

                // キャラクターの発話（イベント）
                m_textControl.SetText(m_scenarioCtrl.GetSpeekerText(), PlayData.GetCharName(scenarioDetail.Name));

                // For these two types the English subtitle becomes "SOUND ONLY" and the Japanese
                // subtitle is not touched.
                if ((PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck) 
                ||  (PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT))
                {
                    // 会話力チェック、外語OPPTは発話詳細を文字列で表示しない
                    m_textControl.SetText(m_scenarioCtrl.GetUpperTalkTextEn(), "SOUND ONLY");
                }
                else
                {
                    // An English subtitle is written only when the row has EnglishText. In trial
                    // mode the text is replaced by "SOUND ONLY".
                    if (string.IsNullOrEmpty(scenarioDetail.EnglishText) == false)
                    {
                        if (PlayData.Instance.LPTMode == PlayData.LPT.Try)
                        {
                            // LPT用ページではイベントの字幕を表示しない
                            m_textControl.SetText(m_scenarioCtrl.GetUpperTalkTextEn(), "SOUND ONLY");
                        }
                        else
                        {
                            // A row with English but no Japanese text goes through SetNoVoice with
                            // the speaker name before the English is shown.
                            if (string.IsNullOrEmpty(scenarioDetail.JapaneseText))
                            {
                                // バーチャルキャラクター以外
                                m_textControl.SetNoVoice(scenarioDetail.Name);
                            }
                            m_scenarioCtrl.GetUpperTalkTextEn().text = scenarioDetail.EnglishText;
                        }
                    }

                    // Outside trial mode the Japanese subtitle is always rewritten, and cleared
                    // when empty, so the previous line's text does not linger.
                    if (PlayData.Instance.LPTMode != PlayData.LPT.Try)
                    {
                        // LPT用ページではイベントの字幕を表示しない
                        if (string.IsNullOrEmpty(scenarioDetail.JapaneseText) == false)
                        {
                            m_scenarioCtrl.GetUpperTalkTextJp().text = scenarioDetail.JapaneseText;
                        }
                        else
                        {
                            m_scenarioCtrl.GetUpperTalkTextJp().text = "";
                        }
                    }
                }

                // シナリオ再生する音声ファイルを作成する
                result = false;
                // The play time is reset so that a failed playback below leaves it at 0, which
                // selects the bubble-time fallback further down.
                m_voicePlayTime = 0;

                // The AudioSource is found by speaker name. If there is none, nothing is played
                // and the play time stays 0.
                var audioSource = ModelManager.GetAudioSource(scenarioDetail.Name);

                if (audioSource == null)
                {
                    ShowDebugLog("キャラの音源を取得できませんでした。");
                }
                else
                {
                    // Logs the three conditions that pick the playback path below.
                    Debug.Log ( "RolePlay: " +
                                "PlayVoiceChecking: " +
                                "ChromeBook 環境: " + PlayData.IsChromeBook().ToString() + ", " +
                                "課金状態: " + PlayData.Instance.isVoiceText.ToString() + ", " +
                                "Android団体: " + PlayData.IsAndroidOrganization().ToString() );

                    // ChromeBook環境、課金者以外、Android団体の場合は音声ファイルで再生する
                    if (PlayData.IsChromeBook() || PlayData.Instance.isVoiceText == false || PlayData.IsAndroidOrganization())
                    {
                        // Prerecorded files are used when IsChromeBook() is true, isVoiceText is
                        // off, or the user is an Android organization. In every other case the
                        // line is synthesized from VoiceText.
                        if ( string.IsNullOrEmpty ( scenarioDetail.VoiceFile ) == false )
                        {
                            // This call returns at once with a success flag; unlike the synthesis
                            // path, it is not awaited.
                            result = VoiceText.PlayVoiceFromAssetBundle(GetScenarioName(), scenarioDetail.VoiceFile, m_scenarioType, audioSource);

                            // AssetBundle にシナリオ（音声ファイル）がない場合はログを表示
                            if ((result == false) && string.IsNullOrEmpty(scenarioDetail.VoiceText) == false)
                            {
                                // Each failure path clears VoiceText.VoiceFileList. GetPlayTime is
                                // called only when playback succeeded.
                                VoiceText.VoiceFileList.Clear();
                                DebugViewLog.PrintLog(string.Format("再生対象のmp3がありません:\n{0}.mp3", scenarioDetail.VoiceFile, scenarioDetail.VoiceText), 3f);
                            }
                            Debug.Log("キャラセリフ再生(mp3): " + scenarioDetail.VoiceFile);
                        }
                        else
                        {
                            VoiceText.VoiceFileList.Clear();
                            ShowDebugLog("再生する音声ファイル名が設定されていません。");
                        }
                    }
                    else if (string.IsNullOrEmpty(scenarioDetail.VoiceText) == false)
                    {
                        // The coroutine is awaited, and its success and failure callbacks set
                        // result. If neither callback runs, result stays false.
                        yield return VoiceText.PlayVoice(scenarioDetail.Name, scenarioDetail.VoiceText, audioSource, () => result = true, () => result = false);
                        if (result == false)
                        {
                            VoiceText.VoiceFileList.Clear();
                            ShowDebugLog("VoiceTextで音声を再生できませんでした。");
                        }
                    }
                    else
                    {
                        VoiceText.VoiceFileList.Clear();
                        ShowDebugLog("VoiceTextで発話する文章が設定されていません。");
                    }

                    // The play time is read only after a successful playback, from the clip
                    // VoiceText just played.
                    if ( result )
                    {
                        // 発話にかかる時間の取得
                        m_voicePlayTime = VoiceText.GetPlayTime ();
                    }
                }
            }

            // シーンのログに追加
            AddLog(scenarioDetail);

            // 再生関連のステータス初期化
            m_deltaTime = 0;
            // This resets the timer and the end flag. Nothing in this method sets the flag back to
            // true, so the wait loop below lasts until another member of the manager does.
            m_voicePlayEndFlg = false;

            // For example, a 3.5 s clip gives 5.5 s. With no audio and a bubble end time of 4 s,
            // the time becomes 6 s.
            if (m_voicePlayTime > 0f)
            {
                // 発話に掛かる時間にタッチ後にスキップされないように 2 秒プラス
                m_voicePlayTime = m_voicePlayTime + 2.0f;
            }
            else
            {
                // シナリオ再生する音声が取得できなかった場合は、フキダシの表示時間を発話にかかる時間として計算しておく
                m_voicePlayTime = m_textControl.GetPreviewEndTime() + 2.0f;
            }

            while (m_voicePlayEndFlg == false)
            {
                yield return null;
            }

            // 動きの待機
            if ( scenarioDetail.IsWait )
            {
                // The character's object is found as the speaker name plus "Render". If it is
                // missing, the move wait is skipped and no error is raised.
                var chObj = m_mainObj.transform.Find(scenarioDetail.Name + "Render");
                if ( chObj != null )
                {
                    yield return StartCoroutine ( chObj.GetComponent<CharMoveControl>().MoveMonitoring () );
                }
            }
        }


        /******************** 特殊なシナリオ基本関数  ********************/

        // シナリオ処理： Switch 処理
        protected override int CommandSwitch ( ScenarioDetails scenarioDetail, int idx )
        {
            // Only SpeakingCheck and OPPT use this override; every other type keeps the base
            // Switch handling.
            if ( PlayData.Instance.SelectedRolePlayType != PlayData.RolePlayType.SpeakingCheck
            &&   PlayData.Instance.SelectedRolePlayType != PlayData.RolePlayType.OPPT )
            {
                return base.CommandSwitch ( scenarioDetail, idx );
            }


            // startIdx is the first Switch row. The row just before it, startIdx - 1, is read as
            // the question sentence for OPPT.
            int startIdx = idx;

            // The flag is ANDed over every row in the block, so it stays true only if all rows
            // have it set.
            var addSwitchCntFlag = scenarioDetail.addSwitchCntFlag;

            // The list is rebuilt for each Switch block, and its first row is always added, even
            // when it is a default row.
            GetChoiceList ().Clear ();

            GetChoiceList ().Add ( scenarioDetail );
            // The row at idx + 1 is read before any bound is checked, so the scenario must have a
            // non-Switch row after each Switch block. The loop leaves idx on the last Switch row.
            while ( Command.Switch.ToString().Equals ( GetScenarioData ().ScenarioList[idx + 1].Command ) )
            {
                // 次のスイッチ要素
                idx++;

                // スイッチ要素
                scenarioDetail = GetScenarioData().ScenarioList[idx];

                addSwitchCntFlag &= scenarioDetail.addSwitchCntFlag;


                // SpeakingCheck keeps default rows as choices and stores their Label in
                // m_defaultChoice. OPPT drops default rows after the first.
                if ( PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck )
                {
                    // defaultであるなしに関わらず、選択肢に追加
                    if ( scenarioDetail.Name.Equals ( "default" ) )
                    {
                        // バグるので足す
                        m_defaultChoice = scenarioDetail.Label;
                    }
                    GetChoiceList ().Add ( scenarioDetail );
                }
                else
                {
                    // default では Speakしないが以下の理由で入れない方がいいと思う
                    // 理由: default だと 正解ポイント入っているはずだがスコアに入らないのでバウンスレートが上がる
                    if ( scenarioDetail.Name.Equals ( "default" ) == false )
                    {
                        GetChoiceList ().Add ( scenarioDetail );
                    }
                }
            }

            Debug.Log ( "Roleplay: 選択肢蓄積 End" );

            // OPPT records a question only when some choice has Point 1 and the preceding row is a
            // Sentence. The question text is its EnglishText, or its VoiceText when the English is
            // empty. JuliusCheckForOppt uses the same Point == 1 test before storing answers.
            if ( PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.OPPT )
            {
                // OPPT で選択肢内に得点 1 のものが一つでもある場合、問題カウントを行う
                if ( GetChoiceList().Where ( x => x.Point == 1 ).ToList().Count > 0
                &&   GetScenarioData().ScenarioList[startIdx - 1].Command.Equals(Command.Sentence.ToString()) )
                {
                    // 問題タグの発話テキスト
                    var questsionText =GetScenarioData().ScenarioList[startIdx - 1].EnglishText;

                    if (string.IsNullOrEmpty(questsionText))
                    {
                        questsionText = GetScenarioData().ScenarioList[startIdx - 1].VoiceText;
                    }

                    PlayData.Instance.GameResult.questionList.Add(questsionText);
                }
            }

            // For organizations, each Switch block adds one to QuestionCount. SwitchCount grows
            // only for blocks with a clear right answer. For example, [100, 0] counts, while [0,
            // 0], [100, 100] and [50, 0] do not. A single choice counts only if it scores 100.
            if ( PlayData.Instance.isOrganization )
            {
                // 団体は一問まるごと取得したいので Switch の時にやる
                PlayData.Instance.QuestionCount++;

                List<ScenarioDetails> choiceList = GetChoiceList ();

                if ( choiceList.Count > 1 )
                {
                    // 0点の要素数、MAXの要素数をそれぞれ取得
                    int zeroCnt = 0;
                    int maxCnt = 0;
                    for ( int i = 0; i < choiceList.Count; ++i )
                    {
                        if ( ( int ) choiceList[i].Point == 0 )
                        {
                            zeroCnt++;
                        }
                        if ( ( int ) choiceList[i].Point == 100 )
                        {
                            maxCnt++;
                        }
                    }

                    if ( zeroCnt == choiceList.Count )
                    {
                        // 先生だけが返答する事を考慮して、
                        // 全て0点だった場合は除外
                        Debug.Log ( "RolePlayManager: 選択肢 0 埋め: " + zeroCnt );
                    }
                    else if ( maxCnt == choiceList.Count )
                    {
                        // 先生だけが返答する事を考慮して、
                        // 全て100点だった場合は除外
                        Debug.Log ( "RolePlayManager: 選択肢 100 埋め: " + maxCnt );
                    }
                    else if ( maxCnt > 0 )
                    {
                        // 2択以上且つ0.100点集計に当てはまらない場合は
                        // SwitchCountを加算して、
                        // 2択中 100点などの時の 0点を含めない百分率計算をケア
                        ++PlayData.Instance.SwitchCount;
                        Debug.Log ( "RolePlayManager: 2択 100点 カウント: " + PlayData.Instance.SwitchCount );
                    }
                }
                else if ( choiceList.Count == 1 && ( int ) choiceList[0].Point == 100 )
                {
                    // 1択だけではあるが、100点の時は加算する
                    ++PlayData.Instance.SwitchCount;
                    Debug.Log ( "RolePlayManager: 1択だけど 2択カウント増加: " + PlayData.Instance.SwitchCount );
                }
            }
            else if ( PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck )
            {
                // Non-organization SpeakingCheck adds to SwitchCount only when every row in the
                // block carried addSwitchCntFlag.
                if ( addSwitchCntFlag )
                {
                    // _SpeakはJulius判定の方でやってる
                    ++PlayData.Instance.SwitchCount;
                }

                // 会話力チェックは強制的に 2択扱いで加算する
                Debug.Log ( "RolePlayManager: 一般 : カウント: " + PlayData.Instance.SwitchCount );
            }

            // Returning the last Switch row's index lets the caller carry on just after the block.
            return idx;
        }

        /******************** シナリオ関連固有処理  ********************/

        private bool JuliusCheckForOppt ()
        {
            bool result = false;

            // The result is fetched and its wave file cleared before reading the text, so no
            // recording from this attempt is kept.
            var juliusResult = JuliusManager.Instance.GetResult ();
            juliusResult.ClearWaveFile ();

            // ユーザー発話を取得
            isOrgAnswerText = "";
            if ( juliusResult.isPass2.Count > 0 )
            {
                // Only the first pass-2 candidate is used, upper-cased and trimmed. With no
                // candidates, isOrgAnswerText stays empty.
                isOrgAnswerText = juliusResult.isPass2[0].GetStrResult ().ToUpper ().TrimStart ().TrimEnd ();
            }

            Debug.Log ( "JuliusCheckForOppt:ユーザー発話文字列=" + isOrgAnswerText );


            // 選択肢に対応したJuliusの文字列リスト
            List<string> answerList = new List<string> ();
            // answerList follows the choice list's order, so the index that CheckAnser returns
            // points straight back into GetChoiceList. A negative value means no match.
            foreach ( var item in GetChoiceList () )
            {
                answerList.Add ( item.JuliusText );
            }

            // Julius結果
            var idx = juliusResult.CheckAnser ( answerList );

            if ( idx >= 0 )
            {
                result = true;

                // OPPT の場合の得点は１。会話力チェックと同じくポイントを与え、MaxPointCountのカウントに加算する方針に変更
                if ( GetChoiceList().Where ( x => x.Point == 1 ).ToList().Count > 0 )
                {
                    // Each answer is stored as a one-element array holding the matched choice's
                    // point, which may be 0 even when a 1-point choice exists.
                    int[ ] pointArray = new int[] {GetChoiceList()[idx].Point};

                    PlayData.Instance.GameResult.answerList.Add(pointArray);
                }
                else
                {
                    Debug.Log("問題として扱わずに次へ進む");
                }

                // The matched row is recorded as the chosen answer, including in blocks not
                // treated as questions.
                SetJuliusChoice ( GetChoiceList()[idx] );

                Debug.Log ( GetChoiceList()[idx].JuliusText + " / " + GetChoiceList()[idx].Point + " を選択" );
            }
            else
            {
                Debug.Log ( "どの選択肢にも該当しない" );
            }

            // On failure nothing is recorded here; the caller reports -1 to Evaluation and asks
            // for a retry.
            return result;
        }


        /// <summary>
        /// Scores one SpeakingCheck answer over several frames. It waits for the recording end
        /// time, optionally collects phoneme data, matches the speech to a choice, works out a
        /// reference duration for fluency, and stores the scores in PlayData. It finishes by
        /// calling resultCallback with the match outcome.
        /// </summary>
        private IEnumerator JuliusCheckForSpeakingCheck ( System.Action<bool> resultCallback )
        {
            bool result = false;

            var juliusResult = JuliusManager.Instance.GetResult ();
            juliusResult.ClearWaveFile ();

            // ユーザー発話を取得
            isOrgAnswerText = "";
            if ( juliusResult.isPass2.Count > 0 )
            {
                isOrgAnswerText = juliusResult.isPass2[0].GetStrResult ().ToUpper ().TrimStart ().TrimEnd ();
            }

            Debug.Log ( "JuliusCheckForSpeakingCheck:ユーザー発話文字列=" + isOrgAnswerText );

            // 音素採点用オブジェクト
            PhonemeInfo phonemeInfo = null;

            // 終了時間が確定するまで待機
            while ( JuliusManager.Instance.GetResult ().GetEventTime ( JuliusResult.EventTime.RecEnd ) == DateTime.MinValue )
            {
                // DateTime.MinValue means the RecEnd time has not been set yet, so the coroutine
                // waits one frame at a time until the recording end is known.
                yield return null;
            }

            // 音素データpart
            if ( isPhonemeSend )
            {
                // Phoneme data is gathered only when isPhonemeSend is set; the phoneme field is
                // filled in by the GetPhoneme callback.
                phonemeInfo = new PhonemeInfo ();
                phonemeInfo.part = GetSpeakPart ();

                // 音素データ
                yield return juliusResult.GetPhoneme ( r => phonemeInfo.phoneme = r );
            }


            // 選択肢に対応したJuliusの文字列リスト
            List<string> answerList = new List<string> ();
            // As in the OPPT check, the list order matches the choice list, so the match index
            // selects the choice row.
            foreach ( var item in GetChoiceList () )
            {
                answerList.Add ( item.JuliusText );
            }

            // Julius結果
            var idx = juliusResult.CheckAnser ( answerList );

            if ( idx >= 0 )
            {
                result = true;

                // 使われた回答に記録
                SetJuliusChoice ( GetChoiceList()[idx] );


                // 採点用に音声の再生時間を取得しておく（VoiceTextの音声があればそちらを使用）
                float pronunciation = juliusResult.GetPronunciation ( GetChoiceList()[idx].JuliusText );
                // Pronunciation is measured against the matched choice's JuliusText, while
                // impression does not depend on the choice.
                float impression = juliusResult.GetImpression ();
                float fluency = 0f;
                float playTime = 0f;

                // This is the inverse of the condition that picks prerecorded playback in
                // CommandSentence. With synthesis available, the matched sentence is synthesized
                // to a WAV file, and the file's length becomes the reference time.
                if (PlayData.Instance.isVoiceText && !PlayData.IsChromeBook() && !PlayData.IsAndroidOrganization())
                {
                    // VoiceText
                    VoiceText.CreateVoiceFile(PlayData.Instance.GetSampleVoiceActor(), GetChoiceList()[idx].VoiceText, "play");

                    using (var www = UnityWebRequestMultimedia.GetAudioClip("file://" + VoiceText.GetVoiceFilePath(), AudioType.WAV))
                    {
                        // The request is not awaited directly; the loop below polls isDone each
                        // frame. If the load errors, playTime stays 0.
                        www.SendWebRequest();

                        // 再生時間を取得するための呼出
                        while (!www.isDone)
                        {
                            yield return null;
                        }

                        if (www.error == null)
                        {
                            // get AudioClip
                            var audioClip = DownloadHandlerAudioClip.GetContent(www);
                            playTime = audioClip.length;
                        }
                    }

                    Debug.Log("流暢採点用の音声ファイルの再生時間をVoiceTextから取得：" + playTime.ToString());
                }
                else
                {
                    // 音声データから状況を取得する方式に変更
                    // シナリオの音声ファイル名を取得して、音声ファイルの ClipData を取得する
                    var voiceFile = GetPlayerVoiceFile(GetChoiceList()[idx].VoiceText);

                    // With no sample file, the duration is estimated from EnglishText length. Text
                    // with spaces uses 0.08 s per character, so "Nice to meet you." (17
                    // characters) gives 1.36 s. A single word uses 0.15 s, so "Hello" gives 0.75
                    // s.
                    if (string.IsNullOrEmpty(voiceFile))
                    {
                        // バグ対策で文字数 * ポイント（csv から取得）
                        Debug.Log("英語:"     + GetChoiceList()[idx].EnglishText
                                + " 日本語:"   + GetChoiceList()[idx].JapaneseText
                                + " VoiceText:" + GetChoiceList()[idx].VoiceText
                                + " Julius:"   + GetChoiceList()[idx].JuliusText);

                        // 空白文字による発話速度調整
                        float pointValue = GetChoiceList()[idx].EnglishText.Contains(" ")
                                            ? ((float)0.08)     // 1文字あたり 0.08 秒
                                            : ((float)0.15);    // 1文字あたり 0.15 秒

                        playTime = GetChoiceList()[idx].EnglishText.Length * pointValue;

                        Debug.LogFormat("サンプル音声ファイルの再生時間(文字数 * {0})：{1}", pointValue, playTime);
                    }
                    else
                    {
                        // The sample clip's length is used when it loads. Otherwise playTime stays
                        // 0 and only a debug log notes it.
                        var audioClip = DataManager.Instance.GetScenarioAudioClip(GetScenarioName(), voiceFile, m_scenarioType);

                        if (audioClip != null)
                        {
                            playTime = audioClip.length;
                            Debug.Log("サンプル音声ファイルの再生時間：" + playTime.ToString());
                        }
                        else
                        {
                            ShowDebugLog("音声ファイルの取得に失敗しました。");
                        }
                    }
                }
                // Fluency compares the user's speech with playTime, which may still be 0 if every
                // source above failed.
                fluency = juliusResult.GetFluency ( playTime );

                var conversationPoint = GetChoiceList()[idx].Point;

                // Organization users update MaxPointCount here, per answer. A single-choice block
                // counts a 100-point match.
                if ( PlayData.Instance.isOrganization )
                {
                    // 団体は一問まるごと取得したいので判定時にやる
                    if ( answerList.Count == 1 )
                    {
                        // 回答の選択肢が一つの場合、得点１００なら カウント
                        if ( conversationPoint == 100 )
                        {
                            PlayData.Instance.MaxPointCount++;
                            Debug.Log ( "JuliusCheckForSpeakingCheck(): 単体 MaxPointCount : " + PlayData.Instance.MaxPointCount );
                        }
                    }
                    else
                    {
                        List<ScenarioDetails> choiceList = GetChoiceList ();

                        // 0点の要素数、MAXの要素数をそれぞれ取得
                        int zeroCnt = 0;
                        int maxCnt = 0;
                        for ( int i = 0; i < choiceList.Count; ++i )
                        {
                            if ( ( int ) choiceList[i].Point == 0 )
                            {
                                zeroCnt++;
                            }
                            if ( ( int ) choiceList[i].Point == 100 )
                            {
                                maxCnt++;
                            }
                        }

                        // When every choice in a block has the same score, all 0 or all 100, the
                        // conversation point becomes 0. That keeps blocks where only the teacher
                        // replies out of MaxPointCount and the stored result.
                        if ( zeroCnt == choiceList.Count )
                        {
                            // 先生だけが返答する事を考慮して、
                            // 全て0点だった場合は、pointを上書きしきする
                            conversationPoint = 0;
                            Debug.Log ( "JuliusCheckForSpeakingCheck(): 0点埋め: " + conversationPoint );
                        }
                        if ( maxCnt == choiceList.Count )
                        {
                            // 先生だけが返答する事を考慮して、
                            // 全て100点だった場合は、pointを上書きしきする
                            conversationPoint = 0;
                            Debug.Log ( "JuliusCheckForSpeakingCheck(): 100点埋め: " + conversationPoint );
                        }

                        // For example, with choices [100, 0], a match on 100 counts and a match on
                        // 0 does not. With [100, 100], the point was already forced to 0, so
                        // nothing counts.
                        if ( conversationPoint > 0 && maxCnt > 0 )
                        {
                            // 回答の選択肢が複数の場合、得点が０以上 且つ該当選択肢の得点が１００なら カウント
                            PlayData.Instance.MaxPointCount++;
                            Debug.Log ( "JuliusCheckForSpeakingCheck(): 複数 MaxPointCount : " + PlayData.Instance.MaxPointCount );
                        }
                    }
                }


                Debug.Log ( "JuliusCheckForSpeakingCheck():" +
                            " 発話：" + pronunciation +
                            " 印象：" + impression +
                            " 流暢：" + fluency +
                            " 会話：" + GetChoiceList()[idx].Point +
                            "　会話ポイント:" + conversationPoint );

                // The stored conversation point is the possibly adjusted value; non-organization
                // users keep the raw choice point.
                PlayData.Instance.SetQuestResult ( pronunciation, impression, fluency, conversationPoint );

                // Juliusの結果を採用する場合のみ、音素データを正解として記録
                if ( phonemeInfo != null )
                {
                    // On success, any earlier entry for the same part is replaced, so each part
                    // keeps one correct record.
                    phonemeInfo.isCorrect = true;

                    var data = PlayData.Instance.CheckMistakeInfo ( m_phonemeDataList, phonemeInfo.part );

                    if ( data != null )
                    {
                        m_phonemeDataList.Remove ( data );
                    }

                    m_phonemeDataList.Add ( phonemeInfo );
                }


                Debug.Log ( GetChoiceList()[idx].JuliusText + " / " + GetChoiceList()[idx].Point + " を選択" );
            }
            else
            {
                Debug.Log ( "どの選択肢にも該当しない" );

                // 失敗回数を記録
                m_failedCount++;

                // m_failedCount is not reset here, so from the third miss on, every failure keeps
                // the skip button enabled.
                if ( m_failedCount >= 3 )
                {
                    // 失敗数 3 以上で発話判定スキップボタンをアクティブにする
                    m_scenarioCtrl.SkipButtonStateChange ( true );
                }

                // 失敗時の音素データを記録
                if ( phonemeInfo != null )
                {
                    // On failure the oldest entry is dropped before the new one is appended, so a
                    // non-empty list keeps its length.
                    if ( m_phonemeDataList.Count > 0 )
                    {
                        // 先頭の音素データを削除してから追加
                        m_phonemeDataList.RemoveAt ( 0 );
                    }

                    m_phonemeDataList.Add ( phonemeInfo );
                }

                // なし
                SetJuliusChoice ( null );

                // 採点不可
                PlayData.Instance.Score = -1;
            }


            // On failure Score is now -1, and the callback gets false, which triggers the -1
            // evaluation and a retry.
            resultCallback ( result );
        }


        /// <summary>
        /// Lets the debug buttons stand in for speech recognition. Outside Speak status it returns
        /// without changing anything.
        /// </summary>
        private void DebugAnswer ( bool isCorrect )
        {
            if ( GetScenarioStatus () != Status.Speak )
            {
                Debug.Log ( "〇✕ボタンが押されたが解答可能状態でない" );

                return;
            }


            // リストに格納されている選択肢全部を表示
            foreach ( var item in GetChoiceList () )
            {
                // Logs every candidate's recognizer text and point so the forced choice below can
                // be checked.
                Debug.Log ( "選択肢表示 01: " + item.JuliusText + " / " + item.Point );
            }

            // 選択肢内に得点 100 のものが一つでもある場合、選択
            if ( GetChoiceList().Where ( x => x.Point == 100 ).ToList().Count > 0 )
            {
                // 得点 100（以下、おまけ部分の処理）
                var targetList = GetChoiceList().Where 
                    ( x => x.Point == ( isCorrect ? 100 : 0 ) ).ToList ();


                // TIPS: 正解と不正解の時で出力文字を分ける
                if ( isCorrect )
                {
                    // 正解したことにする
                    Debug.Log ( "正解したことにする: " + ++PlayData.Instance.MaxPointCount );
                }
                else
                {
                    // 不正解したことにする
                    Debug.Log ( "不正解したことにする" );
                }


                // 該当選択肢の先頭を採用
                var idx = UnityEngine.Random.Range ( 0, targetList.Count );
                idx = 0;

                Debug.Log ( "該当選択肢の得点: " + targetList[idx].Point );

                int[ ] pointArray = new int[] {targetList[idx].Point};

                // The forced answer goes into the same answerList as real OPPT answers, and its
                // point goes into the stored quest result. The pronunciation, impression and
                // fluency scores come from the GetResult getters.
                PlayData.Instance.GameResult.answerList.Add(pointArray);

                // 使われた回答に記録
                SetJuliusChoice ( targetList[idx] );

                Debug.Log ( targetList[idx].JuliusText + " / " + targetList[idx].Point + " を選択" );

                // 結果を記録
                PlayData.Instance.SetQuestResult (
                    GetResultPronunciation (),
                    GetResultImpression (),
                    GetResultFluency (),
                    targetList[idx].Point
                );
            }
            else
            {
                // 問題として扱わずにスルーする
                Debug.Log ( "問題として扱わずにスルーするが、候補内からランダムで1つ選択する" );

                UnityEngine.Random.Range ( 0, GetChoiceList ().Count );

                SetJuliusChoice(GetChoiceList()[1]);

                Debug.Log ( GetChoiceList()[1].JuliusText + " / " + GetChoiceList()[1].Point + " を選択" );
            }

            // Both branches exit the recognizer and restart the scenario directly, which skips the
            // End handling in StatusSpeakProccess.
            JuliusManager.Instance.Exit ();

            ReStartScenario ();
        }


        /******************** シナリオ終了処理  ********************/

        // シナリオ強制終了通信
        protected override IEnumerator RetireConnect ( RetireRequest request )
        {
            // Organization users skip the retire request. After one frame they are sent to the
            // home top with the organization page flag set.
            if ( PlayData.Instance.isOrganization )
            {
                // 団体コースだといきなりホームTOPに戻る
                yield return null;

                PlayData.Instance.isPageTop    = PlayData.Category.Non;
                PlayData.Instance.isPageTopORG = true;

                SceneChanger.LoadScene ( SceneChanger.Scene.Home, SceneChanger.TransType.Loading );
            }
            else
            {
                if ( PlayData.Instance.SelectedRolePlayType == PlayData.RolePlayType.SpeakingCheck )
                {
                    // SpeakingCheck retirements are sent with lpt set to 1.
                    request.lpt = 1;
                }

                yield return isRolePlayApiData.RoleplayRetire ( request );

                // The home scene loads only on a successful response; on failure the coroutine
                // ends and the scene stays as it is.
                if ( isRolePlayApiData.isSuccess )
                {
                    PlayData.Instance.isPageTop = PlayData.Instance.PlayGameInfo.category;

                    SceneChanger.LoadScene ( SceneChanger.Scene.Home, SceneChanger.TransType.Loading );
                }
            }
        }


        protected override IEnumerator EndConnect ()
        {
            // Organization users end through the lesson API and reach ResultORG only when a
            // response object came back.
            if ( PlayData.Instance.isOrganization )
            {
                yield return isLessonApiData.LessonEnd ();

                if ( isLessonApiData.isOrganizationEndResponse != null )
                {
                    SceneChanger.LoadScene ( SceneChanger.Scene.ResultORG, SceneChanger.TransType.Loading );
                }
            }
            else
            {
                // OPPT タイプは終了通信しない
                if ( PlayData.Instance.SelectedRolePlayType != PlayData.RolePlayType.OPPT )
                {
                    // Non-OPPT types must get a successful end response before Result loads, while
                    // OPPT goes straight to Result without any request.
                    yield return isRolePlayApiData.RoleplayEnd ();

                    if ( isRolePlayApiData.isSuccess )
                    {
                        SceneChanger.LoadScene ( SceneChanger.Scene.Result, SceneChanger.TransType.Loading );
                    }
                }
                else
                {
                    SceneChanger.LoadScene ( SceneChanger.Scene.Result, SceneChanger.TransType.Loading );
                }
            }
        }
    }
}
