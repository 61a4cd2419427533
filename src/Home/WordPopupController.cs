/*
 * Runs the popup's horizontal A–Z strip, where wordCells, supplied through SetWordInfo, maps
 * letter indexes 0 to 25 to their cell objects. PosCorrection eases the scroll content until the
 * selected cell sits at the alignment point, with OK, dragging and inertia turned off meanwhile;
 * once it arrives it sets isUpdateCorrection, and from then Update reselects, each frame,
 * whichever cell is nearest that point while the user scrolls. ChangeButtonValid keeps the cells'
 * button states and the selection sound in step with m_alphabet, and arrow buttons and cell clicks
 * change the selection and restart PosCorrection.
 */
using System.Collections;
using System.Collections.Generic;
using Project.Common;
using ToolSystem.Gfx;
using UnityEngine;

namespace Project.Home
{
    public class WordPopupController : MonoBehaviour
    {
        VocabularyData.AlphabetData m_alphabet;
        VocabularyData.AlphabetData m_beforeAlphbet;
        Dictionary<int, GameObject> wordCells = new Dictionary<int, GameObject>();
        ScrollRectEx m_scrollRect;

        int m_nearNumber;
        float m_nearDistance;
        /// <summary>
        /// False while PosCorrection is easing, so Update does not overwrite the selection being
        /// moved to.
        /// </summary>
        bool isUpdateCorrection = false;

        void Start()
        {
            m_scrollRect = gameObject.transform.Find("scroll_s (AbsoluteLayout)/tbl_displaytype (AbsoluteLayout)/scroll_area (ScrollView)").GetComponent<ScrollRectEx>();

            //Ver6.0以下の縁描画修正用
            StartCoroutine(PosCorrection());
        }

        /// <summary>
        /// Loops once per frame; if the selected index has no entry in wordCells it keeps waiting
        /// with OK disabled.
        /// </summary>
        public IEnumerator PosCorrection()
        {     
            isUpdateCorrection = false;
            this.GetComponent<PopupS_Controller>().m_buttonOK.GetComponent<LayoutUGUIButton>().SetValid(false,true);
            m_scrollRect.horizontal = false;
            m_scrollRect.decelerationRate = 0;

            while (true)
            {
                ChangeButtonValid();

                float x = 0;
                var alphNum = (int)m_alphabet;
                var pos = Vector2.zero;//(宣言初期化)参照型ではないが、=0しているので代入は不要だが、保険で書いておく
                pos.y = m_scrollRect.content.anchoredPosition.y;

                if (wordCells.ContainsKey(alphNum))
                {
                    //次元を変えないように注意
                    x = wordCells[alphNum].GetComponent<RectTransform>().anchoredPosition.x;
                    // This content x places the cell at x 170 in the content's parent: a cell at x
                    // 500 needs content x -330.
                    x = -x + 170.0f;

                    if (Mathf.Abs(m_scrollRect.content.anchoredPosition.x - x) > 0.1f)
                    {
                        // Each frame covers 20% of the remaining gap: from 0 toward -330 gives
                        // -66, then -118.8, until within 0.1.
                        x = Mathf.Lerp(m_scrollRect.content.anchoredPosition.x, x, 0.2f);

                        pos.x = x;
                        m_scrollRect.content.anchoredPosition = pos;
                    }
                    else if (Mathf.Abs(m_scrollRect.content.anchoredPosition.x - x) < 0.1f)
                    {
                        isUpdateCorrection = true;
                        this.GetComponent<PopupS_Controller>().m_buttonOK.GetComponent<LayoutUGUIButton>().SetValid(true);
                        m_scrollRect.horizontal = true;
                        // Dragging and inertia return, with a deceleration rate of 0.135, once the
                        // selection is aligned.
                        m_scrollRect.decelerationRate = 0.135f;
                        yield break;
                    }
                }
                yield return null;
            }
        }

        void Update()
        {
            if(isUpdateCorrection == true)
            {
                m_nearNumber = 0;
                m_nearDistance = 10000;

                for(int i = 0; i < 26; ++i)
                {
                    if (wordCells.ContainsKey(i))
                    {                        
                        var positionPlus = -m_scrollRect.content.anchoredPosition.x;
                        var positionMinus = wordCells[i].GetComponent<RectTransform>().anchoredPosition.x;
                        var correction = 170;

                        // Distance from the same alignment point PosCorrection uses; it is 0 when
                        // content x equals -cellX + 170, as with content -330 and a cell at 500.
                        // The 10000 start exceeds any expected distance, and with no cells the
                        // selection falls back to 0.
                        var x = positionPlus - positionMinus + correction;
                         
                        x = Mathf.Abs(x);
                        if (m_nearDistance > x)
                        {
                            m_nearNumber = i;
                            m_nearDistance = x;
                        }
                    }
                }

                m_alphabet = (VocabularyData.AlphabetData)m_nearNumber;

                ChangeButtonValid();
            }
        }

        private void ChangeButtonValid()
        {
            // Both fields start at the enum's zero value, so the first call plays the sound only
            // if a letter other than index 0 is selected.
            if(m_beforeAlphbet != m_alphabet)
            {
                //アルファベットに変更があったらSE鳴らす
                SoundManager.Instance.PlaySE(SoundManager.AudioData.AutoSelect, false);
            }

            m_beforeAlphbet = m_alphabet;

            //有効無効切り替え
            for (int i = 0; i < 26; ++i)
            {
                if (wordCells.ContainsKey(i))
                {
                    if(i == (int)m_alphabet)
                    {
                        // The selected cell gets false, which disables its button; every other
                        // cell is enabled.
                        wordCells[i].GetComponent<WordCellController>().ChangeButtonState(false);
                    }
                    else
                    {
                        wordCells[i].GetComponent<WordCellController>().ChangeButtonState(true);
                    }      
                }
            }
        }

        /// <summary>
        /// 選択されているアルファベットを戻り値としてリターンする
        /// </summary>
        public int GetCurrentAlphabet()
        {
            Debug.Log("選択文字は" + m_alphabet.ToString());
            return (int)m_alphabet;
        }

        /// <summary>
        /// No range check here; the arrow handlers keep the value within 0 to 25 before calling it.
        /// </summary>
        public void SetCurrentAlphabet(int alphabetNumber)
        {
            m_alphabet = (VocabularyData.AlphabetData)alphabetNumber;

            Debug.Log("現在の選択は " + m_alphabet.ToString());
        }

        public void SetWordInfo(Dictionary<int, GameObject> datas)
        {
            // Keeps the caller's dictionary instance, so later changes the caller makes to it are
            // seen here.
            wordCells = datas;
        }

        public void LeftArrowButton_OnClick()
        {
            var number = (int)m_alphabet - 1;

            if (number < 0)
            {
                Debug.Log("一番左です。");
                return;
            }

            SetCurrentAlphabet(number);

            //Ver6.0以下の縁描画問題対策
            StartCoroutine(PosCorrection());
        }

        public void RightArrowButton_OnClick()
        {
            var number = (int)m_alphabet + 1;

            if (number > 25)
            {
                Debug.Log("一番右です。");
                return;
            }

            SetCurrentAlphabet(number);

            //Ver6.0以下の縁描画問題対策
            StartCoroutine(PosCorrection());
        }

        /// <summary>
        /// Sets the selection without moving the strip; a running or later PosCorrection aligns to
        /// it.
        /// </summary>
        public void SetupInfo(VocabularyData.AlphabetData data)
        {
            m_alphabet = data;
        }
    }
}
