/*
 * Pages the record table that is currently on screen, using the next and previous buttons. The
 * current table is chosen by dividing this object's world x position by the page spacing. The
 * button handlers move that table's first visible row by one. Update hides each button when there
 * is nothing further in its direction.
 */
using UnityEngine;

[AddComponentMenu("Racer/Records/GUI/Table Input")]
public class RecordsGUITableInput : MonoBehaviour
{
    public RecordsGUITable[] tables;
    public float distanceBetweenPages = 1000;
    public BSGUIButton next;
    public BSGUIButton previous;
    public void Reset()
    {
        // Tables are ordered by their parent's local x, from largest to smallest, because the
        // comparison puts b before a. This makes the array index match the page number computed
        // from position.
        tables = GetComponentsInChildren<RecordsGUITable>(true);
        System.Array.Sort(tables, delegate(RecordsGUITable a, RecordsGUITable b) {
            Vector3 p = b.transform.parent.localPosition;
            return p.x.CompareTo(a.transform.parent.localPosition.x);
        }); 
    }

    public void OnEnable()
    {
        next.changed += HandleNextchanged;
        previous.changed += HandlePreviouschanged;
    }

    public void Update()
    {
        // The division truncates toward zero. For example, x = 2500 with a spacing of 1000 gives
        // index 2.
        int index = (int)(transform.position.x / distanceBetweenPages);
        previous.gameObject.SetActiveRecursively(tables[index].FirstVisibleRow != 0);
        next.gameObject.SetActiveRecursively(tables[index].LastVisibleRow != tables[index].LastRow);
    }
    public void OnDisable()
    {
        next.changed -= HandleNextchanged;
        previous.changed -= HandlePreviouschanged;
    }

    void HandleNextchanged(BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
    {
        // Only a button release pages the table. Any other click event type is ignored.
        if (type != ClickedEvent.released) return;

        int index = (int)(transform.position.x / distanceBetweenPages);
        tables[index].FirstVisibleRow++;
    }

    void HandlePreviouschanged(BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
    {
        if (type != ClickedEvent.released) return;

        int index = (int)(transform.position.x / distanceBetweenPages);
        tables[index].FirstVisibleRow--;
    }
}
