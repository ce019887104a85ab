using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Track/Countdown")]
public class Countdown : MonoBehaviour
{
	public delegate void RaceStartHandler();
	public event RaceStartHandler OnRaceStart;

	public CustomFont text;
	public int from = 3;
	public float interval = 1.0f;

	// Counts in scaled time, which the SynchronisedClock keeps in step between the phones of a match.
	public IEnumerator Start()
	{
		// Wait for the preview cameras to show the player's car and switch themselves off.
		PreviewCamera preview = null;
		while (preview == null || preview.Car == null || preview.gameObject.active)
		{
			if (preview == null)
			{
				preview = FindObjectOfType(typeof(PreviewCamera)) as PreviewCamera;
			}
			yield return null;
		}

		for (int i = from; i > 0; --i)
		{
			text.Text = i.ToString();
			yield return new WaitForSeconds(interval);
		}

		text.Text = "go";
		if (OnRaceStart != null)
		{
			OnRaceStart();
		}

		yield return new WaitForSeconds(interval);
		text.Text = string.Empty;
	}
}
