/// <summary>
/// MULayer holds layer indices, the first three being Unity's built-in layers. MULayerMask turns
/// the project layers into single-bit masks with 1 &lt;&lt; index: AdventurePart 21 gives 2097152,
/// and System 31 sets the sign bit, giving int.MinValue.
/// </summary>
internal static class MULayer {
	public const int Default				= 0;			// Unity標準のレイヤー.
	public const int TransparentFX			= 1;	        // Unity標準のレイヤー.
	public const int IgnoreRaycast			= 2;			// Unity標準のレイヤー.
	public const int AdventurePart			= 21;			// 冒険パート用
	public const int Overlay				= 27;			// 面、感情エフェクト等
	public const int Dialog					= 28;			// 会話.
	public const int LoadingMask			= 29;			// ロードマスク用のレイヤー.
	public const int Loading				= 30;			// ロード専用レイヤー.
	public const int System					= 31;			// 通信等システムウインドウ.
}

internal static class MULayerMask {
	public const int AdventurePart			= 1 << MULayer.AdventurePart;
	public const int Overlay				= 1 << MULayer.Overlay;
	public const int Dialog					= 1 << MULayer.Dialog;
	public const int LoadingMask			= 1 << MULayer.LoadingMask;
	public const int Loading				= 1 << MULayer.Loading;
	public const int System					= 1 << MULayer.System;
}
