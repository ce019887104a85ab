/*
 * Paged leaderboard for the active career profile: Start trims the inspector rows to the number of
 * points entries, fills each with a numbered upper-case name and its score, shows page 0 and then
 * shrinks over-long names once a second. Up and down move by one page of resultsPerPage rows, and
 * each button is hidden on its end page.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/Career/Lobby Leader Board")]
public class LobbyLeaderBoard : MonoBehaviour {
    [System.Serializable]
    public class Row {
        public TextMesh alias;
        public TextMesh score;
    }
    /// <summary>
    /// Names whose right edge reaches this marker's x position are scaled down so that they end at
    /// it.
    /// </summary>
    public Transform columnSeparationMarker;
    public List<Row> rows;
    public BSGUIButton up;
    public BSGUIButton down;

    public float maxScale = 15f;
    public int resultsPerPage = 5;
    private int currentPage;

    public void OnEnable() {
        up.changed += HandleUpchanged;
        down.changed += HandleDownchanged;
    }

    public void Start() {
        CareerManager.Profile profile =
            CareerManager.Instance[CareerManager.Instance.ActiveProfile];
        // Drops surplus rows from the end: 8 rows with 3 entries removes 5 starting at index 3;
        // with more entries than rows, none are removed and the extra entries are not shown.
        rows.RemoveRange(Mathf.Min(profile.points.Count, rows.Count), Mathf.Max(0, rows.Count - profile.points.Count));
        for (int i = 0; i < rows.Count; i++) {
            rows[i].alias.text = (i + 1).ToString() + ". " +
                profile.points[i].name.ToUpper();
            rows[i].score.text = profile.points[i].points.ToString();
        }
        ShowPage(0);
        InvokeRepeating("Step", 0.1f, 1f);
    }

    public void Step() {
        foreach (Row row in rows) {
            // scales size so that text doesnt go over name
            MeshRenderer mr = row.alias.renderer as MeshRenderer;
            if (mr != null) {
                Bounds bounds = mr.bounds;
                // Scales x and y by allowed over total width: a name 12 units wide starting at
                // x=0, with the marker at 9, is multiplied by 0.75, while z scale is kept.
                if (bounds.max.x >= columnSeparationMarker.position.x) {
                    float totalSize = bounds.size.x;
                    float allowedSize = columnSeparationMarker.position.x - bounds.min.x;
                    float mult = allowedSize / totalSize;
                    row.alias.transform.localScale =
                        new Vector3(
                            row.alias.transform.localScale.x * mult,
                            row.alias.transform.localScale.y * mult,
                            row.alias.transform.localScale.z
                        );
                }
            }
        }
    }

    public void OnDisable() {
        up.changed -= HandleUpchanged;
        down.changed -= HandleDownchanged;
    }

    private void ShowPage(int page) {
        // Last page index: 10 rows at 5 per page gives 2, cut to 1 because the division is exact;
        // 11 rows gives 2, and 0 rows stays 0.
        int maxPage = rows.Count / resultsPerPage;
        maxPage = (rows.Count % resultsPerPage == 0 && maxPage > 0) ? maxPage - 1 : maxPage;
        page = Mathf.Clamp(page, 0, maxPage);
        // Hides the rows of the page currently shown before currentPage is replaced.
        for(int i = currentPage * resultsPerPage; i < Mathf.Min((currentPage + 1) * resultsPerPage,rows.Count); i++) {
            rows[i].alias.gameObject.active = false;
            rows[i].score.gameObject.active = false;
        }
        currentPage = page;
        for (int i = currentPage * resultsPerPage; i < Mathf.Min((currentPage + 1) * resultsPerPage, rows.Count); i++) {
            rows[i].alias.gameObject.active = true;
            rows[i].score.gameObject.active = true;
        }

        up.gameObject.SetActiveRecursively(currentPage != 0);
        down.gameObject.SetActiveRecursively(currentPage != maxPage);
    }

    private void HandleUpchanged(BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
        if(type == ClickedEvent.released) {
            ShowPage(currentPage - 1);
        }
    }

    private void HandleDownchanged(BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
        if(type == ClickedEvent.released) {
            ShowPage(currentPage + 1);
        }
    }
}
