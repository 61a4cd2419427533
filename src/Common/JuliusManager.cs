/*
 * Drives speech recognition through a state machine that a persistent singleton advances each
 * frame. Callers register sentence dictionaries from asset bundles, set the tail margin and
 * long-speech limit, and call StartJulius from Initialize or End. Update moves Start to
 * Recognition when the engine hears an utterance. It moves to ToEnd once the utterance plus its
 * silence margin has passed, or a requested stop is due. It reaches End after the recording file
 * is written and the hypothesis is stored in the shared JuliusResult. After Clear, Initialize must
 * be called before recognition can start again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// 音声認識(Julius)の管理
    /// 辞書の読み込み・有効化、認識の開始と停止、認識結果(JuliusResult)への格納を行う
    /// 状態: Non → Initialize → Start(待受) → Recognition(発話中) → ToEnd → End(結果あり)
    /// </summary>
    public class JuliusManager : MonoBehaviour
    {
        /// <summary>
        /// 認識の状態
        /// </summary>
        public enum Status
        {
            Non,
            /// <summary>
            /// None and Null are aliases with the same value as Non, so all three compare equal and
            /// a switch can list only one of them.
            /// </summary>
            None = Non,
            Null = Non,
            Initialize,
            Start,
            Recognition,
            ToEnd,
            End,
        }

        /// <summary>辞書ファイル名の接尾辞</summary>
        private const string DICT_SUFFIX = "_Dict";

        /// <summary>録音ファイルの保存先（JuliusResult.GetRecordingFilePathと同じ）</summary>
        private const string RECORDING_PATH = "/JuliusPhoneme";
        /// <summary>
        /// Every utterance's recording is saved under this one file name, so each new recording
        /// overwrites the previous one.
        /// </summary>
        private const string RECORDING_FILE = "phoneme.wav";

        /// <summary>手動切替時の余白時間(ms)</summary>
        private const int TAILMARGIN_DEFAULT = 400;
        /// <summary>自動切替時の長すぎる発話の上限(ms)</summary>
        private const int REJECT_LONG_AUTO = 15000;

        /// <summary>
        /// 現在の余白時間(ms)。流暢さの判定で発話長から差し引く
        /// </summary>
        public static int tailmarginSave = TAILMARGIN_DEFAULT;

        private static JuliusManager s_instance;

        /// <summary>
        /// Starts at Non, and StartJulius refuses to run from Non, so Initialize has to be called
        /// before the first start.
        /// </summary>
        private Status m_status = Status.Non;
        private readonly Julius.Recognizer m_recognizer = new Julius.Recognizer();
        /// <summary>
        /// Names of registered dictionaries, in the order first added and without duplicates.
        /// GetLoadDictionarys returns this list itself, not a copy.
        /// </summary>
        private readonly List<string> m_loadDictionarys = new List<string>();

        private string m_speech;                // 聞こえている発話
        private float m_speechEndTime;          // 発話が終わる時刻
        private List<Int16> m_samples;          // 録音データ
        /// <summary>
        /// Stop sets this during Recognition or ToEnd. It lets Recognition end in manual mode, and
        /// it makes End fall back to Initialize after a few frames.
        /// </summary>
        private bool m_stopRequested;           // 停止要求（結果を出したら Initialize に戻る）
        private bool m_isAutoEnd = true;        // 無音で発話終了とするか（自動切替）。手動ならStopで終了
        private int m_endFrames;                // End になってからのフレーム数
        /// <summary>
        /// Reset before the recording is saved and set by the save callback; ToEnd waits for it
        /// before recognizing.
        /// </summary>
        private volatile bool m_waveWritten;    // 録音ファイルの書き込み完了

        /// <summary>
        /// インスタンス
        /// </summary>
        public static JuliusManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject go = new GameObject("JuliusManager");
                    // Survives scene loads, so Update keeps driving the state machine across
                    // scenes.
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<JuliusManager>();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// 読み込んだ辞書名の一覧
        /// </summary>
        public List<string> GetLoadDictionarys
        {
            get { return m_loadDictionarys; }
        }

        /// <summary>
        /// 状態を取得
        /// </summary>
        public static Status GetStatus()
        {
            if (s_instance == null)
            {
                // Reads the field directly, so asking for the status never creates the manager.
                return Status.Non;
            }
            return s_instance.m_status;
        }

        /// <summary>
        /// マイクで録音中か
        /// </summary>
        public static bool IsRecording()
        {
            Status status = GetStatus();
            return status == Status.Start || status == Status.Recognition;
        }

        /// <summary>
        /// 初期化（辞書をすべて外して待機状態にする）
        /// </summary>
        public void Initialize()
        {
            // Unlike Clear, this does not call JuliusEngine.Clear and moves to Initialize rather
            // than Non, so StartJulius may follow at once.
            StopMicrophone();
            m_recognizer.Clear();
            m_loadDictionarys.Clear();
            m_status = Status.Initialize;
        }

        /// <summary>
        /// シナリオの辞書ファイルがあるか
        /// </summary>
        public bool ExistsDictionaryFile(string scenarioName, string dictName, DataManager.ScenarioType type)
        {
            // Uses the same bundle read as SetDictionary, so true means the dictionary text could
            // be loaded at that moment.
            return ReadScenarioDictionary(scenarioName, dictName, type) != null;
        }

        /// <summary>
        /// Say Itの辞書ファイルがあるか
        /// </summary>
        public bool ExistsDictionaryFile(int packId, int dictId)
        {
            return ReadSayItDictionary(packId, dictId) != null;
        }

        /// <summary>
        /// シナリオの辞書を登録
        /// </summary>
        public bool SetDictionary(string scenarioName, string dictName, DataManager.ScenarioType type)
        {
            return AddDictionary(dictName, ReadScenarioDictionary(scenarioName, dictName, type));
        }

        /// <summary>
        /// Say Itの辞書を登録
        /// </summary>
        public bool SetDictionary(int packId, int dictId)
        {
            // A Say It dictionary is registered under a composed name, for example "12_Dict3" for
            // pack 12 and dictionary 3. That is the name EnableDictionary expects.
            return AddDictionary(SayItDictionaryName(packId, dictId), ReadSayItDictionary(packId, dictId));
        }

        /// <summary>
        /// 辞書を有効にする
        /// </summary>
        public bool EnableDictionary(string dictName)
        {
            return m_recognizer.SetEnabled(dictName, true);
        }

        /// <summary>
        /// 辞書を無効にする
        /// </summary>
        public bool DisableDictionary(string dictName)
        {
            return m_recognizer.SetEnabled(dictName, false);
        }

        /// <summary>
        /// 余白時間（発話の終わりと判定する無音の長さ）を回答文に合わせて変更
        /// </summary>
        public void ChangeTailmargin(string text, bool auto)
        {
            ChangeTailmargin(new List<string> { text }, auto);
        }

        /// <summary>
        /// 余白時間を選択肢の中で一番長い文に合わせて変更
        /// 自動切替では長い文ほど息継ぎを待つ。手動切替では無音で終了せず、Stopまで聞く
        /// </summary>
        public void ChangeTailmargin(List<string> texts, bool auto)
        {
            // Manual mode keeps the 400 ms default and clears m_isAutoEnd, so an utterance ends
            // only after Stop.
            int margin = TAILMARGIN_DEFAULT;
            if (auto)
            {
                int words = 0;
                foreach (string text in texts)
                {
                    if (string.IsNullOrEmpty(text)) continue;
                    words = Math.Max(words, text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length);
                }
                // Auto mode waits 600 ms plus 50 ms per word of the longest choice, capped at 1200
                // ms. A 5-word choice gives 850 ms, 12 or more words give 1200 ms, and a list of
                // only empty strings gives 600 ms.
                margin = Math.Min(1200, 600 + words * 50);
            }
            tailmarginSave = margin;
            m_recognizer.TailMargin = margin;
            m_isAutoEnd = auto;
        }

        /// <summary>
        /// 長すぎる発話を棄却するか（自動切替のみ）
        /// </summary>
        public void ChangeRejectLong(bool auto)
        {
            // Auto mode limits an utterance to 15000 ms; otherwise the value passed is 0.
            m_recognizer.RejectLong = auto ? REJECT_LONG_AUTO : 0;
        }

        /// <summary>
        /// 音声認識開始
        /// </summary>
        /// <returns>開始できたか</returns>
        public bool StartJulius(bool auto = false)
        {
            // From Start it returns true without resetting anything. Non, Recognition and ToEnd
            // return false, so a start is refused while a result is pending.
            switch (m_status)
            {
                case Status.Start:
                    return true;
                case Status.Initialize:
                case Status.End:
                    break;
                default:
                    return false;
            }

            // The shared result is cleared before SpeechReady is stamped, so event times and
            // hypotheses belong to this attempt only.
            GetResult().Initialize();
            GetResult().AddEventTime(JuliusResult.EventTime.SpeechReady, DateTime.Now);
            m_speech = null;
            m_stopRequested = false;
            m_status = Status.Start;
            Julius.JuliusEngine.IsListening = true;
            return true;
        }

        /// <summary>
        /// 音声認識停止（発話中ならその結果を出してから待機状態に戻る）
        /// </summary>
        public void Stop(bool auto)
        {
            switch (m_status)
            {
                // With no utterance in progress, listening stops and the state returns to
                // Initialize at once. Non and Initialize are left unchanged.
                case Status.Start:
                case Status.End:
                    StopMicrophone();
                    m_status = Status.Initialize;
                    break;
                case Status.Recognition:
                    // 聞いている発話は最後まで聞いてから結果を出す（Update で終了）
                    m_stopRequested = true;
                    break;
                case Status.ToEnd:
                    m_stopRequested = true;
                    break;
            }
        }

        /// <summary>
        /// 認識の終了（結果を受け取った後、待機状態に戻す）
        /// </summary>
        public void Exit()
        {
            // Any other state moves straight to Initialize, including ToEnd, so an utterance whose
            // file is still being written never gets a hypothesis.
            if (m_status == Status.Non)
            {
                return;
            }
            StopMicrophone();
            m_status = Status.Initialize;
        }

        /// <summary>
        /// 解放（辞書もすべて外す）
        /// </summary>
        public void Clear()
        {
            // Also calls JuliusEngine.Clear and sets Non, after which Initialize is needed before
            // StartJulius.
            ReleaseMicrophone();
            m_recognizer.Clear();
            m_loadDictionarys.Clear();
            m_status = Status.Non;
        }

        /// <summary>
        /// 入力音量（発話中のみ0より大きい）
        /// </summary>
        public float GetVolume()
        {
            // This is not a measured level: it returns a fixed 0.5 while in Recognition before the
            // utterance's end time, and 0 otherwise.
            if (m_status == Status.Recognition && Time.time < m_speechEndTime)
            {
                return 0.5f;
            }
            return 0f;
        }

        /// <summary>
        /// 認識結果
        /// </summary>
        public JuliusResult GetResult()
        {
            return JuliusResult.GetInstance();
        }

        private void Update()
        {
            switch (m_status)
            {
                case Status.Start:
                    if (Julius.JuliusEngine.TryHear(out string text))
                    {
                        // 発話を検知
                        m_speech = text;
                        m_samples = Julius.JuliusEngine.Record(text).ToList();
                        // SpeechLength is added to Time.time, so it is taken as seconds from now.
                        m_speechEndTime = Time.time + Julius.JuliusEngine.SpeechLength(text);
                        GetResult().AddEventTime(JuliusResult.EventTime.SpeechStart, DateTime.Now);
                        GetResult().AddEventTime(JuliusResult.EventTime.RecStart, DateTime.Now);
                        m_status = Status.Recognition;
                    }
                    break;

                case Status.Recognition:
                    // 自動切替では発話の後、余白時間の無音で終了（手動切替はボタンを離したときのStopで、発話が終わったら終了）
                    if ((m_isAutoEnd && Time.time >= m_speechEndTime + m_recognizer.TailMargin / 1000f)
                        || (m_stopRequested && Time.time >= m_speechEndTime))
                    {
                        // In auto mode the end comes after the utterance plus the tail margin. An
                        // utterance ending at 10.0 s with an 850 ms margin ends at 10.85 s. A stop
                        // request ends the utterance as soon as the speech itself is over.
                        BeginEnd();
                    }
                    break;

                case Status.ToEnd:
                    // Recognition runs only after the recording file is saved, so the file and the
                    // result become available together.
                    if (m_waveWritten)
                    {
                        FinishRecognition();
                    }
                    break;

                case Status.End:
                    // 停止要求があった場合は結果を見せてから待機状態に戻す
                    if (m_stopRequested && ++m_endFrames > 2)
                    {
                        // The frame counter advances only while a stop is requested, so the third
                        // such frame in End returns to Initialize. Without a request, End lasts
                        // until StartJulius, Stop or Exit.
                        m_stopRequested = false;
                        m_status = Status.Initialize;
                    }
                    break;
            }
        }

        /// <summary>
        /// 発話終了：マイクを閉じて録音ファイルを書き出す
        /// </summary>
        private void BeginEnd()
        {
            StopMicrophone();
            GetResult().AddEventTime(JuliusResult.EventTime.SpeechStop, DateTime.Now);
            GetResult().isSpeechStartIndex = 0;
            GetResult().AddSamples(m_samples);

            string dir = Application.temporaryCachePath + RECORDING_PATH;
            Directory.CreateDirectory(dir);
            m_waveWritten = false;
            // The save gets its own copy of the samples, with null treated as empty, so clearing
            // m_samples later leaves it untouched.
            WaveFileAsync.Save(Path.Combine(dir, RECORDING_FILE), new List<Int16>(m_samples ?? new List<Int16>()), r => { m_waveWritten = true; });
            // Play time is the sample count divided by the engine's sample rate: 32000 samples at
            // 16000 Hz give 2.0 seconds.
            GetResult().waveFilePlayTime = (m_samples == null ? 0 : m_samples.Count) / (float)Julius.JuliusEngine.SampleRate;
            m_status = Status.ToEnd;
        }

        /// <summary>
        /// 認識結果を格納して End にする
        /// </summary>
        private void FinishRecognition()
        {
            // With no hypothesis, no pass results are added and only RecEnd is stamped. Otherwise
            // both passes get the same words, phonemes and confidences.
            Julius.Hypothesis hyp = m_recognizer.Recognize(m_speech);
            if (hyp != null)
            {
                GetResult().AddPass1(hyp.Words, hyp.Phonemes, hyp.Confidences);
                GetResult().AddPass2(hyp.Words, hyp.Phonemes, hyp.Confidences);
            }
            Debug.Log("Julius: 「" + m_speech + "」 → " + (hyp == null ? "認識なし" : string.Join(" ", hyp.Words).Trim()));
            GetResult().AddEventTime(JuliusResult.EventTime.RecEnd, DateTime.Now);
            m_speech = null;
            m_samples = null;
            // Resets the counter that Update uses while in End.
            m_endFrames = 0;
            m_status = Status.End;
        }

        private void StopMicrophone()
        {
            Julius.JuliusEngine.IsListening = false;
        }

        /// <summary>
        /// マイクを手放す（聞き取っていない発話も捨てる）
        /// </summary>
        private void ReleaseMicrophone()
        {
            StopMicrophone();
            Julius.JuliusEngine.Clear();
        }

        private bool AddDictionary(string dictName, string[] sentences)
        {
            if (sentences == null)
            {
                return false;
            }
            m_recognizer.AddGrammar(dictName, sentences);
            // Registering a name again still passes its sentences to the recognizer, but the name
            // appears only once in the list.
            if (!m_loadDictionarys.Contains(dictName))
            {
                m_loadDictionarys.Add(dictName);
            }
            return true;
        }

        private static string SayItDictionaryName(int packId, int dictId)
        {
            return packId + DICT_SUFFIX + dictId;
        }

        private static string[] ReadScenarioDictionary(string scenarioName, string dictName, DataManager.ScenarioType type)
        {
            return ReadDictionary(DataManager.Instance.GetScenarioBundleName(scenarioName, type), dictName);
        }

        private static string[] ReadSayItDictionary(int packId, int dictId)
        {
            return ReadDictionary(DataManager.Instance.GetSayItBundleName(packId), SayItDictionaryName(packId, dictId));
        }

        /// <summary>
        /// 辞書（1行1文）をアセットバンドルから読む。無ければnull
        /// </summary>
        private static string[] ReadDictionary(string bundleName, string dictName)
        {
            if (string.IsNullOrEmpty(bundleName) || !AssetBundleManager.Instance.LoadAssetBundle(bundleName))
            {
                return null;
            }
            TextAsset text = AssetBundleManager.Instance.LoadTextAsset(bundleName, dictName);
            if (text == null)
            {
                return null;
            }
            // Carriage returns are removed and blank lines dropped. An asset with no text lines
            // gives an empty array, which still counts as found; a missing bundle or asset gives
            // null.
            return text.text.Replace("\r", "").Split('\n').Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        }
    }
}
