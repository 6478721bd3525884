/*
 * Layer indices as int constants; they are indices, not masks, so a mask needs 1 << index.
 */
using UnityEngine;

internal static class MUACLayer {
	public const int Main = 0;			// レイヤーインデックス
	public const int MainFX = 1;		// レイヤーインデックス
	public const int IgnoreRaycast = 2;	// レイヤーインデックス
	public const int UI = 5;
	public const int Background = 8;
	public const int BackgroundFX = 9;
	public const int UIFX = 10;
	public const int CloseUp = 11;
}
