using UnityEngine;

//Since 1.0f = 1m/s
//A m/s is equal to 2.2369363 MPH
//1 mph is 0.44704 m/s
//1 m/s is 3.6 kph
//1 kph is 0.27777777777778 m/s

public abstract class BaseCar : MonoBehaviour
{
	
	/// <summary>
	/// The inverse of 1 mph = 0.44704 m/s: 1 / 0.44704 ≈ 2.2369. Physics speeds are m/s, so
	/// multiply by this before any mph lookup.
	/// </summary>
	public const float mpsToMph = 2.2369363f;
	public const float mphToMps = 0.44704f;
	
	public const float mpsToKph = 3.6f;
	/// <summary>
	/// 1 / 3.6.
	/// </summary>
	public const float kphToMps = 0.2777777777778f;
	
	public Transform cameraFocus;
	public Transform bumperCamera;
	public Transform bonetCamera;
	
	public abstract float Acceleration{get;set;}
	public abstract float Steer{get;set;}
	public abstract float Brake{get;set;}
	
	public abstract float BoostScale{get;set;}
	
	public abstract float SpeedForwards{get;}
	
	public abstract Vector3 Velocity{get;}
}
