/*
 * Shows the score from a SavedData object, found by tag at start, in this object's Text,
 * refreshing it every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreScript : MonoBehaviour {

    Text scoreText;
    SavedData saved;
	// Use this for initialization
	void Start ()
    {
        scoreText = GetComponent<Text>();
        if (GameObject.FindGameObjectWithTag("SavedData"))
        {
            saved = GameObject.FindGameObjectWithTag("SavedData").GetComponent<SavedData>();
        }


    }
	
	// Update is called once per frame
	void Update ()
    {
        // If no tagged SavedData object existed at start, the text is never changed.
        if(saved != null)
        {
            scoreText.text = "Score: " + saved.ScoreValue;
        }
	}
}
