// Stand-in for UnityEngine's Camera (Unity is not on this machine): perspective or orthographic view, screen <-> world <-> ray.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Fixed at 0.3 and 1000 with no setter in this stub, unlike Unity, where both clip planes
        /// can be set.
        /// </summary>
        public float nearClipPlane { get; } = 0.3f;
        public float farClipPlane { get; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// Always the screen's ratio here; in Unity aspect can also be set, and the pixel sizes
        /// follow the camera's viewport rect, not the whole screen.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        public float pixelWidth => Screen.width;
        public float pixelHeight => Screen.height;
        public float GetScreenHeight() => Screen.height;

        public static Camera main {
            get {
                foreach (GameObject g in GameObject.all)
                    if (g.active && g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public static Camera mainCamera => main;
        public static Camera[] allCameras {
            get {
                var l = new List<Camera>();
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)o).enabled) l.Add((Camera)o);
                return l.ToArray();
            }
        }

        // Half the view's width and height at distance z; screen origin bottom-left, z = distance along forward.
        Vector2 Half(float z) {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360) * z;
            return new Vector2(h * aspect, h);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = transform.InverseTransformDirection(position - transform.position);
            Vector2 h = Half(v.z);
            return new Vector3((v.x / h.x + 1) * 0.5f * Screen.width, (v.y / h.y + 1) * 0.5f * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            Vector2 h = Half(position.z);
            var v = new Vector3((position.x / Screen.width * 2 - 1) * h.x, (position.y / Screen.height * 2 - 1) * h.y, position.z);
            return transform.position + transform.rotation * v;
        }
        public Ray ScreenPointToRay(Vector3 position) {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
        }
    }
    // Unity's lens-flare camera layer, added by name by the game's cameras; no drawing here.
    public sealed class FlareLayer : Behaviour { }
}
