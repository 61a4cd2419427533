/*
 * Keeps favourite word ids and favourite sentence ids in two in-memory sets. Each add or delete
 * coroutine changes its set at once, then waits one frame through Done and clears
 * IsCoroutineGuard. The guard is only cleared here, so a caller raises it before starting one of
 * these coroutines and sees it drop when the coroutine completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// Say It ブック（単語帳・例文帳）のお気に入り管理
    /// </summary>
    public class SayItBookController : MonoBehaviour
    {
        /// <summary>
        /// お気に入りの追加・削除の処理中か（二重送信防止。処理が終わると解除する）
        /// </summary>
        public bool IsCoroutineGuard { get; set; }

        private readonly HashSet<int> m_favoriteWords = new HashSet<int>();
        private readonly HashSet<int> m_favoriteSentences = new HashSet<int>();

        /// <summary>
        /// 単語をお気に入りに追加
        /// </summary>
        public IEnumerator WordAdd(int id)
        {
            // Sets make these idempotent: adding an id twice or deleting an absent one changes
            // nothing but still clears the guard.
            m_favoriteWords.Add(id);
            yield return Done();
        }

        /// <summary>
        /// 単語をお気に入りから削除
        /// </summary>
        public IEnumerator WordDel(int id)
        {
            m_favoriteWords.Remove(id);
            yield return Done();
        }

        /// <summary>
        /// 例文をお気に入りに追加
        /// </summary>
        public IEnumerator SentenceAdd(int id)
        {
            m_favoriteSentences.Add(id);
            yield return Done();
        }

        /// <summary>
        /// 例文をお気に入りから削除
        /// </summary>
        public IEnumerator SentenceDel(int id)
        {
            m_favoriteSentences.Remove(id);
            yield return Done();
        }

        private IEnumerator Done()
        {
            // The one-frame wait keeps the guard up through the current frame, so a second tap in
            // that frame is still blocked.
            yield return null;
            IsCoroutineGuard = false;
        }
    }
}
