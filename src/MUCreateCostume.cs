public enum MUCreateCostume_CHANGE_CANVAS {
  TOP_MENU, // 最初メニュー
  CREATE_COSTUME, // 衣装作成
  CREATE_ACT, // 作成アクト
  RESULT_ITEM, // 作成結果
  Length,
};
