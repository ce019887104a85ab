/*
 * Arcade car that bypasses wheel physics. While both pivot raycasts hit ground, each physics step
 * overwrites the body velocity to point along the heading, sets the yaw rate from a turn radius,
 * and pushes the car down at the pivots. Update drives engine, gear, off-road and screech sounds
 * through AudioPool. It also tilts the visual model into a drift, measures sideways slide from
 * breadcrumbs dropped every 0.05 s, detects a brake-flick drift, and refreshes one ground contact
 * per frame. Collisions play impact sounds, decided so that only one car of a pair reacts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Melrera;

[AddComponentMenu("Racer/Car/CarV3")]
public class CarV3 : BaseCar
{
    
    /// <summary>
    /// Sideways velocity added per unit of yaw change in CalculateSteer.
    /// </summary>
    const float angularDriftScale = 0.1f;
    
    
    
	public float brakeAmount = 0.1f;
    public float suspensionDistance = 1.1f;
    public float spinCorrection = 2.0f;
    public float driftSmooth = 1.0f;
    /// <summary>
    /// Seconds used for two things: detecting a quick brake tap for a drift flick, and ignoring the
    /// brake right after it is pressed.
    /// </summary>
    public float flickPosibilityTimeOut = 0.2f;
    /// <summary>
    /// Steer magnitude above max can start a drift, and below min it ends one.
    /// </summary>
    public Mathfx.Range flickTurnTriggers = new Mathfx.Range(0.1f, 0.9f);
    public bool canDrift = true;
    public float engineVolume = 2.0f;
    /// <summary>
    /// Visual yaw in degrees. Above max the screech starts, between min and max its volume fades,
    /// and below min it stops.
    /// </summary>
    public Mathfx.Range screachAngleRange = new Mathfx.Range(20,30);
    
    public bool canReset = true;
    
    /// <summary>
    /// Multiplies the y inertia in Start, so lower values make the car yaw more easily.
    /// </summary>
    public float inertiaSpinScale = 0.1f;
    public TextMesh log; 
    
    public Rigidbody body;
    public Transform centerOfMass;
    public LayerMask layerMask;

    public Curve accelerationCurve;
    public Curve reverseAccelerationCurve;
    public Curve steeringCurve;
    public Curve driftingSteeringCurve;
    public Curve rpmCurve;
    public Curve downForceCurve;
    public Curve driftAmountCurve;

    /// <summary>
    /// Indices 0 and 1 are used for the wheel base, the down force and the ground raycasts.
    /// </summary>
    public Transform[] pivots;
    public Transform visualisation;

    
    /// <summary>
    /// When remote is set, no forces are applied, but speed is still read from the body.
    /// </summary>
    public bool remote = false;

    public bool forceDriftMode = false;

    float boostScale = 1.0f;


    public Transform engineLocation;

    public AudioClip engineClip;
    public AudioClip tyreScreachClip;
    public AudioClip collisionClip;
    public AudioClip heavyCollisionClip;
    public AudioClip gearShiftClip;
    public AudioClip offRoadClip;
    
    [HideInInspector]
    public bool isPlayer = false;
    
    /// <summary>
    /// One entry per pivot, refreshed alternately by UpdateFloorContact.
    /// </summary>
    ContactData[] contacts = new ContactData[2];
    
    float acceleration;
    float steer;
    float brake;
    float wheelBase;
    float speed;
    float positionChangesDotHeading;

    public List<BreadCrumb> previousPositions = new List<BreadCrumb>();
    /// <summary>
    /// The weights are 0.5, 0.25, 0.125, 0.0625 and 0.03125, set by list index. Once DropPoint
    /// runs, index 0 is the oldest crumb, so it weighs most.
    /// </summary>
    float[] driftCrumbWeights = new float[5];

    bool drifting = false;
    float driftingAmount;
    float oldBrake;
    float startBrakeTime,endBrakeTime;
    float latestSteerDegrees;

    int nextPivot;
    
    Transform node;

    AudioPool.Handle engineSound;
	AudioPool.Handle tyreScreachSound;
    AudioPool.Handle offRoadSound;
    float lastRPM;

	public float SteerScale = 1.0f;
	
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
            return speed;
        }
    }

    public override float BoostScale
    {
        set
        {
            // Unlike the inputs, boost may fall to 0, which removes forward acceleration entirely.
            boostScale = Mathf.Clamp(value, 0.0f, 2.0f);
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
	
    public float ForwardAcceleration
    {
        get
        {
            // Steering costs grip: full steer gives 1 - 0.5 = half the acceleration.
            return 
                accelerationCurve.Evaluate( SpeedForwards * mpsToMph) 
                    * BoostScale 
                    * (1.0f - Mathf.Abs(Steer * 0.5f));
        }
    }

    public float ReverseAcceleration
    {
        get
        {
            return reverseAccelerationCurve.Evaluate(SpeedForwards * -mpsToMph);
        }
    }

    public float SteeringAngle
    {
        get
        {
			float speed = SpeedForwards   * mpsToMph;
            
			if(canDrift)
			{
            	// driftingAmount runs from 0 to 1 and blends the normal steering curve into the
            	// drifting one.
            	return Mathf.Lerp(steeringCurve.Evaluate(speed), 
                driftingSteeringCurve.Evaluate(speed),
                driftingAmount) * SteerScale;
			}
			else
			{
				return steeringCurve.Evaluate(speed) * SteerScale;
			}
        }
    }

    public float RPM
    {
        get
        {
            return rpmCurve.Evaluate(Math.Abs(SpeedForwards)* mpsToMph);
        }
    }

    public float DownForce
    {
        get
        {
            return downForceCurve.Evaluate(SpeedForwards * mpsToMph);
        }
    }

    public float DriftAmount
    {
        get
        {
            // The result is used in Update as the target visual yaw in degrees, keyed by the
            // sideways slide measure times speed in mph.
            return driftAmountCurve.Evaluate(Mathf.Abs(positionChangesDotHeading *  SpeedForwards * mpsToMph));
        }
    }

    public bool Screaching
    {
        get
        {
            // Only a valid handle louder than 0.25 counts as screeching, and WheelV3 uses this to
            // show smoke.
            return tyreScreachSound != null  && tyreScreachSound.Valid && tyreScreachSound.Volume > 0.25f;
        }
    }

    public bool OnFloor
    {
        get
        {
            return contacts[0].touching || contacts[1].touching;
        }
    }

    public float LatestSteerDegrees
    {
        get
        {
            return latestSteerDegrees;
        }
    }
    
    public bool OnGrass {get;set;}
    
    public void Reset()
    {
        body = rigidbody;
    }

    public void OnEnable()
    {
        engineSound = AudioPool.Instance.Play(engineClip, engineLocation);
        engineSound.Looped = true;
        engineSound.Volume = engineVolume;
        engineSound.MinDistance = 5.0f;
        

        // Starting at the curve floor means the first frame compares against the lowest RPM.
        lastRPM = rpmCurve.yAxis.min;
    }

    public void OnDisable()
    {
        engineSound.Stop();

        if (offRoadSound != null)
        {
            offRoadSound.Stop();
            offRoadSound = null;
        }

        if (tyreScreachSound != null)
        {
            tyreScreachSound.Stop();
            tyreScreachSound = null;
        }
    }

    public void Start()
    {
        node = transform;

        body.centerOfMass = centerOfMass.localPosition;
        body.inertiaTensor = new Vector3(body.inertiaTensor.x, body.inertiaTensor.y * inertiaSpinScale, body.inertiaTensor.z);

        // The wheel base is the distance between the two pivots and feeds the turn radius.
        wheelBase = Vector3.Distance(pivots[0].position, pivots[1].position);

        contacts[0] = new ContactData();
        contacts[1] = new ContactData();

        float drift = 0.5f;

        // Five crumbs are seeded 0 to 4 metres behind along the current forward, all heading
        // forward, so the slide measure starts near zero.
        for (int i = 0; i < 5; ++i)
        {
			BreadCrumb bc = new BreadCrumb();
            bc.position = node.position - node.forward * i;
            bc.heading = node.forward;

            previousPositions.Add(bc);

            driftCrumbWeights[i] = drift;

            drift *= 0.5f;
        }

        // DropPoint then runs every 0.05 s, so the five crumbs cover about the last quarter
        // second.
        InvokeRepeating("DropPoint", 0.05f, 0.05f);
    }

    public void FixedUpdate()
    {
        // Speed is re-read from physics each step, and CalculateAcceleration then modifies it.
        speed = Vector3.Dot(body.velocity, node.forward);

        if (!remote)
        {
            // Drive and steering need both pivots grounded, while down force needs only one.
            if (contacts[0].touching && contacts[1].touching)
            {
                CalculateAcceleration();
                CalculateSteer();
            }

            if (OnFloor)
            {
                CalculateDownForce();
            }
        }
    }

    public void Update()
    {
        float rpm = RPM;

        engineSound.Pitch = 1.0f + Mathfx.Linstep(rpm, rpmCurve.yAxis.min, rpmCurve.yAxis.max);
        // Engine volume follows Time.timeScale across the 0.1 to 0.5 band.
        engineSound.Volume = Mathfx.Linstep(Time.timeScale, 0.1f, 0.5f) * engineVolume;

        // A gear-shift click plays when RPM jumps by more than a quarter of the curve's range in
        // one frame. With a range of 1000 to 5000, the threshold is 2000 - 1000 = 1000.
        if(isPlayer && Mathf.Abs(lastRPM - rpm) > Mathf.Lerp(rpmCurve.yAxis.min,rpmCurve.yAxis.max, 0.25f) - rpmCurve.yAxis.min)
        {
            AudioPool.Handle h = AudioPool.Instance.Play(gearShiftClip, node);

            if(h != null)
            {
                h.Volume = 0.125f;
            }
        }

        lastRPM = rpm;

        if (offRoadClip != null)
        {
            if(offRoadSound == null)
            {
                // The loop starts on grass above 10 mph and stops off grass or below 10 mph. At
                // exactly 10 mph it neither starts nor stops.
                if(OnGrass && SpeedForwards * mpsToMph > 10.0f)
                {
                    offRoadSound = AudioPool.Instance.Play(offRoadClip, node);
                    
                    if(offRoadSound != null)
                    {
                        offRoadSound.Looped = true;
                        offRoadSound.Volume = 0.5f;
                    }
                }
            }
            else
            {
                if(!OnGrass || SpeedForwards * mpsToMph < 10.0f)
                {
                    offRoadSound.Stop();
                    offRoadSound = null;
                }
            }
        }
        
        
        if (canDrift)
        {
            Vector3 e = visualisation.localRotation.eulerAngles;
            // eulerAngles returns 0 to 360, so wrapping lets the Lerp head toward small signed
            // drift angles the short way.
            e.y = Mathfx.Wrap(e.y, -180, 180);

            float driftAngle = 0.0f;
            
            if (contacts[0].touching && contacts[1].touching)
            {
                driftAngle = Mathf.Sign(Steer) * DriftAmount;
            }

            e.y = Mathf.Lerp(e.y, driftAngle, driftSmooth * Time.deltaTime);

            visualisation.localRotation = Quaternion.Euler(e);

            if (tyreScreachSound == null)
            {
                if (Mathf.Abs(e.y) > screachAngleRange.max)
                {
                    tyreScreachSound = AudioPool.Instance.Play(tyreScreachClip, node);

                    if (tyreScreachSound != null)
                    {
                        tyreScreachSound.Priority = 255;
                    }
                }
            }
            else
            {
				if(tyreScreachSound.Valid)
				{
                	tyreScreachSound.Volume = Mathfx.SmoothStep(Mathf.Abs(e.y), screachAngleRange.min, screachAngleRange.max);
				}
				
                if (Mathf.Abs(e.y) < screachAngleRange.min)
                {
                    tyreScreachSound.Stop();
                    tyreScreachSound = null;
                }
            }

            float prev = 0.0f;
            // DropPoint stores each crumb's actual travel direction. Its dot with the current
            // right axis grows when the car moves sideways relative to where it points.
            for (int i = 0; i < previousPositions.Count; ++i)
            {
                prev += Vector3.Dot(previousPositions[i].heading, node.right) * this.driftCrumbWeights[i];
            }

            positionChangesDotHeading = prev;

            // A press or release is timestamped only when the brake changes by more than 0.1 since
            // the last frame.
            if (Mathf.Abs(Brake - oldBrake) > 0.1f)
            {
                if (Brake > oldBrake)
                {
                    startBrakeTime = Time.timeSinceLevelLoad;
                }
                else
                {
                    endBrakeTime = Time.timeSinceLevelLoad;
                }
            }

            if (Acceleration > 0.5f)
            {
                if (!drifting)
                {
                    // Example with a 0.2 s timeout: brake pressed at 10.00, released at 10.15,
                    // checked at 10.25. Both gaps, 0.10 and 0.15, are under 0.2, so hard steer
                    // with throttle above 0.5 starts a drift.
                    if (Time.timeSinceLevelLoad - endBrakeTime < flickPosibilityTimeOut && endBrakeTime - startBrakeTime < flickPosibilityTimeOut && Mathf.Abs(steer) > flickTurnTriggers.max)
                    {
                        drifting = true;
                    }
                }
                else
                {
                    if (Mathf.Abs(steer) < flickTurnTriggers.min)
                    {
                        drifting = false;
                    }
                }
            }

            // driftingAmount eases toward 1 while drifting, and toward 0 otherwise or when
            // forceDriftMode is set.
            driftingAmount = Mathf.Lerp(driftingAmount, !drifting || forceDriftMode ? 0.0f : 1.0f, Time.deltaTime * 2.0f);

            oldBrake = Brake;
        }

        // Placed outside the canDrift block, so ground contacts update for every car.
        UpdateFloorContact();
    }

    public void OnCollisionEnter(Collision collision)
    {
		bool heavyCollision = false, lightCollision = false, playerToOpponent = false;
		
        // Without contact points, impact is the squared relative speed. Otherwise it is the
        // squared speed along the first contact normal, so 225 means 15 m/s.
        float forceOfImpact = collision.relativeVelocity.sqrMagnitude;

        if(collision.contacts.Length != 0)
        {
            forceOfImpact = Vector3.Dot(collision.contacts[0].normal, collision.relativeVelocity);
            forceOfImpact *= forceOfImpact;
        }

        if (collision.rigidbody != null)
        {
            CarV3 opponent = collision.gameObject.GetComponent<CarV3>();

            if(opponent == this)
            {
                Debug.LogError("WTF!!!");
            }

            // Ranking lets only one car of a pair react. The player always wins, a non-car
            // rigidbody always loses, and equal hashes play nothing.
            int mine = isPlayer ? int.MinValue : GetHashCode();
            int other = opponent == null ? int.MaxValue : opponent.isPlayer ? int.MinValue : opponent.GetHashCode();

			heavyCollision = mine < other && forceOfImpact > (15 * 15);
			playerToOpponent = this.isPlayer && heavyCollision;
			lightCollision = mine < other && !heavyCollision;
        }
        else if(collision.collider.gameObject.layer == LayerMask.NameToLayer("wall"))
        {
        	if(forceOfImpact > 1000)
            {
				heavyCollision = speed < 1.0f;
				print("BIG CRASH");
        		animation.Play("CRASH");	
        	}
        	
			// Against walls, heaviness depends only on impact. A value above 1000 also triggers
			// the CRASH animation.
			heavyCollision = forceOfImpact > (15 * 15);
			playerToOpponent = this.isPlayer && heavyCollision;
			lightCollision = !heavyCollision;
        }

		if(heavyCollision || lightCollision)
        {
            Debug.Log(name + " vs " + collision.gameObject.name + " = " + name);
        	
			AudioPool.Handle h = AudioPool.Instance.Play(heavyCollision ? heavyCollisionClip : collisionClip, node);
			
			if(h != null)
			{
				h.Volume = 0.5f;
			}
        }
    }

    void CalculateAcceleration()
    {
        float force = Acceleration > 0.0f ? ForwardAcceleration * Acceleration : ReverseAcceleration * Acceleration;
        // The brake is ignored for flickPosibilityTimeOut after pressing, so a flick tap does not
        // slow the car.
        float appliedBrake = Time.timeSinceLevelLoad - startBrakeTime < (flickPosibilityTimeOut) ? 0.0f : Brake;

        speed += force * Time.fixedDeltaTime;
        // Braking decays speed per step. With full brake, brakeAmount 0.1 and a 0.02 s step, the
        // factor is 0.998.
        speed *= 1.0f - appliedBrake * brakeAmount * Time.fixedDeltaTime;

        Vector3 forwardVelocity = node.forward * speed;

        // The VelocityChange by this difference leaves the body moving exactly along node.forward
        // at speed, dropping sideways and vertical velocity.
        Vector3 v = forwardVelocity - Velocity;

        body.AddForce(v, ForceMode.VelocityChange);
    }

    void CalculateSteer()
    {
        latestSteerDegrees = SteeringAngle * Steer;

        float steerRadians = latestSteerDegrees * Mathf.Deg2Rad;
        // Example: wheel base 2.5 m at 30 degrees gives a radius of 5 m, so 10 m/s turns at 2
        // rad/s. With zero steer the radius is infinite and the turn rate 0.
        float turnRadius = wheelBase / Mathf.Sin(steerRadians);
        float turnRate = SpeedForwards / turnRadius;
        Vector3 targetSpin = node.up * turnRate;

        // Only the spin about the car's up axis is replaced. Roll and pitch spin are kept.
        Vector3 spinChange = targetSpin - node.up * Vector3.Dot(node.up, body.angularVelocity);

        body.AddTorque(spinChange, ForceMode.VelocityChange);
		body.AddForce(spinChange.y * node.right * angularDriftScale, ForceMode.VelocityChange);
    }

    void CalculateDownForce()
    {
        float dwf = DownForce;

        // The same downward velocity change is applied at both pivots, scaled by the step time.
        body.AddForceAtPosition(node.up * (-dwf * Time.fixedDeltaTime), pivots[0].position, ForceMode.VelocityChange);
        body.AddForceAtPosition(node.up * (-dwf * Time.fixedDeltaTime), pivots[1].position, ForceMode.VelocityChange);
    }

    void UpdateFloorContact()
    {
        // Only one raycast runs per frame, so each contact refreshes every second frame.
        contacts[nextPivot].Update(pivots[nextPivot], suspensionDistance, layerMask);

        nextPivot = (nextPivot + 1) % 2;
    }

    void DropPoint()
    {
        // The last entry is the newest crumb. Its heading is rewritten to the direction it
        // actually travelled to the new position.
        BreadCrumb old = previousPositions[previousPositions.Count - 1]; 

        BreadCrumb crumb = new BreadCrumb();
        crumb.position = node.position;
        crumb.heading = node.forward;

        old.heading = (crumb.position - old.position).normalized;

        // Removing the oldest keeps the list at five crumbs, matching driftCrumbWeights.
        previousPositions.RemoveAt(0);
        previousPositions.Add(crumb);
    }

    void OnDrawGizmosSelected()
    {
        for (int i = 0; i < pivots.Length; ++i)
        {
            Gizmos.DrawSphere(pivots[i].position, 0.1f);
            Gizmos.DrawLine(pivots[i].position, pivots[i].position + Vector3.down * suspensionDistance);
            Gizmos.DrawSphere(pivots[i].position + Vector3.down * suspensionDistance, 0.1f);
        }
    }
    
    private class ContactData
    {
        public bool touching;

        public void Update(Transform transform, float distance, LayerMask mask)
        {
            // The ray is cast along the pivot's local down, suspensionDistance long.
            touching = Physics.Raycast(transform.position, -transform.up, distance, mask);
        }
    }
    
    public class BreadCrumb
    {
        public Vector3 position = Vector3.zero;
        public Vector3 heading = Vector3.forward;
    }
}
