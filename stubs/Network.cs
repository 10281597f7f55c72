// Stand-in for the Unity engine's legacy networking (Network, NetworkView and RPCs), written from the
// engine's documented behaviour. For now there is one peer only: it can be a server, and its RPCs reach
// itself; with no transport a client can't reach any server. A transport between processes slots in
// where Send notes it, and hands each call that arrives to Deliver.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum NetworkConnectionError {
		NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
		ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1,
		CreateSocketOrThreadFailure = -2, IncorrectParameters = -3, EmptyConnectTarget = -4
	}

	/// <summary>A peer by number: "0" the server, clients from 1, "-1" unassigned (and the sender of a call a peer made to itself).</summary>
	public struct NetworkPlayer {
		internal int index;
		internal NetworkPlayer(int index) { this.index = index; }

		public string ipAddress { get { return index == Network.player.index && index >= 0 ? "127.0.0.1" : ""; } }
		public override string ToString() { return index.ToString(); }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object other) { return other is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
	}

	public struct NetworkMessageInfo {
		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView view) { this.sender = sender; this.timestamp = timestamp; networkView = view; }
		public NetworkPlayer sender { get; }
		public double timestamp { get; }
		public NetworkView networkView { get; }
	}

	public class NetworkView : Behaviour {
		/// <summary>Calls the [RPC] method name on the scripts of this view's object at the peers mode names.</summary>
		public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(this, name, mode, null, args ?? new object[0]); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { Network.Send(this, name, null, target, args ?? new object[0]); }
	}

	public static class Network {
		/// <summary>A buffered call (AllBuffered, OthersBuffered, Network.Instantiate), kept in order for peers that join later.</summary>
		internal sealed class Buffered {
			public NetworkView view;
			public string name;
			public object[] args;
			public NetworkPlayer sender;
			public Object prefab;
			public Vector3 position;
			public Quaternion rotation;
			public int group;
		}

		static NetworkPeerType peer;
		static NetworkPlayer self = new NetworkPlayer(-1);
		internal static readonly List<Buffered> buffer = new List<Buffered>();
		/// <summary>The sender a peer sees on a call it made to itself.</summary>
		internal static readonly NetworkPlayer SelfSender = new NetworkPlayer(-1);

		public static NetworkPeerType peerType { get { return peer; } }
		public static bool isServer { get { return peer == NetworkPeerType.Server; } }
		public static bool isClient { get { return peer == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return self; } }
		/// <summary>The peers connected to this one: none while there is one peer.</summary>
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		public static string incomingPassword { get; set; } = "";

		internal static void Reset() {
			peer = NetworkPeerType.Disconnected;
			self = new NetworkPlayer(-1);
			buffer.Clear();
			incomingPassword = "";
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort) { return InitializeServer(connections, listenPort, false); }
		/// <summary>Makes this peer the server, player "0", and sends OnServerInitialized to every script.</summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			if (peer != NetworkPeerType.Disconnected) {
				Debug.LogError("Cannot initialize the server: this peer is already connected.");
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			peer = NetworkPeerType.Server;
			self = new NetworkPlayer(0);
			Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }
		/// <summary>No transport yet: no server can be reached, so every script hears OnFailedToConnect at once.</summary>
		public static NetworkConnectionError Connect(string IP, int remotePort, string password) {
			if (peer != NetworkPeerType.Disconnected) {
				Debug.LogError("Cannot connect: this peer is already connected.");
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			return NetworkConnectionError.ConnectionFailed;
		}

		public static void Disconnect() { Disconnect(200); }
		/// <summary>Back to Disconnected; OnDisconnectedFromServer(Disconnected) goes to every script, on a server too as the engine documents.</summary>
		public static void Disconnect(int timeout) {
			if (peer == NetworkPeerType.Disconnected) return;
			peer = NetworkPeerType.Disconnected;
			self = new NetworkPlayer(-1);
			buffer.Clear();
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		/// <summary>No other peer is connected yet, so there is nobody to close.</summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) {}

		/// <summary>Milliseconds: 0 to this peer, -1 for a player not connected.</summary>
		public static int GetAveragePing(NetworkPlayer target) { return target == self && self.index >= 0 ? 0 : -1; }

		/// <summary>Instantiate here, kept in the buffer for peers that join later.</summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			if (peer == NetworkPeerType.Disconnected) {
				Debug.LogError("Failed Network.Instantiate because we are not connected.");
				return null;
			}
			buffer.Add(new Buffered { prefab = prefab, position = position, rotation = rotation, group = group, sender = self });
			return Object.Instantiate(prefab, position, rotation);
		}

		/// <summary>Sends a message to every script of the active scene objects; no error where there is none.</summary>
		static void Broadcast(string message, params object[] args) {
			foreach (var go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Messages.TryCall(mb, message, args, null, true, out _);
			}
		}

		internal static void Send(NetworkView view, string name, RPCMode? mode, NetworkPlayer? target, object[] args) {
			if (peer == NetworkPeerType.Disconnected) {
				Debug.LogError("Can't send RPC function since no connection was started.");
				return;
			}
			bool toSelf = mode.HasValue
				? mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && peer == NetworkPeerType.Server
				: target.Value == self;
			if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered)
				buffer.Add(new Buffered { view = view, name = name, args = args, sender = self });
			// A transport sends the call to the other peers mode or target names here.
			if (toSelf) Deliver(view, name, args, SelfSender);
		}

		/// <summary>Runs an arriving call: the method on every script of the view's object that has it; it must be marked [RPC].</summary>
		internal static void Deliver(NetworkView view, string name, object[] args, NetworkPlayer sender) {
			if (view == null) return;
			var go = view.gameObject;
			var info = new NetworkMessageInfo(sender, Time.time, view);
			bool found = false;
			foreach (var c in go.components.ToArray()) {
				if (!(c is MonoBehaviour) || c.destroyed || !Messages.Has(c, name)) continue;
				if (!IsRpc(c.GetType(), name)) continue;
				Messages.TryCall(c, name, args, info, true, out bool called);
				found |= called;
			}
			if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + go.name + "'");
		}

		static bool IsRpc(Type type, string name) {
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && Attribute.IsDefined(m, typeof(RPC), true)) return true;
			return false;
		}
	}
}
