/*
 * Drives a car through WheelCollider-backed Wheel components. Each physics step scales drag with
 * speed and picks a gear from the average rpm of the driving wheels. It then turns the torque
 * blend into drive, brake and steer values and pushes them to every wheel. Update runs a 0 to 60
 * mph timer, sets the engine pitch from RPM and writes a debug readout.
 */
using UnityEngine;

[AddComponentMenu("Racer/Car/Car")]
public class Car: BaseCar
{
	#region tweak Fields
	public float maxTurnAngle = 22.0f;
	
	
	public float peakTorque = 600.0f;
	public float breakTorque = 600.0f;
	public float peakRPM = 2000.0f;	//Peak Torque Occurs here
	
	public float diffRatio = 1.0f;
	public float efficiency = 0.7f;
	public float minDrag = 0.1f;
	public float maxDrag = 1.0f;
	/// <summary>
	/// Drag reaches maxDrag at this speed. It is converted to m/s first, so 180 mph is about 80.5
	/// m/s.
	/// </summary>
	public float speedForMaxDragMph = 180.0f;
	
	#endregion
	
	public TextMesh log;

	public LayerMask floorLayer;
	
	public Wheel[] wheels;
	
	public Rigidbody body;
	public Transform centerOfMass;
	
	public Melrera.Curve turnAngleCurve;

	public Mathfx.Range torqueRange;
	public Mathfx.Range rpmRange;			//Car RPM range
	public Mathfx.Range targetRpmRange;	//Gear Shifting RPM range

	#region private
	
	/// <summary>
	/// Entry 0 is reverse, shown as R in the log. Forward gears use indices 1 to Length - 1, so the
	/// array needs at least two entries.
	/// </summary>
	public float[] gearRatios;

	float acceleration;
	float steer;
	float brake;

	float currentRPM;

	int currentGear;
	
	#endregion
	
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

	public float RPM
	{
		get
		{
			return currentRPM;
		}
	}
	
	public int Gear
	{
		get
		{
			return currentGear;
		}
	}
	
	public override float SpeedForwards
	{
		get
		{
			return Vector3.Dot(body.velocity, body.transform.forward);
		}
	}
	
	public float Ratio
	{
		get
		{
			//Ratio is final drive ratio times tranny ratio
			return diffRatio * gearRatios[Gear];
		}
	}
	
	//Torque of the engine (not total torque driving the wheels)
	//This blends peak torque with the torqueRange min and max
	//using rpm values to decide when to sharpen the cut off.
	public float Torque
	{
		get
		{
			// Above peakRPM, torque eases from peakTorque toward torqueRange.max as RPM nears
			// rpmRange.max. Below it, torque rises from torqueRange.min to peakTorque. Both
			// results are scaled by BoostScale and efficiency.
			if(RPM > peakRPM)
			{
				float blend = Mathfx.SmoothStep(RPM, peakRPM, rpmRange.max);
				return Mathfx.Lerp(peakTorque, torqueRange.max, blend) * BoostScale * efficiency;
			}
			else
			{
				float blend = Mathfx.SmoothStep(RPM, rpmRange.min, peakRPM);
				return Mathfx.Lerp(torqueRange.min, peakTorque, blend) * BoostScale * efficiency;
			}
		}
	}
	
	float boostScale = 1.0f;

	public override float BoostScale
	{
		set
		{
			// The value is floored at 1, so boost can only add torque.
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
	
	public void Reset()
	{
		body = rigidbody;
		wheels = GetComponentsInChildren<Wheel>();
	}
	
	public void Start()
	{
		body.centerOfMass = centerOfMass.localPosition;
	}

	float timer;
	bool doneTiming;
	
	public void FixedUpdate()
	{
		//Scale up drag with speed. Emulates a looser chase when going faster which will focus the camera on the destination
		body.drag = Mathf.Lerp(minDrag, maxDrag, Mathf.Clamp01(body.velocity.magnitude/(speedForMaxDragMph * mphToMps)));
		
		SelectGear();
		
		// The turn angle is re-evaluated from the curve every step, so the serialized maxTurnAngle
		// only holds the latest value.
		maxTurnAngle = turnAngleCurve.Evaluate(SpeedForwards * mpsToMph);
		
		//Torque that will be applied to gear box
		float steering = Steer * turnAngleCurve.Evaluate(SpeedForwards * mpsToMph);
		// The sign of Acceleration sets the direction of the drive torque. The gear ratio comes
		// from the gear SelectGear just chose.
		float powerTrainTorque = Torque * Ratio * Acceleration;
		float breakPressure = breakTorque * Brake;

		foreach (Wheel wheel in wheels)
		{
			wheel.Steer(steering);
			wheel.Drive(powerTrainTorque);
			wheel.Brake(breakPressure);
		}
	}
	
	public void Update()
	{
		// The timer restarts whenever the car is nearly stopped. It freezes once forward speed
		// passes 60 mph and holds that value until the car stops again.
		if(!doneTiming)
		{
			timer+= Time.deltaTime;
			
			if(SpeedForwards * mpsToMph > 60.0f)
			{
				doneTiming = true;
			}
			else if(SpeedForwards <= 0.01f)
			{
				timer = 0.0f;
			}
		}
		else
		{
			if(SpeedForwards <= 0.01f)
			{
				doneTiming = false;
				timer = 0.0f;
			}
		}
		
		// Pitch rises from 1 toward 2 as RPM moves across rpmRange.
		audio.pitch = 1.0f + Mathfx.Linstep(RPM, rpmRange.min, rpmRange.max);
		
		Log();
	}
	
	void Log()
	{
		if(log != null)
		{
			log.text = "acceleration: " + acceleration.ToString("0.00");
			log.text += "\nsteer: " + steer.ToString("0.00");
			log.text += "\nbrake: " + brake.ToString("0.00");
			log.text += "\naverage RPM: " + AverageWheelRPM().ToString("0.00");
			log.text += "\ngear: " +(currentGear==0 ? "R" : currentGear.ToString());
			log.text += "\nRPM: " + currentRPM.ToString("0.00");
			log.text += "\nSpeed: " + (SpeedForwards * mpsToMph).ToString("0.00");
			log.text += "\nTorque: " + Torque + " ( " + Torque * Ratio * Acceleration + " )";
			log.text += "\nBoost: " + BoostScale;
			log.text += "\n0 to 60: " + timer.ToString("0.00");
		}
	}
	
	float AverageWheelRPM()
	{
		float total = 0.0f;
		int count = 0;
		// Only driving wheels count, and their rpm is taken as an absolute value so spinning
		// backwards still adds up.
		foreach(var wheel in wheels)
		{
			if(wheel.drivingWheel)
			{
				++count;
				total += Mathf.Abs(wheel.wheel.rpm);
			}
		}
		
		return total/count;
	}
	
	void SelectGear()
	{
		// Forward gears are used only while the car is not rolling or throttling backwards, within
		// a 0.001 tolerance. Otherwise gear 0 is selected.
		if(SpeedForwards > -0.001f && Acceleration > -0.001f)
		{
		
			float wheelRPM = AverageWheelRPM();
			
			// Engine RPM is wheel RPM times the ratio of the gear held before this step's shift.
			currentRPM = wheelRPM * Ratio;
			
			// At most one shift happens per step. Example: with targetRpmRange 1000 to 3000, an
			// RPM of 3500 shifts up and 800 shifts down. The clamp keeps the gear between 1 and
			// the top gear, so leaving reverse always lands in gear 1 or higher.
			int gearChangeDir = currentRPM > targetRpmRange.max ? 1 : 
				currentRPM < targetRpmRange.min ? -1 : 0;
			
			currentGear = Mathf.Clamp(currentGear + gearChangeDir, 1, gearRatios.Length -1);
			
		}
		else
		{
			currentGear = 0;
		}
	}
}
