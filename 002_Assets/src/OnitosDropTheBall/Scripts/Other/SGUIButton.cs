/*
 * Draws a GUI button inside the SGUIBase rectangle and turns presses into OnButtonDown,
 * OnButtonHeld and OnButtonUp messages sent to its own GameObject. Update only raises a flag; the
 * next DoGUI sends messages based on what earlier GUI passes recorded, then draws and records
 * again. Click mode accumulates a press until its OnButtonDown is sent, while hold mode follows
 * RepeatButton on every pass.
 */
using UnityEngine;

using Melrera;

/// <summary>
/// Simple GUI wrapper for GUI.Button, GUI.RepeatButton and GUI.Image
/// </summary>
[AddComponentMenu("Melrera/Simple GUI/Button")]
public class SGUIButton : SGUIBase
{
    public string text = string.Empty;
    public Texture image;
    public GUIContent content;
    public Type type = Type.Text;
    public SendMessageOptions options = SendMessageOptions.DontRequireReceiver;
    public bool canBeHeld = false;
    public bool buttonEnabled = true;
    public bool visible = true;

    bool selected = false;
    bool wasSelected = false;
    bool shouldUpdate = false;

    public enum Type { Text, Image, Content };

    public override void DoGUI()
    {
        //do messages
        if (shouldUpdate)
        {
            // Clearing the flag here means messages go out at most once per Update, even if DoGUI
            // runs several times in between.
            shouldUpdate = false;
            if (canBeHeld)
            {
                if (selected)
                {
                    // Held on two consecutive updates gives OnButtonHeld; the first held update
                    // gives OnButtonDown.
                    if (wasSelected)
                    {
                        SendMessage("OnButtonHeld", this, options);
                    }
                    else
                    {
                        SendMessage("OnButtonDown", this, options);
                    }
                }
                else if (wasSelected)
                {
                    SendMessage("OnButtonUp", this, options);
                }
            }
            else
            {
                if (selected)
                {
                    SendMessage("OnButtonDown", this, options);
                    // The press has been reported, so it is cleared to avoid sending OnButtonDown
                    // again on the next update.
                    selected = false;
                }
            }
            wasSelected = selected;
        }

        //start the drawing
        BeginDraw();

        if (visible)
        {
            if (skin != null)
            {
                GUI.skin = skin;
            }

            // The string converts to a GUIStyle by looking the name up in the current skin, and
            // falls back to "button".
            GUIStyle s = (string.IsNullOrEmpty(style) ? "button" : style);
            Rect r = CalculateRegion();

            if (!canBeHeld)
            {
                switch (type)
                {
                    case Type.Text:
                        // OR-ing keeps a click seen in one GUI pass from being erased by a later
                        // pass that returns false.
                        selected |= GUI.Button(r, text, s);
                        break;
                    case Type.Image:
                        selected |= GUI.Button(r, image, s);
                        break;
                    case Type.Content:
                        selected |= GUI.Button(r, content, s);
                        break;
                }
            }
            else
            {
                switch (type)
                {
                    case Type.Text:
                        // RepeatButton is true only while held, so plain assignment lets a release
                        // become OnButtonUp.
                        selected = GUI.RepeatButton(r, text, s);
                        break;
                    case Type.Image:
                        selected = GUI.RepeatButton(r, image, s);
                        break;
                    case Type.Content:
                        selected = GUI.RepeatButton(r, content, s);
                        break;
                }
            }

            if (!buttonEnabled)
            {
                // A disabled button is still drawn but never reports a press.
                selected = false;
            }
        }
        else
        {
            // Hiding a held button counts as a release, so hold mode sends OnButtonUp on the next
            // update.
            selected = false;
        }

        EndDraw();
    }
    public void Update()
    {
        shouldUpdate = true;
    }
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.black;
        DoGizmo();
    }
}
