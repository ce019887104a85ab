/*
 * Gives time scales that multiply down a hierarchy of Timer objects. Each timer's effective scale
 * is its own times that of every ancestor timer. It is refreshed in LateUpdate and on each
 * DeltaTime read.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Time/Timer")]
public class Timer : MonoBehaviour
{
	private Timer parent;
	public float scale = 1.0f;

	private float cachedScale = 1.0f;
	
	public float CachedScale { get { return cachedScale; } }
	public float CachedDeltaTime { get { return CachedScale * Time.deltaTime; } }
	public float CachedFixedDeltaTime { get { return CachedScale * Time.fixedDeltaTime; } }

	public float DeltaTime
	{
		get
		{
			ReCacheTime();
			return CachedDeltaTime;
		}
	}

	public void Start()
	{
		for (int i = 0; i < transform.GetChildCount(); ++i)
		{
			Timer t = transform.GetChild(i).GetComponent<Timer>();
			if (t != null)
			{
				t.parent = this;
			}
		}
	}
	
	private void ReCacheTime()
	{
		cachedScale = scale;
		// Scales of 0.5, 2 and 0.5, from child up to root, give 0.5.
		for (Timer p = parent; p != null; p = p.parent)
		{
			cachedScale *= p.scale;
		}
	}

	private void LateUpdate()
	{
		ReCacheTime();
	}
}
