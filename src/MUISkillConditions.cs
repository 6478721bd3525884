public interface MUISkillConditions {
  /// <summary>
  /// アイドルID.
  /// </summary>
  MUChara.ID charaId { get; }

  /// <summary>
  /// ステージ星属性.
  /// </summary>
  MUStarAttr stageStarAttr { get; }

  /// <summary>
  /// パッシブスキル効果.
  /// ※事前に計算しておきます
  /// </summary>
  MUSkillEfficacy passiveSkillEfficacy { get; }

  /// <summary>
  /// アクティブスキル効果.
  /// ※事前に計算しておきます
  /// </summary>
  MUSkillEfficacy activeSkillEfficacy { get; }
}
