/*
 * Drives the on-screen microphone controls for a speech-recognition exercise and turns the
 * recognizer's results into scores. Every frame, Update polls JuliusManager.GetStatus and moves
 * m_micStatus through ChangeMicStatus, which redraws the mic buttons' colour, text, triangle mark
 * and volume effect and shows or hides the Speak Now / Push to talk prompts. Two modes share that
 * state. In auto mode recognition runs through StartJulius calls. In push mode, pressing the push
 * button starts recognition and releasing it stops recognition through a coroutine. Dictionaries
 * are loaded through LoadJuliusDictionary before recognition. When the recognizer reaches End, the
 * action registered with SetJudgeAction runs, and a JuliusCheckFor… coroutine turns the
 * recognition result into pronunciation, impression and fluency values stored in PlayData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ToolSystem.Gfx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

namespace Project.Common
{
	/// <summary>
	/// 音声認識
	/// </summary>
	public class VoiceRecognitionManager : PrefabObjectBase
	{
		/// <summary>
		/// マイクの状態
		/// </summary>
		public enum MicStatus
		{
			/// <summary>
			/// The member order matters: ChangeMicText formats (int)status as two digits and uses
			/// it as the animation name. So speak plays "00", listening "01", and so on up to
			/// pre_push at "07". Inserting or reordering members changes which text frame appears.
			/// </summary>
			speak,
			listening,

			justawait,
			judging,

			auto,			//常時
			push,			//プッシュ型
			non,
			pre_push,
		}
		/// <summary>
		/// Starts at non. ChangeMicStatus does nothing when asked for the status it already holds,
		/// so a first request for non has no visible effect.
		/// </summary>
		public MicStatus m_micStatus = MicStatus.non;        	//マイクの状態管理変数

		/// <summary>
		/// 発話促進アイコンの状態
		/// </summary>
		public enum SpeakIconStatus
		{
			/// <summary>
			/// ShowSpeakNow and ShowPushToTalk read this to skip a show or hide that would not
			/// change what is on screen.
			/// </summary>
			non = 0,						//なし
			SpeakNow = 1,					//Speak Now!
			PushtoTalk,						//Push to talk!
		}

		/// <summary>
		/// マイクのカラー
		/// </summary>
		public enum MicColor
		{
			/// <summary>
			/// ChangeMicColor plays (int)value formatted as "00".."03", so ok, listen, noListen and
			/// wait map to animations "00", "01", "02" and "03" in this order.
			/// </summary>
			ok,
			listen,
			noListen,
			wait,
		}

		/// <summary>
		/// マイクのマーク
		/// </summary>
		public enum MicMark
		{
			/// <summary>
			/// ChangeMicMark uses the same numbering: ok plays "00", wait "01" and non "02".
			/// </summary>
			ok,
			wait,
			non,
		}

		/// <summary>
		/// True means continuous (auto) listening, false means push-to-talk. MicStateChange flips
		/// it, MicOnOffButton_Init reloads it from PlayData, and MonitoringJulius reads it to
		/// decide whether judging is shown at ToEnd or at End.
		/// </summary>
		public bool isAutoMode = true;
		/// <summary>
		/// Buttons or toggles that OtherButtonSetValid enables and disables together; Start adds
		/// the skip button here.
		/// </summary>
		private List<GameObject> m_validButtonList = new List<GameObject>();

		[SerializeField]
		private UguiInfoComponent m_base;								// ベース
		[SerializeField]
		private UguiInfoComponent m_skipButton;                         // スキップ
		[SerializeField]
		private List<UguiInfoComponent> m_skipButtonPartsList;          // スキップパーツ
		[SerializeField]
		private UguiInfoComponent m_micOnButton;						// マイクついているボタン
		[SerializeField]
		private UguiInfoComponent m_micOffButton;						// マイク消えてるボタン
		[SerializeField]
		private UguiInfoComponent m_micChangeEffect;					// マイク切替エフェクト
		[SerializeField]
		private UguiInfoComponent m_speakNow;							// Speak Now!表示
		[SerializeField]
		private UguiInfoComponent m_pushToTalk;							// Push to talk!表示
		[SerializeField]
		private UguiInfoComponent m_autoButton;                         // マイクボタン（自動）
		[SerializeField]
		private UguiInfoComponent m_autoButtonColor;                    // マイクボタン色（自動）
		[SerializeField]
		private UguiInfoComponent m_autoButtonFrame;                    // マイクボタン枠色（自動）
		[SerializeField]
		private UguiInfoComponent m_autoButtonEffect;                   // マイクボタンエフェクト色（自動）
		[SerializeField]
		private UguiInfoComponent m_autoButtonText;                     // マイクボタンの文字（自動）
		[SerializeField]
		private UguiInfoComponent m_autoButtonMark;                     // マイクボタン三角（自動）
		[SerializeField]
		private UguiInfoComponent m_pushButton;                         // マイクボタン(プッシュ)
		[SerializeField]
		private UguiInfoComponent m_pushButtonColor;                    // マイクボタン色(プッシュ)
		[SerializeField]
		private UguiInfoComponent m_pushButtonFrame;                    // マイクボタン枠色(プッシュ)
		[SerializeField]
		private UguiInfoComponent m_pushButtonEffect;                   // マイクボタンエフェクト色(プッシュ)
		[SerializeField]
		private UguiInfoComponent m_pushButtonText;                     // マイクボタンの文字(プッシュ)
		[SerializeField]
		private UguiInfoComponent m_pushButtonMark;                     // マイクボタン三角(プッシュ)
		/// <summary>
		/// Icons placed by SetQuestionIconSayagain. That method can fill up to three of them, so
		/// the list needs as many entries as characters it may match.
		/// </summary>
		[SerializeField]
		private List<UguiInfoComponent> m_questionIcoSayagainList;		// SayAgainでSayItの正解を出す用の「？」

            public UguiInfoComponent pushButton
            {
                get { return m_pushButton; }
            }

		/// <summary>
		/// Gates MonitoringJulius. It is set true by OptionSetting and by a push-button press, set
		/// false after a push release, and set to the value of isAutoMode after each mode switch or
		/// init.
		/// </summary>
		public bool isMicOn { get; set; }
		public GameObject m_bodyObj;

		/// <summary>
		/// Zero-based; SetDictIndex stores the one-based number it receives minus one.
		/// </summary>
		private int m_juliusIndex;                                      // SayIt辞書配列のindex
		public bool isSkip; 

		/// <summary>
		/// 発話促進アイコンの状態
		/// </summary>
		private SpeakIconStatus m_speakIconStatus = SpeakIconStatus.non;

		/// <summary>
		/// Set on pointer-up while ReleaseSpeakButton runs. It blocks a new press in
		/// SpeakButton_OnPointerDown and a second release until that coroutine finishes.
		/// </summary>
		private bool isPush;
		/// <summary>
		/// Becomes true on the first Recognition frame and false when End is handled. At End it
		/// decides between running the judge action and simply calling Exit.
		/// </summary>
		public bool isJudge;
		/// <summary>
		/// Cycles upward in 0.1 steps and restarts at 0 once it passes 1; MonitoringJulius feeds it
		/// to ChangeMicVolume as an effect frame rate.
		/// </summary>
		private float m_volumeCnt;
		/// <summary>
		/// Holds only the first action given to SetJudgeAction; later registrations are ignored.
		/// </summary>
		private UnityAction m_juliusJudgeAction;
		/// <summary>
		/// StopJulius disables this during a stop so that no UI input is handled until the
		/// recognizer is back at Initialize.
		/// </summary>
		private EventSystem m_eventSystem;
		public System.Action<bool> Callback_MicModeChange;
		public GameObject m_charImageObjects;

		/// <summary>
		/// スキップボタンの状態
		/// </summary>
		public enum SkipStatus
		{
			/// <summary>
			/// SkipButtonStateChange plays (int)value as "00"/"01" for white and purple. It treats
			/// next specially and does not use "02" on every part.
			/// </summary>
			white,
			purple,
			next,
		}

		public override void OptionSetting()
		{
			// Both prompt icons are parked on "non" so that nothing is shown until ShowSpeakNow or
			// ShowPushToTalk runs.
			isMicOn = true;
			m_speakNow.View.StartAnimGoStop("non");
			m_pushToTalk.View.StartAnimGoStop("non");
		}

		private void Start()
		{
			// StopJulius dereferences this result, so the scene must contain an EventSystem before
			// Start runs.
			m_eventSystem = FindObjectOfType<EventSystem>();

			// 初期状態では非表示
			foreach (var ico in m_questionIcoSayagainList)
			{
				ico.View.enabled = false;
			}
			// マイクボタンにクリックイベント追加
			m_micOnButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(MicOnOffButton_OnClick);
			m_micOffButton.GetComponent<LayoutUGUIButton>().onClick.AddListener(MicOnOffButton_OnClick);
			AddValidButton(m_skipButton.gameObject);

			// プッシュボタンにロングボタンイベント追加
			EventTrigger trigger = m_pushButton.gameObject.AddComponent<EventTrigger>();

			// 【押したとき】
			EventTrigger.Entry entry1 = new EventTrigger.Entry();
			// Pointer down and up are hooked separately, rather than a click, so that holding the
			// button keeps recognition running until release. The EventTrigger component is added
			// at runtime here.
			entry1.eventID = EventTriggerType.PointerDown;
			entry1.callback.AddListener((x) => {
				SpeakButton_OnPointerDown();
			});
			trigger.triggers.Add(entry1);

			// 【離したとき】
			EventTrigger.Entry entry2 = new EventTrigger.Entry();
			entry2.eventID = EventTriggerType.PointerUp;
			entry2.callback.AddListener((x) => {
				SpeakButton_OnPointerUp();
			});
			trigger.triggers.Add(entry2);

			// The base view plays its wait animation once and then holds on the stop pose.
			m_base.View.StartAnimGoStop("st_wait", "st_stop");			//画面下回り追加
		}

		private void Update()
		{
			// The recognizer is polled every frame; all status-driven UI changes come from this
			// call.
			MonitoringJulius();
		}

		/// <summary>
		/// ボディオブジェクト設定
		/// </summary>
		public void SetMainObject( GameObject obj )
		{
			m_bodyObj = obj;
		}

		/// <summary>
		/// ボタン追加
		/// </summary>
		public void AddValidButton( GameObject obj )
		{
			m_validButtonList.Add(obj);
		}

		/// <summary>
		/// マイクの監視
		/// </summary>
		public void MonitoringJulius()
		{
            //マイクONの時
            if ( isMicOn ) 
			{
				// Non, Initialize and Start need no UI change, because recognition has not
				// produced input yet.
				switch ( JuliusManager.GetStatus() )
				{
					case JuliusManager.Status.Non:
					case JuliusManager.Status.Initialize:
					case JuliusManager.Status.Start:
						break;

					case JuliusManager.Status.Recognition:
						// Only the first Recognition frame of a session switches the UI to
						// listening; later frames only drive the volume effect.
						if (!isJudge)
						{
							isJudge = true;
							ChangeMicStatus(MicStatus.listening);
						}
						//音入力
						if (JuliusManager.Instance.GetVolume() > 0)
						{
							//一周期毎にリセット
							if (m_volumeCnt > 1f)
							{
								// The counter wraps to create a repeating pulse. For example, a
								// counter of 0.3 is drawn as effect frame 30 by ChangeMicVolume,
								// and after it passes 1 the next frame draws 0 again.
								m_volumeCnt = 0f;
							}

							ChangeMicVolume(m_volumeCnt);

							m_volumeCnt += 0.1f;
						}
						break;

					case JuliusManager.Status.ToEnd:
						// In push mode the user has already released the button, so judging is
						// shown as soon as the recognizer is ending. Auto mode waits for End
						// before showing it.
						if ( isAutoMode == false ) 
						{
							ChangeMicStatus(MicStatus.judging);
						}
						break;

					case JuliusManager.Status.End:
						Debug.Log("-- 音声入力受付終了 --");
						// If isJudge is true, this session reached Recognition, so the result is
						// judged. Otherwise End arrived without any recognition and the recognizer
						// is only exited.
						if ( isJudge )
						{
							// isJudge is cleared before the action runs, so a recognizer that
							// remains in End on later frames takes the Exit branch and does not
							// judge again.
							isJudge = false;
							if ( isAutoMode ) 
							{
								ChangeMicStatus(MicStatus.judging);
							}

							if( m_juliusJudgeAction != null )
							{
								m_juliusJudgeAction();
							}
						}
						else
						{
							JuliusManager.Instance.Exit();
						}
						break;
				}
			}
			else
			{
				//念の為の保険
				if ( JuliusManager.GetStatus() == JuliusManager.Status.End ) 
				{
					JuliusManager.Instance.Exit();
					ChangeMicStatus(MicStatus.justawait);
				}
			}
		}

		/// <summary>
		/// アクションの設定
		/// </summary>
		public void SetJudgeAction( UnityAction action )
		{
			// The first registered action wins; there is no shown way to replace or clear it.
			if( m_juliusJudgeAction != null ) { return; }
			m_juliusJudgeAction = action;
		}


		/// <summary>
		/// シナリオの辞書ロード
		/// </summary>
		/// <returns></returns>
		public bool LoadJuliusDictionary( ScenarioData scenarioData )
		{
			bool result = true;
			// One dictionary is expected per scenario entry that has non-empty JuliusText; that
			// count is the upper bound for the numbered dictionary names tried below.
			int count = scenarioData.ScenarioList.Where(x => !String.IsNullOrEmpty(x.JuliusText)).ToList().Count;

			for ( int dictionary = 1; dictionary <= count; dictionary++ )
			{
				// Dictionaries are tried as Name_Dict1, Name_Dict2 and so on, and the loop stops
				// at the first missing one. For example, with three entries and only _Dict1 and
				// _Dict2 present, two are registered and _Dict3 ends the loop.
				if (JuliusManager.Instance.ExistsDictionaryFile(
						scenarioData.Name,
						scenarioData.Name + "_Dict" + dictionary,
						DataManager.ScenarioType.Quest))
				{
					JuliusManager.Instance.SetDictionary( scenarioData.Name, scenarioData.Name + "_Dict" + dictionary, DataManager.ScenarioType.Quest );
					Debug.Log( scenarioData.Name + "_Dict" + dictionary.ToString() + " を辞書登録" );
				}
				else
				{
					Debug.Log( scenarioData.Name + "_Dict" + dictionary.ToString() + " の登録に失敗" );
					break;
				}
			}
			// This overload does not call Initialize first, so the count is whatever JuliusManager
			// reports as loaded, including dictionaries loaded earlier.
			if ( JuliusManager.Instance.GetLoadDictionarys.Count <= 0 )
			{
				Debug.Log( "辞書がロードできなかった" );
				result = false;	
			}
			else
			{
				Debug.Log("ロードした辞書の件数:" + JuliusManager.Instance.GetLoadDictionarys.Count.ToString());
				for (int i = 0; i < JuliusManager.Instance.GetLoadDictionarys.Count; i++)
				{
					// Every loaded dictionary is disabled after loading, so none is active until
					// it is enabled elsewhere.
					JuliusManager.Instance.DisableDictionary( JuliusManager.Instance.GetLoadDictionarys[i] );
				}
			}

			return result;
		}

		/// <summary>
		/// 音声認識に伴う追加教材一括ロード
		/// </summary>
		public bool LoadJuliusDictionary(int packId,List<int> dictionaryIdList)
		{
			// Unlike the scenario overload, this one resets the dictionaries first. It also skips
			// a missing id instead of stopping at it.
			bool result = true;

			//辞書初期化
			JuliusManager.Instance.Initialize();

			if (PlayData.Instance.isDebugMemory)
			{
				Debug.Log("SayIt Load Memory Julius Init: " + PlayData.Instance.GetMemory());
			}

			foreach (int dict in dictionaryIdList)
			{
				// Example: ids [4, 5, 6] with 5 missing load two dictionaries, log "2/3" and
				// return true. False is returned only when nothing loaded.
				if ( JuliusManager.Instance.ExistsDictionaryFile( packId, dict ) )
				{
					JuliusManager.Instance.SetDictionary( packId, dict );
				}
				else
				{
					Debug.Log( "[" + dict + "] の辞書が見つからなかった" );
				}

				if (PlayData.Instance.isDebugMemory)
				{
					Debug.Log("SayIt Load Memory Julius : " + PlayData.Instance.GetMemory());
				}
			}
			
			if (JuliusManager.Instance.GetLoadDictionarys.Count <= 0)
			{
				Debug.Log( "辞書が1件もロードできなかった" );
				result = false;	
			}
			else
			{
				Debug.Log("ロードした辞書の件数: " + JuliusManager.Instance.GetLoadDictionarys.Count + "/" + dictionaryIdList.Count);
			
				for (int i = 0; i < JuliusManager.Instance.GetLoadDictionarys.Count; i++)
				{
					JuliusManager.Instance.DisableDictionary( JuliusManager.Instance.GetLoadDictionarys[i] );
				}
			}

			return result;
		}

		/// <summary>
		/// 教材ロード
		/// </summary>
		public bool LoadJuliusDictionary( int packId ,int dictId )
		{
			// Loads one dictionary on top of whatever is already loaded. It does not reset the
			// dictionaries or disable the one it loads, and it returns false only when the file
			// does not exist.
			var result = false;
			if ( JuliusManager.Instance.ExistsDictionaryFile( packId, dictId ) )
			{
				JuliusManager.Instance.SetDictionary( packId, dictId );
				result = true;
			}
			else
			{
				Debug.Log( "[" + dictId + "] の辞書が見つからなかった" );
			}

			return result;	
		}

		/// <summary>
		/// 音声認識開始
		/// </summary>
		public void StartJulius( bool withAudioOutput = false )
		{
			// 音声認識開始
			JuliusManager.Instance.StartJulius( withAudioOutput );
			// In push mode this is called from SpeakButton_OnPointerDown. In auto mode it is
			// called from MicStateChange or from outside this class.
			Debug.Log( "-- 音声入力受付開始 --" );
		}

		/// <summary>
		/// 音声認識停止
		/// </summary>
		public IEnumerator StopJulius()
		{
			// This is a coroutine, so callers must yield on it; input stays disabled until the
			// recognizer reports Initialize.
			m_eventSystem.enabled = false;
			Debug.Log( "■ Juliusを停止 ■");
			JuliusManager.Instance.Stop( false );
			while( JuliusManager.GetStatus() != JuliusManager.Status.Initialize )
			{
				yield return null;
			}

			m_eventSystem.enabled = true;
			yield return null;
		}

		/// <summary>
		/// SayItで音声認識の結果と回答が一致するかをチェック
		/// </summary>
		public IEnumerator JuliusCheckForSayIt( int packId, int dictId, string voiceText, string juliusText, System.Action<string> recogtextCallback, bool isFileClear = true, System.Action<bool> resultCallback = null )
		{
			// Scores a single expected answer. Callers get the recognized text through
			// recogtextCallback and, optionally, correct or incorrect through resultCallback once
			// scoring, which may wait a frame or more for synthesized audio, has finished.
			var result = false;
			var recogText = "";

			// The result is read once and used for both the displayed text and the scores. Passing
			// isFileClear false keeps the recording for GetRecordingFile, and ClearRecordingFile
			// can release it later.
			JuliusResult juliusResult = JuliusManager.Instance.GetResult();

			if (isFileClear)
			{
				juliusResult.ClearWaveFile();
			}

			// 音声認識結果の保存
			if( juliusResult.isPass2.Count > 0 )
			{
				// Only the first pass-2 hypothesis is shown, upper-cased and trimmed; with no
				// hypothesis the text stays empty.
				recogText = juliusResult.isPass2[ 0 ].GetStrResult().ToUpper().TrimStart().TrimEnd();
			}

			Debug.Log( "JuliusCheckForSayIt:ユーザー発話文字列=" + recogText);

			List<string> answer = new List<string>();
			answer.Add( juliusText );
				
			// 判定
			if ( PlayData.Instance.isDebugSayItAnswerCount != -1 )
			{
				// Any debug answer count other than -1 forces a correct result. CheckAnser still
				// runs, but its return value is ignored.
				juliusResult.CheckAnser( answer );
				result = true;

				var pron = juliusResult.GetPronunciation(juliusText);
				var impre = juliusResult.GetImpression();
				float fluen = 0;

				/////////////////////////////////////////////////////////////////////

				var playTime = 0f;

				// サンプル音声ファイルの再生時間を取得
				if (PlayData.Instance.isVoiceText && !PlayData.IsChromeBook() && !PlayData.IsAndroidOrganization() )
				{
					// With voice synthesis enabled, and on platforms other than ChromeBook and
					// Android organization builds, the reference length comes from a synthesized
					// file. Otherwise it comes from the stored sample clip, which uses the mp3
					// variant on those platforms.
					yield return GetPlayTimeForScoringFluency(voiceText, (x) => playTime = x);
				}
				else
				{
					AudioClip audioClip;
					if(PlayData.IsChromeBook() || PlayData.IsAndroidOrganization()){
						audioClip = DataManager.Instance.GetSayItAudioClip_ChromeMp3(packId, dictId, 1);
					}else{
						audioClip = DataManager.Instance.GetSayItAudioClip( packId, dictId, 1 );
					}
					

					if (audioClip != null)
					{
						playTime = audioClip.length;
						Debug.Log("サンプル音声ファイルの再生時間：" + playTime);
					}
					else
					{
						Debug.Log("サンプル音声テキスト：" + voiceText);

						// When no clip exists, the length is estimated from the text. For example,
						// "good morning" (12 characters, contains a space) gives 12 × 0.08 = 0.96
						// s, and "hello" (no space) gives 5 × 0.15 = 0.75 s.
						var baseTime = (voiceText.Contains(" ") ? 0.08f : 0.15f);
						playTime = voiceText.Length * baseTime;
						Debug.LogFormat("サンプル音声ファイルの再生時間(文字数 * {0})：{1}", baseTime, playTime);
					}
				}

				//Range duration=[sec]
				fluen = juliusResult.GetFluency(playTime);

				// DebugExec デバック
				pron  = PlayData.Instance.DebugPronunciation;
				// In debug mode all three computed values are replaced with the PlayData debug
				// values, so only those values reach SetQuestResult.
				impre = PlayData.Instance.DebugImpression;
				fluen = PlayData.Instance.DebugFluency;
				PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );
				/////////////////////////////////////////////////////////////////////
			}
			else
			{
				// CheckAnser returns a non-negative index on a match; with a single answer a match
				// is index 0.
				if ( juliusResult.CheckAnser( answer ) >= 0 )
				{
					result = true;
					var pron = juliusResult.GetPronunciation(juliusText);
					var impre = juliusResult.GetImpression();
					float fluen = 0;

					/////////////////////////////////////////////////////////////////////

					var playTime = 0f;

					// サンプル音声ファイルの再生時間を取得
					if (PlayData.Instance.isVoiceText && !PlayData.IsChromeBook() && !PlayData.IsAndroidOrganization() )
					{
						yield return GetPlayTimeForScoringFluency(voiceText, (x) => playTime = x);
					}
					else
					{
						AudioClip audioClip;
						if(PlayData.IsChromeBook() || PlayData.IsAndroidOrganization()){
							audioClip = DataManager.Instance.GetSayItAudioClip_ChromeMp3(packId, dictId, 1);
						}else{
							audioClip = DataManager.Instance.GetSayItAudioClip( packId, dictId, 1 );
						}

						if (audioClip != null)
						{
							playTime = audioClip.length;
							Debug.Log("サンプル音声ファイルの再生時間：" + playTime);
						}
						else
						{
							Debug.Log("サンプル音声テキスト：" + voiceText);

							var baseTime = (voiceText.Contains(" ") ? 0.08f : 0.15f);
							playTime = voiceText.Length * baseTime;
							Debug.LogFormat("サンプル音声ファイルの再生時間(文字数 * {0})：{1}", baseTime, playTime);
						}
					}

					//Range duration=[sec]
					fluen = juliusResult.GetFluency(playTime);
					PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );

					/////////////////////////////////////////////////////////////////////
				}
				else
				{
					Debug.Log("不正解");
					// A wrong answer only sets Score to -1; SetQuestResult is not called, so the
					// previous quest result values are left in place.
					PlayData.Instance.Score = -1;
				}
			}
			// recogtextCallback is called without a null check and must be supplied;
			// resultCallback is optional.
			recogtextCallback(recogText);
			resultCallback?.Invoke(result);
		}

		/// <summary>
		/// SayItの画像説明文系単語判定
		/// </summary>
		public IEnumerator JuliusCheckForSayItDescribeThePictures( int packId, int dictId, List<QuestionDetails> choiceList, System.Action<string> recogTextCallback, System.Action<string> resultCallback )
		{
			// Matches the speech against every choice. It reports the matched choice's English
			// answer, or an empty string when nothing matched.
			var result = "";
			var recogText = "";

			JuliusResult juliusResult = JuliusManager.Instance.GetResult();
			// Unlike JuliusCheckForSayIt, the recording is always cleared here.
			juliusResult.ClearWaveFile();
	
			// 音声認識結果の保存
			if ( juliusResult.isPass2.Count > 0 )
			{
				recogText = juliusResult.isPass2[ 0 ].GetStrResult().ToUpper().TrimStart().TrimEnd();
			}

			Debug.Log( "JuliusCheckForSayItDescribeThePictures:ユーザー発話文字列=" + recogText);
			
			List<string> juliusList = new List<string>();
			foreach( QuestionDetails info in choiceList )
			{
				// juliusList keeps the order of choiceList, so the index from CheckAnser selects
				// the matching choice directly.
				juliusList.Add( info.juliusText );
			}
				
			// 判定
			if ( PlayData.Instance.isDebugSayItAnswerCount != -1 )
			{
				int idx = juliusResult.CheckAnser( juliusList );
				
				if ( PlayData.Instance.isDebugSayItAnswerCount < choiceList.Count )
				{
					// Example: with three choices, a debug count of 1 forces choice 1, and a count
					// of 5 falls back to choice 0; the recognizer's own match is discarded.
					idx = PlayData.Instance.isDebugSayItAnswerCount;
				}
				else
				{
					idx = 0;
				}
	
				var pron = juliusResult.GetPronunciation(choiceList[ idx ].juliusText);
				var impre = juliusResult.GetImpression();
				float fluen = 0;

				/////////////////////////////////////////////////////////////////////
				var playTime = 0f;

				// サンプル音声ファイルの再生時間を取得
				if (PlayData.Instance.isVoiceText)
				{
					// The reference length is synthesized from the chosen choice's text. This
					// method has no ChromeBook or Android check.
					yield return GetPlayTimeForScoringFluency(choiceList[idx].voiceText, (x) => playTime = x);
				}
				else
				{
					var audioClip = DataManager.Instance.GetSayItAudioClip(packId, dictId, 1);

					if (audioClip != null)
					{
						playTime = audioClip.length;
					}
					else
					{
						Debug.Log("音声ファイルがないので流暢は0点");
						// Without a clip, playTime stays 0 and is passed to GetFluency unchanged,
						// and the user sees an error popup.
						PopupManager.ShowErrorPopup("音声ファイル取得に失敗しました。", null);
					}
				}

				//Range duration=[sec]
				fluen = juliusResult.GetFluency(playTime);

				// DebugExec デバック
				pron = PlayData.Instance.DebugPronunciation;
				impre = PlayData.Instance.DebugImpression;
				fluen = PlayData.Instance.DebugFluency;
				PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );

				// In debug mode the returned answer is the forced choice's English text, whatever
				// was spoken.
				result = choiceList[ idx ].answerEn;
				Debug.Log("JuliusCheckForSayItDescribeThePictures : " + result);
				/////////////////////////////////////////////////////////////////////
			}
			else
			{
				var idx = juliusResult.CheckAnser( juliusList );
				if (  idx >= 0 )
				{
					result = choiceList[ idx ].answerEn;
					var pron = juliusResult.GetPronunciation(choiceList[ idx ].juliusText);
					var impre = juliusResult.GetImpression();
					float fluen = 0;

					/////////////////////////////////////////////////////////////////////
					var playTime = 0f;

					// サンプル音声ファイルの再生時間を取得
					if (PlayData.Instance.isVoiceText)
					{
						yield return GetPlayTimeForScoringFluency(choiceList[idx].voiceText, (x) => playTime = x);
					}
					else
					{
						var audioClip = DataManager.Instance.GetSayItAudioClip(packId, dictId, 1);

						if (audioClip != null)
						{
							playTime = audioClip.length;
						}
						else
						{
							Debug.Log("音声ファイルがないので流暢は0点");
							PopupManager.ShowErrorPopup("音声ファイル取得に失敗しました。", null);
						}
					}

					//Range duration=[sec]
					fluen = juliusResult.GetFluency(playTime);
					PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );
					/////////////////////////////////////////////////////////////////////

				}
				else
				{
					Debug.Log("不正解");
					// On no match, Score becomes -1 and the empty result is reported.
					PlayData.Instance.Score = -1;
				}
			}
			recogTextCallback(recogText);
			// Both callbacks are required here.
			resultCallback(result);
		}

		/// <summary>
		/// SayItの手本満し系単語判定
		/// </summary>
		public IEnumerator JuliusCheckForGiveExample( int packId, int dictId, List<QuestionDetails> choiceList, 			System.Action<string> recogtextCallback, System.Action<string> resultCallback = null )
		{
			// Same matching as JuliusCheckForSayItDescribeThePictures, but it reports the Japanese
			// answer, shows no popup for a missing clip, and does not touch Score on a miss.
			var result = "";
			var recogText = "";

			JuliusResult juliusResult = JuliusManager.Instance.GetResult();

			juliusResult.ClearWaveFile();

			// 音声認識結果の保存
			if( juliusResult.isPass2.Count > 0 )
			{
				recogText = juliusResult.isPass2[ 0 ].GetStrResult().ToUpper().TrimStart().TrimEnd();
			}
			// The log label is shared with the picture-description check, so log lines from the
			// two methods look the same.
			Debug.Log( "JuliusCheckForSayItDescribeThePictures:ユーザー発話文字列=" + recogText);
			
			List<string> juliusList = new List<string>();
			foreach( QuestionDetails info in choiceList )
			{
				juliusList.Add( info.juliusText );
			}
				
			// 判定
			if ( PlayData.Instance.isDebugSayItAnswerCount != -1 )
			{
				int idx = juliusResult.CheckAnser( juliusList );
				
				if ( PlayData.Instance.isDebugSayItAnswerCount < choiceList.Count )
				{
					idx = PlayData.Instance.isDebugSayItAnswerCount;
				}
				else
				{
					idx = 0;
				}
	
				var pron  = juliusResult.GetPronunciation(choiceList[ idx ].juliusText);
				var impre = juliusResult.GetImpression();
				float fluen = 0;

				/////////////////////////////////////////////////////////////////////
				var playTime = 0f;

				// サンプル音声ファイルの再生時間を取得
				if (PlayData.Instance.isVoiceText)
				{
					yield return GetPlayTimeForScoringFluency(choiceList[idx].voiceText, (x) => playTime = x);
				}
				else
				{
					var audioClip = DataManager.Instance.GetSayItAudioClip(packId, dictId, 1);

					if (audioClip != null)
					{
						playTime = audioClip.length;
					}
					else
					{
						Debug.Log("音声ファイルがないので流暢は0点");
					}
				}

				//Range duration=[sec]
				fluen = juliusResult.GetFluency(playTime);

				// DebugExec デバック
				pron = PlayData.Instance.DebugPronunciation;
				impre = PlayData.Instance.DebugImpression;
				fluen = PlayData.Instance.DebugFluency;
				PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );

				// answerJp is returned instead of answerEn, so callers get the Japanese text of
				// the chosen choice.
				result = choiceList[ idx ].answerJp;
				/////////////////////////////////////////////////////////////////////
			}
			else
			{
				var idx = juliusResult.CheckAnser( juliusList );
				if ( idx >= 0 )
				{
					result = choiceList[ idx ].answerJp;
					var pron = juliusResult.GetPronunciation(choiceList[ idx ].juliusText);
					var impre = juliusResult.GetImpression();
					float fluen = 0;

					/////////////////////////////////////////////////////////////////////
					var playTime = 0f;

					// サンプル音声ファイルの再生時間を取得
					if (PlayData.Instance.isVoiceText)
					{
						yield return GetPlayTimeForScoringFluency(choiceList[idx].voiceText, (x) => playTime = x);
					}
					else
					{
						var audioClip = DataManager.Instance.GetSayItAudioClip(packId, dictId, 1);

						if (audioClip != null)
						{
							playTime = audioClip.length;
						}
						else
						{
							Debug.Log("音声ファイルがないので流暢は0点");
						}
					}

					//Range duration=[sec]
					fluen = juliusResult.GetFluency(playTime);
					Debug.Log("発話：" + pron + " 印象：" + impre + " 流暢：" + fluen);
					PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );

					/////////////////////////////////////////////////////////////////////

				}
				else
				{
					// A miss leaves Score unchanged and reports an empty string.
					Debug.Log("該当しない");
				}
			}
			recogtextCallback(recogText);
			resultCallback?.Invoke(result);
		}

		/// <summary>
		/// SayItのTOEIC風選択系単語判定
		/// </summary>
		public IEnumerator JuliusCheckForToeicQuiz(
			int packId,
			int dictId, 
			List<QuestionDetails> choiceList,
			string seltxt,
			System.Action<string> seltxtCallback,
			System.Action<string> recogtextCallback,
			System.Action<int> resultCallback )
		{
			// The result is 1 when the matched choice is marked "OK", 0 for any other matched
			// choice, and -1 when nothing matched.
			int result = -1;
			var recogText = "";

			JuliusResult juliusResult = JuliusManager.Instance.GetResult();

			// 音声認識結果の保存
			if( juliusResult.isPass2.Count > 0 )
			{
				// This check never clears the recording file.
				recogText = juliusResult.isPass2[ 0 ].GetStrResult().ToUpper().TrimStart().TrimEnd();
			}
			Debug.Log( "JuliusCheckForSayItDescribeThePictures:ユーザー発話文字列=" + recogText);
			
			List<string> answerList = new List<string>();
			foreach( QuestionDetails info in choiceList )
			{
				answerList.Add( info.juliusText );
			}
				
			// 判定
			if ( PlayData.Instance.isDebugSayItAnswerCount != -1 )
			{
				int idx = juliusResult.CheckAnser( answerList );
				
				if ( PlayData.Instance.isDebugSayItAnswerCount < choiceList.Count )
				{
					idx = PlayData.Instance.isDebugSayItAnswerCount;
				}
				else
				{
					idx = 0;
				}
				// The layout type follows the choice count: 2 gives TYPE_2P, 3 gives TYPE_3P, and
				// any other count keeps TYPE_1P.
				ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
				switch( choiceList.Count )
				{
					case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
					case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
				}
				// m_bodyObj must have been set through SetMainObject and must contain a
				// ChoiceControl; only the chosen choice's texts are passed so that the others can
				// be hidden.
				m_bodyObj.GetComponentInChildren<ChoiceControl>().HideOtherChoice( 
						type,
						choiceList[ idx ].answerEn,
						choiceList[ idx ].answerJp
					);
	
				var pron = juliusResult.GetPronunciation(choiceList[ idx ].juliusText);
				var impre = juliusResult.GetImpression();
				float fluen = 0;

				/////////////////////////////////////////////////////////////////////
				var playTime = 0f;

				// サンプル音声ファイルの再生時間を取得
				if (PlayData.Instance.isVoiceText)
				{
					yield return GetPlayTimeForScoringFluency(choiceList[idx].voiceText, (x) => playTime = x);
				}
				else
				{
					var audioClip = DataManager.Instance.GetSayItAudioClip(packId, dictId, 1);

					if (audioClip != null)
					{
						playTime = audioClip.length;
					}
					else
					{
						Debug.Log("音声ファイルがないので流暢は0点");
					}
				}

				//Range duration=[sec]
				fluen = juliusResult.GetFluency(playTime);

				// DebugExec デバック
				pron = PlayData.Instance.DebugPronunciation;
				impre = PlayData.Instance.DebugImpression;
				fluen = PlayData.Instance.DebugFluency;
				PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );

				// The choice's choice field decides correctness: "OK" gives 1, any other value
				// gives 0.
				if ( choiceList[ idx ].choice.Equals("OK") )
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				// seltxt is replaced with the chosen choice's recognition text only when the
				// caller passed non-null; a null seltxt reaches seltxtCallback as null.
				if ( seltxt != null && answerList.Count > 0 && idx >= 0 )
				{
					seltxt = answerList[ idx ];
				}
				/////////////////////////////////////////////////////////////////////
			}
			else
			{
				var idx = juliusResult.CheckAnser( answerList );
				if ( idx >= 0 )
				{
					ChoiceControl.CHOICE_TYPE type = ChoiceControl.CHOICE_TYPE.TYPE_1P;
					switch( choiceList.Count )
					{
						case 2: type = ChoiceControl.CHOICE_TYPE.TYPE_2P; break;
						case 3: type = ChoiceControl.CHOICE_TYPE.TYPE_3P; break;
					}
					m_bodyObj.GetComponentInChildren<ChoiceControl>().HideOtherChoice( 
						type,
						choiceList[ idx ].answerEn,
						choiceList[ idx ].answerJp
					);
					var pron = juliusResult.GetPronunciation(choiceList[ idx ].juliusText);
					var impre = juliusResult.GetImpression();
					float fluen = 0;

					/////////////////////////////////////////////////////////////////////
					var playTime = 0f;

					// サンプル音声ファイルの再生時間を取得
					if (PlayData.Instance.isVoiceText)
					{
						yield return GetPlayTimeForScoringFluency(choiceList[idx].voiceText, (x) => playTime = x);
					}
					else
					{
						var audioClip = DataManager.Instance.GetSayItAudioClip(packId, dictId, 1);

						if (audioClip != null)
						{
							playTime = audioClip.length;
						}
						else
						{
							Debug.Log("音声ファイルがないので流暢は0点");
						}
					}

					//Range duration=[sec]
					fluen = juliusResult.GetFluency(playTime);
					Debug.Log("発話：" + pron + " 印象：" + impre + " 流暢：" + fluen);
					PlayData.Instance.SetQuestResult(pron, impre, fluen, 0 );

					/////////////////////////////////////////////////////////////////////

					if ( choiceList[ idx ].choice.Equals("OK") )
					{
						result = 1;
					}
					else
					{
						result = 0;
					}
				}
				else
				{
					Debug.Log("どの選択肢にも該当しない");
					result = -1;
				}
				// idx is the recognizer's match here, so on a miss (-1) seltxt is passed back
				// unchanged.
				if ( seltxt != null && answerList.Count > 0 && idx >= 0 )
				{
					seltxt = answerList[ idx ];
				}
			}
			// All three callbacks are required, and they run in this order.
			seltxtCallback(seltxt);
			recogtextCallback(recogText);
			resultCallback(result);
		}

		/// <summary>
		/// SayItで音声認識の結果と回答が一致するかをチェック
		/// </summary>
		public IEnumerator JuliusCheckForSpeachTraining(int questId, string voiceText, string juliusText, System.Action<string> recogtextCallback, bool isFileClear = true, int inCnt = 0, System.Action<bool> resultCallback = null)
		{
			// Works like JuliusCheckForSayIt, but the reference clip is looked up by quest:
			// organization builds use the clip numbered by inCnt and fall back to a text-length
			// estimate, while other builds use clip 1 with no estimate.
			var result = false;
			var recogText = "";

			JuliusResult juliusResult = JuliusManager.Instance.GetResult();

			if (isFileClear)
			{
				juliusResult.ClearWaveFile();
			}

			// 音声認識結果の保存
			if (juliusResult.isPass2.Count > 0)
			{
				recogText = juliusResult.isPass2[0].GetStrResult().ToUpper().TrimStart().TrimEnd();
			}

			Debug.Log("JuliusCheckForSayItDescribeThePictures:ユーザー発話文字列=" + recogText);

			List<string> answer = new List<string>();
			answer.Add(juliusText);

			// 判定
			if (PlayData.Instance.isDebugSayItAnswerCount != -1)
			{
				juliusResult.CheckAnser(answer);
				result = true;

				var pron = juliusResult.GetPronunciation(juliusText);
				var impre = juliusResult.GetImpression();
				float fluen = 0;

				/////////////////////////////////////////////////////////////////////

				var playTime = 0f;

				// サンプル音声ファイルの再生時間を取得
				if (PlayData.Instance.isVoiceText && !PlayData.IsChromeBook() && !PlayData.IsAndroidOrganization()) 
				{
					yield return GetPlayTimeForScoringFluency(voiceText, (x) => playTime = x);
				}
				else
				{
					// Organization builds have the same text-length fallback as
					// JuliusCheckForSayIt, for example 0.15 s per character for a single word.
					if(PlayData.Instance.isOrganization){
						var audioClip = DataManager.Instance.GetSpkngTrAudioClipORG(questId, inCnt);
						if (audioClip != null)
						{
							playTime = audioClip.length;
						}
						else
						{
							Debug.Log("サンプル音声テキスト：" + voiceText);

							var baseTime = (voiceText.Contains(" ") ? 0.08f : 0.15f);
							playTime = voiceText.Length * baseTime;
							Debug.LogFormat("サンプル音声ファイルの再生時間(文字数 * {0})：{1}", baseTime, playTime);
						}
					}else{
						// Outside organization builds a missing clip leaves playTime at 0 when it
						// is passed to GetFluency.
						var audioClip = DataManager.Instance.GetSpkngTrAudioClip(questId, 1);
						if (audioClip != null)
						{
							playTime = audioClip.length;
						}
						else
						{
							Debug.Log("音声ファイルがないので流暢は0点");
						}
					}
					
				}

				//Range duration=[sec]
				fluen = juliusResult.GetFluency(playTime);

				// DebugExec デバック
				pron = PlayData.Instance.DebugPronunciation;
				impre = PlayData.Instance.DebugImpression;
				fluen = PlayData.Instance.DebugFluency;
				PlayData.Instance.SetQuestResult(pron, impre, fluen, 0);
				/////////////////////////////////////////////////////////////////////
			}
			else
			{
				if (juliusResult.CheckAnser(answer) >= 0)
				{
					result = true;
					var pron = juliusResult.GetPronunciation(juliusText);
					var impre = juliusResult.GetImpression();
					float fluen = 0;

					/////////////////////////////////////////////////////////////////////

					var playTime = 0f;

					// サンプル音声ファイルの再生時間を取得
					if (PlayData.Instance.isVoiceText && !PlayData.IsChromeBook() && !PlayData.IsAndroidOrganization()) 
					{
						yield return GetPlayTimeForScoringFluency(voiceText, (x) => playTime = x);
					}
					else
					{
						if(PlayData.Instance.isOrganization){
							var audioClip = DataManager.Instance.GetSpkngTrAudioClipORG(questId, inCnt);
							if (audioClip != null)
							{
								playTime = audioClip.length;
							}
							else
							{
								Debug.Log("サンプル音声テキスト：" + voiceText);

								var baseTime = (voiceText.Contains(" ") ? 0.08f : 0.15f);
								playTime = voiceText.Length * baseTime;
								Debug.LogFormat("サンプル音声ファイルの再生時間(文字数 * {0})：{1}", baseTime, playTime);
							}
						}else{
							var audioClip = DataManager.Instance.GetSpkngTrAudioClip(questId, 1);
							if (audioClip != null)
							{
								playTime = audioClip.length;
							}
							else
							{
								Debug.Log("音声ファイルがないので流暢は0点");
							}
						}
					}

					//Range duration=[sec]
					fluen = juliusResult.GetFluency(playTime);
					// Only a match reaches SetQuestResult; a miss sets Score to -1 below instead.
					PlayData.Instance.SetQuestResult(pron, impre, fluen, 0);

					/////////////////////////////////////////////////////////////////////
				}
				else
				{
					Debug.Log("不正解");
					PlayData.Instance.Score = -1;
				}
			}
			recogtextCallback(recogText);
			resultCallback?.Invoke(result);
		}

		/// <summary>
		/// 流暢採点用の音声ファイルの再生時間をVoiceTextから取得（流暢採点用のMAXの再生時間を取得するために音声をコンバート）
		/// </summary>
		/// <param name="voiceText">音声ファイルを再生時間を取得したいテキスト</param>
		private IEnumerator GetPlayTimeForScoringFluency(string voiceText, System.Action<float> resultCallback)
		{
			// Synthesizes voiceText with a fixed speaker and reads the resulting WAV's length. It
			// waits one frame at a time for the load, and it reports 0 when synthesis fails or the
			// request returns an error.
			var playTime = 0f;

			// サンプル音声ファイルをVoiceTextから
			if (VoiceText.CreateVoiceFile("Alicia", voiceText, "play"))
			{
				using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + VoiceText.GetVoiceFilePath(), AudioType.WAV))
				{
					www.SendWebRequest();

					while (!www.isDone)
					{
						yield return null;
					}

					if (www.error == null)
					{
						AudioClip audioClip = DownloadHandlerAudioClip.GetContent(www);
						playTime = audioClip.length;
					}
				}
				Debug.Log("流暢採点用の音声ファイルの再生時間をVoiceTextから取得：" + playTime);
			}

			// The callback always runs, so a caller's playTime is overwritten even when the result
			// is 0.
			resultCallback(playTime);
		}

		/// <summary>
		/// 録音データをクリップにして返す
		/// </summary>
		/// <returns>録音データ</returns>
		public AudioClip GetRecordingFile()
		{
			// Returns null when the request reports an error.
			AudioClip outClip = null;

			using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + JuliusManager.Instance.GetResult().GetRecordingFilePath(), AudioType.WAV))
			{
				www.SendWebRequest();
				
				//読み込みが終了したら抜ける
				do{}
				while ( !www.isDone );

				if ( www.error == null )
				{
					outClip = DownloadHandlerAudioClip.GetContent( www );
				}
			}

			return outClip;
		}

        /// <summary>
        /// 録音データを解放
        /// </summary>
        public void ClearRecordingFile()
        {
            JuliusManager.Instance.GetResult().ClearWaveFile();
        }

			//マイクスイッチ切り替え
			public void MicOnOffButton_OnClick()
			{
				// The toggle runs as a coroutine because it waits for the recognizer to stop and
				// for the switch animations to finish.
				StartCoroutine( MicStateChange() );
			}

		private IEnumerator MicStateChange()
		{
        	bool IsRestart = false;

			// Both mode buttons are disabled for the whole switch so that a second click cannot
			// start an overlapping toggle; they are re-enabled at the end.
			m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
			m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);

			//切り替えのときはジュリウスを止めてもok
			if (m_micStatus == VoiceRecognitionManager.MicStatus.push || m_micStatus == VoiceRecognitionManager.MicStatus.auto)
			{
				// Only an idle auto or push state is stopped and later restarted. In speak,
				// listening, judging or other states the mode flips without touching the
				// recognizer.
				IsRestart = true;
				ChangeMicStatus( MicStatus.justawait );
				yield return StopJulius();
			}
				
			//マイク切り替え
			isAutoMode = !isAutoMode;
			// Saved to PlayData so that MicOnOffButton_Init can restore the same mode later.
			PlayData.Instance.isVoiceRecognitionSwitchingEnabled = isAutoMode;

			// 解放アニメーション
			m_micChangeEffect.View.StartAnimGoStop( "go_bot_off_k01", "st_bot_off_k01" );

			//positionと透明度を戻していないので
			AbsoluteLayout beforeAbs;
			AbsoluteLayout afterAbs;
			if( isAutoMode )
			{
				// beforeAbs is the button being left and afterAbs the one being shown; entering
				// auto mode leaves the off button.
				beforeAbs = m_micOffButton.View as AbsoluteLayout;
				afterAbs  = m_micOnButton.View as AbsoluteLayout;
			}
			else
			{
				beforeAbs = m_micOnButton.View as AbsoluteLayout;
				afterAbs  = m_micOffButton.View as AbsoluteLayout;
			}

			beforeAbs.StartAllAnimGoStop("go_bot_mic_off_k01", "st_bot_mic_off_k01");
			// The next frames are not set until the outgoing button's animation has finished.
			while ( beforeAbs.IsPlayingAll() )
			{
				yield return null;
			}

			m_micOnButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
			m_micOffButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
			afterAbs.StartAllAnimGoStop("st_wait_k01");

			if( Callback_MicModeChange != null )
			{
				// Subscribers get the new mode: true for auto, false for push.
				Callback_MicModeChange( isAutoMode );
			}

			//ステータスセット
			//Julius再開
        		if (IsRestart)
			{
				// On restart, auto mode starts recognition at once, while push mode only shows its
				// prompt and waits for a button press.
				if (isAutoMode)
				{
					StartJulius( false );
					ChangeMicStatus( MicStatus.auto );
				}
				else
				{
					ChangeMicStatus( MicStatus.push );
				}
			}
			m_pushButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
			m_autoButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");

			// In push mode the mic stays off until the button is held; SpeakButton_OnPointerDown
			// turns it on.
			isMicOn = isAutoMode;

			Debug.Log( isMicOn ? "マイクON" : "マイクOFF" );

			m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(true);
			m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(true);
		}

		/// <summary>
		/// マイクボタンの切り替え状態を初期化（「常時」or「プッシュ型」）
		/// </summary>
		public void MicOnOffButton_Init()
		{
			// Puts the buttons in the saved mode's final state without the switch animation and
			// without touching the recognizer; only afterAbs is animated.
			m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
			m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);

			//マイクスイッチ
			isAutoMode = PlayData.Instance.isVoiceRecognitionSwitchingEnabled;

			//positionと透明度を戻していないので
			AbsoluteLayout afterAbs = null;
			if( isAutoMode )
			{
				var beforeAbs = m_micOffButton.View;
				afterAbs  = m_micOnButton.View as AbsoluteLayout;
			}
			else
			{
				var beforeAbs = m_micOnButton.View;
				afterAbs  = m_micOffButton.View as AbsoluteLayout;
			}

			m_micOnButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
			m_micOffButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
			afterAbs.StartAllAnimGoStop("st_wait_k01");

			//ステータスセット
			m_pushButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");
			m_autoButton.View.StartAnimGoStop(isAutoMode ? "00" : "01");

			isMicOn = isAutoMode;

			Debug.Log(isMicOn ? "マイクON" : "マイクOFF");

			m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(true);
			m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(true);
		}

		/// <summary>
		/// 発話促進アイコン表示切り替え（常時）
		/// </summary>
		/// <param name="isIn">true=表示, false=非表示</param>
		public IEnumerator ShowSpeakNow(bool isIn)
		{
			// A request that would not change anything is skipped: showing while Speak Now is
			// already up, or hiding while nothing is shown. For example, after Push to talk is up,
			// ShowSpeakNow(true) switches the state to SpeakNow and plays the in-animation.
			if (!(m_speakIconStatus == SpeakIconStatus.SpeakNow && isIn)
				&& !(m_speakIconStatus == SpeakIconStatus.non && !isIn))
			{
				if (m_speakIconStatus != SpeakIconStatus.non || isIn == true)
				{
					if (isIn)
					{
						m_speakIconStatus = SpeakIconStatus.SpeakNow;
					}
					else
					{
						m_speakIconStatus = SpeakIconStatus.non;
					}
					Debug.Log("Speak Now! を" + (isIn ? "出す" : "しまう"));

					// Both prompt views are set to "00" to select the Speak Now variant before
					// animating; ShowPushToTalk selects "01" the same way.
					m_speakNow.View.StartAnimGoStop("00");
					m_pushToTalk.View.StartAnimGoStop("00");

					yield return SetSpeakAnimation(m_speakNow, isIn);
				}
			}
		}

		/// <summary>
		/// 発話促進アイコン表示切り替え（プッシュ型）
		/// </summary>
		/// <param name="isIn">true=表示, false=非表示</param>
		public  IEnumerator ShowPushToTalk(bool isIn)
		{
			// Same guard as ShowSpeakNow, with PushtoTalk as the shown state.
			if (!(m_speakIconStatus == SpeakIconStatus.PushtoTalk && isIn)
				&& !(m_speakIconStatus == SpeakIconStatus.non && !isIn))
			{
				if (m_speakIconStatus != SpeakIconStatus.non || isIn == true)
				{
					if (isIn)
					{
						m_speakIconStatus = SpeakIconStatus.PushtoTalk;
					}
					else
					{
						m_speakIconStatus = SpeakIconStatus.non;
					}
					Debug.Log("Push to Talk! を" + (isIn ? "出す" : "しまう"));

					m_speakNow.View.StartAnimGoStop("01");
					m_pushToTalk.View.StartAnimGoStop("01");

					yield return SetSpeakAnimation(m_pushToTalk, isIn);
				}
			}
		}
		
		/// <summary>
		/// 発話促進アイコンのアニメーションをセット
		/// </summary>
		private IEnumerator SetSpeakAnimation(UguiInfoComponent comp, bool isIn)
		{
			// Showing waits for the in-animation and then loops the logo. Hiding waits for the
			// out-animation and then parks both prompt views on "non", so a later show starts from
			// a blank state.
			AbsoluteLayout abs = comp.View as AbsoluteLayout;
			if (isIn)
			{
				abs.StartAllAnimGoStop("go_in", "st_in");
				while (abs.IsPlayingAll())
				{
					yield return null;
				}

				abs.StartAllAnimLoop("logo", "loen");
			}
			else
			{
				abs.StartAllAnimGoStop("go_out", "st_out");
				while (abs.IsPlayingAll())
				{
					yield return null;
				}

				// なし
				m_speakNow.View.StartAnimGoStop("non");
				m_pushToTalk.View.StartAnimGoStop("non");
			}
		}

		/// <summary>
		/// 押したとき
		/// </summary>
		public void SpeakButton_OnPointerDown()
		{
			// プッシュ型中にボタンを押したとき
			if (m_micStatus == MicStatus.push && !isPush)
			{
				// A press counts only in the idle push state and while no earlier release is still
				// being handled.
				Debug.Log("押しっぱ");
				ChangeMicStatus(MicStatus.speak);

				StartJulius();
				// isMicOn must be true so that MonitoringJulius follows this push session.
				isMicOn = true;
			}
		}
        
		/// <summary>
		/// 離したとき
		/// </summary>
		public void SpeakButton_OnPointerUp()
		{
			// マイク待機中（発話解析中除く）にボタンを離したとき
			if (m_micStatus == MicStatus.speak || m_micStatus == MicStatus.listening)
			{
				// The release is handled once per press; isPush stays true until
				// ReleaseSpeakButton finishes.
				if (!isPush)
				{
					isPush = true;
					StartCoroutine(ReleaseSpeakButton());
				}
			}
		}

		private IEnumerator ReleaseSpeakButton()
		{
			// Waits one frame before acting on the release.
			yield return null;

			if (isPush)
			{
				Debug.Log("EventTime:SpeechStop_" + System.DateTime.Now.ToString());
				// The release time is recorded on the current result as the SpeechStop event.
				JuliusManager.Instance.GetResult().AddEventTime(JuliusResult.EventTime.SpeechStop, System.DateTime.Now);

				// If recognition already started, the UI shows judging and the recognizer is
				// stopped. Otherwise the button was released too early: the coroutine waits until
				// the recognizer reaches Start, stops it, and returns to the idle push state with
				// nothing judged.
				if (JuliusManager.GetStatus() == JuliusManager.Status.Recognition)
				{
					ChangeMicStatus(MicStatus.judging);

					yield return StartCoroutine(StopJulius());

					while (JuliusManager.GetStatus() != JuliusManager.Status.Initialize)
					{
						yield return null;
					}
				}
				else
				{
					while (JuliusManager.GetStatus() != JuliusManager.Status.Start)
					{
						yield return null;
					}

					//Jの再開から停止を書いているのは
					//Julius開始前にすみませんのアナウンスが来てしまうから
					yield return StartCoroutine(StopJulius());

					//あとは常時と共通
					ChangeMicStatus(MicStatus.push);
				}
				// Clearing isPush allows the next press; isMicOn false sends MonitoringJulius to
				// its mic-off branch.
				isPush = false;
				Debug.Log("離した");
				isMicOn = false;
			}
		}

		public void SetDefaultMicStatus()
		{
			// Restores the idle state that matches the current mode.
			if (isAutoMode)
			{
				ChangeMicStatus(MicStatus.auto);
			}
			else
			{
				ChangeMicStatus(MicStatus.push);
			}
		}

		/// <summary>
		/// マイク状態切り替え
		/// </summary>
		public void ChangeMicStatus(MicStatus status)
		{
			// A request for the current status is ignored, so the UI redraw and prompt coroutines
			// run only on real changes.
			if (m_micStatus != status )
			{
				m_micStatus = status;
				Debug.Log(m_micStatus.ToString() + "にする！");

				// Text and volume reset happen even for non, which leaves the buttons' other parts
				// as they were.
				ChangeMicText(m_micStatus);
				ChangeMicVolume(0); // Volumeをリセット
				if (m_micStatus == MicStatus.non)
				{
					return;	//初期状態なにもしない
				}
				switch (m_micStatus)
				{
					case MicStatus.speak:
						MicButtonSetValid(false);
						ChangeMicColor(MicColor.ok);
						ChangeMicMark(MicMark.ok);
						break;
					case MicStatus.listening:
						MicButtonSetValid(false);
						ChangeMicColor(MicColor.listen);
						ChangeMicMark(MicMark.ok);
						break;
					// justawait hides whichever prompt belongs to the current mode and disables
					// the push button, so nothing can start recognition while waiting.
					case MicStatus.justawait:
						if (isAutoMode)
						{
							StartCoroutine(ShowSpeakNow(false));
						}
						else
						{
							StartCoroutine(ShowPushToTalk(false));
						}
						m_pushButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
						MicButtonSetValid(false);
						ChangeMicColor(MicColor.wait);
						ChangeMicMark(MicMark.non);
						break;
					case MicStatus.judging:
						MicButtonSetValid(false);
						ChangeMicColor(MicColor.listen);
						ChangeMicMark(MicMark.ok);
						break;

					case MicStatus.auto: 	//常時
						StartCoroutine(ShowSpeakNow(true));
						MicButtonSetValid(true);
						ChangeMicColor(MicColor.ok);
						ChangeMicMark(MicMark.ok);
						break;

					case MicStatus.push:	//プッシュ型
						
						StartCoroutine(ShowPushToTalk(true));
						m_pushButton.GetComponent<LayoutUGUIButton>().SetValid(true, true);
						MicButtonSetValid(true);
						ChangeMicColor(MicColor.ok);
						ChangeMicMark(MicMark.ok);
						break;
					// pre_push shows the push text instead of its own and keeps the push button
					// disabled; the mode buttons are left as they are.
					case MicStatus.pre_push:
						ChangeMicText(MicStatus.push);
						m_pushButton.GetComponent<LayoutUGUIButton>().SetValid(false, true);
						ChangeMicColor(MicColor.ok);
						ChangeMicMark(MicMark.ok);
						break;
				}
			}
		}

		/// <summary>
		/// ボタンの有効無効（常時モード用）
		/// </summary>
		/// <param name="value"></param>
		public void MicButtonSetValid(bool value )
		{  
			// Enables or disables both mode buttons, but recolours only the one for the current
			// mode: active colour when enabled, wait colour when disabled.
			Debug.Log("VoiceRecognitionManager: MicButtonSetValid(): 表示: " + value + ", 自動: " + isAutoMode);

			m_micOnButton.GetComponent<LayoutUGUIButton>().SetValid(value);
			m_micOffButton.GetComponent<LayoutUGUIButton>().SetValid(value);

			// true（戻る）の場合
			if (value)
			{
				// マイクON(自動)
				if (isAutoMode)
				{
					m_micOnButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_ACTIVE_COLOR);
				}
				// マイクOFF(プッシュ)
				else
				{
					m_micOffButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_ACTIVE_COLOR);
				}
			}
			// false（待機）の場合
			else
			{
				// マイクON(自動)
				if (isAutoMode)
				{
					m_micOnButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_WAIT_COLOR);
				}
				// マイクOFF(プッシュ)
				else
				{
					m_micOffButton.View.SetColor(SpeechDefineValue.MIC_MODE_BUTTON_WAIT_COLOR);
				}
			}
		}

		public void OtherButtonSetValid(bool value)
		{
			// Each entry is treated as a button if it has one and otherwise as a toggle; entries
			// with neither are skipped.
			foreach (var item in m_validButtonList)
			{
				LayoutUGUIButton button = item.GetComponent<LayoutUGUIButton>();
				if (button == null)
				{
					LayoutUGUIToggle toggle = item.GetComponent<LayoutUGUIToggle>();
					if (toggle != null)
					{
						toggle.SetValid(value);
					}
				}
				else
				{
					button.SetValid(value);
				}
			}
		}

		/// <summary>
		/// マイク状態によるカラー切り替え
		/// </summary>
		public void ChangeMicColor(MicColor status)
		{
			// The same two-digit animation name is applied to every child of the auto and push
			// colour and frame layouts. For example, MicColor.wait plays "03" on all of them.
			var absolute = m_autoButtonColor.View as AbsoluteLayout;
			for(int index = 0; index < absolute.viewCount; ++index )
			{
				absolute[index].StartAnimGoStop( ( (int)status ).ToString("00"));
			}
			var absoluteFlame = m_autoButtonFrame.View as AbsoluteLayout;
			for(int index = 0; index < absoluteFlame.viewCount; ++index )
			{
				absoluteFlame[index].StartAnimGoStop( ((int)status ).ToString("00"));
			}

			var absolutePush = m_pushButtonColor.View as AbsoluteLayout;
			for(int index = 0; index < absolutePush.viewCount; ++index )
			{
				absolutePush[index].StartAnimGoStop( ( (int)status ).ToString("00"));
			}
			var absoluteFlamePush = m_pushButtonFrame.View as AbsoluteLayout;
			for(int index = 0; index < absoluteFlamePush.viewCount; ++index )
			{
				absoluteFlamePush[index].StartAnimGoStop( ((int)status ).ToString("00"));
			}
		}

		/// <summary>
		/// マイク状態によるテキスト切り替え
		/// </summary>
		public void ChangeMicText(MicStatus status)
		{
			// Both buttons' text layouts get the same frame, so the text matches whichever button
			// is visible.
			var absolute = m_autoButtonText.View as AbsoluteLayout;
			for(int index = 0; index < absolute.viewCount; ++index )
			{
				absolute[index].StartAnimGoStop( ( (int)status ).ToString("00"));
			}
			var absolutePush = m_pushButtonText.View as AbsoluteLayout;
			for(int index = 0; index < absolutePush.viewCount; ++index )
			{
				absolutePush[index].StartAnimGoStop( ( (int)status ).ToString("00"));
			}
		}

		/// <summary>
		/// マイク状態による三角切り替え
		/// </summary>
		public void ChangeMicMark(MicMark status)
		{
			// Example: MicMark.non plays "02" on every triangle child of both buttons.
			var absolute = m_autoButtonMark.View as AbsoluteLayout;
			for(int index = 0; index < absolute.viewCount; ++index )
			{
				absolute[index].StartAnimGoStop( ( (int)status ).ToString("00"));
			}
			var absolutePush = m_pushButtonMark.View as AbsoluteLayout;
			for(int index = 0; index < absolutePush.viewCount; ++index )
			{
				absolutePush[index].StartAnimGoStop( ( (int)status ).ToString("00"));
			}
		}

		public void ChangeMicVolume(float rate)
		{
			// The rate becomes a frame number and the effect is held on that frame by giving the
			// same start and end. For example, 0.35 gives frame 35, and ChangeMicStatus passes 0
			// to reset it.
			int value = (int)(rate * 100f);
			m_autoButtonEffect.View.StartAnimGoStopFrame(value,value);
			m_pushButtonEffect.View.StartAnimGoStopFrame(value,value);
		}

		public IEnumerator Release()
		{
			// Tears down in order: popups, then voice synthesis, then the recording, and finally
			// the recognizer. Callers must yield until the recognizer reports Non.
			PopupManager.ReleasePopup();
			Debug.Log("ポップアップ破棄完了");

			//VoiceText解放
			VoiceText.EndVoiceTextFile();
			Debug.Log("VoiceText終了");

			//音声認識解放
			JuliusResult.GetInstance().ClearWaveFile();
			yield return WaitJuliusClear();
		}

		IEnumerator WaitJuliusClear()
		{
			// Clear is asked for once, then the coroutine waits frame by frame for the Non status.
			JuliusManager.Instance.Clear();
			while( JuliusManager.GetStatus() != JuliusManager.Status.Non )
			{
				yield return null;
			}
			Debug.Log("Julius解放完了");
		}

		/// <summary>
		/// スキップボタン取得
		/// </summary>
		public LayoutUGUIButton GetSkipButton()
		{
			// Callers use the returned button directly, for example to hook its click.
			return m_skipButton.GetComponent<LayoutUGUIButton>();
		}

		/// <summary>
		/// スキップボタン状態変更
		/// </summary>
		public void SkipButtonStateChange( SkipStatus status )
		{
			// スキップパーツ数：3
			if ( m_skipButtonPartsList.Count == 3 )
			{
				// 1つ目・2つ目・3つ目
				if ( status == SkipStatus.next )
				{
					// A next state sets parts 0 and 1 to "00" and part 2 to "02". White and purple
					// set every part to "00" or "01". Any part count other than three leaves the
					// button unchanged.
					m_skipButtonPartsList[ 0 ].View.StartAnimGoStop( "00" );
					m_skipButtonPartsList[ 1 ].View.StartAnimGoStop( "00" );
					m_skipButtonPartsList[ 2 ].View.StartAnimGoStop( "02" );
				}
				else
				{
					foreach ( var com in m_skipButtonPartsList )
					{
						com.View.StartAnimGoStop( ( (int)status ).ToString( "00" ) );
					}
				}
			}
		}

		//外部から配列のindexを変更
		public void SetDictIndex(int idx)
		{
			//教材の番号をArrayの番号に変換
			m_juliusIndex = idx - 1;
		}

		/// <summary>
		/// Returns 0 until SetDictIndex is called; after SetDictIndex(1) it returns 0, after
		/// SetDictIndex(3) it returns 2.
		/// </summary>
		public int GetJuliusIndex()
		{
			return m_juliusIndex;
		}

		/// <summary>
		/// 「？」アイコン表示
		/// </summary>
		/// <param name="disp">表示非表示</param>
		public void SetQuestionIconSayagain( bool disp = false )
		{
			// The x value of each entry is added to the character object's local x; the y value is
			// used as an absolute y.
			Dictionary<string,Vector2> posDict // キャラクター名をkeyにして表示座標を紐付ける
				= new Dictionary<string,Vector2>()
				{
					{ "Alicia", new Vector2(  86f, 946f ) },
					{ "Ralph",  new Vector2( 100f,1022f ) },
					{ "Lindsey",new Vector2( 104f, 962f ) },
					{ "Daniel", new Vector2(  92f, 800f ) },
					{ "Ted",    new Vector2( 110f,1000f ) },
					{ "Emmy",   new Vector2(  84f, 962f ) },
				};
			
			// 「？」を任意の位置か非表示に設定
			if ( disp && m_charImageObjects != null )
			{
				// Placement runs only when display is requested and a character image object is
				// assigned; any other call hides every icon.
				Debug.Log("「？」表示設定判定開始");
				int count = 0;	// 「？」表示配列カウンタ
				var charNameList = ModelManager.GetLoadedCharName();
				foreach ( var charName in charNameList )
				{
					if ( String.IsNullOrEmpty( charName ) )
					{
						continue;
					}
					Debug.Log("「？」表示設定判定：キャラ確定：" + charName );

                    // 表示キャラ名 + Render でオブジェクト名を比較
					if ( m_charImageObjects.name == charName + "Render" )
					{
						Debug.Log("「？」表示設定判定：表示キャラ確定：" + charName );
						var target = m_charImageObjects.transform;
						if ( target != null )
						{
							Debug.Log("「？」表示設定判定：表示キャラオブジェクト確定：" + charName );
							//　表示する
							m_questionIcoSayagainList[ count ].enabled = true;
							m_questionIcoSayagainList[ count ].View.enabled = true;
							m_questionIcoSayagainList[ count ].View.StartAnimDefault();
							// The loaded name is converted by PlayData.GetCharName before the
							// table lookup, so table keys must match the converted form.
							var tmpName = PlayData.GetCharName( charName );	
							// 座標情報にキーが格納されている場合
							if ( posDict.ContainsKey( tmpName ) )
							{
								Debug.Log("「？」表示設定判定：表示キャラ座標確定：" + charName );
								m_questionIcoSayagainList[ count ].RectTrans.localPosition = new Vector3( 0, 0, 0 );
								// Example: a target at local x 200 with a table entry of (86, 946)
								// puts the icon at (286, 946).
								m_questionIcoSayagainList[ count ].RectTrans.anchoredPosition = new Vector2( 
									target.localPosition.x + posDict[ tmpName ].x,
									posDict[ tmpName ].y
								) ;
								// The view's X and Y are copied from the new anchored position so
								// that the layout system and the RectTransform agree.
								m_questionIcoSayagainList[ count ].View.X = m_questionIcoSayagainList[ count ].RectTrans.anchoredPosition.x;
								m_questionIcoSayagainList[ count ].View.Y = m_questionIcoSayagainList[ count ].RectTrans.anchoredPosition.y;
							}
							else 
							{
								// Names missing from the table use a fixed offset of 120 to the
								// right and y 1000.
								m_questionIcoSayagainList[ count ].RectTrans.anchoredPosition = new Vector2( 
									target.localPosition.x + 120,
									1000
								);
							}
							++count;
							// 配列最大値のキャラ数取得
							if ( count >= 3 )
							{
								// Placement stops after three icons even if more names match.
								break;
							}
						}
					}
				}
			}
			// 非表示にする
			else
			{
				Debug.Log("「？」を非表示設定");
				foreach ( var qs in m_questionIcoSayagainList )
				{
					// Hiding only disables the views; positions are kept until the next placement.
					qs.View.enabled = false;
				}
			}
		}

		private IEnumerator CoQestionIconSayagain( bool isFirst = false )
		{
			// The first call parks every icon off-screen at y 10000 with its view disabled, so
			// nothing shows before placement.
			if ( isFirst )
			{
				foreach ( var qs in m_questionIcoSayagainList )
				{
					qs.View.enabled = true;
					qs.View.enabled = false;
					qs.View.X = 0;
					qs.View.Y = 10000;
				}
			}
			else
			{
				// TTSが再生されて、アニメーション付け直しのときにマーク位置がずれるので、フレームを置く
				yield return new WaitForSeconds( 0.2f );

				// The icons are placed, placed again one frame later, held for 1.5 seconds and
				// then hidden.
				SetQuestionIconSayagain( true );

				yield return null;
				SetQuestionIconSayagain( true );
				yield return new WaitForSeconds( 1.5f );

				SetQuestionIconSayagain( false );
			}
		}


		public void StartCoQestionIconSayagain( bool isFirst = false )
		{
			// Callers do not need a coroutine host of their own; the sequence runs on this
			// component.
			StartCoroutine( CoQestionIconSayagain( isFirst ) );
		}
	}
}
