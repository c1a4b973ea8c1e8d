using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The accelerator and the brakes: the accelerator sets the speed the train runs up to, the brakes
/// bring it down (harder with the braking option on, hardest with the emergency brake). The speed
/// here is in the unit the options choose (km/h or mph), the applied speed in km/h as the limits
/// table is; the train itself moves in units per second (SplineWalkerDistance.Speed[1]). Running
/// off either end of the track crashes into the buffer.
/// </summary>
public class ThrottleManager : MonoBehaviour {
	public float speed;
	public float limit;
	public float appliedSpeed;
	public bool emergencyBrake;

	/// <summary>
	/// The accelerator's full travel, in km/h, and the rates in units per second squared.
	/// </summary>
	private float maxSpeed = 300f;
	private float acceleration = 1f;
	private float serviceBraking = 1.2f, coastBraking = 0.5f, emergencyBraking = 3f;
	private float braking;
	private float unitFactor;
	private Slider accelerator;

	public void Initialize() {
		accelerator = GameObject.Find("accelerator").GetComponent<Slider>();
		accelerator.value = 0;
		unitFactor = PlayerPrefs.GetInt("unit") == 1 ? 3.6f : 2.236936f;
		braking = PlayerPrefs.GetInt("braking") == 1 ? serviceBraking : coastBraking;
		SplineWalkerDistance.Speed[1] = 0;
		SplineWalkerDistance.mDir[2] = 1;
		speed = 0;
		appliedSpeed = 0;
		emergencyBrake = false;
	}

	void Update() {
		if(!Game.isRunning) {
			return;
		}
		appliedSpeed = Mathf.Round(accelerator.value / 100f * maxSpeed);
		Game.inputController.accText.text = Mathf.RoundToInt(accelerator.value) + "%";
		float current = SplineWalkerDistance.Speed[1];
		float target = emergencyBrake ? 0 : appliedSpeed / 3.6f;
		if(current < target) {
			current = Mathf.Min(target, current + acceleration * Time.deltaTime);
		} else {
			current = Mathf.Max(target, current - (emergencyBrake ? emergencyBraking : braking) * Time.deltaTime);
		}
		if(emergencyBrake && current == 0) {
			emergencyBrake = false;
		}
		SplineWalkerDistance.Speed[1] = current;
		speed = Mathf.Round(current * unitFactor * 10f) / 10f;
		Game.cabinManager.revButtonInteractable(current == 0);
		checkBuffer();
	}

	private void checkBuffer() {
		SplineWalkerDistance head = Game.trainManager.engineSplineWalker;
		if(head.mDistance >= head.Spline.Length || head.mDistance - Game.trainManager.trainlength <= 0) {
			SplineWalkerDistance.Speed[1] = 0;
			speed = 0;
			Game.messageSystem.messageQueue(13);
			Game.isRunning = false;
		}
	}

	public void onEmergencyBrake() {
		if(SplineWalkerDistance.Speed[1] > 0 && !emergencyBrake) {
			emergencyBrake = true;
			accelerator.value = 0;
			Game.penaltyManager.setPenalty(4);
			Game.messageSystem.messageQueue(12);
		}
	}
}
