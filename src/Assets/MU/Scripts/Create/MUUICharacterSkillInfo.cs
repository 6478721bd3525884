using UnityEngine;

// キャラクターのスキル表示.
public class MUUICharacterSkillInfo : MonoBehaviour {
}
