/*
 * Drives a WheelCollider car purely from designer curves keyed by forward speed in mph. The curves
 * give torque, reverse torque, steering angle, drag and a display RPM. FixedUpdate turns the
 * clamped inputs into one steer, brake and drive value sent to every wheel. Update maps RPM to
 * audio pitch and writes a debug readout.
 */
using UnityEngine;

[AddComponentMenu("Racer/Car/CarV2")]
public class CarV2 : BaseCar
{
	public TextMesh log;

	public Wheel[] wheels;
	
	public Rigidbody body;
	public Transform centerOfMass;
	
	public Melrera.Curve torqueCurve;
	public Melrera.Curve reverseTorqueCurve;
	public Melrera.Curve steeringCurve;
	public Melrera.Curve dragCurve;
	public Melrera.Curve rpmCurve;
	
	public AudioSource source;
	
	float acceleration;
	float steer;
	float brake;
	
	public float brakeForce = 1000.0f;
	
	public override float Acceleration
	{
		set
		{
			acceleration = Mathf.Clamp(value, -1.0f, 1.0f);
		}
		
		get 
		{
			return acceleration;
		}
	} 
	
	public override float Steer
	{
		set
		{
			steer = Mathf.Clamp(value, -1.0f, 1.0f);
		}
		
		get 
		{
			return steer;
		}
	}
	
	public override float Brake
	{
		set
		{
			brake = Mathf.Clamp01(value);
		}
		
		get 
		{
			return brake;
		}
	}
	
	public override float SpeedForwards
	{
		get
		{
			return Vector3.Dot(body.velocity, body.transform.forward);
		}
	}
	
	float boostScale = 1.0f;

	public override float BoostScale
	{
		set
		{
			boostScale =  Mathf.Max(1.0f, value);
		}
		
		get
		{
			return boostScale;
		}
	}
	
	public override Vector3 Velocity
	{
		get
		{
			return body.velocity;
		}
	}
	
	public float Torque
	{
		get
		{
			// The curve is keyed by signed forward speed, so reversing reads its negative side.
			return torqueCurve.Evaluate(SpeedForwards * mpsToMph) * BoostScale;
		}
	}
	
	public float ReverseTorque
	{
		get
		{
			// Speed is negated here, so reversing at 10 mph looks up +10.
			return reverseTorqueCurve.Evaluate(SpeedForwards * -mpsToMph);
		}
	}
	
	public float SteeringAngle
	{
		get
		{
			return steeringCurve.Evaluate(SpeedForwards * mpsToMph);
		}
	}
	
	public float Drag
	{
		get
		{
			return dragCurve.Evaluate(SpeedForwards * mpsToMph);
		}
	}
	
	public float RPM
	{
		get
		{
			// The absolute speed makes reversing give the same RPM as driving forwards.
			return rpmCurve.Evaluate(System.Math.Abs(SpeedForwards) * mpsToMph);
		}
	}
	
	public void Reset()
	{
		body = rigidbody;
		wheels = GetComponentsInChildren<Wheel>();
	}
	
	public void Start()
	{
		body.centerOfMass = centerOfMass.localPosition;
	}
	
	public void FixedUpdate()
	{
		body.drag = Drag;

		// At zero or negative throttle the reverse branch is used: 0 gives no torque, and a
		// negative input gives negative torque.
		float torque = Acceleration > 0.0f ? Torque * Acceleration : ReverseTorque * Acceleration;
		float breaks = brakeForce * Brake;
		float steering = SteeringAngle * Steer;
		
				
		foreach (Wheel wheel in wheels)
		{
			wheel.Steer(steering);
			wheel.Brake(breaks);
			wheel.Drive(torque);
		}
	}
	
	public void Update()
	{
		// Pitch runs from 1 up to 2 when RPM reaches the top of the curve's y axis. Half of that
		// maximum gives 1.5.
		source.pitch = 1.0f + RPM/rpmCurve.yAxis.max;
		
		Log();
	}
	
	void Log()
	{
		if(log != null)
		{
			log.text = "acceleration: " + acceleration.ToString("0.00");
			log.text += "\nsteer: " + steer.ToString("0.00");
			log.text += "\nbrake: " + brake.ToString("0.00");
			
			log.text += "\nSpeed: " + (SpeedForwards * mpsToMph).ToString("0.00");
			log.text += "\nBoost: " + BoostScale;
			log.text += "\nRPM: " + RPM.ToString("0.00");
			
			// The angle is worked out from device tilt and is only shown in the log.
			log.text += "\nAngle: " + (2.0f * Mathf.Rad2Deg * Mathf.Atan2(Input.acceleration.y , Mathf.Abs(Input.acceleration.x)));
		}
	}
}
