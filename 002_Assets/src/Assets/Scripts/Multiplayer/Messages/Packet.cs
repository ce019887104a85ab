/*
 * Packet holds one car's rigid-body state and control inputs, stamped with time since level load.
 * It can be captured from a car, written to a colon-separated string of 17 invariant-culture
 * numbers and parsed back, blended between two snapshots, or projected forward using its
 * velocities. Every field except time is written to two decimals, so a string round trip loses
 * precision.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Racer {
  public class Packet {
    public float time;

    public Vector3 position;
    public Quaternion orientation;

    public Vector3 velocity;
    public Vector3 angularVelocity;

    public float throttle;
    public float steer;
    public float brake;

    /// <summary>
    /// Used only by Clone, to obtain an instance that CloneFrom then fills.
    /// </summary>
    private Packet() {
    }

    public Packet(CarV3 car) {
      time = Time.timeSinceLevelLoad;

      position = car.body.position;
      orientation = car.body.rotation;

      velocity = car.body.velocity;
      angularVelocity = car.body.angularVelocity;

      throttle = car.Acceleration;
      steer = car.Steer;
      brake = car.Brake;
    }

    public Packet(string input) {
      // Fields are 0 time, 1-3 position, 4-7 quaternion x y z w, 8-10 velocity, 11-13 angular
      // velocity, 14-16 throttle, steer, brake; fewer pieces throw an index error and a non-number
      // throws a format error.
      string[] pieces = input.Split(new char[] { ':' });
      
      time = float.Parse(pieces[0], CultureInfo.InvariantCulture);
      
      position = new Vector3(float.Parse(pieces[1], CultureInfo.InvariantCulture), float.Parse(pieces[2], CultureInfo.InvariantCulture), float.Parse(pieces[3], CultureInfo.InvariantCulture));
      
      // have to normalize otherwise i have random exceptions in AngleAxis
      // https://bugs.unity3d.com/issue-reports/issue/547325
      Vector4 normalizedQuat = new Vector4(float.Parse(pieces[4], CultureInfo.InvariantCulture), float.Parse(pieces[5], CultureInfo.InvariantCulture), float.Parse(pieces[6], CultureInfo.InvariantCulture), float.Parse(pieces[7], CultureInfo.InvariantCulture));
      // Two-decimal rounding in ToString is what leaves the quaternion off unit length; (0.71, 0,
      // 0, 0.71) has length about 1.004.
      normalizedQuat.Normalize();
      orientation = new Quaternion(normalizedQuat.x, normalizedQuat.y, normalizedQuat.z, normalizedQuat.w);
      
      velocity = new Vector3(float.Parse(pieces[8], CultureInfo.InvariantCulture), float.Parse(pieces[9], CultureInfo.InvariantCulture), float.Parse(pieces[10], CultureInfo.InvariantCulture));
      angularVelocity = new Vector3(float.Parse(pieces[11], CultureInfo.InvariantCulture), float.Parse(pieces[12], CultureInfo.InvariantCulture), float.Parse(pieces[13], CultureInfo.InvariantCulture));

      throttle = float.Parse(pieces[14], CultureInfo.InvariantCulture);
      steer = float.Parse(pieces[15], CultureInfo.InvariantCulture);
      brake = float.Parse(pieces[16], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Copies a, then blends toward b; t of 0 gives a and t of 1 gives b.
    /// </summary>
    public Packet(Packet a, Packet b, float t) {
      CloneFrom(a);
      InterpolateTo(b, t);
    }

    public Packet Clone() {
      Packet p = new Packet();
      p.CloneFrom(this);
      return p;
    }

    public void CloneFrom(Packet input) {
      time = input.time;

      position = input.position;
      orientation = input.orientation;

      velocity = input.velocity;
      angularVelocity = input.angularVelocity;

      throttle = input.throttle;
      steer = input.steer;
      brake = input.brake;
    }

    /// <summary>
    /// Blends every field, time included, toward the target by t, which the Unity Lerp and Slerp
    /// calls clamp to 0..1; times 1.0 and 1.2 with t 0.5 give 1.1.
    /// </summary>
    public void InterpolateTo(Packet target, float t) {
      time = Mathf.Lerp(time, target.time, t);

      position = Vector3.Lerp(position, target.position, t);
      orientation = Quaternion.Slerp(orientation, target.orientation, t);

      velocity = Vector3.Lerp(velocity, target.velocity, t);
      angularVelocity = Vector3.Lerp(angularVelocity, target.angularVelocity, t);

      throttle = Mathf.Lerp(throttle, target.throttle, t);
      steer = Mathf.Lerp(steer, target.steer, t);
      brake = Mathf.Lerp(brake, target.brake, t);
    }

    /// <summary>
    /// Dead reckoning: moves position along velocity over the gap to the target time and rotates by
    /// angular velocity, taken as radians per second. Velocities and inputs are left unchanged, and
    /// a target before the packet's time runs it backwards.
    /// </summary>
    public void Extrapolate(float target) {
      float timeToExtrapolate = target - time;
      time = target;

      position += velocity * timeToExtrapolate;

      // Angular velocity (0, 2, 0) over 0.1 s gives 0.2 rad, about 11.46 degrees about Y; zero
      // angular velocity gives a zero angle and so no spin.
      float spinAngle = angularVelocity.magnitude * timeToExtrapolate * Mathf.Rad2Deg;
      Quaternion spin = Quaternion.AngleAxis(spinAngle, angularVelocity.normalized);

      orientation = spin * orientation;
    }

    public override string ToString() {
      // Time uses default float formatting, not the two-decimal format; the field order here must
      // match the parsing constructor.
      string output = time.ToString(CultureInfo.InvariantCulture) + ":";

      output += position.x.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += position.y.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += position.z.ToString("0.00", CultureInfo.InvariantCulture) + ":";

      output += orientation.x.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += orientation.y.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += orientation.z.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += orientation.w.ToString("0.00", CultureInfo.InvariantCulture) + ":";

      output += velocity.x.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += velocity.y.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += velocity.z.ToString("0.00", CultureInfo.InvariantCulture) + ":";

      output += angularVelocity.x.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += angularVelocity.y.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += angularVelocity.z.ToString("0.00", CultureInfo.InvariantCulture) + ":";

      output += throttle.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += steer.ToString("0.00", CultureInfo.InvariantCulture) + ":";
      output += brake.ToString("0.00", CultureInfo.InvariantCulture);
      return output;
    }

    public static string SerialiseToString(Packet packet) {
      return packet.ToString();
    }

    public static Packet DeserialiseFromString(string data) {
      return new Packet(data);
    }
  }

}
