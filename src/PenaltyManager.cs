/*
 * Counts penalties by kind and keeps a weighted total: each signal penalty counts 30, station 50,
 * speed 10 and brake 20.
 */
using UnityEngine;


public class PenaltyManager : MonoBehaviour
{
	public int speedP;
	public int signalP;
	public int brakeP;
	public int stationP;
	public int totalPenalty;

	public void Initialize ()
	{
		speedP = 0;
		signalP = 0;
		brakeP = 0;
		stationP = 0;
		totalPenalty = 0;
	}

	public void setPenalty (int a)
	{
		switch (a) {
		case 1:
			signalP += 1;
			break;
		case 2:
			stationP += 1;
			break;
		case 3:
			speedP += 1;
			break;
		case 4:
			brakeP += 1;
			break;
		default:
			break;
		}
		// One signal and two brake penalties give 30 + 40 = 70.
		totalPenalty = signalP * 30 + stationP * 50 + speedP * 10 + brakeP * 20;
	}
}
