using UnityEngine;
using Xunit;

/// Home (HomeTest) → footer Story → the event banner: the event top, the way to the event's exchange and ranking;
/// the event area's scene changes by a button (ClickTo).
public abstract class EventTest : HomeTest
{
	protected void EnterEventTop()
	{
		EnterHome();
		Click("_storyButton");
		// Waits for both: the Story object alone can exist while the transition is still running.
		Assert.True(StepUntil(() => Engine.Find("Story") != null && !MUGameManager.instance.isTransitioningScene), Engine.Dump());
		CloseSlide();
		ClickTo("_event", MUSceneID.StoryEventTop);
	}

	/// Clicks a button that changes the scene, until that scene is up.
	protected void ClickTo(string button, MUSceneID scene)
	{
		Click(button);
		// Also waits for the transition to end, so the next click meets the new scene's buttons.
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == scene && !MUGameManager.instance.isTransitioningScene), string.Join("\n", Calls) + Engine.Dump());
	}
}
