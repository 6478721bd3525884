namespace Weltavan.ActionPart.Stage
{
	// ステージを構成する各パーツの種類
	public enum ElementType : int {
		/// <summary>
		/// None is 0, the value an unset field of this type holds.
		/// </summary>
		None = 0, 
		Rhythm,	// ビート 
		Action,	// アクション
		/// <summary>
		/// Kept though retired, since removing it would renumber every later member, e.g. Hold from
		/// 6 to 5.
		/// </summary>
		Jump,	// ジャンプ（廃止・全アクションを省略した際に使用する）
		ActionRelease,	// アクションリリース（アクション後・アクションロングノートの終端として使用する）
		RhythmRelease,	// ビートリリース（ビート後・ビートロングノートの終端として使用する）

		Hold,			// ワンダーホールド（アクションのロングノートの全区間に付加する追加ギミック）

		Ovation,		// オベーション（発生時に必ずGoodの判定を出す。マイナスダメージがあるので他と連続させると効果的（3つ以上が理想）。Music単位で２つまでしか設定してはいけない）
		MagicalBox,		// まほうの箱（般的な効果が付いたギミック）。Music単位で２つまでしか設定してはいけない。

		Floor,          // 床ギミック.
		FloorBlock,		// 床のブロック部分.
		Slope,          // 坂床ギミック.
		SlopeBlock,     // 坂ギミックのブロック部分.

		// ギミック.
		Swing,          // ブランコ.
		Trampoline,     // トランポリン.
		Rope,           // 縄ギミック.
		FireRing,       // 火の輪ギミック.
		BalanceBall,    // 玉乗りギミック.
	}
}
