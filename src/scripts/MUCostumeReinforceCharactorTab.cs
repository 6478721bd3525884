/*
 * Tags a tab with one of eight character types numbered 1 to 8, so the default value 0 matches no
 * member.
 */
using UnityEngine;
using UnityEngine.UI;

public class MUCostumeReinforceCharactorTab : MonoBehaviour {
	public enum CharctorItemType {
		Momo = 1,
		Ayari = 2,
		Nanase = 3,
		Masiro = 4,
		Yura = 5,
		Waon = 6,
		Hatuhi = 7,
		Nao = 8
	};

	public CharctorItemType charctorItemType;
}
