using UnityEngine;
using UnityEngine.SceneManagement;

public class ExitGame : MonoBehaviour
{

    // Script to exit game
    public void ExitGameButton()
    {
        Application.Quit();
    }
    
}
