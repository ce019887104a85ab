/*
 * On each enable, applies a layer and blend mode to each listed state of this object's Animation
 * component, then starts that entry's player if one is set.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[AddComponentMenu("Melrera/Utilities/AnimationLayers")]
public class AnimationLayers : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		public string name;
		public int layer;
		public AnimationBlendMode mode;
		public PlayAnimation player;
	}
	public List<Data> animations = new List<Data>();
	public void OnEnable()
	{
		foreach(Data d in animations)
		{
			// Name must match a state on this object's Animation component.
			animation[d.name].layer = d.layer;
			animation[d.name].blendMode = d.mode;
			if(d.player)
			{
				d.player.Play();
			}
		}
	}
}
