/*
 * Two-way map between string ids and cars, kept as two dictionaries that Add fills together. A
 * duplicate id throws before either map changes, and looking up an unknown key throws.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/Multiplayer/Match/Car To Game Center Id")]
public class CarToGCId : MonoBehaviour {
  private Dictionary<string, CarV3> cars = new Dictionary<string, CarV3>();
  private Dictionary<CarV3, string> ids = new Dictionary<CarV3, string>();

  public void Add(string id, CarV3 car) {
    cars.Add(id, car);
    ids.Add(car, id);
  }

  public string this[CarV3 car] {
    get { return ids[car]; }
  }

  public CarV3 this[string id] {
    get { return cars[id]; }
  }
}
