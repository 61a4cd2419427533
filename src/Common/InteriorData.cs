/*
 * Describes interior items: enums for category, classification and icon use, plus a serializable
 * per-item record, InteriorFormat, whose static helpers turn string codes from data into enum
 * values. Instance methods on a record pick a size or hit footprint for a facing and test which
 * facings the item allows, treating the Direction field as a set of bit flags. Classification is
 * the hub: GetClassification produces it from a three-digit code, and GetClassificationName and
 * GetHitLevel derive a Japanese display label and a collision layer from it. The list cells below
 * read a record's Action through InteriorManager to decide whether to show an action mark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Project.Common
{
    /// <summary>
    /// Holds no state of its own; every member is a nested type.
    /// </summary>
    public class InteriorData
    {
        /// <summary>
        /// Top-level grouping of items; no method in this file reads it, it is only stored in
        /// InteriorFormat.category.
        /// </summary>
        public enum Category
        {
            NewItem = 0,
            Furniture = 1,
            Sundries = 2,
            Wall = 3,
            Rug = 4,
            Myset = 5
        }

        /// <summary>
        /// Its integers are independent of the string codes GetClassification parses: "110" gives
        /// Table, which is 1. A new member needs a case there, a label in GetClassificationName and
        /// a layer in GetHitLevel, or it falls into their default branches.
        /// </summary>
        public enum Classification
        {
            Non = 0,
            Table = 1,
            Chair = 2,
            ShelfCloset = 3,
            Electronics = 4,
            Proof = 5,
            Bed = 6,
            FurnitureOthers = 7,
            ElectronicsSundries = 8,
            /// <summary>
            /// Food = 9 comes before Ornament = 10 here, while the parsed codes put Ornament at
            /// "210" and Food at "220"; the two orders are not tied to each other.
            /// </summary>
            Food = 9,
            Ornament = 10,
            Plants = 11,
            Clothing = 12,
            Music = 13,
            SportsOutdoor = 14,
            Toy = 15,
            OthersOther = 16,
            Window = 17,
            Door = 18,
            Wallpaper = 19,
            WallAppliances = 20,
            WallGoods = 21,
            WallOther = 22,
            Rugs = 23,
            FloorPanel = 24
        }

        /// <summary>
        /// Decides what a tap on a list cell does: Edit sends the itemId to ShopEditManager's view
        /// event, and Inventory opens the item detail popup.
        /// </summary>
        public enum IconType
        {
            Inventory = 0,
            Edit = 1
        }

        /// <summary>
        /// One interior item's record. Serializable lets Unity serialize its public fields. The
        /// defaults are empty strings, -1 and zero vectors, and the zero vectors matter because the
        /// size lookups treat an all-zero Fluc vector as not set.
        /// </summary>
        [Serializable]
        public class InteriorFormat
        {
            /// <summary>
            /// GetAction parses "1" to "3" into these members. The cells show their action mark
            /// only when the value is above Non, so every member except Non turns the mark on.
            /// </summary>
            public enum Action
            {
                Non = 0,
                Sit = 1,
                Watch = 2,
                Heart = 3
            }

            /// <summary>
            /// A bit set, though not marked [Flags]: Front = 1, Back = 2, Right = 4, Left = 8.
            /// Every other member is an OR of those bits, so FrontLeft = 1 | 8 = 9 and
            /// FrontBackLeftRight = 15. DirectionEnable depends on this layout.
            /// </summary>
            public enum Direction
            {
                Non = 0,
                Front = 1,
                Back = 2,
                FrontBack = 3,
                Right = 4,
                FrontRight = 5,
                BackRight = 6,
                FrontBackRight = 7,
                Left = 8,
                FrontLeft = 9,
                BackLeft = 10,
                FrontBackLeft = 11,
                LeftRight = 12,
                FrontLeftRight = 13,
                BackLeftRight = 14,
                FrontBackLeftRight = 15
            }

            /// <summary>
            /// GetHitLevel derives this collision layer from a classification; it never returns
            /// FurnitureUp.
            /// </summary>
            public enum HitLevel
            {
                Non = 0,
                FloorUp = 1,
                FurnitureFloor = 2,
                FurnitureWall = 3,
                FurnitureUp = 4
            }

            /// <summary>
            /// Nothing in this file links these members to the turnParts list, which stores plain
            /// ints.
            /// </summary>
            public enum TurnParts
            {
                a = 0,
                b = 1,
                c = 2,
                d = 3,
                e = 4,
                f = 5
            }

            public string itemId = string.Empty;

            public string groupID = string.Empty;

            public string packID = string.Empty;

            /// <summary>
            /// There is one name field per language, and nothing in this file chooses between them.
            /// </summary>
            public string interiorName_jpn = string.Empty;

            public string interiorName_eng = string.Empty;

            public int rarity = -1;

            public int displayOrder = -1;

            public int idx = -1;

            public Category category;

            public Classification classification;

            public string salePointType = string.Empty;

            public int salePointNum = -1;

            /// <summary>
            /// The Fix vectors serve the Front and Back facings: GetImage reads sizeFix and
            /// GetHitSize reads hitFix. No method here reads originPosFix or startPosFix.
            /// </summary>
            public Vector2Int sizeFix = Vector2Int.zero;

            public Vector2Int hitFix = Vector2Int.zero;

            public Vector2Int originPosFix = Vector2Int.zero;

            public Vector2Int startPosFix = Vector2Int.zero;

            /// <summary>
            /// The Fluc vectors are the Left and Right alternatives. While one stays at (0,0),
            /// GetImage or GetHitSize falls back to the matching Fix vector, so an item that looks
            /// the same from every side needs only its Fix values filled.
            /// </summary>
            public Vector2Int sizeFluc = Vector2Int.zero;

            public Vector2Int hitFluc = Vector2Int.zero;

            public Vector2Int originPosFluc = Vector2Int.zero;

            public Vector2Int startPosFluc = Vector2Int.zero;

            /// <summary>
            /// Stored as ints rather than bools, and no method here reads them.
            /// </summary>
            public int isPedestal;

            public int isOrnament;

            /// <summary>
            /// The facings this item allows, as a bit set tested by DirectionEnable. With Non (0),
            /// every test returns false.
            /// </summary>
            public Direction direction;

            /// <summary>
            /// Starts as an empty list rather than null, so a fresh record can be iterated without
            /// a check.
            /// </summary>
            public List<int> turnParts = new List<int>();

            public Action action = Action.Non;

            /// <summary>
            /// Returns the image size for one facing. Front and Back use sizeFix. Left and Right
            /// use sizeFluc unless both of its components are 0, and then sizeFix. Combined facings
            /// such as FrontLeft, and Non, match no case and return (0,0). Example: with sizeFix
            /// (2,1) and sizeFluc (0,0), Left gives (2,1); with sizeFluc (1,2), Left gives (1,2).
            /// </summary>
            public Vector2Int GetImage(Direction inDirection)
            {
                Vector2Int result = default(Vector2Int);
                switch (inDirection)
                {
                case Direction.Front:
                    result = sizeFix;
                    break;
                case Direction.Back:
                    result = sizeFix;
                    break;
                case Direction.Left:
                    result = sizeFluc;
                    // Only an all-zero vector counts as unset, so (0,3) is returned unchanged.
                    if (sizeFluc.x == 0 && sizeFluc.y == 0)
                    {
                        result = sizeFix;
                    }
                    break;
                case Direction.Right:
                    result = sizeFluc;
                    if (sizeFluc.x == 0 && sizeFluc.y == 0)
                    {
                        result = sizeFix;
                    }
                    break;
                // FrontBack leaves result at the default (0,0), the same as any member not listed.
                case Direction.FrontBack:
                    break;
                }
                return result;
            }

            /// <summary>
            /// Mirrors GetImage's selection but reads hitFix and hitFluc instead. Example: with
            /// hitFix (3,2) and hitFluc (2,3), Right gives (2,3), Back gives (3,2) and FrontBack
            /// gives (0,0).
            /// </summary>
            public Vector2Int GetHitSize(Direction inDirection)
            {
                Vector2Int result = default(Vector2Int);
                switch (inDirection)
                {
                case Direction.Front:
                    result = hitFix;
                    break;
                case Direction.Back:
                    result = hitFix;
                    break;
                case Direction.Left:
                    result = hitFluc;
                    if (hitFluc.x == 0 && hitFluc.y == 0)
                    {
                        result = hitFix;
                    }
                    break;
                case Direction.Right:
                    result = hitFluc;
                    if (hitFluc.x == 0 && hitFluc.y == 0)
                    {
                        result = hitFix;
                    }
                    break;
                case Direction.FrontBack:
                    break;
                }
                return result;
            }

            /// <summary>
            /// Parses a three-digit code with exact string matches. Codes 110 to 190 give Table
            /// through FurnitureOthers, 210 to 290 give Ornament through OthersOther, 310 to 390
            /// give the wall classes, and 410 and 420 give Rugs and FloorPanel. Null, an empty
            /// string, padded text such as " 110", or an unlisted code such as "100" all give Non.
            /// </summary>
            public static Classification GetClassification(string classification)
            {
                Classification result = Classification.Non;
                if (classification != null)
                {
                    switch (classification)
                    {
                    case "110":
                        result = Classification.Table;
                        break;
                    case "120":
                        result = Classification.Chair;
                        break;
                    case "130":
                        result = Classification.ShelfCloset;
                        break;
                    case "140":
                        result = Classification.Electronics;
                        break;
                    case "150":
                        result = Classification.Proof;
                        break;
                    case "160":
                        result = Classification.Bed;
                        break;
                    case "190":
                        result = Classification.FurnitureOthers;
                        break;
                    case "210":
                        result = Classification.Ornament;
                        break;
                    case "220":
                        result = Classification.Food;
                        break;
                    case "230":
                        result = Classification.Plants;
                        break;
                    case "240":
                        result = Classification.Clothing;
                        break;
                    case "250":
                        result = Classification.Music;
                        break;
                    case "260":
                        result = Classification.SportsOutdoor;
                        break;
                    case "270":
                        result = Classification.Toy;
                        break;
                    case "290":
                        result = Classification.OthersOther;
                        break;
                    case "310":
                        result = Classification.Window;
                        break;
                    case "320":
                        result = Classification.Door;
                        break;
                    case "330":
                        result = Classification.Wallpaper;
                        break;
                    case "340":
                        result = Classification.WallAppliances;
                        break;
                    case "350":
                        result = Classification.WallGoods;
                        break;
                    case "390":
                        result = Classification.WallOther;
                        break;
                    case "410":
                        result = Classification.Rugs;
                        break;
                    case "420":
                        result = Classification.FloorPanel;
                        break;
                    default:
                        result = Classification.Non;
                        break;
                    }
                }
                else
                {
                    // A null code reaches Non here, the same result an unknown code gets from the
                    // default case.
                    result = Classification.Non;
                }
                return result;
            }

            /// <summary>
            /// Bitwise AND of the stored set with the argument. For a combined argument it is true
            /// when any one bit matches, not all of them. Example: direction FrontLeft (9) &amp;
            /// Left (8) = 8 gives true; FrontLeft &amp; BackRight (6) = 0 gives false; an argument
            /// of Non always gives false.
            /// </summary>
            public bool DirectionEnable(Direction inDirection)
            {
                bool result = false;
                if ((direction & inDirection) != 0)
                {
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// Returns true when the item allows any facing besides Front. It tests Back, Left and
            /// Right in turn and stops at the first match. Example: Front (1) gives false;
            /// FrontRight (5) gives true through the Right test.
            /// </summary>
            public bool DirectionEnable()
            {
                bool result = false;
                if (DirectionEnable(Direction.Back))
                {
                    result = true;
                }
                else if (DirectionEnable(Direction.Left))
                {
                    result = true;
                }
                else if (DirectionEnable(Direction.Right))
                {
                    result = true;
                }
                return result;
            }

            /// <summary>
            /// Maps the decimal strings "1" to "15" to the Direction member with the same integer,
            /// so the string is the sum of the facing bits: "9" gives FrontLeft (1 + 8). "0", "16",
            /// a padded "09" and null all give Non.
            /// </summary>
            public static Direction GetDirection(string direction)
            {
                Direction result = Direction.Non;
                if (direction != null)
                {
                    switch (direction)
                    {
                    case "1":
                        result = Direction.Front;
                        break;
                    case "2":
                        result = Direction.Back;
                        break;
                    case "3":
                        result = Direction.FrontBack;
                        break;
                    case "4":
                        result = Direction.Right;
                        break;
                    case "5":
                        result = Direction.FrontRight;
                        break;
                    case "6":
                        result = Direction.BackRight;
                        break;
                    case "7":
                        result = Direction.FrontBackRight;
                        break;
                    case "8":
                        result = Direction.Left;
                        break;
                    case "9":
                        result = Direction.FrontLeft;
                        break;
                    case "10":
                        result = Direction.BackLeft;
                        break;
                    case "11":
                        result = Direction.FrontBackLeft;
                        break;
                    case "12":
                        result = Direction.LeftRight;
                        break;
                    case "13":
                        result = Direction.FrontLeftRight;
                        break;
                    case "14":
                        result = Direction.BackLeftRight;
                        break;
                    case "15":
                        result = Direction.FrontBackLeftRight;
                        break;
                    default:
                        result = Direction.Non;
                        break;
                    }
                }
                else
                {
                    result = Direction.Non;
                }
                return result;
            }

            /// <summary>
            /// Maps "1", "2" and "3" to Sit, Watch and Heart. Any other string, or null, gives Non,
            /// which hides the action mark in the cells.
            /// </summary>
            public static Action GetAction(string action)
            {
                Action result = Action.Non;
                if (action != null)
                {
                    switch (action)
                    {
                    case "1":
                        result = Action.Sit;
                        break;
                    case "2":
                        result = Action.Watch;
                        break;
                    case "3":
                        result = Action.Heart;
                        break;
                    default:
                        result = Action.Non;
                        break;
                    }
                }
                else
                {
                    result = Action.Non;
                }
                return result;
            }

            /// <summary>
            /// Returns a Japanese display label. The initial value and the default case use the
            /// same label as FurnitureOthers, OthersOther and WallOther, so those three classes
            /// share a name, and Non and out-of-range values get it too.
            /// </summary>
            public static string GetClassificationName(Classification inClassification)
            {
                string result = "その他";
                switch (inClassification)
                {
                case Classification.Table:
                    result = "テーブル";
                    break;
                case Classification.Chair:
                    result = "イス";
                    break;
                case Classification.ShelfCloset:
                    result = "棚・クローゼット";
                    break;
                case Classification.Electronics:
                    result = "家電";
                    break;
                case Classification.Proof:
                    result = "照明";
                    break;
                case Classification.Bed:
                    result = "ベッド";
                    break;
                case Classification.FurnitureOthers:
                    result = "その他";
                    break;
                case Classification.Ornament:
                    result = "置物";
                    break;
                case Classification.Food:
                    result = "食品";
                    break;
                case Classification.Plants:
                    result = "植物";
                    break;
                case Classification.Clothing:
                    result = "服飾";
                    break;
                case Classification.Music:
                    result = "音楽・楽器";
                    break;
                case Classification.SportsOutdoor:
                    result = "スポーツ・アウトドア";
                    break;
                case Classification.Toy:
                    result = "おもちゃ";
                    break;
                case Classification.OthersOther:
                    result = "その他";
                    break;
                case Classification.Window:
                    result = "窓";
                    break;
                case Classification.Door:
                    result = "ドア";
                    break;
                case Classification.Wallpaper:
                    result = "壁紙";
                    break;
                case Classification.WallAppliances:
                    result = "壁用家電";
                    break;
                case Classification.WallGoods:
                    result = "壁用雑貨";
                    break;
                case Classification.WallOther:
                    result = "その他";
                    break;
                case Classification.Rugs:
                    result = "敷物";
                    break;
                case Classification.FloorPanel:
                    result = "床パネル";
                    break;
                default:
                    result = "その他";
                    break;
                }
                return result;
            }

            /// <summary>
            /// Derives the collision layer. Table through OthersOther give FurnitureFloor. Window,
            /// Door, WallAppliances, WallGoods and WallOther give FurnitureWall. Rugs gives
            /// FloorUp. Wallpaper, FloorPanel, Non and unknown values give Non. Example:
            /// GetClassification("410") gives Rugs, and Rugs gives FloorUp.
            /// </summary>
            public static HitLevel GetHitLevel(Classification inClassification)
            {
                HitLevel result = HitLevel.Non;
                switch (inClassification)
                {
                case Classification.Table:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Chair:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.ShelfCloset:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Electronics:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Proof:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Bed:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.FurnitureOthers:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Ornament:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Food:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Plants:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Clothing:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Music:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.SportsOutdoor:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Toy:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.OthersOther:
                    result = HitLevel.FurnitureFloor;
                    break;
                case Classification.Window:
                    result = HitLevel.FurnitureWall;
                    break;
                case Classification.Door:
                    result = HitLevel.FurnitureWall;
                    break;
                // Wallpaper, and FloorPanel below, get Non, which groups them with unknown values
                // rather than with the other wall or floor classes.
                case Classification.Wallpaper:
                    result = HitLevel.Non;
                    break;
                case Classification.WallAppliances:
                    result = HitLevel.FurnitureWall;
                    break;
                case Classification.WallGoods:
                    result = HitLevel.FurnitureWall;
                    break;
                case Classification.WallOther:
                    result = HitLevel.FurnitureWall;
                    break;
                case Classification.Rugs:
                    result = HitLevel.FloorUp;
                    break;
                case Classification.FloorPanel:
                    result = HitLevel.Non;
                    break;
                default:
                    result = HitLevel.Non;
                    break;
                }
                return result;
            }
        }
    }
}
