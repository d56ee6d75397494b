/*
 * Fills an input field from the stored player name at start and writes its text back when SetName
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerName : MonoBehaviour
{

    [SerializeField]
    InputField inputField;

    // Use this for initialization
    void Start()
    {
        inputField.text = PlayerPrefs.GetString("playerName");
    }

    public void SetName()
    {
        PlayerPrefs.SetString("playerName", inputField.text);
    }
}
