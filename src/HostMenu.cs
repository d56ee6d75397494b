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
} 
