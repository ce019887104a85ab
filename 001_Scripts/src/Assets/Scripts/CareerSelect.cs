/*
 * Declares an empty component with no members, so it adds no behaviour once attached.
 */
using UnityEngine;

public class CareerSelect : MonoBehaviour
     {


}
