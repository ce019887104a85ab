// Sound (issue 9): a button's one-shot through the pool at category times master volume; listeners, exhaustion, loops, ducking.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundTests
{
	static AudioHandle[] Playing(string clip)
	{
		return Object.FindObjectsOfType(typeof(AudioHandle)).Cast<AudioHandle>().Where(h => h.audio.isPlaying && h.audio.clip.name == clip).ToArray();
	}

	[Fact]
	public void TapPlaysItsClickAtCategoryTimesMasterVolumeAndFreesTheHandle()
	{
		Game.Start("Menu");
		PlayerPrefs.SetFloat("effects_volume", 0.5f);
		PlayerPrefs.SetFloat("master_volume", 0.8f);
		Phone.Run("tap options");
		AudioHandle[] click = Playing("click");
		Assert.Single(click);
		// The expected volume is 0.5 * 0.8 = 0.4, compared to three decimal places.
		Assert.Equal(0.4f, click[0].audio.volume, 3);
		Host.RunSeconds(Scenes.Clips["click"].length + 0.1f);
		Assert.Empty(Playing("click"));
		// One handle fewer than the pool holds, since the menu music playing from the start keeps
		// one; every other play succeeding shows the click's handle came back.
		Assert.All(Enumerable.Range(0, AudioPool.Instance.handles.Length - 1).Select(i => AudioPool.Instance.Play(Scenes.Clips["click"])), Assert.NotNull);
	}

	[Fact]
	public void FinishedListenersRunInOrderOnceAndTheHandleGoesInvalid()
	{
		Game.Start("Menu");
		List<int> calls = new List<int>();
		AudioPool.Handle h = AudioPool.Instance.Play(Scenes.Clips["gear"]);
		h.AddOnFinishedListener(() => calls.Add(1));
		h.AddOnFinishedListener(() => calls.Add(2));
		Host.RunSeconds(1);
		// Listeners run in the order they were added, and each only once, though a whole second
		// runs past the clip's end.
		Assert.Equal(new[] { 1, 2 }, calls);
		Assert.False(h.Valid);
	}

	[Fact]
	public void ExhaustedPoolAnswersNullAndCallersCarryOn()
	{
		Game.Start("Menu");
		Host.RunFrames(3);
		// Starting at 1 leaves the handle the menu music took after the first frames, so this
		// fills every remaining one.
		for (int i = 1; i < AudioPool.Instance.handles.Length; i++)
		{
			Assert.NotNull(AudioPool.Instance.Play(Scenes.Clips["time_out"]));
		}
		Assert.Null(AudioPool.Instance.Play(Scenes.Clips["click"]));
		Phone.Run("tap options");
		// With no handle free the button's click is dropped, and the tap still goes through.
		Assert.Empty(Playing("click"));
	}

	[Fact]
	public void AClipOfNoCategoryAnswersNullAndTakesNoHandle()
	{
		Game.Start("Menu");
		AudioClip stray = new AudioClip { name = "stray", length = 1 };
		// Asking as many times as there are handles would use them all up if a refused play still
		// took one; the click after it proves none were taken.
		Assert.All(Enumerable.Range(0, AudioPool.Instance.handles.Length).Select(i => AudioPool.Instance.Play(stray)), Assert.Null);
		Assert.NotNull(AudioPool.Instance.Play(Scenes.Clips["click"]));
	}

	[Fact]
	public void LoopStopsWithItsObjectAndReturnsItsHandle()
	{
		Game.Start("Menu");
		Host.RunFrames(3);
		Assert.Single(Playing("menu_music"));
		// Deactivating the music's object must stop the loop and free its handle, so afterwards
		// every handle can be taken.
		GameObject.Find("menu_music(Clone)").active = false;
		Host.RunFrames(2);
		Assert.Empty(Playing("menu_music"));
		Assert.All(Enumerable.Range(0, AudioPool.Instance.handles.Length).Select(i => AudioPool.Instance.Play(Scenes.Clips["click"])), Assert.NotNull);
	}

	[Fact]
	public void MusicDucksUnderTheFanfareAndComesBack()
	{
		Game.Start("Menu");
		LoadingScreen.Instance.LoadScene("credits");
		Host.RunSeconds(2);
		Phone.Run("tap credits_roll");
		AudioHandle music = Playing("menu_music")[0];
		Host.RunSeconds(0.6f);
		// The fanfare started by the credits roll pushes the music's scale to zero within 0.6
		// seconds.
		Assert.Equal(0f, music.VolumeScale);
		Host.RunSeconds(Scenes.Clips["you_placed"].length);
		Assert.Equal(1f, music.VolumeScale);
	}

	[Fact]
	public void AFanfareOverMusicThePoolCouldNotStartRaisesNoError()
	{
		Game.Start("Menu");
		// Takes handles until none are left, so the credits scene cannot start its music.
		while (AudioPool.Instance.Play(Scenes.Clips["time_out"]) != null)
		{
		}
		LoadingScreen.Instance.LoadScene("credits");
		Host.RunSeconds(2);
		Assert.Empty(Playing("menu_music"));
		string[] printed = LibraryTests.Printed(() =>
		{
			Phone.Run("tap credits_roll");
			Assert.Single(Playing("you_placed"));
			Host.RunSeconds(Scenes.Clips["you_placed"].length + 1);
		});
		// Ducking music that never started must not print an error.
		Assert.DoesNotContain(printed, line => line.Contains("Error"));
	}
}
