/*
 * Shows the local player's alias on a text mesh, cut to maxLength characters; with 11, a
 * 14-character alias keeps its first 11.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Lobby/Sync Local Name")]
public class SyncLocalPlayerName : MonoBehaviour {
	public TextMesh text;
	public int maxLength = 11;
	
	public void Start() {
		string alias = MatchTracker.Instance.Alias(GameCenterBinding.playerIdentifier());
		if(alias.Length > maxLength) {
			alias = alias.Remove(maxLength, Mathf.Max(0, alias.Length - maxLength));
		}
		text.text = alias;
	}
}
