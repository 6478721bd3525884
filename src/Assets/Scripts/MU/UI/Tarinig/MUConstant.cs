/// <summary>
/// Holds enum values for the special training coaches and the training difficulty levels.
/// </summary>
public static class MUConstant {
	// スペシャルトレーニングのコーチ (キャラID)
	public enum SpecialCoachId {
		Sora = 11,
		Mizu = 14,
		Hibiki = 15,
	}

	// トレーニングの難易度 (effectfintype)
	public enum TrainingLevel {
		Lv1 = 1,
		Lv2 = 2,
		Lv3 = 3,
	}
}
