using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

/// <summary>The profile, inventory, config, timing, waiting-room and gallery jobs through the game's own code: the program
/// starts at Title, logs in as the seeded user and reaches Home; the menu (or Home's button) opens the job's scene, and the
/// user clicks and types what the game shows.</summary>
public abstract class ProfileTest : GameTest
{
	protected const string Device = "mu-standin-user-1";

	protected ProfileTest() : base(Device) { }

	/// Title → Home (the login bonus tapped away, the announcement stepped through, Home's first slides closed).
	protected void GoHome()
	{
		ReachHome();
		CloseSlides();
	}

	/// From Home, the menu's entry opens its scene (waits until it has set up; its first-visit slides are closed).
	protected void FromMenu(string entry, string scene)
	{
		GoHome();
		Click("_menuButton");
		Click(entry);
		WaitScene(scene);
	}

	protected static void WaitScene(string scene)
	{
		// Waits for the scene and the end of its transition, then five frames, then closes its
		// first-visit slides.
		Assert.True(StepUntil(() => Engine.Find(scene) != null && !MUGameManager.instance.isTransitioningScene, 3000), Engine.Dump());
		Frames(5);
		CloseSlides();
	}

	/// Steps through a tutorial slide dialog (its next button) until it closes.
	protected static void CloseSlides()
	{
		for (int i = 0; i < 10 && Engine.Find("MUTutorialSlideDialog(Clone)") != null; i++) {
			var next = Engine.Find("MUTutorialSlideDialog(Clone)/_nextButton");
			// The last slide has no next button, so its close button ends the dialog.
			Engine.Click(next != null ? next : Engine.Find("MUTutorialSlideDialog(Clone)/_buttonContainer/閉じる"));
			Frames(5);
		}
	}


	protected static void Type(string nameOrPath, string text)
	{
		Assert.True(Engine.Type(WaitFor(nameOrPath), text), nameOrPath);
		// Two frames let the field take the text before the next step.
		Frames(2);
	}

	protected new static bool Shows(string text)
	{
		// Matches only a whole quoted text in the dump, with newlines escaped as the dump writes
		// them. A longer text containing it does not match.
		return Engine.Dump().Contains("\"" + text.Replace("\n", "\\n") + "\"");
	}

	protected new static void WaitShows(string text)
	{
		Assert.True(StepUntil(() => Shows(text), 1000), text + "\n" + Engine.Dump());
	}

	protected new static string TextOf(string nameOrPath)
	{
		// Unlike LivesTest's version, a name that never shows throws here instead of failing with
		// a dump.
		return WaitFor(nameOrPath).GetComponent<UnityEngine.UI.Text>().text;
	}

}
