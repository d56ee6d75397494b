/*
 * Starts matchmaking when the menu loads and creates an online match from the entered name and
 * chosen size when start is clicked.
 */
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
public partial class HostMenu : MonoBehaviour {
   
    private NetworkManager netManager;
    public InputField matchName;
    public Dropdown pelaajaMaara;
    public Button start;
    void Start()
    {
        netManager = NetworkManager.singleton;
        netManager.StartMatchMaker();
        start.onClick.AddListener(CreateMatch);
    }

    //Creates the match for 1-4 players, the network manager starts the host
    public void CreateMatch(){
        // Dropdown index 0 gives size 1, and index 3 gives size 4.
        netManager.matchMaker.CreateMatch(matchName.text, (uint)pelaajaMaara.value + 1, true, "", "", "", 0, 0, netManager.OnMatchCreate);
    }
} 
