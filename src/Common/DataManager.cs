/*
 * Turns content requests for scenarios, Say It packs, speech training, the lightning game,
 * purchase text, interior items and thumbnails into bundle and asset names, and loads them through
 * the AssetBundleManager singleton. It is itself a lazily created singleton that remembers the
 * scenario, Say It and speech training bundles it last used, so each can be released later.
 * Loading a new Say It pack or speech training bundle releases the previous one first. Purchase
 * dialog, failure and restore texts and sprite lookups fall back to built-in text or a blank
 * placeholder, while the other lookups pass on what the bundle manager returns.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Project.Common
{
    /// <summary>
    /// コンテンツ（シナリオ・Say It・発話トレーニング・瞬間タッチ・課金文言・インテリア）の取得
    /// 中身はAssetBundleManagerのバンドルから読む。バンドルとファイルの名前:
    ///   scenario/{type}/{シナリオ名}  : {シナリオ名}.json, 画像{ファイル名}, 音声{ファイル名}
    ///   scenario/background           : 背景{ファイル名}
    ///   sayit/{パックID}              : {辞書ID}.csv, 画像{辞書ID}_{画像ID}, 音声{辞書ID}_{番号}, {辞書ID}_{番号}_{a}_{b}.mp3
    ///   sayit/master                  : SayItMaster.csv
    ///   speachtraining/{ID}           : 音声{ID}_{番号}
    ///   speachtraining_org/{ID}       : 音声{ID}_{番号}_{n}
    ///   lightning/{ID}, lightning_org/{ID} : Parameter.csv, QuestionParameter.csv, Questions.csv, WordInfos.csv, 音声{ファイル名}
    ///   iap                           : IAPText.csv, {IapDialogTextType}.txt, PurchaseFailure_{理由}.txt, {PurchaseCheckType}.txt
    ///   interior                      : {マスター名}.csv, tn_{ID}
    ///   thumbnail                     : {種類}_{ID}, {種類}_{ID}_{ポイント種類}
    /// 無いものはnull（呼び出し側のエラー処理が動く）
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// シナリオの種類
        /// </summary>
        public enum ScenarioType
        {
            Quest,
            Story,
            Training,
            RolePlay,
            Special,
        }

        /// <summary>
        /// 課金画面の文言の種類
        /// </summary>
        public enum IapDialogTextType
        {
            IapIosNote,
            IapAndroidNote,
            FixedAreaText,
        }

        /// <summary>
        /// 課金の確認結果の種類
        /// </summary>
        public enum PurchaseCheckType
        {
            SucsessRestore,
            FailedRestore,
        }

        /// <summary>
        /// Names ending in '/' are prefixes that get a type or numeric ID appended; the others each
        /// name one fixed bundle.
        /// </summary>
        const string BUNDLE_SCENARIO = "scenario/";
        const string BUNDLE_BACKGROUND = "scenario/background";
        const string BUNDLE_SAYIT = "sayit/";
        const string BUNDLE_SAYIT_MASTER = "sayit/master";
        const string BUNDLE_SPEACH_TRAINING = "speachtraining/";
        const string BUNDLE_SPEACH_TRAINING_ORG = "speachtraining_org/";
        const string BUNDLE_LIGHTNING = "lightning/";
        const string BUNDLE_LIGHTNING_ORG = "lightning_org/";
        const string BUNDLE_IAP = "iap";
        const string BUNDLE_INTERIOR = "interior";
        const string BUNDLE_THUMBNAIL = "thumbnail";

        /// <summary>
        /// Created on first access to Instance and kept from then on.
        /// </summary>
        static DataManager s_instance;

        /// <summary>インスタンス</summary>
        public static DataManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new DataManager();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Last scenario bundle name built by ScenarioBundle; only the most recent one is
        /// remembered, so UnloadScenarioAssetBundle releases just that one.
        /// </summary>
        string m_scenarioBundle;
        /// <summary>
        /// Say It pack loaded through LoadSayItAssetBundle; null when none is tracked.
        /// </summary>
        string m_sayItBundle;
        string m_speachTrainingBundle;

        /// <summary>
        /// Every lookup goes through this shortcut, so AssetBundleManager.Instance is fetched on
        /// each use.
        /// </summary>
        AssetBundleManager Bundles
        {
            get { return AssetBundleManager.Instance; }
        }

        #region シナリオ

        /// <summary>
        /// シナリオのバンドル名
        /// </summary>
        public string GetScenarioBundleName(string scenarioName, ScenarioType type)
        {
            // The type name is lower-cased, so "ep01" with Story gives "scenario/story/ep01".
            return BUNDLE_SCENARIO + type.ToString().ToLower() + "/" + scenarioName;
        }

        string ScenarioBundle(string scenarioName, ScenarioType type)
        {
            string bundle = GetScenarioBundleName(scenarioName, type);
            // Every scenario asset read records its bundle here, which is how
            // UnloadScenarioAssetBundle finds it later.
            m_scenarioBundle = bundle;
            return bundle;
        }

        /// <summary>
        /// シナリオのJSON
        /// </summary>
        public TextAsset GetScenarioText(string scenarioName, ScenarioType type)
        {
            // The JSON asset shares the scenario's name, so "ep01" reads asset "ep01" from its own
            // scenario bundle.
            return Bundles.LoadTextAsset(ScenarioBundle(scenarioName, type), scenarioName);
        }

        /// <summary>
        /// シナリオのJSON（デバッグ：Resources/Debug/Scenario/から）
        /// </summary>
        public string GetScenarioTextDebug(string scenarioName)
        {
            // A missing debug file gives an empty string rather than null.
            TextAsset asset = Resources.Load<TextAsset>("Debug/Scenario/" + scenarioName);
            return asset != null ? asset.text : "";
        }

        /// <summary>
        /// 背景画像
        /// </summary>
        public Texture2D GetScenarioTextureBackground(string fileName)
        {
            // Backgrounds come from one shared bundle rather than the scenario's, and reading them
            // does not change the recorded scenario bundle.
            return Bundles.LoadTexture(BUNDLE_BACKGROUND, fileName);
        }

        /// <summary>
        /// シナリオの画像
        /// </summary>
        public Texture2D GetScenarioTextureImage(string scenarioName, string fileName, ScenarioType type)
        {
            return Bundles.LoadTexture(ScenarioBundle(scenarioName, type), fileName);
        }

        /// <summary>
        /// シナリオの画像（デバッグ：Resources/Debug/Image/から）
        /// </summary>
        public Texture2D GetScenarioTextureImageDebug(string scenarioName, string fileName, ScenarioType type)
        {
            // Reads from Resources under Debug/Image/ by file name and does not go through the
            // bundles.
            return Resources.Load<Texture2D>("Debug/Image/" + fileName);
        }

        /// <summary>
        /// シナリオの音声
        /// </summary>
        public AudioClip GetScenarioAudioClip(string scenarioName, string fileName, ScenarioType type)
        {
            return Bundles.LoadAudioClip(ScenarioBundle(scenarioName, type), fileName);
        }

        /// <summary>
        /// シナリオのバンドルを解放
        /// </summary>
        public void UnloadScenarioAssetBundle()
        {
            // Only the recorded bundle is released, and the record is then cleared so a second
            // call does nothing for it.
            if (m_scenarioBundle != null)
            {
                Bundles.UnloadAssetBundle(m_scenarioBundle);
                m_scenarioBundle = null;
            }
            // The shared background bundle is released on every call, even when no scenario bundle
            // was recorded.
            Bundles.UnloadAssetBundle(BUNDLE_BACKGROUND);
        }

        #endregion

        #region Say It

        /// <summary>
        /// Say It のパックのバンドル名
        /// </summary>
        public string GetSayItBundleName(int packId)
        {
            return BUNDLE_SAYIT + packId;
        }

        /// <summary>
        /// Unlike ScenarioBundle, this records nothing, so reading assets does not change which
        /// pack UnloadSayItAssetBundle releases.
        /// </summary>
        string SayItBundle(int packId)
        {
            return GetSayItBundleName(packId);
        }

        /// <summary>
        /// Say It のパックを読み込む
        /// </summary>
        public bool LoadSayItAssetBundle(int packId)
        {
            if (m_sayItBundle != null)
            {
                // Only one pack is tracked, so the previous one is released before switching;
                // loading the same ID again unloads it and then reloads it.
                Bundles.UnloadAssetBundle(m_sayItBundle);
            }
            m_sayItBundle = GetSayItBundleName(packId);
            // The name is stored before the load, so a later unload targets it whatever the
            // result; the bundle manager's result is passed straight back.
            return Bundles.LoadAssetBundle(m_sayItBundle);
        }

        /// <summary>
        /// Say It のパックを解放
        /// </summary>
        public void UnloadSayItAssetBundle()
        {
            if (m_sayItBundle != null)
            {
                Bundles.UnloadAssetBundle(m_sayItBundle);
                m_sayItBundle = null;
            }
        }

        /// <summary>
        /// Say It の問題CSV
        /// </summary>
        public TextAsset GetSayItText(int packId, int dictId)
        {
            // The CSV asset is named by the dictionary ID alone, e.g. "12".
            return Bundles.LoadTextAsset(SayItBundle(packId), dictId.ToString());
        }

        /// <summary>
        /// Say It の問題画像
        /// </summary>
        public Texture2D GetSayItImage(int packId, int dictId, string imageId)
        {
            // Images are named "{dictId}_{imageId}", the same pattern GetSayItQuestions scans for.
            return Bundles.LoadTexture(SayItBundle(packId), dictId + "_" + imageId);
        }

        /// <summary>
        /// Say It のお手本音声
        /// </summary>
        public AudioClip GetSayItAudioClip(int packId, int dictId, int no)
        {
            return Bundles.LoadAudioClip(SayItBundle(packId), dictId + "_" + no);
        }

        /// <summary>
        /// Say It のお手本音声（mp3）
        /// </summary>
        public AudioClip GetSayItAudioClip_ChromeMp3(int packId, int dictId, int no, int sub1 = 0, int sub2 = 0)
        {
            // The asset name is dictId, then the suffix, then ".mp3"; dictionary 7, number 2 with
            // default subs gives "7_2_0_0.mp3".
            return Bundles.LoadAudioClip(SayItBundle(packId), dictId + GetChromeSayItVoiceFileName(no, sub1, sub2) + ".mp3");
        }

        /// <summary>
        /// Say It の mp3 音声のファイル名（辞書IDの後ろ）
        /// </summary>
        public string GetChromeSayItVoiceFileName(int no, int sub1, int sub2)
        {
            return "_" + no + "_" + sub1 + "_" + sub2;
        }

        /// <summary>
        /// Say It のパックの問題一覧。パックの中の辞書CSV({辞書ID}.csv)ごとに1問、辞書IDの順。
        /// 画像({辞書ID}_{画像ID}.png/.jpg)があればその画像ID
        /// </summary>
        public List<Question> GetSayItQuestions(int packId)
        {
            var questions = new List<Question>();
            List<string> files = Bundles.GetAssetFileNames(SayItBundle(packId));
            var dictIds = new List<int>();
            foreach (string file in files)
            {
                int dictId;
                // Only files with a .csv extension, checked ignoring case, and a purely numeric
                // name count as dictionaries.
                if (Path.GetExtension(file).ToLower() == ".csv" && int.TryParse(Path.GetFileNameWithoutExtension(file), out dictId))
                {
                    dictIds.Add(dictId);
                }
            }
            // Sorting gives ascending dictionary ID order, whatever order the bundle lists its
            // files in.
            dictIds.Sort();
            foreach (int dictId in dictIds)
            {
                Question question = new Question();
                question.packId = packId;
                question.dictionaryId = dictId;
                foreach (string file in files)
                {
                    string ext = Path.GetExtension(file).ToLower();
                    string name = Path.GetFileNameWithoutExtension(file);
                    int imageId;
                    // For dictionary 12, "12_5.png" gives image 5, while "12_a.jpg" and
                    // "125_1.png" are skipped. The first match wins, and with no match imageId is
                    // left unset.
                    if ((ext == ".png" || ext == ".jpg") && name.StartsWith(dictId + "_") && int.TryParse(name.Substring(dictId.ToString().Length + 1), out imageId))
                    {
                        question.imageId = imageId;
                        break;
                    }
                }
                questions.Add(question);
            }
            return questions;
        }

        /// <summary>
        /// Say It のパック一覧CSV
        /// </summary>
        public TextAsset GetSayItMaster()
        {
            return Bundles.LoadTextAsset(BUNDLE_SAYIT_MASTER, "SayItMaster");
        }

        #endregion

        #region 発話トレーニング

        /// <summary>
        /// 発話トレーニングのお手本音声
        /// </summary>
        public AudioClip GetSpkngTrAudioClip(int questId, int no)
        {
            // Asset name is the quest ID and the number joined by '_', e.g. quest 4, number 3
            // reads "4_3" from bundle "speachtraining/4".
            return Bundles.LoadAudioClip(BUNDLE_SPEACH_TRAINING + questId, questId + "_" + no);
        }

        /// <summary>
        /// 団体向け発話トレーニングのバンドルを読み込む
        /// </summary>
        public bool LoadSpeachTrainingAssetBundleORG(int questId)
        {
            // Same single-slot pattern as the Say It packs: the previously loaded org bundle is
            // released before the new name is stored.
            if (m_speachTrainingBundle != null)
            {
                Bundles.UnloadAssetBundle(m_speachTrainingBundle);
            }
            m_speachTrainingBundle = BUNDLE_SPEACH_TRAINING_ORG + questId;
            return Bundles.LoadAssetBundle(m_speachTrainingBundle);
        }

        /// <summary>
        /// 団体向け発話トレーニングのバンドルを解放
        /// </summary>
        public void UnLoadSpeachTrainingAssetBundleORG()
        {
            // Clearing the name makes a repeated call do nothing.
            if (m_speachTrainingBundle != null)
            {
                Bundles.UnloadAssetBundle(m_speachTrainingBundle);
                m_speachTrainingBundle = null;
            }
        }

        /// <summary>
        /// 団体向け発話トレーニングのお手本音声
        /// </summary>
        public AudioClip GetSpkngTrAudioClipORG(int questId, int no, int sub = 1)
        {
            // sub defaults to 1, so quest 4, number 3 reads "4_3_1".
            return Bundles.LoadAudioClip(BUNDLE_SPEACH_TRAINING_ORG + questId, questId + "_" + no + "_" + sub);
        }

        #endregion

        #region 瞬間タッチ

        /// <summary>
        /// Each lightning method reads one fixed asset name from "lightning/{id}", or from
        /// "lightning_org/{id}" in its ORG variant.
        /// </summary>
        public TextAsset GetLightningGameParameter(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING + id, "Parameter");
        }

        public TextAsset GetLightningGameParameterORG(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING_ORG + id, "Parameter");
        }

        public TextAsset GetLightningGameQuestionParameter(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING + id, "QuestionParameter");
        }

        public TextAsset GetLightningGameQuestionParameterORG(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING_ORG + id, "QuestionParameter");
        }

        public TextAsset GetLightningGameQuestions(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING + id, "Questions");
        }

        public TextAsset GetLightningGameQuestionsORG(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING_ORG + id, "Questions");
        }

        public TextAsset GetLightningGameWordInfos(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING + id, "WordInfos");
        }

        public TextAsset GetLightningGameWordInfosORG(int id)
        {
            return Bundles.LoadTextAsset(BUNDLE_LIGHTNING_ORG + id, "WordInfos");
        }

        /// <summary>
        /// 団体向け瞬間タッチの音声
        /// </summary>
        public AudioClip GetLightningAudioClip(string fileName, int id)
        {
            // This reads the org bundle; GetLightningAudioClipNomal below reads the plain one.
            return Bundles.LoadAudioClip(BUNDLE_LIGHTNING_ORG + id, fileName);
        }

        /// <summary>
        /// 瞬間タッチの音声
        /// </summary>
        public AudioClip GetLightningAudioClipNomal(string fileName, int id)
        {
            return Bundles.LoadAudioClip(BUNDLE_LIGHTNING + id, fileName);
        }

        #endregion

        #region 課金

        /// <summary>
        /// 課金アイテムの文言CSV
        /// </summary>
        public TextAsset GetIAPText()
        {
            // Unlike the dialog texts below, a missing IAPText gets no fallback; whatever the
            // bundle manager returns is passed on.
            return Bundles.LoadTextAsset(BUNDLE_IAP, "IAPText");
        }

        /// <summary>
        /// 課金画面の文言（無ければ空）
        /// </summary>
        public TextAsset GetIapDialogText(IapDialogTextType type)
        {
            // A missing asset is replaced by an empty TextAsset, so callers get an object whose
            // text is empty.
            return Bundles.LoadTextAsset(BUNDLE_IAP, type.ToString()) ?? new TextAsset("");
        }

        /// <summary>
        /// 購入失敗の文言
        /// </summary>
        public TextAsset GetPurchaseFailureText(PurchaseFailureReason reason)
        {
            // The asset name is "PurchaseFailure_" plus the enum name, e.g.
            // "PurchaseFailure_UserCancelled".
            TextAsset asset = Bundles.LoadTextAsset(BUNDLE_IAP, "PurchaseFailure_" + reason.ToString());
            if (asset == null)
            {
                // Fallback text: a user cancellation gets a cancelled message, and every other
                // reason gets a generic failure message.
                asset = new TextAsset(reason == PurchaseFailureReason.UserCancelled
                    ? "購入をキャンセルしました。"
                    : "購入に失敗しました。");
            }
            return asset;
        }

        /// <summary>
        /// 購入の復元結果の文言
        /// </summary>
        public string GetSubscriptionCancel(PurchaseCheckType type)
        {
            // Returns the text rather than the asset; the enum name is the asset name, and a
            // missing file falls back to fixed restore messages.
            TextAsset asset = Bundles.LoadTextAsset(BUNDLE_IAP, type.ToString());
            if (asset != null)
            {
                return asset.text;
            }
            return type == PurchaseCheckType.SucsessRestore
                ? "購入情報を復元しました。"
                : "復元できる購入情報がありませんでした。";
        }

        #endregion

        #region インテリア・画像

        /// <summary>
        /// インテリアのマスターCSV
        /// </summary>
        public TextAsset GetInteriorMaster(string name)
        {
            // The name argument is the asset name of the CSV inside the single interior bundle.
            return Bundles.LoadTextAsset(BUNDLE_INTERIOR, name);
        }

        /// <summary>
        /// インテリアのサムネイル
        /// </summary>
        public Sprite GetInteriorTn(string id, bool isSmall)
        {
            // A missing thumbnail is replaced by a blank placeholder named "tn_{id}".
            return Bundles.LoadSprite(BUNDLE_INTERIOR, "tn_" + id) ?? Placeholder("tn_" + id);
        }

        /// <summary>
        /// アイテム・ポイントのサムネイル
        /// </summary>
        public Sprite GetThumbnail(int itemType, int itemId, int pointType = 0)
        {
            // A pointType of 0 drops the last part: type 3, id 15 gives "3_15", and with pointType
            // 2 it gives "3_15_2".
            string name = pointType == 0 ? itemType + "_" + itemId : itemType + "_" + itemId + "_" + pointType;
            return Bundles.LoadSprite(BUNDLE_THUMBNAIL, name) ?? Placeholder(name);
        }

        static Sprite Placeholder(string name)
        {
            // A new 2x2 texture wrapped in a sprite with a centred pivot; both carry the requested
            // name, which shows which asset was missing.
            Texture2D texture = new Texture2D(2, 2);
            texture.name = name;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// コレクション一覧の1列のプレハブ
        /// </summary>
        public GameObject GetCollectionsColumn()
        {
            // Loaded from Resources, not from a bundle.
            return Resources.Load<GameObject>("oth_collection_column_layout_root");
        }

        /// <summary>
        /// 画面の枠（レターボックス）のプレハブ
        /// </summary>
        public GameObject GetLeterBox()
        {
            return Resources.Load<GameObject>("Prefabs/000_Common/LetterBox");
        }

        #endregion
    }
}
