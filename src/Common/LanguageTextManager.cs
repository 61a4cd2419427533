/*
 * Provides one shared access point for localized strings. GetString forwards the key to
 * MultilingualString, which picks the language from PlayData.
 */
using UnityEngine;
using UnityEngine.UI;
using Project;

namespace Project.Common
{
    //言語テキスト管理
    public class LanguageTextManager : MonoBehaviour
    {
        //シングルトンインスタンス
        static LanguageTextManager instance;

        public static LanguageTextManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageTextManager();
                }
                return instance;
            }
        }

        //文字列を取得
        public string GetString(MultilingualString.StringType keyword)
        {
            return MultilingualString.GetString(keyword);

        }
    }
}
