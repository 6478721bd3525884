using UnityEngine;

// 文字を縁取る効果.
public class MUUICircleOutline : MonoBehaviour {
}
