using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// Home as a user reaches it (GameTest.ReachHome), the server's calls kept ("name -> code").
public abstract class HomeTest : GameTest
{
	/// <summary>
	/// HomeTest's own log, separate from FriendTest's.
	/// </summary>
	protected readonly List<string> Calls = new List<string>();

	protected HomeTest(string device = "mu-standin-user-1") : base(device)
	{
		Server.Log = line => { lock (Calls) Calls.Add(line); };
	}

	protected void EnterHome(bool closeDialogs = true)
	{
		ReachHome(closeDialogs);
	}

	/// Pages through a tutorial slide dialog (shown once per device) to its end and closes it.
	protected static void CloseSlide()
	{
		var slide = WaitFor("MUTutorialSlideDialog(Clone)");
		Assert.NotNull(slide);
		// At most ten presses, in case the slide never closes.
		for (int i = 0; i < 10 && slide != null && slide.activeInHierarchy; i++) {
			Frames(10);
			var button = slide.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == "_nextButton" || b.name == "閉じる");
			if (button != null) Engine.Click(button.gameObject);
		}
		Frames(5);
	}



	/// Calls made since the mark (Calls.Count before).
	protected List<string> CallsSince(int mark)
	{
		// Takes the lock Server.Log appends under. The mark is a Calls.Count read earlier.
		lock (Calls) return Calls.Skip(mark).ToList();
	}


	/// The game's asset caches are static: those of Home's category outlive the engine's reset (the program would end here).
	public override void Dispose()
	{
		// Runs after the engine's reset, since these caches are static and outlive it.
		base.Dispose();
		UUResources.CleanupAssetBundleCaches();
	}

}
