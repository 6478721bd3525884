/*
 * Holds an integer 0–127 as seven serialized bool flags, so each bit can be set as a bool. The
 * getter ORs the weights 1 through 64. The setter keeps only the low seven bits, so 200 reads back
 * as 72 and -1 as 127.
 */
using UnityEngine;

namespace UU {
	// 7bit の整数 (0 ～ 127) を bool 7つで持つ. アニメーションから bool として値を書き換えられる.
	[System.Serializable]
	public struct IntBits7 {
		[SerializeField] private bool _bit0;
		[SerializeField] private bool _bit1;
		[SerializeField] private bool _bit2;
		[SerializeField] private bool _bit3;
		[SerializeField] private bool _bit4;
		[SerializeField] private bool _bit5;
		[SerializeField] private bool _bit6;

		public int value {
			get {
				return (_bit0 ? 1 : 0) | (_bit1 ? 2 : 0) | (_bit2 ? 4 : 0) | (_bit3 ? 8 : 0)
					| (_bit4 ? 16 : 0) | (_bit5 ? 32 : 0) | (_bit6 ? 64 : 0);
			}
			set {
				_bit0 = (value & 1) != 0;
				_bit1 = (value & 2) != 0;
				_bit2 = (value & 4) != 0;
				_bit3 = (value & 8) != 0;
				_bit4 = (value & 16) != 0;
				_bit5 = (value & 32) != 0;
				_bit6 = (value & 64) != 0;
			}
		}
	}
}
