/*
 * Each frame, copies whether the object named LocalPlayer is owned by this client into the public
 * localPlayer flag.
 */
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
public class NetworkManagerExtended : MonoBehaviour {
    private NetworkIdentity networkIdentity;
    private NetworkManager netManager;
    public bool localPlayer;
    void Start()
    {
        netManager = NetworkManager.singleton;
    }

    void Update(){
        // When no such object exists, the flag keeps its last value.
        if(GameObject.Find("LocalPlayer")){
            networkIdentity = GameObject.Find("LocalPlayer").GetComponent<NetworkIdentity>();
            if(networkIdentity.isLocalPlayer){
                localPlayer = true;
            }
            else{
                localPlayer = false;
            }
        }
    }

}
