/*
 * Holds an integer 0–15 as four serialized bool flags, so each bit can be set as a bool; value
 * packs them with weights 1, 2, 4 and 8, and the setter keeps only the low four bits, so 21 reads
 * back as 5.
 */
using UnityEngine;

namespace UU {
	// 4bit の整数 (0 ～ 15) を bool 4つで持つ. アニメーションから bool として値を書き換えられる.
	[System.Serializable]
	public struct IntBits4 {
		[SerializeField] private bool _bit0;
		[SerializeField] private bool _bit1;
		[SerializeField] private bool _bit2;
		[SerializeField] private bool _bit3;

		public int value {
			get {
				return (_bit0 ? 1 : 0) | (_bit1 ? 2 : 0) | (_bit2 ? 4 : 0) | (_bit3 ? 8 : 0);
			}
			set {
				_bit0 = (value & 1) != 0;
				_bit1 = (value & 2) != 0;
				_bit2 = (value & 4) != 0;
				_bit3 = (value & 8) != 0;
			}
		}
	}
}
