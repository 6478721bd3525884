using UnityEngine;
using Xunit;

/// Home (HomeTest) → footer Story → the event banner: the event top (J48), the way to the event's exchange and ranking.
public abstract class EventTest : HomeTest
{
	protected void EnterEventTop()
	{
		EnterHome();
		Click("_storyButton");
		Assert.True(StepUntil(() => Engine.Find("Story") != null && !MUGameManager.instance.isTransitioningScene), Engine.Dump());
		CloseSlide();
		Click("_event");
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == MUSceneID.StoryEventTop && !MUGameManager.instance.isTransitioningScene), string.Join("\n", Calls) + Engine.Dump());
	}
}
