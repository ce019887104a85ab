/*
 * Turns a zero-based place into an ordinal such as 1st or 22nd on the text.
 */
using UnityEngine;

[AddComponentMenu("Racer/HUD/Placed Screen")]
public class PlacedScreen : MonoBehaviour
{
    public CustomFont text;

    private int placed;

    // Zero based, as the race tracker counts positions.
    public int Placed
    {
        get { return placed; }
        set
        {
            placed = value;
            int place = value + 1;
            string suffix = "th";
            // Places ending 11, 12 or 13 keep "th". For example, value 10 gives place 11, "11th",
            // and value 21 gives place 22, "22nd".
            if (place % 100 < 11 || place % 100 > 13)
            {
                suffix = place % 10 == 1 ? "st" : place % 10 == 2 ? "nd" : place % 10 == 3 ? "rd" : "th";
            }
            text.Text = place + suffix;
        }
    }
}
