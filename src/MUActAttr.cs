/*
 * Colours numbered from None as 0; Length and NUM both equal 4.
 */
using UnityEngine;

// 色
public enum MUActAttr : int {
  None,
  Red,
  Yellow,
  Green,
  Length,
  NUM = Length,
}
