/*
 * Checks small UI and scene effects. Each effect is built on a fresh host, mostly inactive so its
 * fields can be set before it wakes. The engine is then stepped and the test samples what the
 * effect changes: label text, sprite names, scale, alpha, positions, a camera effect value and
 * texture offsets. Each test stands alone and starts with Host.Fresh. The Event helper at the end
 * adds the iTween move events that AnimationChain plays.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class UIEffectsTests
{
	[Fact]
	public void EffectsAnimateTheirWidgetsFromFramesAndMessages()
	{
		Host.Fresh();
		AnimateLabel typing = Host.Make<AnimateLabel>("Typing", false);
		UILabel typed = typing.GetComponent<UILabel>();
		typed.text = "Hello";
		LOL blink = Host.Make<LOL>("Blink", false);
		blink.sprite1 = "eyes_open";
		blink.sprite2 = "eyes_closed";
		// The 0.001 delay is shorter than the 2 ms sleep between steps, so the sprite can swap
		// between samples and both names turn up.
		blink.delay = 0.001f;
		ButtonAnim button = Host.Make<ButtonAnim>("Button", false);
		button.mouseHoverScale = new Vector3(1.5f, 1.5f, 1f);
		UIWidgetAlphaTweenable fade = Host.Make<UIWidgetAlphaTweenable>("Fade");
		UISprite faded = new GameObject("Icon").AddComponent<UISprite>();
		faded.transform.parent = fade.transform;
		EventRaiserButton raiser = Host.Make<EventRaiserButton>("Raiser");
		int clicks = 0;
		raiser.OnClickEvent += () => clicks++;
		foreach (Component c in new Component[] { typing, blink, button })
			c.gameObject.SetActive(true);

		raiser.SendMessage("OnClick");
		button.SendMessage("OnHover", true);
		// iTween drives the fade from 1 to 0.25 over 0.5 s, calling UpdateAlpha on each update;
		// the child Icon is expected to follow.
		iTween.ValueTo(fade.gameObject, iTween.Hash("from", 1f, "to", 0.25f, "time", 0.5f, "onupdate", "UpdateAlpha"));
		var shown = new HashSet<string>();
		for (int i = 0; i < 12; i++)
		{
			// Real time has to pass for the blink delay to elapse between steps.
			Thread.Sleep(2);
			Engine.Step();
			shown.Add(blink.GetComponent<UISprite>().spriteName);
		}

		// After 12 steps only the first letter of Hello is shown; 40 more steps complete it.
		Assert.Equal("H", typed.text);
		// The SortedSet orders the names, so the check does not depend on which one showed first.
		Assert.Equal(new[] { "eyes_closed", "eyes_open" }, new SortedSet<string>(shown));
		Assert.Equal(1.5f, button.transform.localScale.x, 3);
		Assert.Equal(1, clicks);
		Engine.Step(40);
		Assert.Equal("Hello", typed.text);
		Assert.Equal(0.25f, faded.alpha, 3);
		Assert.Empty(Engine.exceptions);
	}

	[Theory]
	[InlineData(false, "Hi")]
	[InlineData(true, "")]
	public void AnimatedLabelStopsOnItsFullTextUnlessItLoops(bool loop, string afterTheEnd)
	{
		Host.Fresh();
		AnimateLabel typing = Host.Make<AnimateLabel>("Typing", false);
		typing._loop = loop;
		// At speed 6 both letters of Hi are shown by step 23. Eleven steps later a looping label
		// has started over from empty, while a non-looping one stays on Hi.
		typing._speed = 6f;
		UILabel label = typing.GetComponent<UILabel>();
		label.text = "Hi";
		typing.gameObject.SetActive(true);

		Engine.Step(23);
		Assert.Equal("Hi", label.text);
		Engine.Step(11);
		Assert.Equal(afterTheEnd, label.text);
	}

	[Fact]
	public void AnimationChainPlaysItsTweenEventsInOrderAndStartsOverPastTheEnd()
	{
		Host.Fresh();
		GameObject go = new GameObject("Chained");
		go.SetActive(false);
		AnimationChain chain = go.AddComponent<AnimationChain>();
		chain.animations = new[] { "right", "up" };
		// intro plays by itself and moves to x 1. right and up are the chain's entries and only
		// play when the chain calls them.
		Event(go, "intro", true, new Vector3(1f, 0f, 0f));
		Event(go, "right", false, new Vector3(2f, 0f, 0f));
		Event(go, "up", false, new Vector3(2f, 3f, 0f));
		go.SetActive(true);

		var stops = new List<Vector3> { Vector3.zero };
		var targets = new[] { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(2f, 3f, 0f) };
		for (int i = 0; i < 60; i++)
		{
			Engine.Step();
			Vector3 at = go.transform.position;
			// A position is recorded only when it equals a target and differs from the last
			// recorded one, so each arrival counts once.
			if (stops[stops.Count - 1] != at && System.Array.IndexOf(targets, at) >= 0)
				stops.Add(at);
		}

		// The expected order is start, intro, right, up, then right and up again, which shows the
		// chain wraps back to its first entry.
		Assert.Equal(new[] { Vector3.zero, targets[0], targets[1], targets[2], targets[1], targets[2] }, stops.GetRange(0, 6));
	}

	[Fact]
	public void LsdEffectWavesBetweenItsBoundsUntilDisabled()
	{
		Host.Fresh();
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.SetActive(false);
		LSDEffect lsd = cam.AddComponent<LSDEffect>();
		lsd.effectLoopTime = 1f;
		cam.SetActive(true);
		LSDImageEffect image = cam.GetComponent<LSDImageEffect>();
		// Disabled by hand so the next assertion shows that EnableLSDEffect turns it on.
		image.enabled = false;

		lsd.EnableLSDEffect();
		Assert.True(image.enabled);
		var values = new List<float>();
		for (int i = 0; i < 120; i++)
		{
			Engine.Step();
			values.Add(image._chromaticAberration);
		}
		int top = values.IndexOf(20f);
		// With a one-second loop the value should first reach its top of 20 within 25 to 35 steps,
		// then swing between 10 and 20.
		Assert.InRange(top, 25, 35);
		Assert.Equal(10f, values.GetRange(top, 120 - top).Min());
		// The maximum is taken from 35 steps after the first top, so a 20 here proves a second
		// wave and not the first peak.
		Assert.Equal(20f, values.GetRange(top + 35, 120 - top - 35).Max());

		lsd.DisableLSDEffect();
		// 32 steps give the value time to return to 0 and the image effect time to switch itself
		// off.
		Engine.Step(32);
		Assert.Equal(0f, image._chromaticAberration);
		Assert.False(image.enabled);
	}

	[Fact]
	public void TiledTextureShowsEachTileInTurn()
	{
		Host.Fresh();
		GameObject go = new GameObject("Tiles");
		go.SetActive(false);
		// A material with no shader is enough, because only its texture scale and offset are read.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		// The component is looked up by name in the Game assembly.
		go.AddComponent(System.Type.GetType("AnimateTiledTexture, Game"));
		go.SetActive(true);

		Material material = go.GetComponent<Renderer>().sharedMaterial;
		var offsets = new List<Vector2>();
		for (int i = 0; i < 40; i++)
		{
			Engine.Step();
			Vector2 offset = material.GetTextureOffset("_MainTex");
			// Only changes are recorded, so each tile appears once per visit.
			if (offsets.Count == 0 || offsets[offsets.Count - 1] != offset)
				offsets.Add(offset);
		}

		// A scale of 0.5 by 0.5 means a 2 by 2 sheet, and the offsets visit all four tiles before
		// coming back to (0.5, 0).
		Assert.Equal(new Vector2(0.5f, 0.5f), material.GetTextureScale("_MainTex"));
		Assert.Equal(new[] { new Vector2(0.5f, 0f), new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(0.5f, 0f) }, offsets.GetRange(0, 5));
	}

	[Theory]
	[InlineData(UIWidget.Pivot.Bottom, 90f)]
	[InlineData(UIWidget.Pivot.BottomLeft, 100f)]
	public void LabelCornerSitsOnTheLabelsTopCorner(UIWidget.Pivot pivot, float x)
	{
		Host.Fresh();
		UILabel label = Host.Make<UILabel>("Label");
		label.text = "abcd";
		label.pivot = pivot;
		label.transform.position = new Vector3(100f, 50f, 0f);
		label.transform.localScale = new Vector3(10f, 10f, 1f);
		LabelCorner corner = Host.Make<LabelCorner>("Corner", false);
		corner._label = label;
		corner.gameObject.SetActive(true);

		Engine.Step();

		// The expected y is 50 plus one scaled unit of 10. The expected x is 90 for a Bottom pivot
		// and 100 for BottomLeft.
		Assert.Equal(new Vector3(x, 60f, 0f), corner.transform.position);
	}

	static void Event(GameObject go, string name, bool auto, Vector3 to)
	{
		iTweenEvent e = go.AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.playAutomatically = auto;
		e.type = iTweenEvent.TweenType.MoveTo;
		// Each move is a linear 0.1 s tween whose oncomplete calls Chain on the same object, which
		// lets the chain move on to its next entry.
		e.Values = new Dictionary<string, object> { { "position", to }, { "time", 0.1f }, { "easetype", iTween.EaseType.linear }, { "oncomplete", "Chain" } };
	}
}
