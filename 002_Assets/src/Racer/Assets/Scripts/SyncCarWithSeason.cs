/*
 * Shows the chosen season's car object and hides every other season's car object; options that no
 * season uses are left alone.
 */
using UnityEngine;

[AddComponentMenu("Racer/Career/Sync Car With Season")]
public class SyncCarWithSeason : MonoBehaviour {
    public GameObject[] options;
    public int season;

    public void Awake() {
        for (int i = 0; i < CareerManager.Instance.seasons.Length; i++) {
            options[CareerManager.Instance.seasons[i].car]
                .SetActiveRecursively(CareerManager.Instance.seasons[i].car == CareerManager.Instance.seasons[season].car);
        }
    }

}
