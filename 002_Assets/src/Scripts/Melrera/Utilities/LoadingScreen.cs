/*
 * Shows one named fade screen over scene changes through a static Instance. LoadScene fades the
 * screen in over fadeTime and then loads the level, or loads at once when no screen has that name.
 * With autoHide set, the next OnLevelWasLoaded fades the screen out, and Clear deactivates it.
 * Show stops every coroutine, so a new request cancels any fade, and any load waiting on it, that
 * is in progress.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Loading Screen")]
public class LoadingScreen : MonoBehaviour
{
	public static LoadingScreen Instance { get; private set; }
	public float fadeTime = 0.5f;
	public FadeMultipleObjectsRecursive[] screens;
	
	FadeMultipleObjectsRecursive shown;
	bool loading;
	bool autoHide;
	
	public bool Loading
	{
		get { return loading; }
	}
	
	public void Awake()
	{
		Instance = this;
	}
	
	public void LoadScene(string scene)
	{
		LoadScene(scene, "fade", true);
	}
	
	public void LoadScene(string scene, string screen, bool autoHide)
	{
		Show(Find(screen));
		// With no matching screen, loading stays true until the autoHide Hide after the load
		// clears it.
		if (shown == null)
		{
			Load(scene, autoHide);
		}
		else
		{
			StartCoroutine(Fade(1f, scene, autoHide));
		}
	}
	
	public bool ShowScreen(string screen)
	{
		FadeMultipleObjectsRecursive next = Find(screen);
		// Show sets loading even when only showing a screen, so ShowScreen refuses until that
		// screen is hidden.
		if (loading || next == null)
		{
			return false;
		}
		Show(next);
		StartCoroutine(Fade(1f, null, false));
		return true;
	}
	
	public void ShowScreenNow(string screen)
	{
		Show(Find(screen));
		if (shown != null)
		{
			shown.alpha = 1f;
		}
	}
	
	public void Hide()
	{
		// Hide during a fade-in also cancels the scene load waiting at its end.
		StopAllCoroutines();
		if (shown == null)
		{
			loading = false;
		}
		else
		{
			StartCoroutine(Fade(0f, null, false));
		}
	}
	
	public void HideNow()
	{
		StopAllCoroutines();
		Clear();
	}
	
	public void OnLevelWasLoaded(int level)
	{
		if (autoHide)
		{
			autoHide = false;
			Hide();
		}
	}
	
	FadeMultipleObjectsRecursive Find(string screen)
	{
		foreach (FadeMultipleObjectsRecursive s in screens)
		{
			if (s.name == screen)
			{
				return s;
			}
		}
		return null;
	}
	
	void Show(FadeMultipleObjectsRecursive next)
	{
		StopAllCoroutines();
		// Asking again for the shown screen keeps its current alpha, so a new fade starts from
		// there.
		if (next != shown)
		{
			Clear();
			shown = next;
			if (shown != null)
			{
				shown.gameObject.SetActiveRecursively(true);
				shown.alpha = 0f;
			}
		}
		loading = true;
	}
	
	void Clear()
	{
		if (shown != null)
		{
			shown.gameObject.SetActiveRecursively(false);
		}
		shown = null;
		loading = false;
	}
	
	void Load(string scene, bool hide)
	{
		autoHide = hide;
		Application.LoadLevel(scene);
	}
	
	// Real time, so a paused game (timeScale 0) still fades.
	IEnumerator Fade(float to, string scene, bool hide)
	{
		float from = shown.alpha;
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - start < fadeTime)
		{
			// With fadeTime 0.5, going from 0.4 to 1 gives alpha 0.7 at 0.25 s. The final
			// assignment then lands exactly on the target.
			shown.alpha = Mathf.Lerp(from, to, (Time.realtimeSinceStartup - start) / fadeTime);
			yield return null;
		}
		shown.alpha = to;
		if (to == 0f)
		{
			Clear();
		}
		else if (scene != null)
		{
			Load(scene, hide);
		}
	}
}
