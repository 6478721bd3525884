/*
 * Unknown and All share 0, and the five directional slots follow as 1 to 5.
 */
using UnityEngine;

// スロット
public enum MUActSlot : int {
  Unknown = 0,
  Center,
  Right,
  Left,
  Up,
  Down,
  All = Unknown, // どのスロットでも (スロットを決めていないマークはどのスロットでも取れる)
}
