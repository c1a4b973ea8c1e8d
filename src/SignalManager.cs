using UnityEngine;

public class SignalManager : MonoBehaviour {
	public float trainPos;
	public Signal[] routeSignal;
	public int signalCounter;
	public bool MissedStation;

	public void ChangeSignalState(int index, state s) {
		routeSignal[index].currentState = s;
	}

	public void signalDisplay(bool show) {
	}
}
