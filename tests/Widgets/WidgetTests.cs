using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The widgets as the game's code drives them: the web views of its dialogs, the tutorial's navigation.</summary>
public class WidgetTests : EngineTest
{
	readonly GameObject _root;

	public WidgetTests()
	{
		// a canvas for the navigation's target (the dialogs go under MUGameManager's dialog root)
		_root = new GameObject("DialogRoot");
		_root.AddComponent<RectTransform>();
		_root.AddComponent<Canvas>();
		Frames(1);
	}

	// A web-view entry (menu Help and the lists' pages, the user policy, an event's details): the dialog's web view
	// opens the URL that MUWebPage builds from GameSetting's api path when the dialog has shown, through the device
	// (Application.OpenURL prints it); closing the dialog opens nothing more.
	[Theory]
	[InlineData("help", "page/help")]
	[InlineData("policy", "page/policy")]
	[InlineData("event", "page/event/donation")]
	public void WebViewEntryOpensThePageUrl(string entry, string page)
	{
		var output = new StringWriter();
		var console = Console.Out;
		// Application.OpenURL prints to the console, so the output is captured here and the global
		// writer is restored in finally.
		Console.SetOut(output);
		try
		{
			if (entry == "help") MUDialogs.ShowWebView("help", "ヘルプ", null);
			else if (entry == "policy") MUDialogs.ShowUserPolicy(null, null);
			else MUDialogs.ShowDonationEventInfo();
			// The URL is opened only once the dialog has shown.
			Frames(5);
			var opened = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).ToArray();
			// TrimEnd tolerates CRLF line endings.
			Assert.Equal(new[] { "OpenURL: http://127.0.0.1:18080/api/" + page }, opened.Select(l => l.TrimEnd('\r')));

			var dialog = MUDialog.dialogRoot.GetComponentInChildren<MUContentDialog>();
			dialog.Hide();
			Frames(5);
			Assert.Null(MUDialog.dialogRoot.GetComponentInChildren<MUContentDialog>());
			// Single over the whole output: closing the dialog opened no second URL.
			Assert.Single(output.ToString().Split('\n'), l => l.StartsWith("OpenURL: "));
		}
		finally
		{
			Console.SetOut(console);
		}
	}

	// The tutorial's navigation (MUGameManager.Tutorial builds the navigator from its prefab): a marker of the asked kind
	// fades in at the target; ending it fades the markers out, removes them and the navigator, then completes.
	[Fact]
	public void NavigationMarksTheTargetAndEndsWithItsCompletion()
	{
		var target = new GameObject("target").AddComponent<RectTransform>();
		target.SetParent(_root.transform, false);
		target.localPosition = new Vector3(100f, 50f, 0f);
		var navigator = UUExt.AddChild<MUUIButtonNavigatorWithCover>(_root, "Core/mu_buttonNavigatorWithLifter");
		Frames(1);
		// null means the completion has not been called yet.
		var started = new bool?[1];

		var marker = navigator.StartNavigation(null, target, MUUINavigateMarkers.NaviType.Touch, true, false, finished => started[0] = finished);
		Frames(10);

		Assert.Equal("Touch", marker.name);
		Assert.Equal(target.position, marker.transform.position);
		Assert.Equal(1f, marker.GetComponent<CanvasGroup>().alpha);
		Assert.True(started[0]);
		// While a navigation runs, a second StartNavigation is refused and returns null.
		Assert.Null(navigator.StartNavigation(null, target, MUUINavigateMarkers.NaviType.ArrowDown, true, false, null));

		var ended = new bool?[1];
		Assert.True(navigator.EndNavigation(finished => ended[0] = finished));
		Frames(3);
		// Three frames into the fade-out, the completion has not come yet.
		Assert.Null(ended[0]);
		Assert.True(marker.GetComponent<CanvasGroup>().alpha < 1f);
		Frames(10);

		Assert.True(ended[0]);
		// Unity's == reports destroyed objects as null; Assert.Null would fail on them, because
		// the reference itself is still set.
		Assert.True(marker == null);
		Assert.True(navigator == null);
	}
}
