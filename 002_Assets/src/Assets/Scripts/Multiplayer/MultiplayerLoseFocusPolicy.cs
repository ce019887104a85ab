/*
 * Disconnects from the match when the app is paused outside a loading screen; an "OK" alert button
 * loads the Menu scene and stops further pause disconnects.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Match/Lose Focus Policy")]
public class MultiplayerLoseFocusPolicy : MonoBehaviour {
  private bool messageShown;

  public void OnApplicationPause(bool paused) {
    if (!LoadingScreen.Instance.Loading && !messageShown && paused) {
      MatchTracker.Instance.Disconnect();
    }
  }
  
  private void HandleEtceteraManageralertButtonClicked(string text) {
    Debug.Log(text);
    if (text == "OK") {
      messageShown = true;
      LoadingScreen.Instance.LoadScene("Menu", string.Empty, true);
    }
  }
}
