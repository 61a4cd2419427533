/*
 * JsonUtility-facing shape of a scenario file. Header fields stay strings, including IPA, which is
 * a bool in ScenarioData, and commands stay raw strings. Config deserializes straight into
 * ScenarioData.ScenarioConfig.
 */
using System;
using System.Collections.Generic;

namespace Project.Common
{
    /// <summary>
    /// シナリオJSONの形（JsonUtilityで読み込む）
    /// ScenarioListの1要素はセミコロン区切りの1コマンド
    /// </summary>
    [Serializable]
    public class ScenarioDataForJson
    {
        public string Ver = "";
        public string SVer = "";
        public string Name = "";
        public string IPA = "";
        public string Player = "";
        public ScenarioData.ScenarioConfig Config = new ScenarioData.ScenarioConfig();
        public List<string> ScenarioList = new List<string>();
    }
}
