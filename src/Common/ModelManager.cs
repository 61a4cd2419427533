/*
 * Keeps a static list of loaded Live2D characters, each pairing a model with a render GameObject
 * that carries an AudioSource. Loading a name replaces any earlier entry for it. ChangeAnimation
 * starts motions and records the motion that was just replaced. SetMotion and WaitAnimEnd are
 * coroutines that poll every model until its motion finishes. Unloading releases the model,
 * destroys its render object and removes the entry, and Init unloads everything and clears the
 * remembered motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Live2D;

namespace Project.Common
{
    /// <summary>
    /// Live2Dキャラクターの管理
    /// キャラクターごとに描画オブジェクト（名前Render、AudioSource付き）を作り、モーションを切り替える
    /// </summary>
    public static class ModelManager
    {
        private class CharInfo
        {
            public string name;
            public Live2DModel model;
            public GameObject renderObj;
        }

        /// <summary>
        /// Holds at most one entry per name, because loading a name first unloads any entry with
        /// that name.
        /// </summary>
        private static readonly List<CharInfo> s_chars = new List<CharInfo>();

        /// <summary>直前に再生していたモーション</summary>
        private static string s_justBeforeMotion = "";

        /// <summary>
        /// 初期化（読み込み済みのモデルを解放する）
        /// </summary>
        public static void Init()
        {
            AllUnLoadLive2DModel();
            s_justBeforeMotion = "";
        }

        /// <summary>
        /// モデルを読み込んで描画オブジェクトを作る
        /// </summary>
        /// <param name="charName">キャラクター名</param>
        /// <param name="option">読み込みオプション（未使用なら空）</param>
        public static GameObject LoadAndCreateTexture(string charName, string option = "")
        {
            if (string.IsNullOrEmpty(charName))
            {
                return null;
            }
            UnLoadLive2DModel(charName);

            // The render object is created at 512 by 512 with no parent, so placing it in the UI
            // is left to the caller.
            GameObject obj = new GameObject(charName + "Render");
            RectTransform rect = obj.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(512, 512);
            obj.AddComponent<AudioSource>();

            CharInfo info = new CharInfo();
            info.name = charName;
            info.model = Live2DModel.Load(charName);
            info.renderObj = obj;
            s_chars.Add(info);
            return obj;
        }

        /// <summary>
        /// モーションを切り替える
        /// </summary>
        /// <returns>キャラクターが読み込まれていて、モーションがあればtrue</returns>
        public static bool ChangeAnimation(string charName, string motion)
        {
            CharInfo info = s_chars.Find(x => x.name == charName);
            if (info == null)
            {
                return false;
            }
            string before = info.model.CurrentMotion;
            if (!info.model.StartMotion(motion, Time.time))
            {
                return false;
            }
            // The previous motion is remembered only when the new one starts, the old one was set,
            // and the two differ. Idle then talk stores idle, while talk then talk keeps the
            // earlier value.
            if (!string.IsNullOrEmpty(before) && before != motion)
            {
                s_justBeforeMotion = before;
            }
            return true;
        }

        /// <summary>
        /// 今のモーションが終わってから、読み込み済みの全キャラクターを指定のモーションに戻す
        /// </summary>
        public static IEnumerator SetMotion(string motion)
        {
            // Waits for every loaded model first. An empty motion only waits and changes nothing,
            // and ChangeAnimation returns false for characters without that motion.
            yield return WaitAnimEnd();
            if (string.IsNullOrEmpty(motion))
            {
                yield break;
            }
            foreach (string charName in GetLoadedCharName())
            {
                ChangeAnimation(charName, motion);
            }
        }

        /// <summary>
        /// 全キャラクターのモーションが終わるまで待つ
        /// </summary>
        public static IEnumerator WaitAnimEnd()
        {
            // Polls once per frame while any model reports its motion unfinished at the current
            // time; with no characters loaded it ends at once.
            while (s_chars.Exists(x => !x.model.IsMotionFinished(Time.time)))
            {
                yield return null;
            }
        }

        /// <summary>
        /// 直前に再生していたモーション
        /// </summary>
        public static string GetJustBeforeMotionAnime()
        {
            return s_justBeforeMotion;
        }

        /// <summary>
        /// 読み込み済みのキャラクター名
        /// </summary>
        public static List<string> GetLoadedCharName()
        {
            List<string> names = new List<string>();
            foreach (CharInfo info in s_chars)
            {
                names.Add(info.name);
            }
            return names;
        }

        /// <summary>
        /// キャラクターの声を出すAudioSource
        /// </summary>
        public static AudioSource GetAudioSource(string charName)
        {
            CharInfo info = s_chars.Find(x => x.name == charName);
            if (info == null || info.renderObj == null)
            {
                return null;
            }
            return info.renderObj.GetComponent<AudioSource>();
        }

        /// <summary>
        /// キャラクターを解放する
        /// </summary>
        public static void UnLoadLive2DModel(string charName)
        {
            CharInfo info = s_chars.Find(x => x.name == charName);
            if (info == null)
            {
                return;
            }
            // The model is released even if its render object was already destroyed elsewhere.
            // Object.Destroy takes effect at the end of the frame.
            info.model.Release();
            if (info.renderObj != null)
            {
                Object.Destroy(info.renderObj);
            }
            s_chars.Remove(info);
        }

        /// <summary>
        /// 全キャラクターを解放する
        /// </summary>
        public static void AllUnLoadLive2DModel()
        {
            // Iterates a copy of the names because UnLoadLive2DModel removes entries from s_chars,
            // and removing entries during a foreach over that list would throw.
            foreach (string charName in GetLoadedCharName())
            {
                UnLoadLive2DModel(charName);
            }
            Live2DModel.ReleaseAll();
        }
    }
}
