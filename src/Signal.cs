using UnityEngine;

/// <summary>
/// CompletionManager sets signals to green when a stop completes.
/// </summary>
public enum state { green, red, yellow };
public enum type { GP, StP, StW };

public class Signal : MonoBehaviour {

    //Functionality
    public state currentState;
    public type signalType;

    public CurvySpline direction;
    public float position;      //Position in units on the spline at which placed
}
