/*
 * Holds the four text meshes of a records row; Reset fills them from direct children named name,
 * car, best_lap and total_time, leaving null where one is missing.
 */
using UnityEngine;

[AddComponentMenu("Racer/Records/GUI/Row")]
public class RecordsGUIRow : MonoBehaviour {
  public TextMesh nameMesh;
  public TextMesh car;
  public TextMesh bestLap;
  public TextMesh totalTime;
  
  public void Reset() {
    nameMesh = FindMesh("name");
    car = FindMesh("car");
    bestLap = FindMesh("best_lap");
    totalTime = FindMesh("total_time");
  }

  private TextMesh FindMesh(string name) {
    Transform t = transform.FindChild(name);
    return t != null ? t.GetComponent<TextMesh>() : null;
  }
}
