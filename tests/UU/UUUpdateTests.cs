using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// UUUpdate chains as the game's own components run them through UUExtEventDelegator.Loop.
public class UUUpdateTests : EngineTest
{
	const float Dt = 0.02f;

	static float Alpha(Graphic g) { return g.color.a; }

	// MUWWWIndicator: a queue (wait, then fade in) next to an endless rotation; EndIndicator runs a fade-out and a
	// wait in parallel, and the wait stops the rotation with Stop(ref).
	[Fact]
	public void WwwIndicatorQueuesFadeAfterDelayAndEndStopsTheEndlessRotation()
	{
		var lists = Path.Combine(DataFolder, "lists");
		Directory.CreateDirectory(lists);
		// The list pairs the prefab path with its component; it has to be in Engine.ListFolder
		// before InstantiateAndGetComponent looks the prefab up.
		File.WriteAllText(Path.Combine(lists, "prefabs.txt"), "UI/mu_wwwIndicator MUWWWIndicator\n");
		Engine.ListFolder = lists;

		var indicator = UUMonoBehaviour.InstantiateAndGetComponent<MUWWWIndicator>("UI/mu_wwwIndicator");
		Assert.NotNull(indicator);
		var image = indicator.transform.Find("_indicator").GetComponent<Image>();
		var background = indicator.transform.Find("_background").GetComponent<Image>();
		var particle = indicator.transform.Find("_particle").GetComponent<ParticleSystem>();

		indicator.StartIndicator(0.2f);
		Frames(5, Dt);                                   // 0.1 s: still waiting
		Assert.False(particle.isPlaying);
		Assert.Equal(1f, Alpha(image));                  // the fade has not begun
		float angle = image.transform.localEulerAngles.z;
		Frames(6, Dt);                                   // 0.22 s: the wait has ended, the fade has begun
		Assert.True(particle.isPlaying);
		// The rotation runs alongside the wait, so the angle has moved by now.
		Assert.NotEqual(angle, image.transform.localEulerAngles.z);
		Frames(12, Dt);                                  // half way through the 0.5 s fade
		// 23 frames are 0.46 s; less the 0.2 s wait, that is about 0.26 s of the 0.5 s fade
		// towards 0.5, so about 0.25.
		Assert.InRange(Alpha(image), 0.2f, 0.3f);
		Frames(20, Dt);
		Assert.Equal(0.5f, Alpha(image), 4);
		// The background ends at a quarter of the image's alpha.
		Assert.Equal(0.125f, Alpha(background), 4);

		indicator.EndIndicator();
		Frames(26, Dt);                                  // the 0.5 s fade-out is over, the 1 s wait is not
		Assert.False(image.gameObject.activeSelf);
		Assert.False(background.gameObject.activeSelf);
		Assert.True(particle.gameObject.activeSelf);
		Frames(26, Dt);                                  // the wait is over: particle off, rotation stopped
		Assert.False(particle.gameObject.activeSelf);
		angle = image.transform.localEulerAngles.z;
		Frames(5, Dt);
		Assert.Equal(angle, image.transform.localEulerAngles.z);
	}

	static UUUIBouncePopAnimationCanvasGroup HiddenPopup()
	{
		var go = new GameObject("popup");
		go.AddComponent<CanvasGroup>();
		var pop = go.AddComponent<UUUIBouncePopAnimationCanvasGroup>();
		// Starting hidden makes Show run a whole show, from activation to the bounce.
		pop.isShown = false;
		return pop;
	}

	// Show runs a bounce (a queue inside a parallel group) next to a delayed fade: the scale overshoots, settles on
	// one, and the completion comes once, with true.
	[Fact]
	public void BouncePopShowOvershootsThenSettlesAndCompletesOnce()
	{
		var pop = HiddenPopup();
		var results = new List<bool>();
		Assert.True(pop.Show(results.Add));
		Assert.True(pop.gameObject.activeSelf);
		float maxScale = 0;
		// The peak is sampled on every frame, since the overshoot is gone by the end.
		for (int i = 0; i < 30; i++)
		{
			Frames(1, Dt);
			maxScale = Mathf.Max(maxScale, pop.transform.localScale.x);
		}
		Assert.True(maxScale > 1.01f, "the bounce overshoots");
		Assert.Equal(1f, pop.transform.localScale.x, 4);
		Assert.Equal(1f, pop.alpha, 4);
		Assert.Equal(new List<bool> { true }, results);
	}

	// Hiding while the show runs stops the show (its completion gets false, once) and the hide runs to its end.
	[Fact]
	public void HideDuringShowStopsTheShowAndFinishesHidden()
	{
		var pop = HiddenPopup();
		var shown = new List<bool>();
		var hidden = new List<bool>();
		pop.Show(shown.Add);
		Frames(5, Dt);
		// Hide stops the show at once: its false completion comes before any frame runs.
		pop.Hide(hidden.Add);
		Assert.Equal(new List<bool> { false }, shown);
		Frames(10, Dt);                                  // ease-in-out: half way in time, half way in scale
		Assert.InRange(pop.transform.localScale.x, 0.05f, 0.95f);
		// 30 frames after the hide; the show's completion has not been called a second time.
		Frames(20, Dt);
		Assert.Equal(new List<bool> { false }, shown);
		Assert.Equal(new List<bool> { true }, hidden);
		Assert.False(pop.gameObject.activeSelf);
		Assert.Equal(0f, pop.transform.localScale.x, 4);
		Assert.Equal(0f, pop.alpha, 4);
	}

	/// <summary>
	/// Loop needs a MonoBehaviour to run on.
	/// </summary>
	class Host : MonoBehaviour { }

	// The four curves run from 0 to exactly 1 over their duration after their delay; ease-in starts slow, ease-out
	// starts fast, ease-in-out is slow at both ends. The loop ends when the animation does.
	[Theory]
	[InlineData("linear", 0.25f, 0.75f)]
	[InlineData("easeIn", 0.0625f, 0.5625f)]
	[InlineData("easeOut", 0.4375f, 0.9375f)]
	[InlineData("easeInOut", 0.125f, 0.875f)]
	public void AnimationCurvesRunFromZeroToOneAfterTheirDelay(string curve, float atQuarter, float atThreeQuarters)
	{
		var host = new GameObject("host").AddComponent<Host>();
		var values = new List<float>();
		var results = new List<bool>();
		System.Action<float> update = values.Add;
		UUAnimation anim = curve == "linear" ? UUAnimation.NewLinear(0.8f, 0.2f, update, results.Add)
			: curve == "easeIn" ? UUAnimation.NewEaseIn(0.8f, 0.2f, update, results.Add)
			: curve == "easeOut" ? UUAnimation.NewEaseOut(0.8f, 0.2f, update, results.Add)
			: UUAnimation.NewEaseInOut(0.8f, 0.2f, update, results.Add);
		int frames = 0;
		// Each frame advances the animation by a fixed 0.1 s, whatever the engine's frame time.
		host.Loop(() => { frames++; return anim.Update(0.1f); }, false);
		Frames(1);                                       // in the delay
		Assert.Empty(values);
		// 4 frames are 0.4 s, 0.2 s past the delay, so t = 0.25: easeIn 0.0625, easeOut 1 - 0.75²
		// = 0.4375, easeInOut 2 × 0.25² = 0.125.
		Frames(3);
		Assert.Equal(atQuarter, values[values.Count - 1], 4);
		// 8 frames put t at 0.75: easeIn 0.5625, easeOut 0.9375, easeInOut 1 - 2 × 0.25² = 0.875.
		Frames(4);
		Assert.Equal(atThreeQuarters, values[values.Count - 1], 4);
		Assert.Empty(results);
		Frames(3);
		// 11 frames are 1.1 s, past the 1 s end; the last value is exactly 1, with no tolerance.
		Assert.Equal(1f, values[values.Count - 1]);
		Assert.Equal(new List<bool> { true }, results);
		int ended = frames;                              // the loop has ended with the animation
		Frames(3);
		Assert.Equal(ended, frames);
	}
}
