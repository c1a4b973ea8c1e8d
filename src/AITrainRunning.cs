/*
 * Drives one AI train along its spline as a per-frame state machine. From selecting it picks the
 * next stopping point at least 200 units ahead, runs toward it, slows in five speed bands over the
 * last 200 units, then waits at the station with its doors open before selecting again. Speed is
 * read and written through the shared DummyTrainWalker.Speed array at trainNumber, and distance
 * comes from firstCar.mDistance. Nothing happens until initialized is set, and the train destroys
 * itself once it has gone far enough along its spline.
 */
using UnityEngine;

public class AITrainRunning : MonoBehaviour {
	/// <summary>
	/// selecting picks a target, running cruises toward it, slowing brakes, and stopped holds the
	/// train while waitAtStation runs.
	/// </summary>
	public enum AITrainState{selecting, running, slowing, stopped};
	/// <summary>
	/// Target speed that alterSpeed eases the real speed toward: 30 while cruising, lowered band by
	/// band by reduceSpeed.
	/// </summary>
	private float intermediateSpeed;
	/// <summary>
	/// Distance along the spline where the train should come to rest; compared against
	/// firstCar.mDistance.
	/// </summary>
	private float stoppingDistance;
	public int trainNumber;
	public int trainIndex;
	public int splineNumber;
	public bool initialized;
	public DummyTrainWalker firstCar;
	public AITrainState state;
	/// <summary>
	/// Lets the horn check fire once per instance, since nothing resets it after the first close
	/// pass.
	/// </summary>
	private bool hornFlag =true;

	void Start () {
		hornFlag =true;
	}
	
	void Update () {
		try {
			if (this.initialized) {
				if (Game.route == 1 || Game.route == 2) {
					// On routes 1 and 2 the train is removed when signalManager.trainPos exceeds
					// the first car's distance from the end of the current spline by more than
					// 300; waitFlag is then raised on the manager.
					if (Game.signalManager.trainPos - (Game.aiTrainManager.splineLength [Game.route, Game.spline] - firstCar.mDistance) > 300 && this.gameObject) {
						Destroy (this.gameObject);
						AITrainManager.waitFlag = true;
					}
				} else {
					// On other routes the train is removed once it is within 60 units of its
					// spline's end.
					if (firstCar.mDistance > firstCar.Spline.Length - 60 && this.gameObject)
						Destroy (this.gameObject);
				}
				
				// The first time the player's lead car comes within 30 units, the flag is cleared,
				// and the horn sounds only on a coin flip (Random.Range(0,2) returns 0 or 1).
				if (Vector3.Distance (Game.trainManager.FirstCar.transform.position, firstCar.transform.position) < 30 && hornFlag){
					hornFlag = false;
					if(Random.Range(0,2) == 0)
						DummySoundManager.horn_s[2].Play();
				}
				if (this.state == AITrainState.selecting) {
					intermediateSpeed = 30;
					if (Game.route == 1 || Game.route == 2) {
						for (int i = 0; i < 7; i++) {
							// Takes the first of seven station positions more than 200 units ahead
							// and stops 40 units past it. The 200 margin matches the braking
							// length, so slowing never starts already inside a band.
							if (Game.stationPos [Game.route, this.splineNumber, i] - firstCar.mDistance > 200) {
								this.state = AITrainState.running;
								this.stoppingDistance = Game.stationPos [Game.route, this.splineNumber, i] + 40;
								break;
							}
						}
					} else {
						// Hard-coded stop positions per spline, tried in order. For spline 0 at
						// mDistance 2100, 2300 is not below 2257, but it is below 4866, so 4866
						// becomes the target. Splines without a case never match here.
						switch (this.splineNumber) {
						case 0:
							if (firstCar.mDistance + 200 < 2257){
								this.stoppingDistance = 2257;
								this.state = AITrainState.running;}
							else
							if(firstCar.mDistance + 200 < 4866){
								this.stoppingDistance = 4866; 
								this.state = AITrainState.running;}
							break;
						case 2:
							if (firstCar.mDistance + 200 < 881){
								this.stoppingDistance = 881;
								this.state = AITrainState.running;}
							break;
						case 3:
							if (firstCar.mDistance + 200 < 800){
								this.stoppingDistance = 800;
								this.state = AITrainState.running;}
							else
							if(firstCar.mDistance + 200 < 3904){
								this.stoppingDistance = 3904; 
								this.state = AITrainState.running;}
							break;
						case 4:
							if (firstCar.mDistance + 200 < 715){
								this.stoppingDistance = 715;
								this.state = AITrainState.running;}
							else
							if(firstCar.mDistance + 200 < 3381){
								this.stoppingDistance = 3381; 
								this.state = AITrainState.running;}
							else
							if(firstCar.mDistance + 200 < 5435){
								this.stoppingDistance = 5435; 
								this.state = AITrainState.running;}
							break;	
						case 6:
							if (firstCar.mDistance + 200 < 770){
								this.stoppingDistance = 770;
								this.state = AITrainState.running;}
							break;
						case 7:
							if (firstCar.mDistance + 200 < 3332){
								this.stoppingDistance = 3332; 
								this.state = AITrainState.running;}
							break;
						}
					}
					
					// If no stop was found, the previous target is pushed 1000 units further on,
					// so the train keeps running without a station stop.
					if (this.state != AITrainState.running) {
						this.stoppingDistance += 1000;
						this.state = AITrainState.running;
					}
				} else if (this.state == AITrainState.running) {
					// Braking starts at the same 200-unit distance that reduceSpeed divides into
					// its bands.
					if (this.stoppingDistance - firstCar.mDistance < 200) {
						this.state = AITrainState.slowing;
					}
					alterSpeed ();
				} else if (this.state == AITrainState.slowing) {
					reduceSpeed ();
					alterSpeed ();
				}
			}
		} catch (System.Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());
		}
	}

	private void reduceSpeed() {
		try {	
			float remainingDistance = this.stoppingDistance - firstCar.mDistance;
			float totalBreakingDistance = 200;
			int speedSteps = 5;
			float totalBreakingSpeed = 30;
			// With 200 units, 5 steps and 30 speed, each band is 40 units and 6 speed. At 130
			// remaining, i=1 matches (160>130>120) and the target becomes 18. Exact band edges
			// such as 160 match no band, and neither does a negative distance, so the target is
			// left unchanged in those cases.
			float distanceStep = totalBreakingDistance / speedSteps;
			float speedStep = totalBreakingSpeed / speedSteps;
			for (int i = 0; i < speedSteps; i++) {
				if (remainingDistance < totalBreakingDistance - distanceStep * i && remainingDistance > totalBreakingDistance - distanceStep * (i + 1)) {
					this.intermediateSpeed = totalBreakingSpeed - speedStep * (i + 1);
					break;
				}
			}
			// Reaching the stopping speed snaps it to zero. waitAtStation sets stopped before its
			// first yield, so this branch is not reached again for the same stop.
			if (DummyTrainWalker.Speed [this.trainNumber] <= 0.5f) {
				DummyTrainWalker.Speed [this.trainNumber] = 0;
				StartCoroutine (waitAtStation ());
			}
		} catch (System.Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}

	}
	private void alterSpeed(){
		try {
		// Moves 0.3 per frame toward the target. Both checks can fire in one call: at 30.1 against
		// 30, speed drops to 29.8 and then returns to 30.1, so it hovers within one step.
		if (DummyTrainWalker.Speed [this.trainNumber] > this.intermediateSpeed) {
				DummyTrainWalker.Speed [this.trainNumber] -= 0.3f;
		}
		if (DummyTrainWalker.Speed [this.trainNumber] < this.intermediateSpeed) {
				DummyTrainWalker.Speed [this.trainNumber] += 0.3f;
		}
		} catch (System.Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());	
		}
	}
	private System.Collections.IEnumerator waitAtStation() {
		// Requires a DoorsOpen component on the same object. Doors stay open 15 seconds, then 2
		// more seconds pass before the next target is chosen.
		this.state = AITrainState.stopped;
		this.GetComponent<DoorsOpen>().openDoors ();
		yield return new WaitForSeconds (15.0f);
		this.GetComponent<DoorsOpen>().closeDoors ();
		yield return new WaitForSeconds (2.0f);
		this.state = AITrainState.selecting;
		yield return null;
	}
}
