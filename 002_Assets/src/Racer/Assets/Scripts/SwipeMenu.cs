/*
 * Swipe-driven grid menu fed by a Clickable: the press point starts a drag, holds update its end,
 * and on release a drag shorter than minMotionRange is a tap while a longer one is a swipe.
 * Horizontal swipes change the column and slide the panner to centre it; vertical swipes cycle the
 * row within that column's HOption. A tap disables the detector and raises OnSelection, and
 * OnEnable re-enables it and resets the panner and every column.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Garage/SwipeMenu")]
[RequireComponent(typeof(Clickable))]
public class SwipeMenu : MonoBehaviour {


    [System.Serializable]
    public class HOption {
        public Transform[] vOptions;
        public int current;
        public float position;

        public float selectedY = -25f;
        public float unselectedY = -100f;
        /// <summary>
        /// Refuses a new cycle on this column while its own transition is running.
        /// </summary>
        private bool cycling = false;

        public void Enable() {
            current = 0;
            for (int i = 0; i < vOptions.Length; i++) {
                Vector3 tmp = vOptions[i].localPosition;
                tmp.y = (i == current) ? selectedY : unselectedY;
                vOptions[i].localPosition = tmp;
            }
        }

        /// <summary>
        /// Returns the transition coroutine for the caller to start, or null when one is already
        /// running or the move lands on the same row, as any amount does in a one-row column.
        /// </summary>
        public IEnumerator Cycle(int amount) {
            if (!cycling) {
                int old = current;
                current += amount;
                // C# % keeps the sign, so -1 in a 3-row column stays -1 here and the loop below
                // turns it into 2.
                current %= vOptions.Length;
                while (current >= vOptions.Length) current -= vOptions.Length;
                while (current < 0) current += vOptions.Length;
                if (old != current) {
                    return Transition(old);
                }
            }
            return null;
        }

        /// <summary>
        /// Lowers the old row over 0.25 s and snaps it, then raises the new row over another 0.25 s
        /// and snaps it, so only one row moves at a time.
        /// </summary>
        private IEnumerator Transition(int old) {
            cycling = true;
            Vector3 tmp = Vector3.zero;

            //transition the thing moving down.
            float time = 0.25f;
            while (time > 0f) {
                time -= Time.deltaTime;
                tmp = vOptions[old].localPosition;
                tmp.y = Mathf.Lerp(selectedY, unselectedY, Mathfx.SmoothStep(time, 0.25f, 0f));
                vOptions[old].localPosition = tmp;

                yield return null;
            }
            tmp = vOptions[old].localPosition;
            tmp.y = unselectedY;
            vOptions[old].localPosition = tmp;
            //transition the thing moving up.
            time = 0.25f;
            while (time > 0f) {
                time -= Time.deltaTime;
                tmp = vOptions[current].localPosition;
                tmp.y = Mathf.Lerp(unselectedY, selectedY, Mathfx.SmoothStep(time, 0.25f, 0f));
                vOptions[current].localPosition = tmp;

                yield return null;
            }
            tmp = vOptions[current].localPosition;
            tmp.y = selectedY;
            vOptions[current].localPosition = tmp;


            cycling = false;
        }
    }

    public delegate void ItemChosen(int id);
    public event ItemChosen OnSelection;
    public Clickable detector;
    public Transform panner;
    public HOption[] options;
    int current = 0; // Which entry on the HOption to center.
    /// <summary>
    /// Set while the panner slides; the click handler ignores every event until it clears,
    /// including the press that starts the next drag.
    /// </summary>
    bool cycling = false;

    public float minMotionRange = 10f; // minimal distance.
    public float transitionTime = 0.5f;

    /// <summary>
    /// Drag start comes from the press and the latest point from the holds; the release hit point
    /// itself is not used.
    /// </summary>
    Vector3 startMotion = Vector3.zero;
    Vector3 lastMotion = Vector3.zero;


    public void Reset() {
        detector = GetComponent<Clickable>();
    }

	public void OnEnable () {
        detector.clickChanged += HandleDetectorclickChanged;
        panner.localPosition = Vector3.zero;
        panner.gameObject.SetActiveRecursively(true);
        detector.enabled = true;
        current = 0;
        foreach (HOption opt in options) opt.Enable();
	}


    public void OnDisable() {
        if (detector != null) detector.clickChanged -= HandleDetectorclickChanged;
        if (panner != null) panner.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Wraps the column index both ways, so -1 with 4 columns becomes 3, and animates only when the
    /// column actually changed.
    /// </summary>
    private void Cycle(int amount) {
        int old = current;
        current += amount;
        while (current < 0) current += options.Length;
        while (current >= options.Length) current -= options.Length;
        if (current != old) {
            StartCoroutine(Transition(old));
        }
    }

    private IEnumerator Transition(int old) {
        cycling = true;
        Vector3 pos = panner.localPosition;
        Vector3 initialPos = pos;

        float time = 0;
        while (time < transitionTime) {
            time += Time.deltaTime;
            pos.x = Mathf.Lerp(initialPos.x, -options[current].position, Mathfx.SmoothStep(time, 0, transitionTime));
            panner.localPosition = pos;
            yield return null;
        }
        pos.x = -options[current].position;
        panner.localPosition = pos;
        cycling = false;
    }

    private void HandleDetectorclickChanged(Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
        if (!cycling) {
            if (type == ClickedEvent.pressed) {
                // This will be our starting point
                startMotion = hitPoint;
            } else if (type == ClickedEvent.held) {
                // Track "hit point" as a drag independent of actual selection
                lastMotion = hitPoint;
            } else if (type == ClickedEvent.released) {
                // Take the drag, because the released will most inconsistently hit hit point
                Vector3 motion = lastMotion - startMotion;
                Debug.Log("Motion range: " + motion.magnitude);
                // Check if we're in select mode.
                if (motion.sqrMagnitude < minMotionRange * minMotionRange) {
                    // disable this so it doesn't keep "selecting"
                    sender.enabled = false;
                    // fire the event
                    if (OnSelection != null) {
                        // The id packs column and row: column 2 with row 1 gives 5, so listeners
                        // halve it to get the column.
                        OnSelection(current * 2 + options[current].current);
                    }
                }
                // Not in select mode, manage motion.
                else {
                    // returns it to a unit vector.
                    Vector3 direction = motion.normalized;

                    // Figure out what direction we're really going.
                    float x = Vector3.Dot(Vector3.right, direction);
                    float y = Vector3.Dot(Vector3.up, direction);

                    // A dominant x changes the column against the swipe direction: dragging right
                    // moves to the previous column and dragging left to the next. Otherwise up
                    // cycles the row forward and down cycles it back.
                    if (Mathf.Abs(x) > Mathf.Abs(y)) {
                        Cycle(x > 0 ? -1 : +1);
                        if (x > 0) {
                            Debug.Log("Right");
                        } else {
                            Debug.Log("Left");
                        }
                    } else {
                        IEnumerator ie = options[current].Cycle(y > 0 ? 1 : -1);
                        if (y > 0) {
                            Debug.Log("Up");
                        } else {
                            Debug.Log("Down");
                        }
                        // Null means the column refused, either because it is mid-transition or
                        // because the move lands on the same row.
                        if (ie != null) StartCoroutine(ie);
                    }
                }
            }
        }
    }
}
