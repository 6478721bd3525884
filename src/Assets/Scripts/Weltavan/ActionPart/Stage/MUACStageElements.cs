/*
 * Provides two static lookups for stage elements: a display color for each MagicalBoxRareLevel,
 * and a table pairing each ElementType with a lowercase string key and a Japanese display name.
 * AtKey turns a key back into its type.
 */
using System;
using UnityEngine;

namespace Weltavan.ActionPart.Stage
{
    public static class MagicalBoxRareLevelColor
    {
        /// <summary>
        /// Uses Unity's three-argument Color, so alpha is 1. Any level other than Bronze, Silver or
        /// Gold gets black.
        /// </summary>
        public static Color Get(MagicalBoxRareLevel level)
        {
            switch (level)
            {
                case MagicalBoxRareLevel.Bronze:
                    return new Color(1.0f, 0.2f, 0.4f);
                case MagicalBoxRareLevel.Silver:
                    return new Color(0.7f, 0.8f, 0.9f);
                case MagicalBoxRareLevel.Gold:
                    return new Color(1.0f, 0.8f, 0.1f);
                default:
                    return Color.black;
            }
        }
    }


    public static class ElementTypeUtil
    {
        /// <summary>
        /// Each entry holds the enum value, its lowercase key (the enum name in lower case) and a
        /// display label; AtKey resolves the keys through TryGetInfo.
        /// </summary>
        public static readonly UU.EnumInfosWithKey<ElementType> Infos =
            new UU.EnumInfosWithKey<ElementType>(
                new UU.EnumInfoWithKey<ElementType>(ElementType.None               , "none"            , "不明"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Rhythm             , "rhythm"          , "リズム"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Action              , "action"          , "アクション"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Jump                , "jump"            , "ジャンプ"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.ActionRelease       , "actionrelease"   , "アクションリリース"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.RhythmRelease      , "rhythmrelease"   , "リズムリリース"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Hold                , "hold"            , "ホールド"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Ovation             , "ovation"         , "オベーション"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.MagicalBox          , "magicalbox"      , "マジカルボックス"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Floor               , "floor"           , "床"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.FloorBlock          , "floorblock"      , "床ブロック"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Slope               , "slope"           , "スロープ"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.SlopeBlock          , "slopeblock"      , "スロープブロック"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Swing               , "swing"           , "ブランコ"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Trampoline          , "trampoline"      , "トランポリン"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.Rope                , "rope"            , "綱渡り"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.FireRing            , "firering"        , "火の輪"),
                new UU.EnumInfoWithKey<ElementType>(ElementType.BalanceBall         , "balanceball"     , "玉乗り"));

        /// <summary>
        /// A key missing from the table yields ElementType.None, the same result as the "none" key,
        /// so callers cannot tell the two cases apart.
        /// </summary>
        public static ElementType AtKey(string key)
        {
            UU.EnumInfoWithKey<ElementType> value;
            if (Infos.TryGetInfo(key, out value))
            {
                return value.value;
            }
            else
            {
                return ElementType.None;
            }
        }
    }
}
