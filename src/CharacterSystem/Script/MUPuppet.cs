namespace MUPuppet {
	// 物理演算タイプ
	public enum PhysicsType : int {
		// 定義外.
		Invalid = -1,
		// 内側.
		Inner = 0,
		// 外側.
		Outer = 1,
	}
}
