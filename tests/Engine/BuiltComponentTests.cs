using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuiltComponentTests : EngineTest
{
	/// <summary>
	/// The Test/ prefabs spawned below are found only in the test lists folder.
	/// </summary>
	public BuiltComponentTests() : base(testLists: true) { }

	static T Spawn<T>(string prefab) where T : Component
	{
		// The prefab must be in the selected lists; otherwise Load gives null and the spawn fails
		// before any assert.
		return ((GameObject)Object.Instantiate(Resources.Load<GameObject>(prefab))).GetComponent<T>();
	}

	// MUActionButton (the action part's touch button) lights its highlight and particles on press and reports it;
	// both need the serialized fields its prefab fills. A press reaches it only where the pointer can reach it.
	[Theory]
	[InlineData("open", 1)]
	[InlineData("under a CanvasGroup that blocks raycasts", 0)]
	[InlineData("inactive", 0)]
	public void ActionButtonPressedByClick(string where, int expectedPresses)
	{
		var button = Spawn<MUActionButton>("Test/actionButton");
		var presses = 0;
		button.onPress += () => presses++;
		// Deactivated before the first frame, so the button never becomes reachable by the
		// pointer.
		if (where == "inactive") button.gameObject.SetActive(false);
		if (where.StartsWith("under"))
		{
			var group = new GameObject("group").AddComponent<CanvasGroup>();
			// A CanvasGroup with blocksRaycasts off makes the pointer pass through its children,
			// so the click must miss.
			group.blocksRaycasts = false;
			// worldPositionStays false keeps the button's local scale, which the scale check below
			// relies on.
			button.transform.SetParent(group.transform, false);
		}
		Frames(1);

		// Click reports whether the press reached the object, so it must agree with whether
		// onPress fired.
		Assert.Equal(expectedPresses == 1, Engine.Click(button.gameObject));
		Assert.Equal(expectedPresses, presses);
		foreach (var particles in button.GetComponentsInChildren<ParticleSystem>(true))
			Assert.Equal(expectedPresses == 1, particles.isPlaying);
		// released again: highlight off (untouched when never pressed), size back
		Assert.Equal(expectedPresses == 0, button.transform.Find("_highlight").gameObject.activeSelf);
		Assert.Equal(Vector3.one, button.transform.localScale);
	}

	// MUADUIButton (an adventure choice): its Button's click (wired to OnPush in the prefab) disables it and remembers
	// the choice in PlayerPrefs; a later choice of the same name shows as chosen.
	[Fact]
	public void ChoiceClickedIsRememberedAndShownAsChosen()
	{
		var choice = Spawn<MUADUIButton>("Test/choice");
		choice.SetNameAndText("Go left");
		Frames(1);
		Assert.Equal("Go left", choice.transform.Find("Text").GetComponent<Text>().text);
		// Nothing is stored yet, so the fresh choice must not show as chosen.
		Assert.NotEqual(Color.green, choice.GetComponent<Button>().colors.normalColor);

		// The path works only because SetNameAndText also names the object; the click on the Text
		// child must reach the Button.
		Engine.Click(Engine.Find("Go left/Text"));

		Assert.False(choice.GetComponent<Button>().interactable);
		// The choice is stored as the string "False", not as a bool or an int.
		Assert.Equal("False", PlayerPrefs.GetString("Go left"));
		var again = Spawn<MUADUIButton>("Test/choice");
		again.SetNameAndText("Go left");
		// No frame is stepped, so the chosen colour must come from PlayerPrefs during
		// SetNameAndText.
		Assert.Equal(Color.green, again.GetComponent<Button>().colors.normalColor);
	}

	// UUUIBehaviourEvent (a list view's viewport) raises onStart when it starts and onRectTransformDimensionsChange
	// when its rect changes size; its UnityEvents exist because the prefab's serialized fields are filled.
	[Fact]
	public void ViewportEventsFollowStartAndResize()
	{
		var viewport = Spawn<UUUIBehaviourEvent>("Test/viewport");
		var seen = "";
		viewport.onStart.AddListener(() => seen += "start ");
		viewport.onRectTransformDimensionsChange.AddListener(() => seen += "resize ");
		// The listeners are attached before the first frame, so the onStart raised at Start is
		// seen.
		Frames(2);
		((RectTransform)viewport.transform).sizeDelta = new Vector2(640, 960);
		((RectTransform)viewport.transform).sizeDelta = new Vector2(640, 960);
		// Only one "resize": the second assignment sets the same size, so the rect's dimensions do
		// not change again.
		Assert.Equal("start resize ", seen);
	}
}
