/*
 * Spawns AI-driven dummy trains that run on a separate spline group beside the player's train.
 * Initialize copies the spacing table and raises the static waitFlag. Update consumes the flag,
 * reads the player's position and spawns through SplineInit, TrainInit, doorInit and soundInit, in
 * that order, because each step reads fields the earlier ones set (dSpline, trainIndex, dtrain,
 * dFirstCar). Outside tier 3, the flag is not raised again after a spawn, so one train comes per
 * Initialize. On tier 3 a coroutine re-raises the flag every 45 seconds, so trains keep coming.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AITrainManager : MonoBehaviour {

	/// <summary>
	/// Raised by Initialize and tier3Wait and cleared by Update, so each raise produces at most one
	/// spawn.
	/// </summary>
	public  static bool waitFlag=false;

	public List< GameObject > trainDoor = new List< GameObject >();
	private float trainPos;
	public GameObject[] temptrainDoor;
	private GameObject dFirstCar;
	private GameObject dLastCar;
	private GameObject dSecondCar;
	private GameObject dSecondLastCar;
	private GameObject dsoundObject;
	private GameObject dummyLight;
	private GameObject dtrain;
	
	private GameObject[] dMidCar;
	
	/// <summary>
	/// Number of mid cars to place, reset in every trainSetup: 1 for symmetric trains, otherwise 3.
	/// </summary>
	private int cars=3;
	private int trainIndex;
	private int dSpline;
	private int totalDoors;
	/// <summary>
	/// Incremented once per spawned train; the train's name, every car's walkerIndex and the
	/// DummyTrainWalker.Speed slot all use it, which ties the cars of one train together.
	/// </summary>
	private int count;
	
	public Material[] nightTextures = new Material[6];	
	/// <summary>
	/// Indexed [trainIndex, column]; trainSetup subtracts columns 0 to 3 as distances to place each
	/// car behind the one ahead. Initialize replaces it with the train manager's table.
	/// </summary>
	private float[,] trainArrangement = new float[12,4];
	/// <summary>
	/// Indexed [route, spline]. Update spawns only when the player is more than 500 short of this
	/// length, e.g. route 1, spline 0: trainPos must be below 12336.7.
	/// </summary>
	public float[,] splineLength=new float[,]{{0,0},{12836.7f,12859.8f},{12000,11992},{12868,12868}};
	/// <summary>
	/// Indexed [route, dSpline]; route 3 holds eight entries to match dSpline values 0 to 7 from
	/// SplineInit.
	/// </summary>
	public float[,] AIsplineLength=new float[,]{{0,0,0,0,0,0,0,0},{12836.7f,12859.8f,0,0,0,0,0,0},{12000,11992,0,0,0,0,0,0},{5101,1557,1214,3969,5101,1557,1214,3969}};
	
	CurvySplineGroup dummy;
	
	public void Initialize(){
	    waitFlag = false;
	    trainArrangement=Game.trainManager.trainArrangement;	
	    count=0;
	    // Loop indices 1 to cars are used, so at most slots 1 to 3 are filled.
	    dMidCar=new GameObject[5];
	    // trainSetup indexes this group by dSpline to give every car the same AI spline.
	    dummy = GameObject.Find("AI Spline Group").GetComponent<CurvySplineGroup>();
	    // Raised last, so Update cannot spawn before the table and spline group are in place.
	    waitFlag = true;
	}

	void Update () {
	    
	    if (waitFlag) {
		waitFlag=false;
		trainPos=Game.signalManager.trainPos;
		
		if (Game.getTier() == 3){
		    StartCoroutine(tier3Wait());
		}
		else if(trainPos<splineLength[Game.route,Game.spline]-500){
		    SplineInit();
		    TrainInit();
		    doorInit();
		    soundInit();
		}
	    }
	}

	public IEnumerator tier3Wait(){
	    SplineInit();
	    TrainInit();
	    doorInit();
	    soundInit();
	    // The flag is raised only after the wait, so Update starts the next tier 3 spawn about 45
	    // seconds after this one.
	    yield return new WaitForSeconds(45);
	    waitFlag = true;
	}

	void SplineInit(){
	    
	    // In loaded scenes 1 and 2 the AI uses the other track of the pair: spline 0 gives 1,
	    // anything else gives 0. On route 3 the player's position band picks the spline, e.g.
	    // spline 0 with trainPos 5000 gives dSpline 5. At 12000 or more no branch matches, and
	    // dSpline keeps its previous value.
	    if(MenuScript.loadedScene == 1 || MenuScript.loadedScene == 2){
		if(Game.spline==0){
		    dSpline=1;
		}
		else{
		    dSpline=0;
		}	
	    }
	    
	    else if(Game.route==3){
		if(Game.spline==0){
		    if (trainPos<4000){
			dSpline=4;
		    }
		    else if(trainPos<6000){
			dSpline=5;
		    }
		    else if(trainPos<7400){
			dSpline=6;
		    }
		    else if(trainPos<12000){
			dSpline=7;
		    }
		}
		else{
		    if(trainPos<3300){
			dSpline=3;
		    }
		    else if(trainPos<6000){
			dSpline=2;
		    }
		    else if(trainPos<7500){
			dSpline=1;
		    }
		    else if(trainPos<12000){
			dSpline=0;
		    }
		}
	    }
	}

	public void TrainInit() {
	    
	    // Integer Range excludes the upper bound, so the type is 0 to 3. Type 0 gives index 1 or
	    // 2, type 1 gives 3 to 6, type 2 gives 7 to 11 and type 3 gives 12. When a type's asset is
	    // unavailable the method recurses and rolls again.
	    int traintype = UnityEngine.Random.Range( 0, 4);
	    
	    if (traintype == 0){
		
		trainIndex = UnityEngine.Random.Range( 1, 3);
		trainSetup();
	    }
	    else if (traintype == 1){
		if(LocalAssetsManager.isAssetAvailable(2)){
		    trainIndex = UnityEngine.Random.Range(3, 7);
		    trainSetup();
		}
		else
		    TrainInit();
	    }
	    else if (traintype == 2){
	    
		if(LocalAssetsManager.isAssetAvailable(3)){
		    trainIndex = UnityEngine.Random.Range( 7, 12);
		    trainSetup();
		}
		else
		    TrainInit();
	    }
	    else if (traintype == 3) {
		trainIndex = 12;
		trainSetup();
	    }
	}

	void firstCarPosition(){
	    
	    // Integer Range gives 1000 to 1999.
	    int distanceBuffer = UnityEngine.Random.Range(1000,2000);
	    float distanceLeft;
	    float newposition;
	    
	    if (Game.route==1 || Game.route==2){	
		// Example: route 1, dSpline 1 (12859.8), trainPos 3000, buffer 1500: distanceLeft is
		// 8359.8. Any result of 200 or less is raised to 200.
		distanceLeft=AIsplineLength[Game.route,dSpline]-(trainPos+distanceBuffer);
		
		if(distanceLeft > 200){
		    newposition = distanceLeft;
		}
		else{
		    newposition = 200;
		}  
	    }
	    
	    else{
		if (0 < trainPos && trainPos < 2000){
		    newposition = 1200;
		}
		else if (7500 < trainPos && trainPos < 9500){
		    newposition = 1500;		
		}
		else{
		    newposition = 200;
		}
	    }
	    
	    // Both the start distance and the current walker distance are set; later cars are offset
	    // from InitialDistance.
	    dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance =  newposition;
	    dFirstCar.GetComponent<DummyTrainWalker>().mDistance =  newposition;
	}


	public void trainSetup(){

	    count++;
	    dtrain = Instantiate(Game.resourceManager.trains[trainIndex].gameObject);
	    dtrain.name = "DummyTrain"+count;
	    dtrain.tag = "DummyTrain";

	    // First Car
	    dFirstCar = dtrain.transform.FindChild("FirstCar").gameObject;
	    dFirstCar.name = "FirstCarDummy";
	    dFirstCar.tag = "DummyTrain";
	    // Each car gets its own walker on the same spline, and the cars are spaced by distance
	    // along it. firstCarPosition must come after this line because it reads this component.
	    dFirstCar.AddComponent<DummyTrainWalker>().Spline = dummy[dSpline];
	    dFirstCar.GetComponent<DummyTrainWalker>().walkerIndex = count;
	    firstCarPosition();

	    //Second Car
	    if(Game.trainManager.ifTrainHasSecondCar(trainIndex)){
		dSecondCar = dtrain.transform.FindChild("SecondCar").gameObject;
		dSecondCar.name = "SecondCarDummy";
		dSecondCar.tag = "DummyTrain";
    		dSecondCar.AddComponent<DummyTrainWalker>().Spline = dummy[dSpline] ;
    		dSecondCar.GetComponent<DummyTrainWalker>().walkerIndex = count;
		// Indices 1, 2, 3 and 8 take the half-length from column 3 instead of column 1. Because of
		// the parentheses, column 2 is added back here, not subtracted.
		if (trainIndex == 1 || trainIndex == 2 || trainIndex == 3 || trainIndex == 8)
		    dSecondCar.GetComponent<DummyTrainWalker>().InitialDistance = dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,0] - (.5f * trainArrangement[trainIndex,3] - trainArrangement[trainIndex,2]);
		else
		    dSecondCar.GetComponent<DummyTrainWalker>().InitialDistance = dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,0] - (.5f * trainArrangement[trainIndex,1] - trainArrangement[trainIndex,2]);
	    }
 
 	    //Checks if train is symmetric or not
	    cars = Game.trainManager.isTrainSymmetric(trainIndex) ? 1 : 3;
		

	    //If train is symmetric then spawn 1 dMidCar else spawn 3 dMidCar
	    for(int i=1;i<=cars; ++i){
		
		// Earlier passes clone the prefab's MidCar and parent the clone to the train. The last
		// pass reuses the original MidCar, so a symmetric train (cars 1) keeps just the original.
		if(i != cars){
		    dMidCar[i] = Instantiate(dtrain.transform.FindChild("MidCar").gameObject);
		    dMidCar[i].transform.parent = dtrain.transform;
        	}
        	else{
		    dMidCar[i] = dtrain.transform.FindChild("MidCar").gameObject;
        	}

        	dMidCar[i].name = "MidCarDummy"+i;
        	dMidCar[i].tag = "DummyTrain";

        	//Assigning the initial position of the midCar
        	dMidCar[i].AddComponent<DummyTrainWalker>().Spline=dummy[dSpline];
        	dMidCar[i].GetComponent<DummyTrainWalker>().walkerIndex = count;
	   	if(i==1){
		    if(Game.trainManager.ifTrainHasSecondCar(trainIndex)){
			if(trainIndex==1||trainIndex==2||trainIndex==3||trainIndex==8)
			    dMidCar[1].GetComponent<DummyTrainWalker>().InitialDistance = dSecondCar.GetComponent<DummyTrainWalker>().InitialDistance-(.5f * trainArrangement[trainIndex,3])-(.5f * trainArrangement[trainIndex,1])-(i*trainArrangement[trainIndex,2]);
			else
			    dMidCar[1].GetComponent<DummyTrainWalker>().InitialDistance = dSecondCar.GetComponent<DummyTrainWalker>().InitialDistance-trainArrangement[trainIndex,0]-(.5f * trainArrangement[trainIndex,1])-(i*trainArrangement[trainIndex,2]);
		    }
		    else{
			dMidCar[1].GetComponent<DummyTrainWalker>().InitialDistance = dFirstCar.GetComponent<DummyTrainWalker>().InitialDistance-trainArrangement[trainIndex,0]-(.5f * trainArrangement[trainIndex,1])-trainArrangement[trainIndex,2];
		    }
		}
		else{
		    // Each later mid car sits column 1 plus i times column 2 behind the previous one; with
		    // cars 3, car 3 is column1 + 3*column2 behind car 2.
		    dMidCar[i].GetComponent<DummyTrainWalker>().InitialDistance = dMidCar[i-1].GetComponent<DummyTrainWalker>().InitialDistance-trainArrangement[trainIndex,1]-(i*trainArrangement[trainIndex,2]);		
		}
		
	    }

	    // SecondLastCar and LastCar are placed only for symmetric trains, behind the last mid car,
	    // dMidCar[cars].
	    if (Game.trainManager.isTrainSymmetric(trainIndex)){
		if(Game.trainManager.ifTrainHasSecondCar(trainIndex)){

		    // Second Last Car
		    dSecondLastCar = dtrain.transform.FindChild("SecondLastCar").gameObject;
		    dSecondLastCar.name = "SecondLastCarDummy";
		    dSecondLastCar.tag = "DummyTrain";
		    dSecondLastCar.AddComponent<DummyTrainWalker>().Spline=dummy[dSpline];
		    dSecondLastCar.GetComponent<DummyTrainWalker>().walkerIndex = count;
		    if (trainIndex == 1 || trainIndex == 2 || trainIndex == 3 || trainIndex == 8)
		    	dSecondLastCar.GetComponent<DummyTrainWalker>().InitialDistance = dMidCar[cars].GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,3] - trainArrangement[trainIndex,2];
		    else
		    	dSecondLastCar.GetComponent<DummyTrainWalker>().InitialDistance = dMidCar[cars].GetComponent<DummyTrainWalker>().InitialDistance  - trainArrangement[trainIndex,1] - trainArrangement[trainIndex,2];
		}

		// Last Car
		dLastCar = dtrain.transform.FindChild("LastCar").gameObject;
	    	dLastCar.name = "LastCarDummy";
	    	dLastCar.tag = "DummyTrain";
    		dLastCar.AddComponent<DummyTrainWalker>().Spline=dummy[dSpline];
    		dLastCar.GetComponent<DummyTrainWalker>().walkerIndex = count;
    		// dSecondLastCar is assigned only under this same second-car condition.
    		if(Game.trainManager.ifTrainHasSecondCar(trainIndex))
    	    	dLastCar.GetComponent<DummyTrainWalker>().InitialDistance = dSecondLastCar.GetComponent<DummyTrainWalker>().InitialDistance  - (.5f * trainArrangement[trainIndex,1]) - trainArrangement[trainIndex,0] - trainArrangement[trainIndex,2];
    	    	else
    	    	    dLastCar.GetComponent<DummyTrainWalker>().InitialDistance = dMidCar[cars].GetComponent<DummyTrainWalker>().InitialDistance - trainArrangement[trainIndex,0] - (.5f * trainArrangement[trainIndex,1] - trainArrangement[trainIndex,2]);

	    }
	    
	    // Speed is shared through an index, and count selects this train's slot.
	    DummyTrainWalker.Speed[count]=30;
	    dtrain.AddComponent<AITrainRunning>();
	    dtrain.GetComponent<AITrainRunning>().firstCar= dFirstCar.GetComponent<DummyTrainWalker>();
	    dtrain.GetComponent<AITrainRunning>().splineNumber = dSpline; 
	    dtrain.GetComponent<AITrainRunning>().trainNumber=count;
	    dtrain.GetComponent<AITrainRunning>().trainIndex=trainIndex;
	    // The flag is set after firstCar, spline and numbers are assigned.
	    dtrain.GetComponent<AITrainRunning>().initialized=true;

	    dummyLight = dFirstCar.transform.FindChild("Light").gameObject;
	    dummyLight.name = "DummyLight";
	    // The cabin view is removed and the light disabled on the AI train.
	    Destroy(dFirstCar.transform.FindChild("CabinView").gameObject);
	    dummyLight.SetActive(false);

	}
	
	void doorInit(){

	    try{
		// The search covers the whole scene. Retagging matched doors to DummyTrainDoor keeps later
		// spawns from finding them again.
		temptrainDoor=GameObject.FindGameObjectsWithTag("trainDoor");

		for(int i=0; i<temptrainDoor.Length; ++i){
		    // A door counts as this train's when dtrain is its root, at any depth (train 6 nests
		    // its doors one level deeper, under "Double").
		    if(temptrainDoor[i].transform.root.gameObject == dtrain){
			trainDoor.Add(temptrainDoor[i]);
		    }
		}

		totalDoors = trainDoor.Count;

		for(int j=0; j<totalDoors; ++j){
		    trainDoor[j].tag = "DummyTrainDoor";
		}

		dtrain.AddComponent<DoorsOpen>();
		// ToArray hands DoorsOpen its own array, so clearing the list afterwards leaves the doors
		// intact and empties the list for the next spawn.
		dtrain.GetComponent<DoorsOpen>().door=trainDoor.ToArray();

		trainDoor.Clear();

	    }
	    catch(Exception exp){
		// Only the stack trace text is passed on; the spawn continues without doors.
		PluginManager.handleException (exp.StackTrace.ToString() );
	    }
	}
	
	
    void soundInit (){

	    try{
		
		// A clone of the scene's DummySoundObject is placed at the first car's origin. The first
		// car also receives an AudioSource.
		dsoundObject = Instantiate(GameObject.Find("DummySoundObject"));
		dsoundObject.transform.parent = dFirstCar.transform;
		dsoundObject.transform.localPosition = new Vector3(0,0,0);
		dsoundObject.AddComponent<DummySoundManager>();
		
		dFirstCar.AddComponent<AudioSource>();
	    }
	    catch(Exception exp){
		PluginManager.handleException (exp.StackTrace.ToString() );
	    }
	}

}
