/*
 * Reports whether a Game Center player is signed in, judged by a non-empty player identifier. The
 * check runs once, in Start, which sets Authenticated and raises the event only when it is true.
 */
using UnityEngine;

[AddComponentMenu("Racer/Records/Authenticate Game Center")]
public class AuthenticateGameCenter : MonoBehaviour
{
    public delegate void AuthenticatedHandler();
    public event AuthenticatedHandler OnGameCenterAuthenticated;

    private static AuthenticateGameCenter instance = null;
    public static AuthenticateGameCenter Instance { get { return instance; } }

    private bool authenticated;
    public bool Authenticated { get { return authenticated; } }

    public void Awake()
    {
        // Only the first instance to wake is kept as Instance; later copies still run their own
        // Start check.
        if (instance == null)
        {
            instance = this;
        }
    }

    // In Start, so that the stores subscribing in OnEnable hear of it.
    public void Start()
    {
        authenticated = !string.IsNullOrEmpty(GameCenterBinding.playerIdentifier());
        if (authenticated && OnGameCenterAuthenticated != null)
        {
            OnGameCenterAuthenticated();
        }
    }
}
