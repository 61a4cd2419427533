/*
 * Plain data model for one scenario: header values, a ScenarioConfig of named backgrounds, images,
 * positions and effects, and an ordered list of ScenarioDetails commands. The nested config
 * classes are Serializable, and ScenarioDataForJson uses the same ScenarioConfig type directly.
 * That JSON shape keeps commands as strings, one per command, while here each command is a
 * ScenarioDetails record. Every string field starts as an empty string and every list starts
 * empty, so a new instance has no null members.
 */
using System;
using System.Collections.Generic;

namespace Project.Common
{
    /// <summary>
    /// シナリオデータ（JSONから変換したコマンド列と設定）
    /// </summary>
    public class ScenarioData
    {
        /// <summary>
        /// シナリオコマンド（ScenarioDetails.Commandと名前で比較する）
        /// </summary>
        public enum Command
        {
            /// <summary>
            /// Members are compared with ScenarioDetails.Command by name, so renaming a member
            /// changes which command strings match it.
            /// </summary>
            Start,
            End,
            BackGround,
            Image,
            Intro,
            Char,
            Sentence,
            RandomSentence,
            RandomSentenceSpeak,
            Label,
            Switch,
            Speak,
            Goto,
            Help,
            HelpSentence,
        }

        /// <summary>データバージョン</summary>
        public string Version = "";
        /// <summary>シナリオバージョン</summary>
        public string ScenarioVersion = "";
        /// <summary>シナリオ名</summary>
        public string Name = "";
        /// <summary>発音記号を表示するか</summary>
        public bool IPA;
        /// <summary>プレイヤーの話者名（お手本音声の話者）</summary>
        public string Player = "";
        /// <summary>背景・画像・位置・演出の設定</summary>
        public ScenarioConfig Config = new ScenarioConfig();
        /// <summary>コマンド列</summary>
        public List<ScenarioDetails> ScenarioList = new List<ScenarioDetails>();

        /// <summary>
        /// シナリオの設定
        /// </summary>
        [Serializable]
        public class ScenarioConfig
        {
            /// <summary>
            /// Lists start empty rather than null, so a newly constructed config can be iterated
            /// without checks.
            /// </summary>
            public List<BackGround> BackGrounds = new List<BackGround>();
            public List<Image> Images = new List<Image>();
            public List<Position> Positions = new List<Position>();
            public List<string> Effects = new List<string>();
        }

        /// <summary>
        /// 背景
        /// </summary>
        [Serializable]
        public class BackGround
        {
            public string Name = "";
            public string FileName = "";
        }

        /// <summary>
        /// 画像
        /// </summary>
        [Serializable]
        public class Image
        {
            public string Name = "";
            public string FileName = "";
        }

        /// <summary>
        /// 表示位置
        /// </summary>
        [Serializable]
        public class Position
        {
            public string Name = "";
            public float CenterX;
            public float CenterY;
            /// <summary>
            /// Scale defaults to 1, meaning unchanged size, while the centre coordinates and Depth
            /// default to 0.
            /// </summary>
            public float ScaleX = 1f;
            public float ScaleY = 1f;
            public int Depth;
        }

        /// <summary>
        /// 1コマンドの内容
        /// </summary>
        public class ScenarioDetails
        {
            /// <summary>
            /// Command name as text, such as "Goto" or "Speak", matched against the Command enum by
            /// its name.
            /// </summary>
            public string Command = "";
            public string Name = "";
            public string Position = "";
            public string Move = "";
            public string Effect = "";
            public string Motion = "";
            public string Expression = "";
            public string JapaneseText = "";
            public string EnglishText = "";
            /// <summary>表示用に加工した英文（発音記号付きなど）</summary>
            public string EditEnglishText = "";
            public string VoiceText = "";
            public string JuliusText = "";
            public string VoiceFile = "";
            public string Label = "";
            public bool IsWait;
            public bool IsHidden;
            public bool IsRandom;
            public float Percentage;
            public int Point;
            public int speechID;
            /// <summary>Switchの回数に数えるか</summary>
            public bool addSwitchCntFlag = true;
        }
    }
}
