/*
 * Static cache that loads prefabs from Resources by key and records every instance created through
 * GetPrefab under the same key. Setup, GetPrefab and GetCommonPrefab all load through
 * GetOriginalPrefab. Teardown comes in three strengths: PopupClear destroys the instances but
 * keeps the prefab, Clear also forgets the prefab, and AllClear empties both dictionaries without
 * destroying anything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// プレハブの読み込みと生成。名前ごとにプレハブと生成したオブジェクトを覚えておき、まとめて解放する
    /// 名前はResources.Loadのパス（プレハブ表src/Resources/Prefabs.txtの名前）
    /// </summary>
    public static class ResourceAccessor
    {
        /// <summary>読み込んだプレハブ</summary>
        static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        /// <summary>生成したオブジェクト</summary>
        static readonly Dictionary<string, List<GameObject>> s_instances = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// プレハブを読み込んでおく
        /// </summary>
        public static void Setup(string key)
        {
            GetOriginalPrefab(key);
        }

        /// <summary>
        /// プレハブそのもの（生成しない）。無ければnull
        /// </summary>
        public static GameObject GetOriginalPrefab(string key)
        {
            GameObject prefab;
            // A cached entry that now compares equal to null is treated as a miss and loaded
            // again.
            if (s_prefabs.TryGetValue(key, out prefab) && prefab != null)
            {
                return prefab;
            }
            prefab = Resources.Load<GameObject>(key);
            // Failures are not cached, so a missing key is searched for in Resources again on
            // every call.
            if (prefab == null)
            {
                Debug.Log("ResourceAccessor: prefab not found: " + key);
                return null;
            }
            s_prefabs[key] = prefab;
            return prefab;
        }

        /// <summary>
        /// プレハブを親の下に生成する。無ければnull
        /// </summary>
        public static GameObject GetPrefab(string key, Transform parent)
        {
            GameObject prefab = GetOriginalPrefab(key);
            if (prefab == null)
            {
                return null;
            }
            // With worldPositionStays false, the instance keeps the prefab's local position,
            // rotation and scale under the parent.
            GameObject obj = Object.Instantiate(prefab, parent, false);
            List<GameObject> list;
            if (!s_instances.TryGetValue(key, out list))
            {
                list = new List<GameObject>();
                s_instances[key] = list;
            }
            list.Add(obj);
            return obj;
        }

        /// <summary>
        /// 共通部品のプレハブを生成する（親が無ければ呼び出し側で設定する）
        /// </summary>
        public static GameObject GetCommonPrefab(string key, Transform parent = null)
        {
            return GetPrefab(key, parent);
        }

        /// <summary>
        /// その名前で生成したオブジェクトが残っているか
        /// </summary>
        public static bool Exist(string key)
        {
            List<GameObject> list;
            if (!s_instances.TryGetValue(key, out list))
            {
                return false;
            }
            // Drops instances destroyed elsewhere before counting, so Exist turns false once all
            // of them are gone.
            list.RemoveAll(x => x == null);
            return list.Count > 0;
        }

        /// <summary>
        /// その名前で生成したオブジェクトを消し、プレハブも手放す
        /// </summary>
        public static void Clear(string key)
        {
            DestroyInstances(key);
            s_prefabs.Remove(key);
        }

        /// <summary>
        /// ポップアップを消す（プレハブは次も使うので持っておく）
        /// </summary>
        public static void PopupClear(string key)
        {
            DestroyInstances(key);
        }

        /// <summary>
        /// 全部手放す（シーン切替時）。生成したオブジェクトは切替までそのまま表示し、シーンと一緒に消える
        /// </summary>
        public static void AllClear()
        {
            // Instances are not destroyed here; afterwards Exist reports false for every key.
            s_instances.Clear();
            s_prefabs.Clear();
        }

        static void DestroyInstances(string key)
        {
            List<GameObject> list;
            if (!s_instances.TryGetValue(key, out list))
            {
                return;
            }
            foreach (GameObject obj in list)
            {
                if (obj != null)
                {
                    // Deactivated first because Destroy only takes effect later in the frame; this
                    // hides the object at once.
                    obj.SetActive(false);
                    Object.Destroy(obj);
                }
            }
            // The emptied list stays registered and is reused by the next GetPrefab call for this
            // key.
            list.Clear();
        }
    }
}
