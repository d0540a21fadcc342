/*
 * Checks small helpers one at a time: scale growth, a pooled particle going back to the Spawner,
 * the viewport rect between markers, and tablet detection. It also checks two springs, a quad
 * corner moved along an edge, and the HUD's time and split formats. Scene-bound helpers are built
 * through Loop and run on simulated time; the pure ones are called directly.
 */
using UnityEngine;
using Xunit;

public class HelpersTests : GameTest
{
	[Fact]
	public void ScaleGrowGrowsTowardItsFinalScaleOverFrames()
	{
		ScaleGrow grow = null;
		Loop.Build(() =>
		{
			grow = new GameObject("flare").AddComponent<ScaleGrow>();
			grow.scaleBase = 1f;
			grow.finalScale = 3f;
			grow.delay = 1f;
		});
		// The timer is reset after building so growth starts at zero. Halfway through the 1 s
		// delay the scale is near 2, midway between 1 and 3; after the delay it sits at 3 or just
		// under.
		Timer.reset();
		Loop.RunSeconds(0.5f);
		Assert.InRange(grow.transform.localScale.x, 1.9f, 2.1f);
		Loop.RunSeconds(1f);
		Assert.InRange(grow.transform.localScale.x, 2.9f, 3f);
	}

	[Fact]
	public void APooledPortalParticleGoesBackAfterItsDelayEachTimeItIsHandedOut()
	{
		var prefab = new GameObject("portalParticles");
		prefab.SetActive(false);
		prefab.AddComponent<ParticleDisappearPortalAutoDestroy>().DELAY = 1f;
		// A pool of one inactive copy: once handed out it is active, and after DELAY it is
		// deactivated and returned, so the next request gets the same object.
		Spawner.InitPrefab(prefab, 1);
		GameObject copy = Spawner.Instantiate(prefab);
		Loop.RunSeconds(1.1f);
		Assert.False(copy.activeSelf);
		Assert.Same(copy, Spawner.Instantiate(prefab));
		// The second hand-out restarts the delay: still active at 0.5 s, off again by 1.1 s.
		Loop.RunSeconds(0.5f);
		Assert.True(copy.activeSelf);
		Loop.RunSeconds(0.6f);
		Assert.False(copy.activeSelf);
	}

	[Fact]
	public void UIViewportFitsTheCameraRectBetweenItsMarkers()
	{
		Camera view = null;
		Loop.Build(() =>
		{
			var main = new GameObject("main").AddComponent<Camera>();
			main.tag = "MainCamera";
			main.transform.position = new Vector3(0f, 0f, -10f);
			var topLeft = new GameObject("topLeft").transform;
			var bottomRight = new GameObject("bottomRight").transform;
			// Markers at (-2, 2) and (2, -2) are symmetric about the main camera's axis, so the
			// rect comes out centred at 0.5, 0.5.
			topLeft.position = new Vector3(-2f, 2f, 0f);
			bottomRight.position = new Vector3(2f, -2f, 0f);
			view = new GameObject("viewport").AddComponent<Camera>();
			var viewport = view.gameObject.AddComponent<UIViewport>();
			viewport.topLeft = topLeft;
			viewport.bottomRight = bottomRight;
		});
		Loop.Step(2);
		Rect r = view.rect;
		Assert.True(r.width > 0.1f && r.height > 0.1f);
		Assert.Equal(0.5f, r.x + r.width / 2f, 3);
		Assert.Equal(0.5f, r.y + r.height / 2f, 3);
	}

	[Fact]
	public void TabletIsSixInchesOfDiagonalOrMore()
	{
		// 1280×800 at 160 dpi is 8×5 inches, a diagonal of about 9.4, so a tablet; at 320 dpi it
		// is about 4.7, so not. Zero dpi is never a tablet.
		Screen.width = 1280; Screen.height = 800; Screen.dpi = 160f;
		Assert.True(Util.isTablet());
		Screen.dpi = 320f;
		Assert.False(Util.isTablet());
		Screen.dpi = 0f;
		Assert.False(Util.isTablet());
	}

	[Fact]
	public void SpringSettlesOnTheDesiredPosition()
	{
		var spring = new Spring(4f, 5f, 5f);
		Vector3 position = Vector3.zero, target = new Vector3(10f, 0f, -4f);
		// 3000 steps of 0.02 s, 60 simulated seconds, must bring the position within 0.01 of the
		// target.
		for (int i = 0; i < 3000; i++) position = spring.updateCameraSpring(position, target, 0.02f);
		Assert.True(Vector3.Distance(position, target) < 0.01f);
	}

	[Fact]
	public void AQuadCornerPulledAlongItsEdgeStaysOnThatEdge()
	{
		var quad = new Quad(new Vector3(100, 0, 0), new Vector3(110, 0, 0), new Vector3(110, 0, 20), new Vector3(100, 0, 20));
		// getPLess(0, 2) moves corner 0 two units toward corner 1, to x 102; for corner 2 it moves
		// two units toward corner 3, to x 108.
		Assert.Equal(new Vector3(102, 0, 0), quad.getPLess(0, 2));
		Assert.Equal(new Vector3(108, 0, 20), quad.getPLess(2, 2));
	}

	[Fact]
	public void ASpringTheEngineMakesPullsBackTowardItsRest()
	{
		SimpleSpring spring = null;
		Loop.Build(() => spring = new GameObject("spring").AddComponent<SimpleSpring>());
		// One update of a whole second must leave tempxpos between 0 and 0.9.
		spring.Updatee(1f);
		Assert.InRange(spring.tempxpos, 0f, 0.9f);
	}

	[Fact]
	public void TimesAndSplitsFormatAsTheHudShowsThem()
	{
		// 125 s is 2 min 5 s, and 65.5 s is 1 min 5.5 s with two decimals; split keeps the empty
		// field between two separators.
		Assert.Equal("02:05", MathUtils.timerMinutes(125));
		Assert.Equal("01:05.50", MathUtils.timerMinutesCenti(65.5f));
		Assert.Equal(new[] { "a", "", "b" }, StringUtils.split("a;;b", ";"));
	}
}
