/*
 * Translates the current scene's labels and picks a font for each language. Initialize loads three
 * fonts, reads the saved language and builds the Language object, then findStaticText records
 * every Text tagged "Labels" plus the scene name. Each label's original text is kept as its lookup
 * key, so later translations always start from the source string rather than from an already
 * translated one. chooseLanguage saves a new choice and reapplies fonts and text, and the static
 * translate helpers serve other code.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class SelectLanguage : MonoBehaviour {

	public string languageFile;
	private static Text[] tempLabelUI;
	/// <summary>
	/// Original label texts, matched to tempLabelUI by index and used as translation keys.
	/// </summary>
	private static string[] permanentLabel;
	public static Language LMan;
	private static string currentLang;
	private string lang;
	public static int length;

	public static Font rus;
	public static Font eng;
	public static Font esp;

	public static Material rusM;
	public static Material engM;
	public static Material espM;


	public bool Initialize () {
		rus = (Font) Resources.Load("PRST");
		eng = (Font) Resources.Load("talldark");
		esp = (Font) Resources.Load("TallLean");
		rusM = rus.material;
		engM = eng.material;
		espM = esp.material;

		try {
			currentLang = PlayerPrefs.GetString("Language");
			LMan = new Language(string.Empty,currentLang, false);	
			findStaticText();
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
		
		
		return true;
	}

	public void findStaticText () {
		try {
			// The tag depends on the scene, e.g. "LabelsMenu" in a scene named Menu; tagged
			// objects without a Text component leave null entries in both arrays.
			length = GameObject.FindGameObjectsWithTag("Labels" + Application.loadedLevelName).Length;
			tempLabelUI = new Text[length];
			permanentLabel = new string[length];
			
			if(length != 0) {
				for(int i = 0; i < length; i++) {
					if(GameObject.FindGameObjectsWithTag("Labels" + Application.loadedLevelName)[i].GetComponent<Text>()) {
						tempLabelUI[i] = GameObject.FindGameObjectsWithTag("Labels" + Application.loadedLevelName)[i].GetComponent<Text>();
						permanentLabel[i] = tempLabelUI[i].text;
					}
				}
			}
			
			this.changeFont();
			changeLanguage();
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
	}

	public void chooseLanguage(GameObject g) {
		try {
			PlayerPrefs.SetString("Language", g.name);
			currentLang = g.name;
			LMan.setLanguage(string.Empty, currentLang);

			this.changeFont();
			changeLanguage();
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
	}

	public static void changeLanguage () {
		try {
			for (int i = 0; i < tempLabelUI.Length; i++) {
				// Labels containing SCENARIO or TIER are translated with getStringSplit instead of
				// a whole-string lookup.
				if (Regex.IsMatch (permanentLabel [i], "SCENARIO") || Regex.IsMatch (permanentLabel [i], "TIER")) {
					tempLabelUI [i].text = LMan.getStringSplit (permanentLabel [i]);
				} else {
					tempLabelUI [i].text = LMan.getString (permanentLabel [i]);
				}
			}
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
	}

	/// <summary>
	/// Reapplies the current language before each lookup; messageTranslate uses LMan as it stands.
	/// </summary>
	public static string translate(string text) {
		try {
			LMan.setLanguage(string.Empty, currentLang);
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
		return LMan.getString(text);
	}

	public static string messageTranslate(string text) {
		return LMan.getString(text);
	}

	/// <summary>
	/// Russian gets the rus font, the seven listed languages get esp, and any other value gets eng.
	/// </summary>
	public static void changeFont (Text t) {
		try {
			if(currentLang == "Russian") {
				t.font = rus;
			} else if(currentLang == "Czech" || currentLang == "Spanish" || currentLang == "German" || currentLang == "Portuguese" || currentLang == "French" || currentLang == "Turkish" || currentLang == "Italian") {
				t.font = esp;
			} else {
				t.font = eng;
			}
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
	}

	/// <summary>
	/// Same font choice as the static overload, applied to every captured label.
	/// </summary>
	public void changeFont () {
		try {
			for(int i = 0; i < length; i++) {
				if(currentLang == "Russian") {
					tempLabelUI[i].font = rus;
				} else if(currentLang == "Czech" || currentLang == "Spanish" || currentLang == "German" || currentLang == "Portuguese" || currentLang == "French" || currentLang == "Turkish" || currentLang == "Italian") {
					tempLabelUI[i].font = esp;
				} else {
					tempLabelUI[i].font = eng;
				}
			}
		} catch(System.Exception e) {
			PluginManager.handleException((e.StackTrace).ToString ());
		}
	}

}
