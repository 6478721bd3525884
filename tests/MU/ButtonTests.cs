using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : EngineTest
{
	public ButtonTests() : base(testLists: true) { }

	// A click runs the button's onClick each time, an event added by AddOneTimeClickEvent only on the first.
	[Fact]
	public void OneTimeClickEventFiresOnce()
	{
		var go = new GameObject("button", typeof(RectTransform));
		// The Image gives the button a graphic to receive the pointer, and the size gives it an
		// area to click.
		go.AddComponent<Image>();
		((RectTransform)go.transform).sizeDelta = new Vector2(200, 80);
		var button = go.AddComponent<MUUIButton>();
		button.soundType = MUButtonSoundType.None;
		int clicks = 0, once = 0;
		button.onClick.AddListener(() => clicks++);
		button.AddOneTimeClickEvent(() => once++);
		Frames(1);

		Assert.True(Engine.Click(go));
		Frames(2);
		Assert.True(Engine.Click(go));
		Frames(2);
		Assert.Equal(2, clicks);
		Assert.Equal(1, once);
		// After two clicks the button is up again.
		Assert.False(button.isDown);
	}

	// The action part's button reports one down and one up for each press, whether the pointer presses it or the
	// controller taps it (auto play), and lights its highlight while it is down.
	[Theory]
	[InlineData("click")]
	[InlineData("tap")]
	public void ActionButtonDownAndUpOncePerPress(string how)
	{
		var button = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("Test/muActionButton"))).GetComponent<MUACUIActionButton>();
		((RectTransform)button.transform).sizeDelta = new Vector2(120, 120);
		string seen = "";
		button.onDown += () => seen += "down ";
		button.onUp += () => seen += "up ";
		Frames(1);

		if (how == "click") Assert.True(Engine.Click(button.gameObject));
		else button.InvokeTap(0.2f);
		// Read right after the press: a tap (held 0.2 s) is still down, so its highlight is on. A
		// click has already gone down and up.
		Assert.Equal(how == "tap", button.transform.Find("_highlight").gameObject.activeSelf);
		Frames(5);
		Assert.Equal("down up ", seen);
		Assert.False(button.isDown);
		// The highlight goes off once the press ends, for both ways of pressing.
		Assert.False(button.transform.Find("_highlight").gameObject.activeSelf);
	}
}
