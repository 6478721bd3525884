/*
 * Sets one alpha on every child SpriteRenderer while keeping each renderer's RGB.
 */
using UnityEngine;

/// <summary>
/// 子の SpriteRenderer をまとめて扱う.
/// </summary>
public class MUSpriteRendererController : MonoBehaviour
{
	float _alpha = 1f;

	public float alpha
	{
		get
		{
			return _alpha;
		}
		set
		{
			_alpha = value;
			// The search includes inactive children and runs again on every set, so renderers
			// added later also get the new value.
			foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
			{
				Color c = sr.color;
				c.a = value;
				sr.color = c;
			}
		}
	}
}
