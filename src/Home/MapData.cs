/*
 * Holds a shop's interior (wall, floor, extension count and placed furniture) and converts it to
 * and from the Base64 UTF-8 text exchanged with the server. SetMapData decodes the text and parses
 * it into a fresh grid of cells keyed by origin square. Only when every entry parses does it
 * replace the current fields and record per-ID furniture counts as the saved baseline. Edits go
 * through ClearArrangements and AddArrangement, and GetData rebuilds the plain text. BackupToDiff
 * compares current counts with the baseline, encodes the data and makes the current counts the new
 * baseline.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Project.Common;

namespace Project.Home
{
    /// <summary>
    /// 店舗の内装データ(壁紙、床、家具の配置)。
    /// サーバーとは "V1,拡張数,壁紙ID,床ID,家具,家具,..." をエンコードした文字列でやり取りする。
    /// 家具は "ID:X:Y:向き"、台の上に置いた家具は親の後ろに "/" でつなぐ
    /// </summary>
    public class MapData
    {
        /// <summary>
        /// Written as the first field by GetData and required as the first field by SetMapData,
        /// which rejects data with any other first field.
        /// </summary>
        private const string VERSION = "V1";

        /// <summary>
        /// 置いた家具1つ
        /// </summary>
        public class Arrangement
        {
            public string isId = string.Empty;
            public Vector2Int isPoints;
            /// <summary>
            /// Stored in the text as its integer value and cast back on read, so the enum's numeric
            /// values are part of the saved format.
            /// </summary>
            public InteriorData.InteriorFormat.Direction isDirection = InteriorData.InteriorFormat.Direction.Front;
            // 台の上に置いた家具
            public List<Arrangement> isChilds = new List<Arrangement>();
        }

        /// <summary>
        /// 1マス分(そのマスを起点に置いた家具)
        /// </summary>
        public class Cell
        {
            public List<Arrangement> isArrangements = new List<Arrangement>();
        }

        /// <summary>
        /// 前回の保存からの差分
        /// </summary>
        public class Diff
        {
            // 新しく置いた家具の数(ID毎)
            public Dictionary<string, int> isAdd = new Dictionary<string, int>();
            // 片付けた家具の数(ID毎)
            public Dictionary<string, int> isRemove = new Dictionary<string, int>();
            // 保存する内装データ(エンコード済み)
            public string isData = string.Empty;
        }

        // 壁紙
        public string isWall = string.Empty;
        // 床
        public string isFloor = string.Empty;
        // 店舗の拡張数
        public int isExtension;
        // 家具の配置(キーは起点のマス Y * 1000 + X)
        public Dictionary<int, Cell> isArrangements = new Dictionary<int, Cell>();

        // 前回保存時の家具の数(ID毎)
        private Dictionary<string, int> m_backup = new Dictionary<string, int>();

        /// <summary>
        /// 内装データの文字列をサーバー保存用にエンコードする
        /// </summary>
        public static string InteriorDataEncode(string inData)
        {
            // Plain UTF-8 bytes to Base64; SetMapData reverses this with FromBase64String and then
            // UTF8.GetString.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(inData));
        }

        /// <summary>
        /// エンコードされた内装データを読み込む。読めないデータならfalseを返し、今のデータは変えない
        /// </summary>
        public bool SetMapData(string inBase, int isStoreExtension)
        {
            string data;
            try
            {
                // Only a FormatException from bad Base64 is caught here; it returns false before
                // anything has been changed.
                data = Encoding.UTF8.GetString(Convert.FromBase64String(inBase));
            }
            catch (FormatException)
            {
                return false;
            }

            // Fields 0 to 3 are version, extension, wall and floor, and each later field is one
            // top-level piece with its children. parts[1] is not read: isExtension comes from the
            // isStoreExtension argument instead.
            string[] parts = data.Split(',');
            if (parts.Length < 4 || parts[0] != VERSION)
            {
                return false;
            }

            // Built in a local map so that a parse failure part way through leaves isArrangements
            // as it was.
            Dictionary<int, Cell> arrangements = new Dictionary<int, Cell>();
            for (int i = 4; i < parts.Length; i++)
            {
                // Empty fields, such as one after a trailing comma, are skipped instead of failing
                // the load.
                if (parts[i].Length == 0)
                {
                    continue;
                }
                // The first segment is the parent piece and each segment after a "/" becomes one
                // of its children; for "a:1:2:0/b:1:2:0" piece a gets b as its only child.
                string[] items = parts[i].Split('/');
                Arrangement parent = ParseArrangement(items[0]);
                if (parent == null)
                {
                    return false;
                }
                for (int c = 1; c < items.Length; c++)
                {
                    Arrangement child = ParseArrangement(items[c]);
                    if (child == null)
                    {
                        return false;
                    }
                    parent.isChilds.Add(child);
                }
                // Only the parent is keyed into a cell; children live inside the parent and get no
                // cell entry of their own.
                AddArrangement(arrangements, parent);
            }

            isWall = parts[2];
            isFloor = parts[3];
            isExtension = isStoreExtension;
            isArrangements = arrangements;
            // The loaded state becomes the baseline, so the next BackupToDiff reports only changes
            // made after this load.
            m_backup = CountItems();
            return true;
        }

        private static Arrangement ParseArrangement(string inText)
        {
            // Needs exactly four colon-separated values with integer X, Y and direction, otherwise
            // it returns null and SetMapData fails; "a:3:2:1" gives ID a at (3,2) with the
            // direction cast from 1.
            string[] values = inText.Split(':');
            int x, y, direction;
            if (values.Length != 4 || !int.TryParse(values[1], out x) || !int.TryParse(values[2], out y) || !int.TryParse(values[3], out direction))
            {
                return null;
            }
            Arrangement result = new Arrangement();
            result.isId = values[0];
            result.isPoints = new Vector2Int(x, y);
            result.isDirection = (InteriorData.InteriorFormat.Direction)direction;
            return result;
        }

        private static void AddArrangement(Dictionary<int, Cell> inArrangements, Arrangement inArrangement)
        {
            // Row-major key, e.g. square (3,2) gives 2*1000+3 = 2003; several pieces with the same
            // origin share one Cell.
            int key = inArrangement.isPoints.y * 1000 + inArrangement.isPoints.x;
            Cell cell;
            if (!inArrangements.TryGetValue(key, out cell))
            {
                cell = new Cell();
                inArrangements.Add(key, cell);
            }
            cell.isArrangements.Add(inArrangement);
        }

        /// <summary>
        /// 家具の配置を全て消す(壁紙と床は残す)
        /// </summary>
        public void ClearArrangements()
        {
            // Swaps in a new dictionary instead of clearing the old one; m_backup is untouched, so
            // the next diff counts every earlier piece as removed unless it is added again.
            isArrangements = new Dictionary<int, Cell>();
        }

        /// <summary>
        /// 家具を1つ置く
        /// </summary>
        public void AddArrangement(Arrangement inArrangement)
        {
            // Delegates to the static overload on the live map, using the same origin-square key
            // as loading.
            AddArrangement(isArrangements, inArrangement);
        }

        /// <summary>
        /// エンコード前の内装データ
        /// </summary>
        public string GetData()
        {
            StringBuilder builder = new StringBuilder();
            // Writes the current isExtension, so saved text carries the extension count even
            // though SetMapData takes it from its argument.
            builder.Append(VERSION).Append(',').Append(isExtension).Append(',').Append(isWall).Append(',').Append(isFloor);
            // Pieces come out in dictionary enumeration order; a comma precedes each parent and a
            // slash each child, the inverse of the splits in SetMapData.
            foreach (Cell cell in isArrangements.Values)
            {
                foreach (Arrangement ar in cell.isArrangements)
                {
                    builder.Append(',');
                    AppendArrangement(builder, ar);
                    foreach (Arrangement child in ar.isChilds)
                    {
                        builder.Append('/');
                        AppendArrangement(builder, child);
                    }
                }
            }
            return builder.ToString();
        }

        private static void AppendArrangement(StringBuilder builder, Arrangement ar)
        {
            // Produces "ID:X:Y:direction", the same four fields ParseArrangement expects.
            builder.Append(ar.isId).Append(':').Append(ar.isPoints.x).Append(':').Append(ar.isPoints.y).Append(':').Append((int)ar.isDirection);
        }

        /// <summary>
        /// 置いてある家具の数(ID毎、台の上の家具も含む)
        /// </summary>
        private Dictionary<string, int> CountItems()
        {
            // Counts each parent and each of its children once; only one level of children is
            // visited.
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (Cell cell in isArrangements.Values)
            {
                foreach (Arrangement ar in cell.isArrangements)
                {
                    CountUp(result, ar.isId);
                    foreach (Arrangement child in ar.isChilds)
                    {
                        CountUp(result, child.isId);
                    }
                }
            }
            return result;
        }

        private static void CountUp(Dictionary<string, int> inCount, string inId)
        {
            int num;
            // A missing ID leaves num at 0, so the first occurrence stores 1.
            inCount.TryGetValue(inId, out num);
            inCount[inId] = num + 1;
        }

        /// <summary>
        /// 前回の保存からの差分を作り、今のデータを保存済みとして覚える
        /// </summary>
        public Diff BackupToDiff()
        {
            Diff diff = new Diff();
            // Example: baseline {a:2} and now {a:1, b:1} give isAdd {b:1} and isRemove {a:1}.
            Dictionary<string, int> now = CountItems();
            // IDs whose count rose since the baseline go to isAdd with the increase; IDs absent
            // from the baseline count as 0 before.
            foreach (var pair in now)
            {
                int before;
                m_backup.TryGetValue(pair.Key, out before);
                if (pair.Value > before)
                {
                    diff.isAdd.Add(pair.Key, pair.Value - before);
                }
            }
            // The second pass walks the baseline to catch IDs that dropped or vanished, counting
            // vanished ones as 0 now.
            foreach (var pair in m_backup)
            {
                int after;
                now.TryGetValue(pair.Key, out after);
                if (pair.Value > after)
                {
                    diff.isRemove.Add(pair.Key, pair.Value - after);
                }
            }
            diff.isData = InteriorDataEncode(GetData());
            // Calling this commits the current counts, so a second call with no edits in between
            // returns empty add and remove maps.
            m_backup = now;
            return diff;
        }
    }
}
