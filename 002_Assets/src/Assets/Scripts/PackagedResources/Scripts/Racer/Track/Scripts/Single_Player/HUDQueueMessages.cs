/*
 * Shows queued messages one at a time, each for its own duration in seconds, and blanks the text
 * when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/HUD/Queue Messages")]
public class HUDQueueMessages : MonoBehaviour
{
    public CustomFont text;

    private Queue<KeyValuePair<string, float>> queue = new Queue<KeyValuePair<string, float>>();
    private float remaining;

    public void Enqueue(string message, float duration)
    {
        queue.Enqueue(new KeyValuePair<string, float>(message, duration));
    }

    public void Update()
    {
        // While idle, remaining keeps falling below zero, so a message queued then shows on the
        // next frame. Overrun time is not carried into the next message's duration.
        remaining -= Time.deltaTime;
        if (remaining > 0)
        {
            return;
        }

        if (queue.Count > 0)
        {
            KeyValuePair<string, float> next = queue.Dequeue();
            text.Text = next.Key;
            remaining = next.Value;
        }
        else
        {
            text.Text = string.Empty;
        }
    }
}
