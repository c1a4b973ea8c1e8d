using UnityEngine;

public class AppendText : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Debug.Log("called");

        // Appended, not set, so every start of this scene adds another ": Westworld_1".
        MenuScript.logText.text += ": Westworld";
        MenuScript.logText.text += "_1";

        GameObject go = new GameObject("FetchedTrains");

    }

    // Update is called once per frame
    void Update()
    {

    }
}
