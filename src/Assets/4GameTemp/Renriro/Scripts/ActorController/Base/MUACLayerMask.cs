/*
 * Static single-bit masks, one per layer index; for example, 1 << 5 is 32, which is layer 5. They
 * can be combined with bitwise OR.
 */
using UnityEngine;

/// <summary>
/// レイヤーマスクです。
/// </summary>
internal static class MUACLayerMask {
    // ライヤーマスク
    public static readonly int Main = 1 << 0;
    public static readonly int MainFX = 1 << 1;
    public static readonly int UI = 1 << 5;
    public static readonly int UIFX = 1 << 10;
    public static readonly int CloseUp = 1 << 11;
}
