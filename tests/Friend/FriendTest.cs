using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The friend and ranking jobs through the game's own code: the program starts at Title, logs in and reaches
/// Home; the menu popup's entry (MUDCMenuDialog) leads into the scene; then the user clicks what the scene shows.</summary>
public abstract class FriendTest : GameTest
{
	protected const string Device = "mu-standin-user-1";

	/// <summary>
	/// Filled by Server.Log under a lock on the list itself. Any read that overlaps requests has to
	/// take the same lock.
	/// </summary>
	protected readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();

	protected FriendTest() : base(Device)
	{
		// xUnit makes a new instance for each test, so each test's log starts empty.
		Server.Log = line => { lock (Calls) Calls.Add(line); };
		// assets a test before loaded (the idols' motions of the friend scenes) are not this engine's
		UUResources.CleanupAssetBundleCaches();
	}

	/// From Title to Home (the day's bonus and announcement tapped away), then the menu's entry (Friend, Ranking).
	protected void Enter(string menuEntry, MUSceneID scene)
	{
		ReachHome();
		Click("_menuButton");
		Click(menuEntry);
		// On timeout the message carries every server call and the scene tree.
		Assert.True(StepUntil(() => MUGameManager.instance.currentScene == scene && !MUGameManager.instance.isTransitioningScene), string.Join("\n", Calls) + Engine.Dump());
	}

	protected const string FollowList = "_followCanvas/_listViewController/_listView/m_Content";

	/// Home → menu "Friend"; the scene's how-to slides (shown on the first visit) are paged through.
	protected void EnterFriend()
	{
		// Each round waits at most 30 frames for a next button, so a visit with no slides spends
		// 30 frames here before going on.
		Enter("Friend", MUSceneID.Friend);
		while (StepUntil(() => Engine.Find("MUTutorialSlideDialog(Clone)/_nextButton") != null, 30)) Click("MUTutorialSlideDialog(Clone)/_nextButton");
	}

	/// The top's search: the ID typed into the dialog, then its search button.
	protected void Search(string id)
	{
		Click("SearchIDButton");
		Assert.True(Engine.Type(WaitFor("MUFriendSearchIdDialog(Clone)/_input"), id));
		// The button is found by its object name.
		Click("検索");
	}

	/// The message of the dialog that shows (MUDialogs.Show's label), once one shows.
	protected static string DialogMessage()
	{
		// Waits up to 500 frames; the label's text is read only once the label exists.
		Assert.True(StepUntil(() => Engine.Find("_dialogRoot/MUContentDialog(Clone)/_contentContainer/MUDCLabel(Clone)/_label") != null, 500), Engine.Dump());
		return TextOf("_dialogRoot/MUContentDialog(Clone)/_contentContainer/MUDCLabel(Clone)/_label");
	}

	protected static GameObject[] FollowRows()
	{
		// Only active rows count, since the list also holds inactive pooled items.
		return Engine.Find(FollowList).transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToArray();
	}

	protected static string TextOf(GameObject row, string child)
	{
		// Throws if the row lacks that child or it has no Text.
		return row.transform.Find(child).GetComponent<Text>().text;
	}

	/// The name over a follower's idol on the follower page (a TextMesh in the 3D view).
	protected static string FollowerName(string follower)
	{
		// Needs the follower's object to be active; Engine.Find returns null otherwise and this
		// throws.
		return Engine.Find(follower + "/_nameText").GetComponent<TextMesh>().text;
	}



}
