/*
 * Shows up to three choice panels, each holding an English and a Japanese Text, and fills,
 * reveals, hides or narrows them as the scenario runs. GetPanel, which every other method goes
 * through, finds each panel by name under this object or builds it on first request, then caches
 * it in order. ChoiceSelect and ChoiceIn set how many panels are visible, SetChoiceText fills them
 * from scenario details, and HideOtherChoice keeps only the one matching the given sentence. A
 * ChoiceButton on each panel copies its English text into DebugSelectSentence when
 * PlayData.Instance.isDebugEvalEdit is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Project.Common
{
    /// <summary>
    /// 選択肢（プレイヤーが話す候補文）の表示制御
    /// 選択肢の枠は Choice1～Choice3（それぞれ英文 En と日本語 Jp）
    /// </summary>
    public class ChoiceControl : MonoBehaviour
    {
        /// <summary>
        /// 選択肢の数によるレイアウト
        /// </summary>
        public enum CHOICE_TYPE
        {
            TYPE_1P,
            TYPE_2P,
            TYPE_3P,
        }

        /// <summary>出入りの演出時間</summary>
        private const float ANIM_TIME = 0.3f;

        /// <summary>
        /// デバッグ用：タップで選んだ選択肢の英文（音声認識の代わりに判定される）
        /// </summary>
        public string DebugSelectSentence = "";

        /// <summary>
        /// Last value passed to ChoiceSelect; panels created later read it to decide whether they
        /// start visible.
        /// </summary>
        private string m_select = "non";

        /// <summary>
        /// 選択肢の枠
        /// </summary>
        private class ChoicePanel
        {
            public GameObject root;
            public Text en;
            public Text jp;
        }

        /// <summary>
        /// Index 0..2 maps to the children Choice1..Choice3; the list is filled lazily and never
        /// shrinks.
        /// </summary>
        private readonly List<ChoicePanel> m_panels = new List<ChoicePanel>();

        /// <summary>
        /// 選択肢の枠をタップしたとき（デバッグ判定用）
        /// </summary>
        public class ChoiceButton : MonoBehaviour, IPointerClickHandler
        {
            public ChoiceControl owner;
            public Text en;

            public void OnPointerClick(PointerEventData eventData)
            {
                if (PlayData.Instance.isDebugEvalEdit && owner != null)
                {
                    owner.DebugSelectSentence = en.text;
                }
            }
        }

        /// <summary>
        /// 選択肢レイアウトの切り替え（"00"/"non"：非表示、"01"～"03"：選択肢の数）
        /// </summary>
        public void ChoiceSelect(string select)
        {
            m_select = select;
            int count = 0;
            // A string that does not parse, such as "non", leaves count at 0 and hides every
            // panel; "02" gives 2, and values above 3 still show at most three panels.
            int.TryParse(select, out count);
            for (int i = 0; i < 3; i++)
            {
                GetPanel(i).root.SetActive(i < count);
            }
        }

        /// <summary>
        /// 選択肢の登場
        /// </summary>
        public IEnumerator ChoiceIn(CHOICE_TYPE type)
        {
            int count = Count(type);
            for (int i = 0; i < 3; i++)
            {
                GetPanel(i).root.SetActive(i < count);
            }
            // Panels appear at once and the coroutine then only waits ANIM_TIME, whereas ChoiceOut
            // waits first and hides the panels afterwards.
            yield return new WaitForSeconds(ANIM_TIME);
        }

        /// <summary>
        /// 選択肢の退場
        /// </summary>
        public IEnumerator ChoiceOut(CHOICE_TYPE type)
        {
            yield return new WaitForSeconds(ANIM_TIME);
            for (int i = 0; i < 3; i++)
            {
                GetPanel(i).root.SetActive(false);
            }
        }

        /// <summary>
        /// 選択肢の文を設定（穴あき英文があればそちらを表示）
        /// </summary>
        public void SetChoiceText(CHOICE_TYPE type, List<ScenarioData.ScenarioDetails> choiceList)
        {
            int count = Count(type);
            for (int i = 0; i < 3; i++)
            {
                ChoicePanel panel = GetPanel(i);
                if (i < count && i < choiceList.Count)
                {
                    ScenarioData.ScenarioDetails detail = choiceList[i];
                    // A non-empty edited English text takes priority over the full EnglishText.
                    panel.en.text = string.IsNullOrEmpty(detail.EditEnglishText) ? detail.EnglishText : detail.EditEnglishText;
                    panel.jp.text = detail.JapaneseText;
                }
                else
                {
                    // Panels beyond the layout count or beyond the list are blanked, so text from
                    // an earlier choice set does not remain.
                    panel.en.text = "";
                    panel.jp.text = "";
                }
            }
        }

        /// <summary>
        /// 選ばれた選択肢以外を隠し、選ばれた選択肢は完全な英文にする
        /// </summary>
        public void HideOtherChoice(CHOICE_TYPE type, string englishText, string japaneseText)
        {
            int count = Count(type);
            // If no panel matches, the first panel is kept. A match in either language is enough,
            // because the shown English may be the edited version rather than the full sentence.
            int selected = 0;
            for (int i = 0; i < count; i++)
            {
                ChoicePanel panel = GetPanel(i);
                if (panel.jp.text == japaneseText || panel.en.text == englishText)
                {
                    selected = i;
                    break;
                }
            }
            for (int i = 0; i < count; i++)
            {
                GetPanel(i).root.SetActive(i == selected);
            }
            // The kept panel is then overwritten with the full sentences passed in, replacing any
            // edited English.
            GetPanel(selected).en.text = englishText;
            GetPanel(selected).jp.text = japaneseText;
        }

        private static int Count(CHOICE_TYPE type)
        {
            switch (type)
            {
                case CHOICE_TYPE.TYPE_2P: return 2;
                case CHOICE_TYPE.TYPE_3P: return 3;
                // TYPE_1P falls through to the default and gives one panel.
                default: return 1;
            }
        }

        private ChoicePanel GetPanel(int index)
        {
            // Grows the cache up to index, so GetPanel(2) on an empty cache builds Choice1,
            // Choice2 and Choice3 in that order.
            while (m_panels.Count <= index)
            {
                string name = "Choice" + (m_panels.Count + 1);
                Transform trans = transform.Find(name);
                GameObject root = trans != null ? trans.gameObject : CreateChild(name, transform);
                ChoicePanel panel = new ChoicePanel();
                panel.root = root;
                panel.en = GetText(root.transform, "En");
                panel.jp = GetText(root.transform, "Jp");
                ChoiceButton button = root.GetComponent<ChoiceButton>();
                if (button == null)
                {
                    // Adding the handler when it is absent means every cached panel reports taps
                    // to this owner.
                    button = root.AddComponent<ChoiceButton>();
                }
                button.owner = this;
                button.en = panel.en;
                if (trans == null)
                {
                    // A newly created panel n starts visible only when the stored selection is
                    // exactly "0n", e.g. "02" for the second panel; panels found in the scene keep
                    // their current state.
                    root.SetActive(m_select == "0" + (m_panels.Count + 1));
                }
                m_panels.Add(panel);
            }
            return m_panels[index];
        }

        private static GameObject CreateChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go;
        }

        private static Text GetText(Transform parent, string name)
        {
            Transform trans = parent.Find(name);
            GameObject go = trans != null ? trans.gameObject : CreateChild(name, parent);
            Text text = go.GetComponent<Text>();
            if (text == null)
            {
                text = go.AddComponent<Text>();
            }
            return text;
        }
    }
}
