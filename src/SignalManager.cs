using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Follows the train along the run's signals and stations: signal states and lamps, the signal
/// HUD, passing signals, and the stop, or the miss, at the station the train is heading for.
/// </summary>
public class SignalManager : MonoBehaviour {
	public float trainPos;
	public Signal[] routeSignal;
	public int signalCounter;
	public bool MissedStation;

	private GameObject signalGroup;
	private Text signalText;
	private Image signalLamp;
	private bool warned;
	private bool lastPassed;
	/// <summary>
	/// Signals near the train are announced: yellow with CAUTION AHEAD, red with WAIT FOR GREEN
	/// LIGHT, this far before them.
	/// </summary>
	private float warningDistance = 150f;
	private float stopWindow = 15f;
	private Color32[] lampColor = new Color32[] {new Color32(3, 240, 72, 255), new Color32(208, 16, 3, 255), new Color32(255, 207, 0, 255)};

	public void Initialize() {
		try {
			signalGroup = GameObject.Find("signalLabel");
			signalText = GameObject.Find("signalText").GetComponent<Text>();
			signalLamp = GameObject.Find("signalLamp").GetComponent<Image>();
			CurvySpline track = Game.trainManager.route[Game.spline];
			List<Signal> signals = new List<Signal>();
			foreach(Transform s in GameObject.Find("Signals").transform) {
				Signal signal = s.GetComponent<Signal>();
				if(signal != null && signal.direction == track) {
					signals.Add(signal);
				}
			}
			signals.Sort((a, b) => a.position.CompareTo(b.position));
			routeSignal = signals.ToArray();
			trainPos = Game.trainManager.engineSplineWalker.mDistance;
			signalCounter = 0;
			while(signalCounter < routeSignal.Length - 1 && routeSignal[signalCounter].position < trainPos) {
				signalCounter++;
			}
			// Station signals ahead, past the start station's own, stay red until their stop completes.
			foreach(Signal s in routeSignal) {
				s.currentState = s.signalType == type.StP && s.position > trainPos + stopWindow + 1f ? state.red : state.green;
			}
			MissedStation = false;
			warned = false;
			lastPassed = false;
			refreshStates();
		} catch (System.Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}

	void Update() {
		if(routeSignal == null) {
			return;
		}
		trainPos = Game.trainManager.engineSplineWalker.mDistance;
		Game.stationDistance = Mathf.Abs(Game.stationPos[Game.route, Game.spline, Game.stCount] - trainPos);
		if(!Game.isRunning) {
			return;
		}
		Signal next = routeSignal[signalCounter];
		if(!lastPassed && trainPos > next.position) {
			passSignal(next);
		} else if(!warned && next.position - trainPos < warningDistance) {
			warned = true;
			if(next.currentState == state.yellow) {
				Game.messageSystem.messageQueue(1);
			} else if(next.currentState == state.red) {
				Game.messageSystem.messageQueue(9);
			}
		}
		signalText.text = "" + Mathf.Max(0, Mathf.RoundToInt(routeSignal[signalCounter].position - trainPos));
		Game.inputController.distanceText.text = "" + Mathf.RoundToInt(Game.stationDistance);
		signalLamp.color = lampColor[(int)routeSignal[signalCounter].currentState];
		checkStation();
	}

	/// <summary>
	/// A station's signal stands just past its stop window, so running through it without stopping
	/// misses the station; running through any other red signal breaks it.
	/// </summary>
	private void passSignal(Signal s) {
		if(s.currentState == state.red && Game.freeRoamActive) {
			// Free roam has no penalties: a station run through is left behind.
			if(isHeadingFor(s) && Game.stCount != Game.endingStation) {
				Game.stCount++;
			}
		} else if(s.currentState == state.red) {
			if(s.signalType == type.StP && !MissedStation && isHeadingFor(s)) {
				MissedStation = true;
				Game.penaltyManager.setPenalty(2);
				Game.messageSystem.messageQueue(8);
			} else {
				Game.penaltyManager.setPenalty(1);
				Game.messageSystem.messageQueue(2);
			}
		} else {
			Game.messageSystem.messageQueue(3);
		}
		if(signalCounter < routeSignal.Length - 1) {
			signalCounter++;
			warned = false;
			// The signal view moves on to the next signal once the train is 300 past this one.
			Game.cameraManager.signalCamFlag = true;
		} else {
			lastPassed = true;
		}
	}

	private bool isHeadingFor(Signal s) {
		return Mathf.Abs(s.position - Game.stationPos[Game.route, Game.spline, Game.stCount]) <= stopWindow + 1f;
	}

	/// <summary>
	/// Standing still within the stop window of the station the train is heading for scores the
	/// stop and starts the boarding; the run then heads for the next station unless it was the last.
	/// </summary>
	private void checkStation() {
		if(SplineWalkerDistance.Speed[1] > 0 || Game.stationDistance > stopWindow || Game.completionManager.finalStation) {
			return;
		}
		Game.stCamCount = Game.stCount;
		Game.completionManager.accuracyCheck();
		Game.completionManager.timeliCheck();
		Game.timingManager.pause();
		if(Game.stCount == Game.endingStation) {
			Game.completionManager.finalStation = true;
		} else {
			Game.stCount++;
		}
		Game.completionManager.StartCoroutine(Game.completionManager.stopRoutine());
	}

	public void ChangeSignalState(int index, state s) {
		routeSignal[index].currentState = s;
		refreshStates();
		if(s == state.green && Game.isRunning && !Game.completionManager.finalStation) {
			Game.messageSystem.messageQueue(4);
		}
	}

	/// <summary>
	/// A signal that is not red shows yellow when the one after it is red, green otherwise; each
	/// lamp lights its state.
	/// </summary>
	private void refreshStates() {
		for(int i = 0; i < routeSignal.Length; i++) {
			if(routeSignal[i].currentState != state.red) {
				routeSignal[i].currentState = i + 1 < routeSignal.Length && routeSignal[i + 1].currentState == state.red ? state.yellow : state.green;
			}
			Transform t = routeSignal[i].transform;
			t.FindChild("Red").gameObject.SetActive(routeSignal[i].currentState == state.red);
			t.FindChild("Yellow").gameObject.SetActive(routeSignal[i].currentState == state.yellow);
			t.FindChild("Green").gameObject.SetActive(routeSignal[i].currentState == state.green);
		}
	}

	public void signalDisplay(bool show) {
		signalGroup.SetActive(show);
	}
}
