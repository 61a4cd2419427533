/*
 * Spawns up to three small figures on interior squares that have no floor furniture hit and moves
 * them one square at a time. Create picks distinct random free squares and builds UI objects under
 * isInteriorView.isSelf. Update then tries one random orthogonal step per figure each second,
 * skipping blocked or occupied squares. Delete, which also runs on destroy, removes them all.
 * isInteriorView must be set before Create.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 店舗の中を歩くミニキャラ。家具の無い床のマスを1秒に1マスずつ歩く
    /// </summary>
    public class MiniCharaController : MonoBehaviour
    {
        // 歩く床(InteriorControllerが設定する)
        public InteriorView isInteriorView;

        // 出すキャラの数
        private const int CHARA_NUM = 3;
        // 1マス歩く時間(秒)
        private const float STEP_TIME = 1.0f;
        // マスの大きさ(表示上)
        private const float CELL_SIZE = 40.0f;

        /// <summary>
        /// One figure: its UI object and its current square in grid coordinates.
        /// </summary>
        private class Chara
        {
            public RectTransform isRectTransform;
            public Vector2Int isPoint;
        }

        private List<Chara> m_charas = new List<Chara>();
        /// <summary>
        /// Time since the last step, in seconds.
        /// </summary>
        private float m_time;

        /// <summary>
        /// 空いている床のマスにキャラを出す
        /// </summary>
        public void Create()
        {
            List<Vector2Int> free = GetFreeCells();
            // Removing each picked square keeps figures on different squares; with fewer than
            // three free squares fewer figures appear, and none when there are zero.
            for (int i = 0; i < CHARA_NUM && free.Count > 0; i++)
            {
                int index = Random.Range(0, free.Count);
                Chara chara = new Chara();
                chara.isPoint = free[index];
                free.RemoveAt(index);

                GameObject obj = new GameObject("MiniChara" + i, typeof(RectTransform));
                chara.isRectTransform = obj.GetComponent<RectTransform>();
                chara.isRectTransform.SetParent(isInteriorView.isSelf, false);
                // Bottom-left pivot puts a figure's corner at its square's origin, e.g. square
                // (2,3) gives anchored position (80,120) with 40-unit squares.
                chara.isRectTransform.pivot = Vector2.zero;
                chara.isRectTransform.sizeDelta = new Vector2(CELL_SIZE, CELL_SIZE);
                obj.AddComponent<Image>().raycastTarget = false;
                SetPosition(chara);
                m_charas.Add(chara);
            }
            // Reset so the first step comes a full second after creation.
            m_time = 0;
        }

        /// <summary>
        /// キャラを全て消す
        /// </summary>
        public void Delete()
        {
            foreach (Chara chara in m_charas)
            {
                Destroy(chara.isRectTransform.gameObject);
            }
            // Cleared so Update stops and a later Create starts from an empty list.
            m_charas.Clear();
        }

        void OnDestroy()
        {
            Delete();
        }

        void Update()
        {
            // Nothing to move before Create or after Delete.
            if (m_charas.Count == 0)
            {
                return;
            }
            m_time += Time.deltaTime;
            if (m_time < STEP_TIME)
            {
                return;
            }
            // Subtracting keeps the leftover time, e.g. 1.3 s leaves 0.3 s, so steps keep a
            // one-second rhythm; at most one step runs per frame.
            m_time -= STEP_TIME;

            Vector2Int[] steps = new Vector2Int[] { new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1) };
            foreach (Chara chara in m_charas)
            {
                Vector2Int next = chara.isPoint + steps[Random.Range(0, steps.Length)];
                // A figure whose random step lands off the grid, on furniture or on another figure
                // stays put this second; figures move in list order, so each one checks the
                // already-updated squares of those before it.
                if (IsFree(next) && !m_charas.Exists(x => x.isPoint == next))
                {
                    chara.isPoint = next;
                    SetPosition(chara);
                }
            }
        }

        private void SetPosition(Chara chara)
        {
            chara.isRectTransform.anchoredPosition = new Vector2(chara.isPoint.x * CELL_SIZE, chara.isPoint.y * CELL_SIZE);
        }

        /// <summary>
        /// 床に家具が無いマスか
        /// </summary>
        private bool IsFree(Vector2Int point)
        {
            // Rows are indexed by y and each row maps x to a cell, so rows may have gaps; a
            // missing cell counts as blocked.
            if (point.y < 0 || point.y >= isInteriorView.isCells.Count || !isInteriorView.isCells[point.y].ContainsKey(point.x))
            {
                return false;
            }
            return !isInteriorView.isCells[point.y][point.x].isHits[InteriorData.InteriorFormat.HitLevel.FurnitureFloor];
        }

        private List<Vector2Int> GetFreeCells()
        {
            List<Vector2Int> result = new List<Vector2Int>();
            for (int y = 0; y < isInteriorView.isCells.Count; y++)
            {
                foreach (int x in isInteriorView.isCells[y].Keys)
                {
                    Vector2Int point = new Vector2Int(x, y);
                    if (IsFree(point))
                    {
                        result.Add(point);
                    }
                }
            }
            return result;
        }
    }
}
