/*
 * Asks the matchmaker for matches at start and on each button click, then rebuilds one GameInfo
 * row per returned match inside the scroll view. The received list is stored on the network
 * manager so that each row's index can find its match when joining.
 */
using System.Collections.Generic;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
public class ServerList : NetworkBehaviour {
    public GameObject GameInfoPrefab;
    public List<GameObject> games;
    public ScrollRect scrollview;
    private NetworkManager netManager;
    public Button button;
    void Start()
    {
        netManager = NetworkManager.singleton;
        netManager.StartMatchMaker();
        button.onClick.AddListener(Refresh);
        // Requests the first page of at most ten matches, with no name filter and private matches
        // excluded; OnMatchList receives the reply.
        netManager.matchMaker.ListMatches(0, 10, string.Empty, true, 0, 0, OnMatchList);
    }
    void Refresh(){
        Debug.Log("Refreshing serverlist");
        netManager.matchMaker.ListMatches(0, 10, string.Empty, true, 0, 0, OnMatchList);
    }
    
    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchlist){
        Debug.Log("Refreshing list");
        // On failure the old rows and the stored match list stay as they were.
        if (!success) return;
        // Stored before the rows are built, since each row's index refers to this list.
        netManager.matches =  matchlist;
        float y = 0;
        int i = 0;

        // Rows from the previous listing are destroyed so that a refresh replaces them rather than
        // stacking new rows on top.
        foreach(GameObject game in games){
            Object.Destroy(game);
        }
        games.Clear();
        foreach(var match in matchlist){
            
            Debug.Log("Found match: " +match.name + "with " +match.currentSize +" players.");
            GameObject gameInfo = Instantiate(GameInfoPrefab);
            
            games.Add(gameInfo);
            gameInfo.transform.SetParent(scrollview.transform, true);
            // Rows step down by 80 units. The first sits 170 above the scroll view's position, the
            // second 90 and the third 10.
            gameInfo.transform.position = scrollview.transform.position+new Vector3(0,220,0);
            gameInfo.transform.position += new Vector3(0,-50+y,0);
            y -= 80;
            // i follows the order of matchlist, which is also the order of netManager.matches.
            gameInfo.GetComponent<GameInfo>().SetInfo(match.name, match.currentSize, match.maxSize, i);
            i++;
        }
    }

} 
