/*
 * Loads the interior master table into a static dictionary keyed by item id and answers lookups
 * from it. The first read of Instance creates the single instance and parses CSV text from
 * DataManager, skipping three header lines and reading fixed columns from each row. FindForItemID,
 * GetList and GetClassificationNo then serve the rest of the program. GetClassificationNo turns a
 * Classification into the number that items carry in their classification field.
 */
using UnityEngine;
using System;
using BestHTTP;
using MiniJSON;
using System.Collections.Generic;
using System.IO;

namespace Project.Common
{
    public class InteriorManager {
        private static InteriorManager m_instance = null;
        /// <summary>
        /// Static, so it is filled once per run, by the first access to Instance.
        /// </summary>
        private static Dictionary<string, InteriorData.InteriorFormat> isDatas = new Dictionary<string, InteriorData.InteriorFormat>();

        public static InteriorManager Instance
        {
            get
            {
                if(m_instance == null)
                {
                    // m_instance is set before LoadData, so LoadData runs only once even if it
                    // throws part-way, and the rows added before the exception stay in isDatas.
                    m_instance = new InteriorManager();
                    LoadData();
                }
                return m_instance;
            }
        }
        private static void LoadData()
        {
            var data = DataManager.Instance.GetInteriorMaster("InteriorMaster");
            // When the master is missing, nothing is loaded and every lookup finds nothing.
            if (data)
            {
                var entities = new List<string[]>();
                StringReader reader = new StringReader(data.text);
                // Peek returns -1 at the end of the text, so every line, blank ones included, is
                // split on commas into a string array.
                while(reader.Peek() > -1)
                {
                    string line = reader.ReadLine();
                    entities.Add(line.Split(new char[] { ',' }));

                }

                // Rows 0 to 2 are headers. Each data row is read left to right through readPos and
                // needs at least 38 fields: 5 strings, 3 integers, category, 3 coded columns, 2
                // flags, the sale point pair, 8 coordinate pairs and 6 turn parts. A short row
                // throws IndexOutOfRangeException, and a non-integer in a numeric column throws
                // FormatException.
                for (var i = 3; i < entities.Count; i++)
                {
                    InteriorData.InteriorFormat isData = new InteriorData.InteriorFormat();

                    var readPos = 0;

                    isData.itemId               = entities[i][readPos++];
                    isData.groupID              = entities[i][readPos++];
                    isData.packID               = entities[i][readPos++];
                    isData.interiorName_jpn     = entities[i][readPos++];
                    isData.interiorName_eng     = entities[i][readPos++];
                    isData.rarity               = System.Int32.Parse(entities[i][readPos++]);
                    isData.displayOrder         = System.Int32.Parse(entities[i][readPos++]);
                    isData.idx                  = System.Int32.Parse(entities[i][readPos++]);
                    // The raw number goes through GetCategory, so values outside 1 to 4 become
                    // NewItem.
                    isData.category             = GetCategory(System.Int32.Parse(entities[i][readPos++]));
                    // Classification, direction and action are converted from their raw strings by
                    // InteriorFormat's own helpers.
                    isData.classification       = InteriorData.InteriorFormat.GetClassification(entities[i][readPos++]);
                    isData.direction            = InteriorData.InteriorFormat.GetDirection(entities[i][readPos++]);
                    isData.action               = InteriorData.InteriorFormat.GetAction(entities[i][readPos++]);

                    isData.isPedestal           = System.Int32.Parse(entities[i][readPos++]);
                    isData.isOrnament           = System.Int32.Parse(entities[i][readPos++]);

                    isData.salePointType        = entities[i][readPos++];
                    isData.salePointNum         = System.Int32.Parse(entities[i][readPos++]);
                    // Vector2Int is a struct, so each assignment to a field stores a copy, and
                    // reusing parseV2 for the next pair leaves the earlier fields unchanged.
                    Vector2Int parseV2          = new Vector2Int();

                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.sizeFix              = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.hitFix               = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.originPosFix         = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.startPosFix          = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.sizeFluc             = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.hitFluc              = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.originPosFluc        = parseV2;
                    parseV2.x                   = System.Int32.Parse(entities[i][readPos++]);
                    parseV2.y                   = System.Int32.Parse(entities[i][readPos++]);
                    isData.startPosFluc         = parseV2;

                    // Six values, kept in column order from the last six fields read.
                    isData.turnParts = new List<int>();
                    isData.turnParts.Add(System.Int32.Parse(entities[i][readPos++]));
                    isData.turnParts.Add(System.Int32.Parse(entities[i][readPos++]));
                    isData.turnParts.Add(System.Int32.Parse(entities[i][readPos++]));
                    isData.turnParts.Add(System.Int32.Parse(entities[i][readPos++]));
                    isData.turnParts.Add(System.Int32.Parse(entities[i][readPos++]));
                    isData.turnParts.Add(System.Int32.Parse(entities[i][readPos++]));


                    // Keyed by the first column, which is also itemId. A repeated key makes
                    // Dictionary.Add throw ArgumentException.
                    isDatas.Add(entities[i][0], isData);

                }
            }
        }

        static InteriorData.Category GetCategory(int value)
        {
            // NewItem is the result for any value without a case.
            InteriorData.Category parseValue = InteriorData.Category.NewItem;

            switch (value)
            {
                case 1:
                    parseValue = InteriorData.Category.Furniture;
                    break;
                case 2:
                    parseValue = InteriorData.Category.Sundries;
                    break;
                case 3:
                    parseValue = InteriorData.Category.Wall;
                    break;
                case 4:
                    parseValue = InteriorData.Category.Rug;
                    break;
                default:
                    break;
            }

            return parseValue;
        }

        public InteriorData.InteriorFormat FindForItemID(string itemID)
        {
            // An unknown id gives null rather than an exception.
            InteriorData.InteriorFormat isData = null;
            if(isDatas.ContainsKey(itemID))
            {
                isData = isDatas[itemID];
            }
            return isData;
        }

        public List<InteriorData.InteriorFormat> GetList() {
            // A new list is built on each call, so callers can change it without touching isDatas.
            // Its order is the dictionary's enumeration order.
            return new List<InteriorData.InteriorFormat>(isDatas.Values);
        }

        public int GetClassificationNo(InteriorData.Classification type) {

            // These numbers are compared with Item.classification in
            // InteriorListController.SetupTableData_Classification. Non, or any value without a
            // case, gives -1.
            switch(type) {
                case InteriorData.Classification.Table:
                    return 110;
                case InteriorData.Classification.Chair:
                    return 120;
                case InteriorData.Classification.ShelfCloset:
                    return 130;
                case InteriorData.Classification.Electronics:
                    return 140;
                case InteriorData.Classification.Proof:
                    return 150;
                case InteriorData.Classification.Bed:
                    return 160;
                case InteriorData.Classification.FurnitureOthers:
                    return 190;
                case InteriorData.Classification.Ornament:
                    return 210;
                case InteriorData.Classification.Food:
                    return 220;
                case InteriorData.Classification.Plants:
                    return 230;
                case InteriorData.Classification.Clothing:
                    return 240;
                case InteriorData.Classification.Music:
                    return 250;
                case InteriorData.Classification.SportsOutdoor:
                    return 260;
                case InteriorData.Classification.Toy:
                    return 270;
                case InteriorData.Classification.OthersOther:
                    return 290;
                case InteriorData.Classification.Window:
                    return 310;
                case InteriorData.Classification.Door:
                    return 320;
                case InteriorData.Classification.Wallpaper:
                    return 330;
                case InteriorData.Classification.WallAppliances:
                    return 340;
                case InteriorData.Classification.WallGoods:
                    return 350;
                case InteriorData.Classification.WallOther:
                    return 390;
                case InteriorData.Classification.Rugs:
                    return 410;
                case InteriorData.Classification.FloorPanel:
                    return 420;
                default:
                    return -1;
            }
        }
    }
}
