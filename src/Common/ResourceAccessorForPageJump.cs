/*
 * Creates and removes at most one instance per home page type. GetPagePrefab maps the type to a
 * Resources name through a fixed table and loads the prefab on every call. Before instantiating,
 * it destroys any page already tracked for that type, so s_pages holds one entry per type at most.
 * Clear removes both the page and its tracking entry, and it is safe to call when no page exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Project.Home;

namespace Project.Common
{
    /// <summary>
    /// ホームのページ（メニュー・ヘルプ・設定など）のプレハブの生成と解放
    /// </summary>
    public static class ResourceAccessorForPageJump
    {
        /// <summary>
        /// ページごとのプレハブ名（無いページはnull）
        /// </summary>
        static readonly Dictionary<HomeManager.PageType, string> s_pageNames = new Dictionary<HomeManager.PageType, string>()
        {
            { HomeManager.PageType.Home, "root_home_layout_root" },
            { HomeManager.PageType.Map, "root_map_layout_root" },
            { HomeManager.PageType.Study, "root_study_chart_layout_root" },
            { HomeManager.PageType.Story, "root_episode_select_layout_root" },
            { HomeManager.PageType.Training, "root_training_select_layout_root" },
            { HomeManager.PageType.Collection, "root_collection_layout_root" },
            { HomeManager.PageType.Interior, "root_interior_layout_root" },
            { HomeManager.PageType.Purchase, "root_charges_layout_root" },
            { HomeManager.PageType.Menu, "root_menu_layout_root" },
            { HomeManager.PageType.Help, "root_menu_layout_root" },
            { HomeManager.PageType.Contact, "root_contact_layout_root" },
            { HomeManager.PageType.Vocabulary, "root_vocabulary_book_layout_root" },
            { HomeManager.PageType.Sentence, "root_sayit_book_layout_root" },
        };

        /// <summary>生成したページ</summary>
        static readonly Dictionary<HomeManager.PageType, GameObject> s_pages = new Dictionary<HomeManager.PageType, GameObject>();

        /// <summary>
        /// ページのプレハブ名（無ければnull）
        /// </summary>
        public static string GetPageName(HomeManager.PageType type)
        {
            string name;
            // Types missing from the table return null, and GetPagePrefab then creates nothing.
            return s_pageNames.TryGetValue(type, out name) ? name : null;
        }

        /// <summary>
        /// ページを親の下に生成する。プレハブの無いページはnull
        /// </summary>
        public static GameObject GetPagePrefab(HomeManager.PageType type, Transform parent)
        {
            string name = GetPageName(type);
            if (name == null)
            {
                return null;
            }
            // Prefabs are not cached here, so each call goes to Resources.Load; a failed load
            // returns null and leaves any existing page of this type in place.
            GameObject prefab = Resources.Load<GameObject>(name);
            if (prefab == null)
            {
                return null;
            }
            // The old page of this type is destroyed only after the new prefab has loaded, just
            // before its replacement is created.
            Clear(type);
            GameObject obj = Object.Instantiate(prefab, parent, false);
            s_pages[type] = obj;
            return obj;
        }

        /// <summary>
        /// ページを消す
        /// </summary>
        public static void Clear(HomeManager.PageType type)
        {
            GameObject obj;
            if (s_pages.TryGetValue(type, out obj))
            {
                // A page already destroyed by other code leaves a null entry, which is removed
                // without calling Destroy.
                if (obj != null)
                {
                    // Deactivated first so the page disappears at once, since Destroy completes
                    // later in the frame.
                    obj.SetActive(false);
                    Object.Destroy(obj);
                }
                s_pages.Remove(type);
            }
        }
    }
}
