/*
 * Fills a bar from its left edge according to Progress (0..1). Start measures the bar at full
 * size: its x scale, its texture tiling and the left edge and centre of its bounds. UpdateBar then
 * scales the bar, slides it and crops its texture to match. Update re-applies every frame, so
 * serialized edits also show.
 */
using UnityEngine;
[AddComponentMenu("Melrera/BSGUI/Progress Bar")]
public class BSGUIProgressBar : MonoBehaviour
{
	public GameObject bar;
	
	[SerializeField]
	float progress;
	public float Progress
	{
		get { return progress; }
		set
		{
			// Values outside 0..1 are clamped, so 1.5 is stored as 1.
			progress = Mathf.Clamp01(value);
			UpdateBar();
		}
	}
	float min;
	float center;
	float completeScale = 1f;
	float textureInitialScale = 1f;
	// Use this for initialization
	public void Start () 
	{
		// The bar must be at full size when Start runs, because all later layout is derived from
		// these readings.
		completeScale = bar.transform.localScale.x;
		textureInitialScale = bar.renderer.material.mainTextureScale.x;
		min = bar.renderer.bounds.min.x;
		center = bar.renderer.bounds.center.x;
		UpdateBar();
	}
	public void Update()
	{
		UpdateBar();
	}
	public void UpdateBar()
	{
		Vector3 s = bar.transform.localScale;
		s.x = progress * completeScale;
		bar.transform.localScale = s;
		
		Vector3 p = bar.transform.position;
		// The left edge stays put only if the pivot is at the bounds centre; at 0.5 the centre
		// sits halfway between min and the full centre.
		p.x = Mathf.Lerp(min, center, progress);
		bar.transform.position = p;
		
		Vector2 m = bar.renderer.material.mainTextureScale;
		// Scales the tiling with the width, so the texture is cropped rather than squashed.
		m.x = progress * textureInitialScale;
		bar.renderer.material.mainTextureScale = m;
	}
}
