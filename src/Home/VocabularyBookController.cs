/*
 * Adds an AudioSource in Awake when the object lacks one, so the component exists early in the
 * object's life.
 */
using UnityEngine;

namespace Project.Home
{
    /// <summary>
    /// 単語帳画面。単語の発音はこのオブジェクトのAudioSourceで再生する
    /// </summary>
    public class VocabularyBookController : MonoBehaviour
    {
        private void Awake()
        {
            if (GetComponent<AudioSource>() == null)
            {
                gameObject.AddComponent<AudioSource>();
            }
        }
    }
}
