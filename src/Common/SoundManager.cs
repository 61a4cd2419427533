/*
 * Lazily created singleton that plays background music and sound effects through two AudioSources
 * it adds to its own scene-persistent GameObject. Clips are loaded from Resources by AudioData
 * member name under the Sound folder and cached per member. BGM uses one looping source that
 * PlayBGM swaps. SE uses a second source, either for overlapping one-shots or for a single looping
 * clip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// BGM・SEの再生
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// 音の種類。名前はResources/Sound/以下のファイル名
        /// </summary>
        public enum AudioData
        {
            ButtonSelect,
            AutoSelect,
            QuestionCorrect,
            QuestionIncorrect,
            FireworksExplosion1,
            FireworksExplosion3,
            MiniGame,
            ResulSE16,
            Timeup,
        }

        const string SOUND_PATH = "Sound/";

        static SoundManager s_instance;

        /// <summary>
        /// インスタンス。無ければシーンをまたいで残るオブジェクトに作る
        /// </summary>
        public static SoundManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    GameObject obj = new GameObject("SoundManager");
                    // Survives scene loads, so the cached clips and the playing BGM carry over
                    // between scenes.
                    DontDestroyOnLoad(obj);
                    s_instance = obj.AddComponent<SoundManager>();
                }
                return s_instance;
            }
        }

        AudioSource m_bgmSource;
        AudioSource m_seSource;
        readonly Dictionary<AudioData, AudioClip> m_clips = new Dictionary<AudioData, AudioClip>();

        /// <summary>再生中のBGM（無ければnull）</summary>
        public AudioData? CurrentBGM { get; private set; }

        /// <summary>最後に鳴らしたSE（無ければnull）</summary>
        public AudioData? LastSE { get; private set; }

        AudioSource BgmSource
        {
            get
            {
                if (m_bgmSource == null)
                {
                    m_bgmSource = gameObject.AddComponent<AudioSource>();
                    // Created on first use and set to loop once, so every BGM clip played through
                    // it repeats.
                    m_bgmSource.loop = true;
                }
                return m_bgmSource;
            }
        }

        AudioSource SeSource
        {
            get
            {
                if (m_seSource == null)
                {
                    m_seSource = gameObject.AddComponent<AudioSource>();
                }
                return m_seSource;
            }
        }

        AudioClip GetClip(AudioData data)
        {
            AudioClip clip;
            // A null cached clip is looked up again, so a missing file is retried on each call.
            // The path comes from the enum name; for example, Timeup loads Sound/Timeup.
            if (!m_clips.TryGetValue(data, out clip) || clip == null)
            {
                clip = Resources.Load<AudioClip>(SOUND_PATH + data.ToString());
                m_clips[data] = clip;
            }
            return clip;
        }

        /// <summary>
        /// BGMを再生（同じBGMが鳴っていればそのまま）
        /// </summary>
        public void PlayBGM(AudioData data)
        {
            // The same track already playing returns without restarting; if that track was
            // stopped, it starts again from the beginning.
            if (CurrentBGM == data && BgmSource.isPlaying)
            {
                return;
            }
            BgmSource.Stop();
            BgmSource.clip = GetClip(data);
            BgmSource.Play();
            CurrentBGM = data;
        }

        /// <summary>
        /// BGMを止める
        /// </summary>
        public void StopBGM()
        {
            // Reads the field rather than the property, so stopping before any BGM was played does
            // not create an AudioSource.
            if (m_bgmSource != null)
            {
                m_bgmSource.Stop();
            }
            CurrentBGM = null;
        }

        /// <summary>
        /// SEを再生
        /// </summary>
        /// <param name="data">SE</param>
        /// <param name="loop">繰り返すか</param>
        public void PlaySE(AudioData data, bool loop = false)
        {
            AudioClip clip = GetClip(data);
            // Recorded even when the clip failed to load.
            LastSE = data;
            if (loop)
            {
                // A looping SE takes over the source's clip, so a new looping SE stops the
                // previous one, while PlayOneShot sounds play alongside it.
                SeSource.Stop();
                SeSource.clip = clip;
                SeSource.loop = true;
                SeSource.Play();
            }
            else if (clip != null)
            {
                SeSource.PlayOneShot(clip);
            }
        }
    }
}
