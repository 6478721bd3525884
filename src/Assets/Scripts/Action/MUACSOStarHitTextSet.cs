/*
 * Activates one level's hit-text variant, clamped to the array, runs it and hides it again before
 * calling the caller's completion.
 */
using System;
using UnityEngine;

/// <summary>
/// 星ヒットテキスト表示セット.
/// </summary>
public class MUACSOStarHitTextSet : MUACStageObject
{
	[SerializeField]
	private MUACSOStarHitText[] _levels = null;

	//

	public void Init(int level, Action completion)
	{
		MUACSOStarHitText soHit	= _levels[Mathf.Clamp(level, 0, _levels.Length - 1)];
		UUExt.SetActive(soHit, true);
		soHit.Init(()=>
		{
			UUExt.SetActive(soHit, false);
			completion();
		});
	}
}
