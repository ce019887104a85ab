// Menus (issue 8): a Menu button loads its scene through the loading screen; touches, buttons, loading and the clock lock.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the Menu scene and drives it with phone commands or raw touches.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// Screen position, through the GUI camera, of the centre of the object's collider bounds.
	/// </summary>
	static Vector2 At(string name)
	{
		GameObject go = GameObject.Find(name);
		Vector3 p = GameObject.Find("gui_camera").GetComponent<Camera>().WorldToScreenPoint(go.collider.bounds.center);
		return new Vector2(p.x, p.y);
	}

	/// <summary>
	/// One touch with id 1 in the given phase, then one frame so the buttons see it.
	/// </summary>
	static void Touch(Vector2 at, TouchPhase phase)
	{
		Host.SetTouches(new Touch(1, at, phase));
		Host.Frame();
	}

	[Fact]
	public void TappingCreditsLoadsItsSceneBehindTheLoadingScreen()
	{
		Game.Start("Menu");
		Phone.Run("tap more");
		Phone.Run("tap credits");
		// The loading screen and its black cover must be up straight after the tap; one fade later
		// the scene is credits, and after another both are gone.
		Assert.True(LoadingScreen.Instance.Loading);
		Assert.True(GameObject.Find("black").active);
		Host.RunSeconds(LoadingScreen.Instance.fadeTime + 0.1f);
		Assert.Equal("credits", Application.loadedLevelName);
		Host.RunSeconds(LoadingScreen.Instance.fadeTime + 0.1f);
		Assert.False(LoadingScreen.Instance.Loading);
		Assert.Null(GameObject.Find("black"));
	}

	[Fact]
	public void DraggingOffUnselectsAndBackOnReselectsThenReleaseActs()
	{
		Game.Start("Menu");
		Transform cam = GameObject.Find("gui_camera").transform;
		BSGUIButton button = GameObject.Find("options").GetComponent<BSGUIButton>();
		// off is 100 pixels above the button's centre.
		Vector2 on = At("options"), off = on + new Vector2(0, 100);
		Touch(on, TouchPhase.Began);
		Assert.True(button.clickable.Pressed && button.Selected);
		Touch(off, TouchPhase.Moved);
		Assert.True(button.clickable.Pressed && !button.clickable.Entered && !button.Selected);
		Touch(on, TouchPhase.Moved);
		Assert.True(button.clickable.Entered && button.Selected);
		Touch(on, TouchPhase.Ended);
		Assert.False(button.clickable.Pressed || button.Selected);
		// Releasing on the button moves the GUI camera to the options page.
		Assert.Equal(GameObject.Find("options_page").transform.position.x, cam.position.x);
	}

	[Fact]
	public void ReleaseOffTheButtonDoesNothing()
	{
		Game.Start("Menu");
		Vector2 on = At("options"), off = on + new Vector2(0, 100);
		Touch(on, TouchPhase.Began);
		Touch(off, TouchPhase.Moved);
		Touch(off, TouchPhase.Ended);
		// Released off the button, the GUI camera must stay at x 0.
		Assert.Equal(0, GameObject.Find("gui_camera").transform.position.x);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LoadingScreenHidesItselfOnlyWhenAskedTo(bool autoHide)
	{
		Game.Start("Menu");
		LoadingScreen.Instance.LoadScene("credits", "black", autoHide);
		Host.RunSeconds(2 * LoadingScreen.Instance.fadeTime + 0.2f);
		Assert.Equal("credits", Application.loadedLevelName);
		// Without autoHide the screen stays up after both fades until Hide is called.
		Assert.Equal(!autoHide, LoadingScreen.Instance.Loading);
		LoadingScreen.Instance.Hide();
		Host.RunSeconds(LoadingScreen.Instance.fadeTime + 0.1f);
		Assert.False(LoadingScreen.Instance.Loading);
	}

	[Fact]
	public void ClockLockFreezesGameTimeUntilReleased()
	{
		Game.Start("Menu");
		float t = Time.time;
		// While locked, a second of frames must leave Time.time unchanged.
		SynchronisedClock.Instance.LockTime = true;
		Host.RunSeconds(1);
		Assert.Equal(t, Time.time);
		SynchronisedClock.Instance.LockTime = false;
		Host.RunSeconds(1);
		// Once released, time must advance close to the full second.
		Assert.True(Time.time > t + 0.9f);
	}
}
