/*
 * When the app resumes, moves the source camera to a fixed transform and locks the synchronised
 * clock. The results flow switches this off once the race is over.
 */
using UnityEngine;

[AddComponentMenu("Racer/Single Player/Lose Focus Policy")]
public class SinglePlayerRaceLoseFocusPolicy : MonoBehaviour
{
    public Transform sourceCamera;
    public Transform newTransform;
    public void OnApplicationPause(bool paused)
    {
        if (paused == false)
        {
            Debug.Log("On unpause");
            sourceCamera.position = newTransform.position;
            sourceCamera.rotation = newTransform.rotation;
            SynchronisedClock.Instance.LockTime = true;
        }
        else
        {
            Debug.Log("On unpause");
        }
    }
}
