/*
 * Empty component that declares no members and does nothing once attached.
 */
using UnityEngine;

public class KilBGAudioOption : MonoBehaviour {

}
