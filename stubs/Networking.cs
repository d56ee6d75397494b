// Stand-in for Unity's UNet networking in one process acting as the host: commands, rpcs and server
// methods run in place, and the matchmaking service, which can't be had, keeps the matches of this process.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class CommandAttribute : Attribute
    {
    }

    public class ClientRpcAttribute : Attribute
    {
    }

    public class ServerAttribute : Attribute
    {
    }

    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private static readonly Dictionary<Type, FieldInfo[]> hooked = new Dictionary<Type, FieldInfo[]>();

        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => GetComponent<NetworkIdentity>()?.isLocalPlayer == true;

        // Calls the hook of each of the class's own [SyncVar] fields whose value changed
        internal void SyncHooks()
        {
            // Unlike UNet, which runs a hook on a client when a new value arrives from the server,
            // this stub runs it whenever the field differs from the last value seen; since none
            // has been seen at first, the first call fires every hook.
            if (!hooked.TryGetValue(GetType(), out FieldInfo[] fields))
            {
                hooked[GetType()] = fields = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.GetCustomAttribute<SyncVarAttribute>()?.hook != null).ToArray();
            }
            synced ??= new Dictionary<FieldInfo, object>();
            foreach (FieldInfo field in fields)
            {
                object value = field.GetValue(this);
                if (Equals(value, synced.GetValueOrDefault(field))) continue;
                synced[field] = value;
                Send(field.GetCustomAttribute<SyncVarAttribute>().hook, value);
            }
        }
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }

        // In one process the spawned object is already there for every player
        public static void Spawn(GameObject obj)
        {
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;
        public string onlineScene, offlineScene;
        [NonSerialized]
        public NetworkMatch matchMaker;
        [NonSerialized]
        public List<MatchInfoSnapshot> matches;

        private void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartMatchMaker()
        {
            if (matchMaker == null) matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartHost(matchInfo);
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (success) StartClient(matchInfo);
        }

        public void StartHost(MatchInfo info)
        {
            NetworkServer.active = true;
            ServerChangeScene(onlineScene);
        }

        // The client loads the scene that the server is in, with its own player
        public void StartClient(MatchInfo info)
        {
            NetworkServer.active = false;
            ServerChangeScene(onlineScene);
        }

        public void StopHost()
        {
            NetworkServer.active = false;
            SceneManager.LoadScene(offlineScene);
        }

        // Loads the scene and spawns the local player in it again
        public void ServerChangeScene(string newSceneName)
        {
            SceneManager.LoadScene(newSceneName);
            Instantiate(playerPrefab).GetComponent<NetworkIdentity>().isLocalPlayer = true;
        }
    }
}

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong
    {
    }
}

namespace UnityEngine.Networking.Match
{
    public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

    public class MatchInfo
    {
        public NetworkID networkId { get; internal set; }
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; }
        public string name { get; internal set; }
        public int currentSize { get; internal set; }
        public int maxSize { get; internal set; }
    }

    // Stand-in for the matchmaking service: the matches made in this process, each call answered through its callback
    public class NetworkMatch : MonoBehaviour
    {
        private readonly List<MatchInfoSnapshot> matches = new List<MatchInfoSnapshot>();

        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var match = new MatchInfoSnapshot { networkId = (NetworkID)matches.Count, name = matchName, currentSize = 1, maxSize = (int)matchSize };
            matches.Add(match);
            // Unlike the matchmaking service, which answers later through the callback, this stub
            // calls it at once, before CreateMatch returns, and ignores the password and
            // advertising settings.
            callback(true, "", new MatchInfo { networkId = match.networkId });
        }

        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            callback(true, "", matches.Where(m => m.name.Contains(matchNameFilter)).Skip(startPageNumber * resultPageSize).Take(resultPageSize).ToList());
        }

        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            // Unlike the service, which refuses a wrong password or a full match, this stub
            // ignores both and only raises currentSize.
            matches.First(m => m.networkId == netId).currentSize++;
            callback(true, "", new MatchInfo { networkId = netId });
        }
    }
}
