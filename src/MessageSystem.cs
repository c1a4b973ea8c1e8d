/*
 * Shows one on-screen message at a time from a static queue of ids that index the kind table,
 * which Initialize fills with signal messages (1 to 22) and tutorial messages (31 to 41).
 * messageQueue filters and prioritizes requests. Update takes the front id only while
 * messageDisplayed is false, and showMessage then starts either hudMessage or, for tutorial ids
 * while help is on, the bouncing helpArrowMove. Each coroutine clears messageDisplayed when it
 * ends, which lets the next id show. HelpUpdate checks game state every frame and queues each
 * tutorial tip once; nothing happens before Initialize sets initialized.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MessageSystem : MonoBehaviour
{
	private bool initialized = false;
	private int hints;
	private int tutorial;
	public static int direction;
	/// <summary>
	/// Indexed by the integer value of the color enum, so these ten entries must stay in that
	/// enum's order.
	/// </summary>
	public Color32[] colors = new Color32[] {new Color32 (255, 207, 0, 255), new Color32 (208, 16, 3, 255), new Color32 (3, 240, 72, 255), new Color32 (50, 83, 159, 255), new Color32 (22, 128, 143, 255), new Color32 (73, 73, 73, 255), new Color32 (39, 99, 141, 255), new Color32 (202, 93, 22, 255), new Color32 (0, 152, 1, 255), new Color32 (202, 93, 22, 255)};
	/// <summary>
	/// Nine anchor points, filled in Initialize from scene objects ArrowPoint0 to ArrowPoint8 and
	/// chosen by a tutorial message's position field.
	/// </summary>
	public static Vector3[] arrowPositions = new Vector3[9];
	/// <summary>
	/// Z rotations of the help arrow, indexed by the angles enum: up 0, down 180, left 90, right
	/// 270 degrees.
	/// </summary>
	public static Vector3[] arrowAngles = new Vector3[4];
	/// <summary>
	/// Static, so the swing direction carries over from one arrow animation to the next.
	/// </summary>
	public static bool arrowFlag = true;	// true = left/top, false = right/down
	/// <summary>
	/// Arrow step per frame, scaled by Time.deltaTime * 60, so about 3 units per frame at 60 frames
	/// per second.
	/// </summary>
	private float incrementValue = 3f;
	public static GameObject arrowParent;
	public static GameObject HelpMenu;
	public static GameObject skipHelp;
	public static RectTransform helpArrow;
	/// <summary>
	/// Counts the swings finished by the running helpArrowMove and is reset to 0 when the animation
	/// ends.
	/// </summary>
	int counter = 0;
	public static Text messageText;
	/// <summary>
	/// True from showMessage until the running coroutine finishes; while it is true, Update leaves
	/// the queue alone.
	/// </summary>
	public static bool messageDisplayed = false;
	public static bool helpRequired;
	private Image messageSymbol;
	private Sprite[] categorySymbols;
    
	/// <summary>
	/// Must run before any message can show: it finds the scene UI objects, clears leftover queue
	/// entries, rebuilds the kind table and decides whether tutorial help runs this session.
	/// </summary>
	public void Initialize ()
	{

		messageText = GameObject.Find ("messageText").GetComponent<Text> ();
		messageText.text = "";
        SelectLanguage.changeFont(messageText);
		messageDisplayed = false;
		// The queue is static, so entries from an earlier scene remain until they are cleared
		// here.
		queue.Clear ();
		queue.TrimExcess ();
		// Each signal message holds its text, seconds on screen, category, polarity (which picks
		// the sound), color and priority.
		kind [1] = new Message ("CAUTION AHEAD", 3, categories.signal, polarities.neutral, color.yellow, priorities.medium);
		kind [2] = new Message ("BROKE SIGNAL", 3, categories.signal, polarities.negative, color.red, priorities.medium);
		kind [3] = new Message ("GOOD GOING", 3, categories.signal, polarities.negative, color.green, priorities.medium);
		kind [4] = new Message ("NEXT STOP", 3, categories.signal, polarities.negative, color.blue, priorities.medium);
		kind [5] = new Message ("REACHED", 2, categories.signal, polarities.negative, color.yellow, priorities.high);
		kind [6] = new Message ("HIGH SPEED ZONE BEGINS", 3, categories.signal, polarities.negative, color.green, priorities.medium);
		kind [7] = new Message ("HIGH SPEED ZONE ENDS", 3, categories.signal, polarities.negative, color.red, priorities.medium);
		kind [8] = new Message ("STATION MISSED", 3, categories.signal, polarities.negative, color.grey, priorities.high);
		kind [9] = new Message ("WAIT FOR GREEN LIGHT", 3, categories.signal, polarities.negative, color.greener, priorities.medium);
		kind [10] = new Message ("OVERSPEEDING", 3, categories.signal, polarities.neutral, color.orange, priorities.low);
		kind [11] = new Message ("LEVEL FAILED", 3, categories.signal, polarities.negative, color.red, priorities.high);
		kind [12] = new Message ("EMERGENCY BRAKE APPLIED", 2, categories.signal, polarities.negative, color.red, priorities.low);
		kind [13] = new Message ("CRASHED INTO BUFFER", 3, categories.signal, polarities.negative, color.red, priorities.low);
		kind [14] = new Message ("EXCELLENT ACCURACY", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [15] = new Message ("GOOD ACCURACY", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [16] = new Message ("AVERAGE ACCURACY", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [17] = new Message ("EARLY ARRIVAL", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [18] = new Message ("GOOD TIMING", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [19] = new Message ("PERFECT TIMING", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [20] = new Message ("GOOD TIMING", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [21] = new Message ("LATE ARRIVAL", 2, categories.signal, polarities.negative, color.greener, priorities.low);
		kind [22] = new Message ("SCENARIO COMPLETED", 10, categories.signal, polarities.negative, color.greener, priorities.high);
		// Each ArrowPoint object must exist in the scene; GameObject.Find returns null otherwise,
		// and reading its transform throws.
		for (int i = 0; i < arrowPositions.Length; i++) {
			arrowPositions [i] = GameObject.Find ("ArrowPoint" + i).transform.localPosition;
		}
		arrowAngles [0] = new Vector3 (0f, 0f, 0f);
		arrowAngles [1] = new Vector3 (0f, 0f, 180f);
		arrowAngles [2] = new Vector3 (0f, 0f, 90f);
		arrowAngles [3] = new Vector3 (0f, 0f, 270f);
		// skipHelp and HelpMenu are found before they are deactivated, because GameObject.Find
		// does not return inactive objects.
		skipHelp = GameObject.Find ("skipHelp");
		skipHelp.SetActive (false);
		HelpMenu = GameObject.Find ("HelpMenu");
		helpArrow = GameObject.Find ("helpArrow").GetComponent<RectTransform> ();
		arrowParent = GameObject.Find ("arrowParent");
		HelpMenu.SetActive (false);
		// Tutorial messages also carry the arrow angle, the arrowPositions index and the bounce
		// axis; this constructor leaves priority at its default, low.
		kind [31] = new Message ("PRESS BUTTON TO OPEN DOORS", 3, categories.tutorial, polarities.neutral, color.yellow, angles.right, 0, directions.vertical);
		kind [32] = new Message ("PRESS BUTTON TO CLOSE DOORS", 3, categories.tutorial, polarities.neutral, color.yellow, angles.right, 0, directions.vertical);
		kind [33] = new Message ("PUSH ACCELERATOR UP TO MOVE TRAIN", 3, categories.tutorial, polarities.neutral, color.yellow, angles.up, 1, directions.vertical);
		kind [34] = new Message ("YELLOW LIGHT DENOTES THAT UPCOMING SIGNAL IS RED", 3, categories.tutorial, polarities.neutral, color.yellow, angles.left, 2, directions.vertical);
		kind [35] = new Message ("ALWAYS DRIVE WITHIN SPEED LIMITS TO AVOID DERAILMENT", 3, categories.tutorial, polarities.neutral, color.yellow, angles.down, 3, directions.vertical);
		kind [36] = new Message ("NOT STOPPING AT RED SIGNAL WILL RESULT IN PENALTY", 3, categories.tutorial, polarities.neutral, color.yellow, angles.left, 4, directions.vertical);
		kind [37] = new Message ("STOP THE TRAIN WHEN DISTANCE IS LESS THAN 15", 3, categories.tutorial, polarities.neutral, color.yellow, angles.down, 5, directions.vertical);
		kind [38] = new Message ("REACH NEXT STATION IN TIME", 3, categories.tutorial, polarities.neutral, color.yellow, angles.up, 6, directions.vertical);
		kind [39] = new Message ("USE OF EMERGENCY BRAKE RESULTS IN PENALTY", 3, categories.tutorial, polarities.neutral, color.yellow, angles.left, 7, directions.vertical);
		kind [40] = new Message ("TO REVERSE THE TRAIN STOP AND PRESS HERE", 3, categories.tutorial, polarities.neutral, color.yellow, angles.right, 8, directions.vertical);
		kind [41] = new Message ("REVERSE THE TRAIN TO REACH THE MISSED STATION", 3, categories.tutorial, polarities.neutral, color.yellow, angles.right, 8, directions.vertical);
		// PlayerPrefs.GetInt returns 0 for an unset key, so help runs for the first five sessions;
		// removeHelp stores 10 to stop it.
		if (PlayerPrefs.GetInt ("helpCounter") < 5) {
			PlayerPrefs.SetInt ("helpCounter", PlayerPrefs.GetInt ("helpCounter") + 1);
			helpRequired = true;
		}
		// A tutorial flag of 1 forces help once; it is reset and saved so the next session does
		// not repeat it.
		if (Game.tutorial == 1) {
			Game.tutorial = 0;
			PlayerPrefs.SetInt ("tutorial", Game.tutorial);
			helpRequired = true;
		}
		// helpDisplayed[i] being true means tip i is still pending; HelpUpdate clears each one
		// after queuing it.
		for (int i = 0; i < helpDisplayed.Length; i++) {
			if (helpRequired)
				helpDisplayed [i] = true;
			else
				helpDisplayed [i] = false;
		}
		initialized = true;
	}


	void Update ()
	{
		if (initialized) {
			// First in, first out: the front id is shown and removed, at most one per frame and
			// only after the previous message has finished.
			if (queue.Count > 0 && messageDisplayed == false) {
				showMessage (queue [0]);
				queue.RemoveAt (0);
				queue.TrimExcess ();
			}
			if (helpRequired)
				HelpUpdate ();
			// H steps through the tutorial entries in order, from 31 to the last one, 41.
			if (Input.GetKeyDown (KeyCode.H) && kind [nextTutorial] != null) {
				messageQueue (nextTutorial);
				nextTutorial++;
			}
		}
	}

	/// <summary>
	/// Next tutorial id for the H key; it stops advancing at 42 because kind[42] is null.
	/// </summary>
	int nextTutorial = 31;

	/// <summary>
	/// Ids below 30 are signal messages and are queued only while Game.isRunning; ids of 30 and up
	/// are always queued. Medium priority drops queued low-priority ids and high priority empties
	/// the queue. Either one blanks a message already on screen, but that message's coroutine keeps
	/// running and holds messageDisplayed until it ends.
	/// </summary>
	public void messageQueue (int q)
	{
		try {
			if (q < 30) {
				if (Game.isRunning) {
					if (kind [q].priority == priorities.medium) {			//replace messages that are relevant for short time and always on screen (Eg. Station Missed)
						// Stepping i back after RemoveAt keeps the loop from skipping the id that
						// moved into slot i.
						for (int i = 0; i < queue.Count; i++) {
							if (kind [queue [i]].priority == priorities.low) {
								queue.RemoveAt (i);
								i--;
							}
						}
						if (messageDisplayed) {
							messageText.text = "";
						}
	
					} else if (kind [q].priority == priorities.high) {			//replace all the messages in queue (Eg. game win/loose)
						queue.Clear ();
						if (messageDisplayed) {
							messageText.text = "";
						}
					}
					// When Game.hint is 0 or free roam is active, only ids 5, 11 and 13 get
					// through; for example, q = 10 (overspeeding) is then dropped.
					if (Game.hint == 0 || Game.freeRoamActive) {					//can queue new message 
						if (q == 5 || q == 11 || q == 13) {										//Only Station platform/collision/game finish
							queue.Add (q);
						}
					} else {
						queue.Add (q);																//add all play when tutorial is on or noninteractive scenes 
					}
				}
			} else {
				queue.Add (q);																        // queue all tutorial messages
			}
		} catch (System.Exception e) {
			PluginManager.handleException (e.StackTrace.ToString ());		}

	}

	/// <summary>
	/// Sets the translated text, its color and the sound picked by polarity (positive 0, negative
	/// 1, neutral 2 as the audio source index), then chooses how to display it.
	/// </summary>
	private void showMessage (int index)
	{
		messageText.text = SelectLanguage.messageTranslate(kind [index].phrase);
		messageText.color = colors [(int)kind [index].color];
		Game.soundManager.addlAudioSources [(int)kind [index].polarity].Play ();
		// Tutorial ids show the help overlay only while help is required; otherwise they go
		// through hudMessage like signal messages.
		if (index > 30 && helpRequired) {
			Debug.Log ("HelpMenu.SetActive");
			HelpMenu.SetActive (true);
			arrowParent.transform.localPosition = arrowPositions [kind [index].position];
			arrowParent.transform.localEulerAngles = arrowAngles [(int)kind [index].angle];
			// The skip button appears only in the session where the stored help count is exactly
			// 2.
			if (PlayerPrefs.GetInt ("helpCounter") == 2)
				skipHelp.SetActive (true);
			// The directions value is passed as an int: vertical (1) bounces along Y and
			// horizontal (0) along X.
			StartCoroutine (helpArrowMove ((int)kind [index].direction));
		} else {
			StartCoroutine (hudMessage (index));
		}

		// This keeps Update from taking the next id until the coroutine just started clears the
		// flag.
		messageDisplayed = true;
	}

	/// <summary>
	/// Puts the text at the top (y 470) by default, adds extras for some ids, waits the message's
	/// duration in seconds, then restores and clears the text.
	/// </summary>
	public IEnumerator hudMessage (int a)
	{
		messageText.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0f, 470f, 0f);
		switch (a) {
		case 4:
			// NEXT STOP appends the name of the station at index stCount.
			messageText.text += " : " + MenuScript.stationName [Game.route, Game.spline, Game.stCount];
			break;
		case 5:
			messageText.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0f, 0f, 0f);
			// REACHED is centred; at the final station it names index stCount, and at other
			// stations index stCount - 1.
			if (Game.completionManager.finalStation)
				messageText.text += " : " + MenuScript.stationName [Game.route, Game.spline, Game.stCount];
			else
				messageText.text += " : " + MenuScript.stationName [Game.route, Game.spline, Game.stCount - 1];
			break;
		case 11:
			messageText.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0f, 470f, 0f);
			// Level failed and buffer crash hide the camera HUD and the text menu while the
			// message shows.
			Game.inputController.CameraHUD.gameObject.SetActive (false);
			Game.inputController.TextMenu.SetActive (false);
			break;
		case 13:
			messageText.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0f, 0f, 0f);
			Game.inputController.CameraHUD.gameObject.SetActive (false);
			Game.inputController.TextMenu.SetActive (false);
			break;

		}

		yield return new WaitForSeconds (kind [a].duration);
		messageText.GetComponent<RectTransform>().anchoredPosition = new Vector3 (0f, 470f, 0f);
		messageText.text = "";
		messageDisplayed = false;
		// The game ends only after the message has stayed on screen for its full duration: code 2
		// follows id 11, code 3 follows id 13.
		if (a == 11)
			Game.completionManager.endGame (2);
		if (a == 13)
			Game.completionManager.endGame (3);
		yield return null;
	}

	/// <summary>
	/// Bounces helpArrow between -20 and 20 on one axis, 15 single swings in all, yielding once per
	/// frame, then hides the help overlay and releases messageDisplayed. Because arrowFlag is
	/// static, the first swing goes the way the previous animation left it.
	/// </summary>
	IEnumerator helpArrowMove (int dir)
	{
		while (counter < 15) {
			if (dir == 1) {											//check wether the arrow needs to move on Y axix
				if (arrowFlag) {									//up Animation
					// The arrow moves until y passes 20, so the last step can overshoot slightly,
					// and the next swing starts from that point.
					while (helpArrow.localPosition.y < 20) {
						helpArrow.localPosition = new Vector3 (helpArrow.localPosition.x, helpArrow.localPosition.y + incrementValue * Time.deltaTime * 60, helpArrow.localPosition.z);
						yield return null;
					}
					arrowFlag = false;
					counter += 1;
				} else {												//down Animaion
					while (helpArrow.localPosition.y > -20) {
						helpArrow.localPosition = new Vector3 (helpArrow.localPosition.x, helpArrow.localPosition.y - incrementValue * Time.deltaTime * 60, helpArrow.localPosition.z);
						yield return null;
					}
					arrowFlag = true;
					counter += 1;
				}
			}
			else if (dir == 0) {											//x dirction animation
				if (arrowFlag) {									//left animation
					while (helpArrow.localPosition.x < 20) {
						helpArrow.localPosition = new Vector3 (helpArrow.localPosition.x + incrementValue * Time.deltaTime * 60, helpArrow.localPosition.y, helpArrow.localPosition.z);
						yield return null;
					}
					arrowFlag = false;
					counter += 1;
				}
				else {												//right animation
					while (helpArrow.localPosition.x > -20) {
						helpArrow.localPosition = new Vector3 (helpArrow.localPosition.x - incrementValue * Time.deltaTime * 60, helpArrow.localPosition.y, helpArrow.localPosition.z);
						yield return null;
					}
					arrowFlag = true;
					counter += 1;
				}
			}
		}
		counter = 0;
		HelpMenu.SetActive (false);
		messageText.text = "";
		messageDisplayed = false;
		yield return null;
	}

	/// <summary>
	/// Indexed by message id; Initialize fills slots 1 to 22 and 31 to 41, and the rest stay null.
	/// </summary>
	public static MessageSystem.Message[] kind = new Message[51];
	/// <summary>
	/// Pending message ids, front first.
	/// </summary>
	public static List<int> queue = new List<int> ();

	/// <summary>
	/// Checks game state every frame while help is required and queues each tip the first time its
	/// condition holds. Before Game.initialized only the door tips apply: open first (doorState
	/// -1), then close after it (doorState 1).
	/// </summary>
	void HelpUpdate ()
	{
		if (Game.initialized == false) {					//help before start button is clicked
			if (helpDisplayed [1]) {
				if (Game.trainManager.doorsOpen.doorState == -1) {
					messageQueue (31);
					helpDisplayed [1] = false;
				}
			} else if (!helpDisplayed [1] && helpDisplayed [2]) {
				if (Game.trainManager.doorsOpen.doorState == 1) {
					Debug.Log ("called door close");
					messageQueue (32);
					helpDisplayed [2] = false;
				}
			}
		} else {
			if (helpDisplayed [3]) {
				messageQueue (33);
				helpDisplayed [3] = false;
			}
			if (helpDisplayed [4]) {
				// Fires when the train is less than 150 units short of the current signal, or past
				// it, and that signal shows yellow; with the signal at 1000, a trainPos of 860
				// passes because 860 > 850.
				if (Game.signalManager.trainPos > Game.signalManager.routeSignal [Game.signalManager.signalCounter].position - 150 && Game.signalManager.routeSignal [Game.signalManager.signalCounter].currentState == state.yellow) {
					messageQueue (34);
					helpDisplayed [4] = false;
				}
			}
			if (helpDisplayed [5]) {
				// Compares the throttle speed with the limit of the current speed section on this
				// route and spline.
				if (Game.throttleManager.appliedSpeed > Game.speedManager.speedLimit [Game.route, Game.spline, Game.speedManager.speedCounter]) {
					messageQueue (35);
					helpDisplayed [5] = false;
				}
			}
			if (helpDisplayed [6]) {
				if (Game.signalManager.trainPos > Game.signalManager.routeSignal [Game.signalManager.signalCounter].position - 150 && Game.signalManager.routeSignal [Game.signalManager.signalCounter].currentState == state.red) {
					messageQueue (36);
					helpDisplayed [6] = false;
				}
			}
			if (helpDisplayed [7]) {
				if (Game.stationDistance < 100) {
					messageQueue (37);
					helpDisplayed [7] = false;
				}
			}
			if (helpDisplayed [8]) {
				// Fires once less than a third of this stop's travel time remains but time has not
				// yet run out; a travelTime of 90 gives 0 < timeLeft < 30.
				if (Game.timingManager.timeLeft > 0 && Game.timingManager.timeLeft < Game.timingManager.travelTime [Game.route, Game.spline, Game.stCount] / 3) {
					messageQueue (38);
					helpDisplayed [8] = false;
				}
			}
			if (helpDisplayed [9]) {
				if (Game.penaltyManager.brakeP > 0) {
					messageQueue (39);
					helpDisplayed [9] = false;
				}
			}
			if (helpDisplayed [10]) {
				// Same condition as tip 8, so when both are pending, ids 38 and 40 are queued
				// together and shown one after the other.
				if (Game.timingManager.timeLeft > 0 && Game.timingManager.timeLeft < Game.timingManager.travelTime [Game.route, Game.spline, Game.stCount] / 3) {
					messageQueue (40);
					helpDisplayed [10] = false;
				}
			}
			if (helpDisplayed [11]) {
				if (Game.signalManager.MissedStation == true) {
					messageQueue (41);
					helpDisplayed [11] = false;
				}
			}
		}
	}

	/// <summary>
	/// Index 0 is not read; slots 1 to 11 match tutorial ids 31 to 41.
	/// </summary>
	public static bool[] helpDisplayed = new bool[12];

	/// <summary>
	/// Stops help for this session, and through a helpCounter of 10 for later sessions too, since
	/// Initialize enables help only below 5.
	/// </summary>
	public void removeHelp ()
	{
		helpRequired = false;
		skipHelp.SetActive (false);
		PlayerPrefs.SetInt ("helpCounter", 10);
	}

	/// <summary>
	/// One message definition: phrase, seconds shown, category, polarity, color and priority, plus
	/// arrow angle, position index and bounce axis for tutorial entries.
	/// </summary>
	[SerializeField]
	public class Message
	{
		public string phrase;
		public int duration;
		public int position;
		public categories category;
		public polarities polarity;
		public color color;
		public angles angle;
		public directions direction;
		public priorities priority;


		public Message ()
		{
			this.phrase = "";
			this.duration = 3;
			this.category = categories.station;
			this.polarity = polarities.neutral;
			this.color = color.blue;
			this.priority = priorities.low;
		}

		public Message (string _phr, int _dur, categories _cat, polarities _pol, color _col, priorities _pri)
		{
			this.phrase = _phr;
			this.duration = _dur;
			this.category = _cat;
			this.polarity = _pol;
			this.color = _col;
			this.priority = _pri;
		}

		public Message (string _phr, int _dur, categories _cat, polarities _pol, color _col, angles _angle, int _pos, directions _dir)
		{
			this.phrase = _phr;
			this.duration = _dur;
			this.category = _cat;
			this.polarity = _pol;
			this.color = _col;
			this.angle = _angle;
			this.position = _pos;
			this.direction = _dir;
		}
	}

	public enum flashType	//single for automatic opening, simple continous flashing , multiple for gradually flashing
	{
		single,
		multiple,
		staged
	}

	public enum directions	//For help arrow animation
	{
		horizontal,
		vertical
	}

	public enum angles
	{
		up,
		down,
		left,
		right
	}

	public enum categories		//Signals is in the remaning categories (Missed)
	{
		tutorial,				//Tutorial category for help messages
		speed,					//Speed limit ahead
		signal,					//Next, Reached, caution ahead, Red 
		station,				//Stop at red markers to allow passengers board and low proper final station name
		trackChange,			//Of maglev
		route,					//When a new route is being triggered (Not yet used)
		win,					//Congrtulations (Not yet used or saved)
		lose					//Condolences (Not yet used or saved)
	}

	public enum priorities
	{
		low,					//Wins win speed limit | enter platform 
		medium,					//Does not win against overspeed and enter-platform
		high					//wins highspeed limit | game over | no priority as rare circumstances
	}

	public enum color
	{
		yellow,
		red,
		green,
		blue,
		maroon,
		grey,
		greener,
		orange,
		white,
		lightBlue
	}

	public enum polarities
	{
		positive,
		negative,
		neutral
	}
}
