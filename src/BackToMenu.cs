using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class BackToMenu : MonoBehaviour
{

    //Backs to menu and stops networkHost
    public void LoadMainMenu()
    {
        NetworkManager.singleton.StopHost();
        Debug.Log("Loading main menu...");
    }

}
