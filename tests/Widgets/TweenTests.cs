using UnityEngine;
using Xunit;

/// <summary>The tweens (uTools, iTween stand-ins) as the game's own classes begin them: values move over frames, end
/// exactly at their end value, and call back.</summary>
public class TweenTests : EngineTest
{
	// MUSDCharacter (a character walking on the adventure menu) walks to a point: the position tween it begins runs on
	// frames over its move time, ends exactly at the point, and takes over the tween of the walk it was on.
	[Fact]
	public void CharacterWalksToThePointOverItsMoveTime()
	{
		var chara = new GameObject("sd").AddComponent<MUSDCharacter>();
		// One frame first so the character's start-up has run before its start position is read.
		Frames(1);
		var target = new Vector3(120f, -40f, 0f);
		var start = chara.transform.localPosition;

		chara.StartCoroutine(chara.coMovePoint(target));
		Frames(25);

		var half = chara.transform.localPosition;
		// Half way after 25 frames, so the move time is about 50 frames.
		Assert.Equal(Vector3.Lerp(start, target, 0.5f).x, half.x, 2);
		Assert.Equal(Vector3.Lerp(start, target, 0.5f).y, half.y, 2);
		Frames(26);
		Assert.Equal(target, chara.transform.localPosition);
		// Walking leaves the scale at 0.2.
		Assert.Equal(new Vector3(0.2f, 0.2f, 0.2f), chara.transform.localScale);
		// The tween has ended at the point and moves it no further.
		Frames(20);
		Assert.Equal(target, chara.transform.localPosition);
	}
}
