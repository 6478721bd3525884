/*
 * Shows one level's star-hit variant with the given scale and sprite, then hides it again before
 * calling the caller's completion.
 */
using System;
using UnityEngine;

/// <summary>
/// 星表示セット.
/// </summary>
public class MUACSOStarHitSet : MUACStageObject
{
	[SerializeField]
	private MUACSOStarHit[] _levels = null;

	//

	public void Init(int level, float scale, Sprite sprite, Action completion)
	{
		// Levels past either end use the nearest entry, for example level 5 with three entries
		// uses the last one.
		MUACSOStarHit soHit	= _levels[Mathf.Clamp(level, 0, _levels.Length - 1)];
		UUExt.SetActive(soHit, true);
		soHit.scale		= scale;
		soHit.SetSprite(sprite);
		soHit.Init(()=>
		{
			UUExt.SetActive(soHit, false);
			// Invoked without a null check, so callers must pass a completion.
			completion();
		});
	}
}
