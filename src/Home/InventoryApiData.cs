using System.Collections.Generic;
using UnityEngine;
using Project.Common;

namespace Project.MarineAquariumHome
{
    /// <summary>
    /// 所持品データ(家具とコレクション)
    /// </summary>
    public class InventoryApiData : MonoBehaviour
    {
        // 所持家具
        public List<Item> isHaveFurnitures = new List<Item>();
        // 新しく手に入れた家具
        public List<Item> isNewHaveFurnitures = new List<Item>();
        // コレクション
        public List<Project.Home.CollectionData> isCollectionDatas = new List<Project.Home.CollectionData>();
    }
}
