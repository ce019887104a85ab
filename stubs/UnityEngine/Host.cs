// The host's door into the engine stand-in (what Unity's player and the phone do): scenes, frames, touches, tilt, keyboard, focus.
using System;

namespace UnityEngine
{
    public static class Host
    {
        public static void RegisterScene(string name, Action build) {
            if (!Engine.builders.ContainsKey(name)) Engine.scenes.Add(name);
            Engine.builders[name] = build;
        }

        // Everything destroyed; time, input, gravity back to their start; PlayerPrefs re-read on next use. Scenes stay registered.
        public static void Reset() {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            Physics.gravity = new Vector3(0, -9.81f, 0);
            PlayerPrefs.Drop();
        }

        // Makes `root` and its children a prefab: out of the scene (inactive) until Instantiate copies it.
        public static GameObject Prefab(GameObject root) {
            var tree = new System.Collections.Generic.List<GameObject>();
            root.tr.Tree(tree);
            foreach (GameObject g in tree) {
                g.prefabOn = g.active;
                g.prefab = true;
                g.active = false;
            }
            return root;
        }

        public static void Load(string scene) => Application.LoadLevel(scene);
        public static void Frame() => Engine.Frame();
        public static void RunFrames(int frames) {
            for (int i = 0; i < frames; i++) Engine.Frame();
        }
        public static void RunSeconds(float seconds) => RunFrames((int)Math.Ceiling(seconds * 30 - 1e-3));

        // Touches hold until changed: after a frame Began/Moved read Stationary and Ended/Canceled are gone.
        public static void SetTouches(params Touch[] touches) => Input.Set(touches);
        public static void SetAcceleration(Vector3 acceleration) => Input.accel = acceleration;

        // The open keyboard's text becomes `text` now; it closes (done, not active) after the next frame, so a script
        // polling `while (keyboard.active)` reads the text once, as on the phone.
        public static void SetKeyboardText(string text) {
            if (TouchScreenKeyboard.open == null) return;
            TouchScreenKeyboard.open.text = text;
            TouchScreenKeyboard.closing = TouchScreenKeyboard.open;
            TouchScreenKeyboard.open = null;
        }

        public static void Pause() => Engine.SendAll("OnApplicationPause", true);
        public static void Resume() => Engine.SendAll("OnApplicationPause", false);
        public static void Quit() {
            Engine.SendAll("OnApplicationQuit", Engine.NoArg);
            PlayerPrefs.Save();
        }
    }
}
