/*
 * Shows one listed match as a UI row and joins it when its button is clicked. The stored index
 * points into the network manager's match list, which ServerList fills before it calls SetInfo.
 */
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
public partial class GameInfo : MonoBehaviour {
    
    public string matchName;
    public int playerAmount, maxPlayers;
    public Text matchNameText, playerAmountInfo;
    private NetworkManager netManager;
    public Button join;
    private int index;
    void Start()
    {
        netManager = NetworkManager.singleton;
        join.onClick.AddListener(Connect);
        
    }
    public void SetInfo(string matchName, int playerAmount, int maxPlayers, int matchIndex){
        this.matchName = matchName;
        this.playerAmount = playerAmount;
        this.maxPlayers = maxPlayers;
        // Position of this match in netManager.matches, used by Connect instead of the name.
        index = matchIndex;
        matchNameText.text = matchName;
        playerAmountInfo.text = playerAmount + "/" + maxPlayers;
    }

    //Joins the match of this entry, the network manager starts the client
    public void Connect(){
        // The index must still match the order of netManager.matches; the network manager's
        // OnMatchJoined handles the join result.
        netManager.matchMaker.JoinMatch(netManager.matches[index].networkId, "", "", "", 0, 0, netManager.OnMatchJoined);
    }



} 
