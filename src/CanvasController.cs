/*
 * Drives a player's HUD canvas. Each frame, only the object named "LocalPlayer" copies its
 * Health's current value into hpText, while other scripts toggle the overlay panels. ShowVictory
 * and ShowGameOver both set the gameOver flag that GetStatus returns, and both hide the death
 * panel. Start must run before ShowDead or HideDead, because it replaces deathScreen with the
 * canvas child "Dead".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class CanvasController : MonoBehaviour
{

    public GameObject canvas;

    [SerializeField]
    private GameObject victoryScreen;
    [SerializeField]
    private GameObject gameOverScreen;
    [SerializeField]
    private GameObject blankScreen;
    [SerializeField]
    private GameObject deathScreen;
    [SerializeField]
    private GameObject countDown;

    public Health health;
    public Text hpText;
    public Text scoreText;
    [SerializeField]
    private Slider hpSlider;

    private bool gameOver;

    void Start()
    {
        gameOver = false;
        health = gameObject.GetComponent<Health>();

        // Overrides any inspector value; throws if the canvas has no child named "Dead".
        deathScreen = canvas.transform.Find("Dead").gameObject;

    }

    private void OnEnable()
    {
        // Fades the blank image to fully transparent over two seconds of scaled game time, each
        // time the component is enabled.
        blankScreen.GetComponent<Image>().CrossFadeAlpha(0, 2, false);
    }

    // Update is called once per frame
    void Update()
    {

        // Other players' copies of this script leave hpText untouched.
        if (gameObject.name == "LocalPlayer")
        {
            hpText.text = "" + health.CurrentHealth;
        }
    }

    //Returns countdown to start the game
    public GameObject GetCountDown()
    {
        return countDown;
    }

    //Returns true if the game is over
    public bool GetStatus()
    {
        return gameOver;
    }

    public Slider GetHpSlider()
    {
        Debug.Log("Hp slider" + hpSlider);
        return hpSlider;
    }

    //Causes the gameover prompt to be shown, and stops the game.
    public void ShowGameOver()
    {
        gameOverScreen.SetActive(true);
        gameOver = true;
        HideDead();
    }

    //When victory - shows appropriate prompt
    public void ShowVictory()
    {
        victoryScreen.SetActive(true);
        // Hides the game-over panel in case it was already shown, so the victory prompt is the one
        // left visible.
        gameOverScreen.SetActive(false);
        gameOver = true;
        HideDead();
    }

    public void ShowDead()
    {
        deathScreen.SetActive(true);
    }

    public void HideDead()
    {
        deathScreen.SetActive(false);
    }
}
