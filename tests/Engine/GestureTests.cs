using UnityEngine;
using Xunit;

public class GestureTests : EngineTest
{
	// MUGesture judges a press after five frames of positions: a fast enough mean velocity is a flick in its
	// direction, anything slower a tap.
	[Theory]
	[InlineData(0f, 0f, "tap")]
	[InlineData(0.5f, 0f, "tap")]
	[InlineData(10f, 0f, "flick right")]
	[InlineData(0f, -10f, "flick down")]
	public void PressJudgedAsTapOrFlickByFrameVelocity(float dx, float dy, string expected)
	{
		var gesture = new MUGesture();
		string seen = null;
		gesture.events.onTap += () => seen = "tap";
		gesture.events.onFlick += d => seen = d.x > 0.9f ? "flick right" : d.y < -0.9f ? "flick down" : "flick " + d;
		gesture.Press();
		var p = new Vector2(100, 100);
		// Each Update sees the position from before the step, so dx 10 over 0.1 s frames is 100
		// px/s and 0.5 is 5 px/s. The loop ends once a judgement is seen.
		for (int i = 0; i < 5 && seen == null; i++)
		{
			Frames(1);
			gesture.Update(p);
			p += new Vector2(dx, dy);
		}
		Assert.Equal(expected, seen);
	}

	[Fact]
	public void ReleaseBeforeJudgementIsATap()
	{
		var gesture = new MUGesture();
		var seen = "";
		gesture.events.onTap += () => seen += "tap ";
		gesture.events.onFlick += d => seen += "flick ";
		gesture.events.onRelease += () => seen += "release";
		gesture.Press();
		Frames(1);
		// One Update only, far short of five, so the judgement comes at release: a tap, raised
		// before the release event.
		gesture.Update(new Vector2(0, 0));
		gesture.Release();
		Assert.Equal("tap release", seen);
	}
}
