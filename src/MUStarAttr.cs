public enum MUStarAttr : int {
  None = 0, // 無し
  Sora, // ソラ
  Mizu, // ミズ
  Hibiki, // ヒビキ
  NONE = None,
}
