/*
 * Plays a fireworks display at one of three strengths and switches the colours and effect
 * animation of a word text area. Start must run first: it caches the component's own
 * AbsoluteLayout in abs, builds fireworksAbsList from the fireworks entries, hides them all and
 * adds the Outline that the colour setters later fetch. Fire enables a set of fireworks views,
 * starts labelled animations on the first two or three layouts and then the root layout.
 * IsPlaying, AnimPause and AnimResume read these cached layouts.
 */
namespace Project.PhonicsGame
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using ToolSystem.Gfx;

    using Project.Common;

    /// <summary>
    /// メイン花火コンポーネント
    /// </summary>
    [DisallowMultipleComponent]
    public class MainFireworks : MonoBehaviour
    {
        //-------------------------------------------------
        // inspector向け定義
        [SerializeField]
        private List<UguiInfoComponent> fireworks = new List<UguiInfoComponent>();
        //-------------------------------------------------
        // レイアウト参照
        private List<AbsoluteLayout> fireworksAbsList = new List<AbsoluteLayout>();

        [SerializeField]
        private UguiInfoComponent wordArea = null;
        [SerializeField]
        private Text translateWordArea = null;
        [SerializeField]
        private UguiInfoComponent translateWordAreaEff = null;

        /// <summary>
        /// AbsoluteLayout
        /// </summary>
        private AbsoluteLayout abs;

        /// <summary>
        /// 花火パターン（normal）
        /// </summary>
        private List<List<int>> normalPattern = new List<List<int>>()
        {
            new List<int>(){ 0, 4 },
            new List<int>(){ 1, 5 },
            new List<int>(){ 2, 6 },
        };
        /// <summary>
        /// 花火パターン（high）
        /// </summary>
        private List<List<int>> highPattern = new List<List<int>>()
        {
            new List<int>(){ 4, 7, 4 },
            new List<int>(){ 5, 8, 5 },
            new List<int>(){ 6, 9, 6 },
        };

        //-------------------------------------------------------------------
        /// <summary>
        /// 花火が開いているフラグ
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                // Checks only the first layout, so Start must have filled the list with at least
                // one entry; every case in Fire starts an animation on this layout.
                return fireworksAbsList[0].IsPlaying();
            }
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// パターンから花火を打ち上げ
        /// </summary>
        /// <param name="pattern">打ち上げるパターン</param>
        public void Fire(PhonicsGameButtonController.FireworksPattern pattern)
        {
            // Stays null for Low, which picks its label digit directly.
            List<int> pat = null;

            // All views are disabled first, so only those enabled in the chosen case are visible
            // afterwards.
            for (int i = 0; i < fireworks.Count; i++)
            {
                fireworks[i].View.enabled = false;
            }
            switch(pattern)
            {
                case PhonicsGameButtonController.FireworksPattern.Low:

                    SoundManager.Instance.PlaySE(SoundManager.AudioData.FireworksExplosion3, false);

                    // Indices up to 5 here require at least six fireworks entries in the inspector
                    // list.
                    fireworks[0].View.enabled = true;
                    fireworks[1].View.enabled = true;

                    fireworks[4].View.enabled = true;
                    fireworks[5].View.enabled = true;
                    // Random.Range with int bounds excludes the upper bound, so target is 0, 1 or
                    // 2, and both layouts get the same label, for example "02".
                    string target = UnityEngine.Random.Range(0, 3).ToString();

                    fireworksAbsList[0].StartAllAnimGoStop("0" + target);
                    fireworksAbsList[1].StartAllAnimGoStop("0" + target);

                    break;
                case PhonicsGameButtonController.FireworksPattern.Middle:

                    SoundManager.Instance.PlaySE(SoundManager.AudioData.FireworksExplosion3, false);

                    fireworks[0].View.enabled = true;
                    fireworks[1].View.enabled = true;

                    fireworks[3].View.enabled = true;
                    fireworks[4].View.enabled = true;
                    fireworks[5].View.enabled = true;

                    // A random row of normalPattern gives one label per layout: for row 1, {1, 5},
                    // layout 0 plays "01" and layout 1 plays "05".
                    pat = normalPattern[UnityEngine.Random.Range(0, 3)];
                    fireworksAbsList[0].StartAllAnimGoStop("0" + pat[0].ToString());
                    fireworksAbsList[1].StartAllAnimGoStop("0" + pat[1].ToString());

                    break;
                case PhonicsGameButtonController.FireworksPattern.High:

                    SoundManager.Instance.PlaySE(SoundManager.AudioData.FireworksExplosion3, false);

                    // 花火を有効化
                    for (int i = 0; i < fireworks.Count; i++)
                    {
                        fireworks[i].View.enabled = true;
                    }

                    // Each highPattern row holds three entries for layouts 0 to 2: row 2, {6, 9,
                    // 6}, plays "06", "09" and "06", so the first and third layouts share a label.
                    pat = highPattern[UnityEngine.Random.Range(0, 3)];
                    fireworksAbsList[0].StartAllAnimGoStop("0" + pat[0].ToString());
                    fireworksAbsList[1].StartAllAnimGoStop("0" + pat[1].ToString());
                    fireworksAbsList[2].StartAllAnimGoStop("0" + pat[2].ToString());

                    break;
            }

            // Starts after the switch for every pattern; a value matching no case leaves all
            // fireworks views disabled but still starts this animation.
            abs.StartAllAnimGoStop("go_in_k02");
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// アニメーション一時停止
        /// </summary>
        public void AnimPause()
        {
            // Sets each view of the root layout to time scale zero; AnimResume sets it back to 1
            // instead of to any earlier value.
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].TimeScale = 0f;
            }
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// アニメーション再開
        /// </summary>
        public void AnimResume()
        {
            for (int i = 0; i < abs.viewCount; i++)
            {
                abs[i].TimeScale = 1f;
            }
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// 翻訳単語エリアのエフェクトアニメーション指定
        /// </summary>
        /// <param name="label">アニメーションラベル</param>
        public void SetTranslateWordAreaEffLabel(string label)
        {
            (translateWordAreaEff.View as AbsoluteLayout).StartAllAnimGoStop(label);
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// 発音表示カラー設定
        /// </summary>
        public void SetPhonicsColor()
        {
            UnityEngine.Color hex = new UnityEngine.Color();

            ColorUtility.TryParseHtmlString("#fffde4ff", out hex);
            translateWordArea.GetComponent<UguiInfoComponent>().View.Col = hex;
            ColorUtility.TryParseHtmlString("#ffba34ff", out hex);
            // Fetches the Outline that Start adds, so this needs Start to have run.
            translateWordArea.gameObject.GetComponent<Outline>().effectColor = hex;
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// 翻訳単語表示カラー設定
        /// </summary>
        public void SetTranslateWordColor()
        {
            // Same two-step update as SetPhonicsColor with a second pair of colours; Start applies
            // the SetPhonicsColor pair, so that pair is the initial scheme.
            UnityEngine.Color hex = new UnityEngine.Color();

            ColorUtility.TryParseHtmlString("#111941ff", out hex);
            translateWordArea.GetComponent<UguiInfoComponent>().View.Col = hex;
            ColorUtility.TryParseHtmlString("#ffffffff", out hex);
            translateWordArea.gameObject.GetComponent<Outline>().effectColor = hex;
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// [UnityEvent] 初期化処理
        /// </summary>
        private void Start()
        {
            // Fire, AnimPause and AnimResume use this cached layout, so they need Start to have
            // run first.
            abs = GetComponent<UguiInfoComponent>().View as AbsoluteLayout;

            UnityEngine.Color hex = new UnityEngine.Color();

            // Applies the same colours as SetPhonicsColor and clears the text, so the area starts
            // blank in that scheme.
            ColorUtility.TryParseHtmlString("#fffde4ff", out hex);
            translateWordArea.GetComponent<UguiInfoComponent>().View.Col = hex;
            translateWordArea.text = "";
            ColorUtility.TryParseHtmlString("#ffba34ff", out hex);
            // The Outline is added here, and both colour setters fetch it later.
            translateWordArea.gameObject.AddComponent<Outline>().effectColor = hex;

            (translateWordAreaEff.View as AbsoluteLayout).StartAnimGoStop("st_stop_k02");

            // The list is filled in fireworks order, so index i is the layout of fireworks[i];
            // each view stays hidden until Fire enables it.
            for (int i = 0; i < fireworks.Count; i++)
            {
                fireworksAbsList.Add(fireworks[i].View as AbsoluteLayout);
                fireworks[i].View.enabled = false;
            }
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// [UnityEvent] フレーム更新処理
        /// </summary>
        private void Update()
        {
        }
    }
}
