using UnityEngine;

/// <summary>
/// 床の映り込み。mainCamera から見た鏡像を描く (描画はエンジン側)。
/// </summary>
public class MUMirrorReflection : MonoBehaviour
{
	public Camera mainCamera;
}
