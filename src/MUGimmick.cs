using UnityEngine;

// ギミック
public static class MUGimmick {

  /** ギミック種類. */
  public enum Type {
    Swing,        // ブランコ
    Trampoline,   // トランポリン
    Rope,         // 縄跳び
    FireRing,     // 火の輪
    BalanceBall   // 玉乗り
  }
}
