/*
 * Central entry point for moving between scenes. The Scene enum names each destination, and
 * isSceneName maps it to the build scene name that Unity loads. LoadScene stops the BGM, releases
 * asset bundles and cached resources, chooses a transition object and hands both to
 * SceneController.LoadLevel. Organization users who ask for Home are sent to StudyHome instead.
 * The dictionary is public and static, so other code can add or change entries before calling
 * LoadScene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Project.Common
{
    /// <summary>
    /// 場面遷移の実装
    /// </summary>
    public class SceneChanger
    {

        /// <summary>
        /// シーン管理列挙型
        /// </summary>
        public enum Scene
        {
            /// <summary>
            /// The enum values are only keys. The scene actually loaded is the string in
            /// isSceneName, which differs from the member name for Live2DTest and DebugTitle.
            /// </summary>
            Boot,                           // ブート
            Title,                          // タイトル
            OrganizationRegist,             // 団体認証
            OrganizationRegistQR,           // 団体認証(QR)
            OrganizationRegistList,         // 団体認証(リスト)
            OrganizationRegistConf,         // 団体認証(確認)
            OrganizationRegistTitle,        // 団体認証(タイトル)
            Download,                       // ダウンロード
            Home,                           // ホーム
            StudyHome,                      // 学習ホーム
            SubStudyHome,                   // 学習サブメニュー
            ShopEdit,                       // ショップ装備変更
            Gacha,                          // ガチャ
            Story,                          // ストーリー
            Option,                         // 設定画面
            Debug,                          // デバッグサンプル
            JuliusTest,                     // 音声認識テストシーン
            JuliusTestSayIt,
            VoiceTextTest,                  // 合成音声テスト
            Live2DTest,                     // Live2Dサンプル
            Quest,                          // クエスト
            SayIt,                          // サイイット
            SpeachTraining,                 // 発話トレーニング
            SpeachTrainingORG,              // 発話トレーニングテスト
            MiniLesson,                     // ミニレッスン
            RolePlay,                       // ロールプレイ
            Result,                         // リザルト
            ResultORG,                       // リザルトORG
            GuildQuest,                     // ギルドクエスト
            Special,                        // スペシャル
            PhonicsGame,                    // フォニックスゲーム
            SentenceGame,                   // 文構造ゲーム
            LightningGame,                  // 発話ゲーム
            Communication,                  // コミュニケーション
            DebugIAP,                       // IAPデバッグ
            AdminCommand,                   // 管理コマンド
            DebugMenu,                      // デバッグメニュー
            DebugTitle,                     // デバッグメニュータイトル
            BrinenexDebug,                       // デバッグ
            MessageTest,                    // メッセージテスト
            SpecialTest,                    // スペシャルテスト
            SpecialSelect,                  // スペシャル選択
            SayItSelect,                    // サイイット選択
            GameDebug,                      // ゲームデバッグ
            QRCodeTest,                      // QRコード
        }
        /// <summary>
        /// トランジション管理の登録。外部から足したい場合はSceneChanger.Scene.●●でアクセスして登録して
        /// </summary>
        public static Dictionary<Scene, string> isSceneName = new Dictionary<Scene, string>(){
                {Scene.Boot, "Boot" },
                {Scene.Title, "Title" },
                {Scene.OrganizationRegist, "OrganizationRegist" },
                {Scene.OrganizationRegistQR, "OrganizationRegistQR" },
                {Scene.OrganizationRegistList, "OrganizationRegistList" },
                {Scene.OrganizationRegistConf, "OrganizationRegistConf" },
                {Scene.OrganizationRegistTitle, "OrganizationRegistTitle" },
                {Scene.Download, "Download" },
                {Scene.Home, "Home" },
                {Scene.StudyHome, "StudyHome" },
                {Scene.SubStudyHome, "SubStudyHome" },
                {Scene.ShopEdit, "ShopEdit" },
                {Scene.Gacha, "Gacha" },
                {Scene.Story, "Story" },
                {Scene.Option, "Option" },
                {Scene.Debug, "Debug" },
                {Scene.JuliusTest, "JuliusTest" },
                {Scene.JuliusTestSayIt, "JuliusTestSayIt" },
                {Scene.VoiceTextTest, "VoiceTextTest" },
                {Scene.Live2DTest, "Live2DAndVoiceText" },
                {Scene.Quest, "Quest" },
                {Scene.SayIt, "SayIt" },
                {Scene.SpeachTraining, "SpeachTraining" },
                {Scene.SpeachTrainingORG, "SpeachTrainingORG" },
                {Scene.MiniLesson, "MiniLesson" },
                {Scene.RolePlay, "RolePlay" },
                {Scene.Result, "Result" },
                {Scene.ResultORG, "ResultORG" },
                {Scene.GuildQuest, "GuildQuest" },
                {Scene.Special, "Special" },
                {Scene.PhonicsGame, "PhonicsGame" },
                {Scene.SentenceGame, "SentenceGame" },
                {Scene.LightningGame, "LightningGame" },
                {Scene.Communication, "Communication" },
                {Scene.DebugIAP, "DebugIAP" },
                {Scene.AdminCommand, "AdminCommand" },
                {Scene.DebugMenu, "DebugMenu" },
                {Scene.DebugTitle, "DebugMenuTitle" },
                {Scene.BrinenexDebug, "BrinenexDebug" },
                {Scene.MessageTest, "MessageTest" },
                {Scene.SpecialTest, "SpecialTest" },
                {Scene.SpecialSelect, "SpecialSelect" },
                {Scene.SayItSelect, "SayItSelect" },
                {Scene.GameDebug, "GameDebug" },
                {Scene.QRCodeTest, "QRCodeTest" },
            };

        /// <summary>
        /// トランジションの種類
        /// </summary>
        public enum TransType
        {
            /// <summary>
            /// Base is also the default parameter value and the default branch of the switch in
            /// LoadScene.
            /// </summary>
            Base,               // カラーフェード
            Loading,            // ローディング
            /// <summary>
            /// Non produces a null transition, which SceneController replaces with a
            /// SceneTransitionNull.
            /// </summary>
            Non,                // 無し
        }


        /// <summary>
        /// シーンの切り替え
        ///
        ///    Base    :0.2秒単色の黒い幕でシーンを覆う
        ///    Loading :ローディングアニメーション遷移処理
        ///    Non     :演出無し
        /// </summary>
        /// <param name="scene">どこのシーンに移動するか</param>
        /// <param name="type">どんな演出を行うか</param>
        public static void LoadScene(Scene scene, TransType type = TransType.Base)
        {
            // The outgoing scene's sound, asset bundles and cached resources are released before
            // the new scene is requested.
            SoundManager.Instance.StopBGM();
            string sceneName = "";

            AssetBundleManager.Instance.ClearAssetBundle(true);

            //ガベージコレクションを実行.
            System.GC.Collect();
            ResourceAccessor.AllClear();

            // The redirect happens before the name lookup, so Home loads "StudyHome" when
            // isOrganization is set.
            if (PlayData.Instance.isOrganization && scene == Scene.Home)
            {
                scene = Scene.StudyHome;
            }

            // Dictionaryに該当するsceneが存在するか確認
            if (isSceneName.ContainsKey(scene))
            {
                // A scene missing from the dictionary leaves sceneName empty, and that empty name
                // is still passed to LoadLevel.
                sceneName = isSceneName[scene];
            }

            SceneTransition trans;

            //ここを増やさない メモリが取られる。
            switch (type)
            {
                case TransType.Base:
                    // Each call creates a new transition canvas under SceneController, which the
                    // transition destroys once it has finished.
                    trans = SceneTransitionColorFade.Create(0.2f, Color.black);
                    break;

                case TransType.Loading:
                    trans = SceneTransitionLoading.Create();
                    break;

                case TransType.Non:
                    trans = null;
                    break;

                default:
                    // Reached only by an integer value cast to TransType that is not one of the
                    // three members.
                    trans = SceneTransitionColorFade.Create(0.2f, Color.black);
                    break;
            }

            // LoadLevel only starts a coroutine on SceneController and returns, so the new scene
            // is not yet loaded when LoadScene returns.
            SceneController.Instance.LoadLevel(sceneName, trans);

            // ここから後ろに処理を追加しても、Scene遷移前にActiveになったタイミングで安定しないので、
            // 推奨しません
        }
    }
}
