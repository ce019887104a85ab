// Stand-in for UnityEngine's Input and the on-screen keyboard (Unity is not on this machine): what the host's phone reports.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(int fingerId, Vector2 position, TouchPhase phase) {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }
        public int fingerId { get; }
        public Vector2 position { get; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        internal static Vector3 accel;

        public static Vector3 acceleration => accel;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Set(Touch[] t) {
            touches = (Touch[])t.Clone();
        }

        // After a frame a finger that stays down is Stationary and a lifted one is gone; a keyboard given text closes.
        internal static void Advance() {
            var l = new List<Touch>();
            foreach (Touch t in touches)
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    l.Add(new Touch(t.fingerId, t.position, TouchPhase.Stationary));
            touches = l.ToArray();
            TouchScreenKeyboard k = TouchScreenKeyboard.closing;
            if (k != null) {
                k.active = false;
                k.done = true;
                TouchScreenKeyboard.closing = null;
            }
        }

        internal static void Reset() {
            touches = new Touch[0];
            accel = Vector3.zero;
            TouchScreenKeyboard.open = TouchScreenKeyboard.closing = null;
        }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1 }

    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard open, closing;

        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; internal set; }

        /// <summary>
        /// The keyboard type, autocorrection, multiline, secure and alert arguments are ignored in
        /// this stub, and the keyboard only records its text and opens as active, while Unity shows
        /// a keyboard set up by them.
        /// </summary>
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert) =>
            open = new TouchScreenKeyboard { text = text, active = true };
    }
}
