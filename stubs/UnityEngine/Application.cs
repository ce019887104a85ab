// Stand-in for UnityEngine's Application (Unity is not on this machine): scene loading from the host's registry; we are the phone.
namespace UnityEngine
{
    public enum RuntimePlatform { IPhonePlayer = 8 }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.IPhonePlayer;

        static bool Known(string name) {
            if (Engine.builders.ContainsKey(name)) return true;
            Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // At the end of the current frame, or at once from outside a frame.
        public static void LoadLevel(string name) {
            if (!Known(name)) return;
            if (Engine.inFrame) Engine.pendingLoad = name;
            else Engine.Load(name);
        }

        // Built beside the current scene at the start of the next frame; then done.
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) {
            if (!Known(levelName)) return null;
            var op = new AsyncOperation();
            Engine.additive.Add(new System.Collections.Generic.KeyValuePair<string, AsyncOperation>(levelName, op));
            return op;
        }
    }
}
