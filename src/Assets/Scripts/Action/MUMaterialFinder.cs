/*
 * Exposes the prefab's material list, giving an empty array instead of null when none is set.
 */
using UnityEngine;

/// <summary>
/// ステージオブジェクトが使うマテリアルの一覧 (プレハブで設定).
/// </summary>
public class MUMaterialFinder : MonoBehaviour
{
	[SerializeField]
	Material[] _materials;

	public Material[] materials
	{
		get { return _materials ?? new Material[0]; }
	}
}
