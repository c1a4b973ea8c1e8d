/*
 * Builds the player's train and places its cars on a route spline. Initialize takes the car count
 * from level data or the menu, then trainSetup clones the chosen train prefab and attaches a
 * SplineWalkerDistance to each car. It sets each car's start distance by subtracting
 * trainArrangement spacings from the car ahead, beginning at the engine. doorInit then collects
 * the door objects under this train and hands them to a new DoorsOpen component and to
 * HumanMovement. Set train and spline before calling Initialize.
 */
using LoadHumans;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TrainManager : MonoBehaviour {
	public DoorsOpen doorsOpen;
	/// <summary>
	/// Cleared at the start of Initialize and set true only at the end of doorInit.
	/// </summary>
	public bool doorOpenInited = false;

	public SplineWalkerDistance engineSplineWalker;
	public CurvySpline[] route;

	private enum trainState{
		running,
		stopped
	}
	public int state;

	public int compartments;
	public int totalDoors;

	public GameObject FirstCar;

	public float trainlength;
	private GameObject trainObject;


	private List<GameObject> trainDoor = new List<GameObject> ();
	private GameObject LastCar;
	private GameObject SecondCar;
	private GameObject SecondLastCar;
	private GameObject[] MidCar;
	/// <summary>
	/// Start offset indexed by [Game.route, Game.spline], read only when the game starts at station
	/// 1.
	/// </summary>
	public float [,] bufferDistance = new float[,]
	{
		{000f,000f},
		{003f,032f},
		{057.7f,110.5f},
		{050f,077f}
	};

	/// <summary>
	/// One row per train id. trainSetup and getTrainLength subtract column 0 at the train's ends,
	/// column 1 per middle car and column 2 as extra spacing. Column 3 is used for second-car
	/// offsets, and only in the rows where it is nonzero.
	/// </summary>
	public float [,] trainArrangement = new float[,]
	{
		{0000.0f,0000.0f,0000f,00000},//0
		{008.8f,17.935f,0.1f,17.6f},//1 
		{007.9f,10.600f,0.1f,10.19f},//2
		{008.8f,17.935f,0.1f,17.6f},//3 
		{006.43f,19.740f,0.1f,0f},//4  
		{006.43f,19.740f,0.1f,0f},//5  
		{009.50f,18.000f,0.1f,0f},//6 
		{009.80f,13.700f,0.2f,0f},//7
		{010.0f,17.150f,0.2f,17.36f},//8
		{9.63991f,18.540f,0.2f,0f},//9 
		{9.63991f,18.540f,0.2f,0f},//10
		{9.63991f,18.540f,0.2f,0f},//11
		{008.8f,17.935f,0.1f,17.6f}//12 

	};
	private GameObject[] temptrainDoor;
	/// <summary>
	/// Row of trainArrangement and index into the resource manager's trains.
	/// </summary>
	public int train;
	public int spline;

	public void Initialize()
	{   
		doorOpenInited = false;
		// Cars are stored at indices 1..compartments, and slot 0 stays empty.
		MidCar = new GameObject[7];

		if(MenuScript.gameType == 1)
		{
			compartments = LevelManagement.carCount[LevelManagement.tier, LevelManagement.scenario];
		}
		else
		{
			compartments = MenuScript.carCount;
		}
		
		trainSetup (train);
	}

	/// <summary>
	/// Symmetric trains end with a LastCar, plus a SecondLastCar when they also have a second car.
	/// The others end on the last MidCar.
	/// </summary>
	public bool isTrainSymmetric(int train)
	{
		if (train == 12 || train == 1 || train == 2 || train == 3 || train == 7 || train == 8 ||
			train == 9 || train == 10 || train == 11)
			return true;
		else
			return false;
	}
	/// <summary>
	/// Same set as isTrainSymmetric except 7, so train 7 gets a LastCar but no SecondCar or
	/// SecondLastCar.
	/// </summary>
	public bool ifTrainHasSecondCar(int train)
	{
		if (train == 12 || train == 1 || train == 2 || train == 3 || train == 8 ||
			train == 9 || train == 10 || train == 11)
			return true;
		else
			return false;
	}
	void trainSetup(int train){
		
		trainObject = Instantiate (Game.resourceManager.trains[train].gameObject);
		trainObject.name = "User Train";
		FirstCar = trainObject.transform.FindChild("FirstCar").gameObject;
		FirstCar.name = "FirstCarMain";

		FirstCar.AddComponent<SplineWalkerDistance>();
		Game.cameraManager.FirstCar = FirstCar;
		engineSplineWalker = FirstCar.GetComponent <SplineWalkerDistance>();
		engineSplineWalker.Spline = route [spline];
		// Length is needed before placement because the station 1 start offset includes it.
		trainlength = getTrainLength ();

		if (Game.startingStation == 1) {
			// The engine starts one train length past the buffer offset, so the cars placed behind
			// it at decreasing distances end near that offset.
			engineSplineWalker.InitialDistance = bufferDistance [Game.route, Game.spline] + trainlength;
		} else {
			engineSplineWalker.InitialDistance = Game.stationPos [Game.route, spline, Game.startingStation];
		}
		// Copies the start distance into the walker's current distance so the engine begins there.
		engineSplineWalker.mDistance = engineSplineWalker.InitialDistance;

		//SecondCar
		if(ifTrainHasSecondCar(train))
		{
			SecondCar = trainObject.transform.FindChild("SecondCar").gameObject;
			SecondCar.name = "SecondCarMain";
			SecondCar.AddComponent<SplineWalkerDistance>().Spline = route[spline];

			//train spacing arrangement
			if ((train == 12 || train == 1 || train == 2 || train == 3|| train == 8))
			{
				// For train 1 with the engine at D: D - 8.8 - (0.5*17.6 - 0.1) = D - 17.5. Column
				// 2 sits inside the parentheses, so it is added back.
				SecondCar.GetComponent<SplineWalkerDistance> ().InitialDistance = engineSplineWalker.InitialDistance - trainArrangement [train, 0] - (0.5f *  trainArrangement [train, 3]-
					trainArrangement [train, 2]);
			}
			else
			{
				SecondCar.GetComponent<SplineWalkerDistance> ().InitialDistance = engineSplineWalker.InitialDistance - trainArrangement [train, 0] - (0.5f * trainArrangement [train, 1]- 
					trainArrangement [train, 2]);
			}
		}

		//morcar
		for (int i = 1; i <= compartments; i++) {
			// The prefab's own MidCar is used only on the last pass. Until then it keeps the name
			// MidCar, so FindChild keeps finding it as the template to clone.
			if (i == compartments) {
				MidCar [i] = trainObject.transform.FindChild ("MidCar").gameObject;

			} else {
				MidCar [i] = Instantiate(trainObject.transform.FindChild ("MidCar").gameObject);
				MidCar [i].transform.parent = trainObject.transform;
			}
			MidCar [i].name = "MidCar" + i;
			MidCar [i].AddComponent<SplineWalkerDistance> ().Spline = route [spline];

			if (i==1){
				//train spacing arrangement
				if (ifTrainHasSecondCar (train)) {
					
					if (train == 12 || train == 1 || train == 2 || train == 3 || train == 8) {
						MidCar [1].GetComponent<SplineWalkerDistance> ().InitialDistance = SecondCar.GetComponent<SplineWalkerDistance> ().InitialDistance - 0.5f *  trainArrangement[train,3] 
							- 0.5f * trainArrangement[train,1] - i * trainArrangement[train,2];
					} else {
						MidCar [1].GetComponent<SplineWalkerDistance> ().InitialDistance = SecondCar.GetComponent<SplineWalkerDistance> ().InitialDistance - trainArrangement[train,0]
							- 0.5f * trainArrangement [train, 1] - i * trainArrangement[train,2];
					}
					
					
				} else {
					MidCar [1].GetComponent<SplineWalkerDistance> ().InitialDistance = engineSplineWalker.InitialDistance - trainArrangement[train,0]   
						- 0.5f * trainArrangement [train, 1] - trainArrangement [train, 2];
					
				}
			}else{

				//train spacing arrangement
					MidCar [i].GetComponent<SplineWalkerDistance> ().InitialDistance = MidCar [i - 1].GetComponent<SplineWalkerDistance> ().InitialDistance - trainArrangement [train, 1] - 
						i * trainArrangement [train, 2];
			}


		}

		// Fix names for skode
		if (!isTrainSymmetric(train))
			MidCar [compartments].transform.FindChild ("CamObject").name = "CamPos3Main";

		//lastcar

		else
		{
			// SecondLastCar mirrors SecondCar, placed behind the last middle car.
			if(ifTrainHasSecondCar(train))
			{
				SecondLastCar = trainObject.transform.FindChild("SecondLastCar").gameObject;
				SecondLastCar.name = "SecondLastCarMain";
				SecondLastCar.AddComponent<SplineWalkerDistance>().Spline = route[spline];

				//train spacing arrangement
				if ((train == 12 || train == 1 || train == 2 || train == 3|| train == 8))
				{
					SecondLastCar.GetComponent<SplineWalkerDistance> ().InitialDistance = MidCar[compartments].GetComponent<SplineWalkerDistance>().InitialDistance - 
					trainArrangement[train,3] - trainArrangement[train,2];
				}
				else
				{
					SecondLastCar.GetComponent<SplineWalkerDistance> ().InitialDistance = MidCar[compartments].GetComponent<SplineWalkerDistance>().InitialDistance - 
					trainArrangement[train,1] - trainArrangement[train,2];
				}
			}


			LastCar = trainObject.transform.FindChild("LastCar").gameObject;
			LastCar.name = "LastCarMain";
			// Both branches leave some camera child named CamPos3Main: here the LastCar's CamPos3,
			// otherwise the last MidCar's CamObject.
			LastCar.transform.FindChild("CamPos3").name = "CamPos3Main";
			LastCar.AddComponent<SplineWalkerDistance>().Spline = route[spline];
			if (ifTrainHasSecondCar (train)) {
				// Offset from SecondLastCar: half of column 1, plus columns 0 and 2.
				LastCar.GetComponent<SplineWalkerDistance> ().InitialDistance = SecondLastCar.GetComponent<SplineWalkerDistance> ().InitialDistance - 0.5f * trainArrangement [train, 1] - trainArrangement [train, 0]- trainArrangement [train, 2];
			} else {
				LastCar.GetComponent<SplineWalkerDistance> ().InitialDistance = MidCar [compartments].GetComponent<SplineWalkerDistance> ().InitialDistance - trainArrangement [train, 0] - 
					(0.5f * trainArrangement [train, 1] - trainArrangement [train, 2]);
			}

		}
		doorInit ();
	}

	 void doorInit()
	{
		//NEWDOORSTUFF
		//add all doors to array.

		temptrainDoor = GameObject.FindGameObjectsWithTag ("trainDoor");

		// Searches the whole scene, then keeps only doors whose ancestor is this train's root
		// object.
		for( int i=0; i < temptrainDoor.Length; i ++ )
		{
			// Train 6 doors sit one level deeper, so the check climbs three parents instead of
			// two.
			if(train==6)
			{
				var trainRoot = temptrainDoor[i].transform.parent.transform.parent.transform.parent.gameObject;
				if (trainRoot == trainObject)
				{
					trainDoor.Add(temptrainDoor[i]);
				}
			}
			else
			{
				var trainRoot = temptrainDoor[i].transform.parent.transform.parent.gameObject;
				if (trainRoot == trainObject)
				{
					trainDoor.Add(temptrainDoor[i]);
				}
			}
		}

		totalDoors = trainDoor.Count;

		//make all doors for this train "maintraindoor"
		for (int i = 0; i < totalDoors; i++) {
			// Retagging means a later search for "trainDoor" no longer returns these doors.
			trainDoor[i].tag = "MainTrainDoor";
		}

		trainObject.AddComponent<DoorsOpen> ();
		doorsOpen = trainObject.GetComponent<DoorsOpen> ();
		doorsOpen.door = trainDoor.ToArray();

		//Apply the doors to HUmanTargeting:
		HumanMovement.possibleTargets = trainDoor.ToArray();

		// ToArray gives DoorsOpen and HumanMovement their own arrays, so the list can be emptied
		// for a later call.
		trainDoor.Clear ();
		doorOpenInited = true;


	}

	/// <summary>
	/// Train 2 has a second car, so with 3 compartments: 7.9*4 + 10.6*5 + 0.1*5 = 85.1. Train 6 is
	/// not symmetric: 9.5*2 + 18*3 + 0.1*3 = 73.3.
	/// </summary>
	private float getTrainLength(){
		float trainMovementLength = trainArrangement [train, 0];
		float trainLength = 0f;


		if (!isTrainSymmetric(train))
		{
			trainLength = trainMovementLength*2 +trainArrangement[train ,1]*compartments + trainArrangement[train,2]*compartments;
		}
		else
		{
			if(ifTrainHasSecondCar(train))
			{
				trainLength = trainMovementLength*4+  trainArrangement[train ,1]*(compartments+2) + trainArrangement[train,2]* (compartments +2);
			}
			else
			{
				trainLength = trainMovementLength*4+  trainArrangement[train ,1]*compartments + trainArrangement[train,2]* compartments ;
			}
		}
		return trainLength;
	}
}
