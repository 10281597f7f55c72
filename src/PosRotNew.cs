/*
 * Spawns a networked player object for each peer and keeps name and NetworkPlayer tables indexed
 * by numeric player id. On start each peer records its id, waits 0.3 seconds, then broadcasts its
 * saved user name. A client then asks the server to spawn its object, while the server spawns its
 * own at slot 0. The server spawns client objects in CreatePlayer and sends each one its id
 * through a GetID message.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(NetworkView))]
public class PosRotNew : MonoBehaviour
{
	public int NetType;

	public int NetID;

	[NonSerialized]
	public static int StaticNetID;

	public GameObject PlayerPrefab;

	public GameObject[] OnlinePlayerObject;

	public NetworkPlayer[] OnlinePlayerData;

	public string[] OnlinePlayerName;

	public GameObject CurrentPlayer;

	public string Name;

	public PosRotNew()
	{
	}

	public virtual System.Collections.IEnumerator Start()
	{
		if (Network.isServer)
		{
			NetID = int.Parse(Network.player.ToString());
			StaticNetID = int.Parse(Network.player.ToString());
			NetType = 0;
			OnlinePlayerData[0 ] = Network.player;
		}
		if (Network.isClient)
		{
			NetID = int.Parse(Network.player.ToString());
			StaticNetID = int.Parse(Network.player.ToString());
			NetType = 1;
		}
		Name = PlayerPrefs.GetString("UserNameData");
		yield return new WaitForSeconds(0.3f);
		if (Network.isClient || Network.isServer)
		{
			// AllBuffered also delivers this call to peers that connect later, so their tables get
			// filled.
			networkView.RPC("GetNewPlayerData", RPCMode.AllBuffered, new object[2]
			{
				Name,
				NetID
			});
		}
		if (NetType == 1)
		{
			networkView.RPC("CreatePlayer", RPCMode.Server, new object[0]);
		}
		if (NetType == 0)
		{
			OnlinePlayerObject[0 ] = (GameObject)Network.Instantiate(PlayerPrefab, transform.position, transform.rotation, 0);
			OnlinePlayerObject[0 ].SendMessage("GetID", (object)0);
		}
	}

	[RPC]
	public  void GetNewPlayerData(string RemoteName, int RemoteNetID, NetworkMessageInfo info)
	{
		if (RemoteNetID < 0 || RemoteNetID >= OnlinePlayerName.Length || RemoteNetID >= OnlinePlayerData.Length)
		{
			return;
		}
		int senderID = int.Parse(info.sender.ToString());
		// The claimed id must match the sender's own id, except that a negative sender id skips
		// this check.
		if (senderID >= 0 && senderID != RemoteNetID)
		{
			return;
		}
		OnlinePlayerName[RemoteNetID] = RemoteName;
		OnlinePlayerData[RemoteNetID] = info.sender;
	}

	[RPC]
	public  void CreatePlayer(NetworkMessageInfo info)
	{
		int senderID = int.Parse(info.sender.ToString());
		// Ids outside the object array are ignored, while a sender id of 3, for example, fills
		// slot 3.
		if (senderID < 0 || senderID >= OnlinePlayerObject.Length)
		{
			return;
		}
		OnlinePlayerObject[int.Parse(info.sender.ToString())] = (GameObject)Network.Instantiate(PlayerPrefab, transform.position, transform.rotation, 0);
		OnlinePlayerObject[int.Parse(info.sender.ToString())].SendMessage("GetID", int.Parse(info.sender.ToString()));
	}

	public  void Main()
	{
		OnlinePlayerName = new string[150];
	}
}
