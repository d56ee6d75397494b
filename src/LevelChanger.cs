/*
 * When a PlayerAgent-tagged collider enters this trigger, the server changes the networked scene
 * to targetScene, while clients ignore the touch.
 */
using UnityEngine.Networking;
using UnityEngine;

public class LevelChanger : NetworkBehaviour
{
	public string targetScene;

	 private void OnTriggerEnter (Collider col) {
			if (col.gameObject.CompareTag("PlayerAgent")) {
					if (!isServer) {
						return;
					}
					Debug.Log("ServerChangeScene called and changing to scene " + targetScene);
					NetworkManager.singleton.ServerChangeScene (targetScene);
			}
	}
}
