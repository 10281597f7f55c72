// Stand-in for the Unity engine's legacy networking (Network, NetworkView and RPCs), written from the
// engine's documented behaviour, with a plain transport of its own between game processes: TCP on this
// machine, one length-prefixed message at a time, read each frame on the main loop (Network.Poll, which
// Engine.Frame calls). The server is player 0 and relays the clients' calls; clients are 1, 2, ...
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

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

		/// <summary>Every peer runs on this machine.</summary>
		public string ipAddress { get { return index >= 0 ? "127.0.0.1" : ""; } }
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
		/// <summary>Names the same view on every peer: "Level#n" for a scene view, "Pn#m.i" for one Network.Instantiate made.</summary>
		[NonSerialized] internal string key;
		/// <summary>Calls the [RPC] method name on the scripts of this view's object at the peers mode names.</summary>
		public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(this, name, mode, -1, args ?? new object[0]); }
		public void RPC(string name, NetworkPlayer target, params object[] args) { Network.Send(this, name, null, target.index, args ?? new object[0]); }
	}

	public static class Network {
		enum Kind : byte { Hello, Welcome, Refuse, Call, Spawn, Ping, Pong, Bye }

		/// <summary>One message: a call (Call), a Network.Instantiate (Spawn) or the transport's own.</summary>
		sealed class Msg {
			public Kind kind;
			public string view = "", name = "";
			public int mode = -1, target = -1, sender, value;
			public object[] args = new object[0];
			public Vector3 position;
			public Quaternion rotation;
		}

		sealed class Peer {
			public int id = -1;
			public TcpClient tcp;
			public NetworkStream stream;
			public readonly List<byte> inbox = new List<byte>();
			public readonly List<double> pings = new List<double>();
			public double nextPing;
		}

		static NetworkPeerType peer;
		static NetworkPlayer self = new NetworkPlayer(-1);
		/// <summary>Buffered calls and Network.Instantiates, kept by the server in order for peers that join later.</summary>
		static readonly List<Msg> buffer = new List<Msg>();
		static readonly List<Peer> peers = new List<Peer>();
		static readonly List<KeyValuePair<Msg, double>> waiting = new List<KeyValuePair<Msg, double>>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static TcpListener listener;
		static Task connecting;
		static string password = "";
		static int nextPlayer, spawned;
		/// <summary>The sender a peer sees on a call it made to itself.</summary>
		internal static readonly NetworkPlayer SelfSender = new NetworkPlayer(-1);
		/// <summary>Seconds a call waits for its view, as while a level loads.</summary>
		const double ViewWait = 5;

		public static NetworkPeerType peerType { get { return peer; } }
		public static bool isServer { get { return peer == NetworkPeerType.Server; } }
		public static bool isClient { get { return peer == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return self; } }
		/// <summary>On the server its clients; on a client the server.</summary>
		public static NetworkPlayer[] connections { get { return peers.Where(p => p.id >= 0).Select(p => new NetworkPlayer(p.id)).ToArray(); } }
		public static string incomingPassword { get; set; } = "";

		static double Now { get { return clock.Elapsed.TotalSeconds; } }

		internal static void Reset() {
			foreach (var p in peers.ToArray()) Drop(p);
			listener?.Stop();
			listener = null; connecting = null;
			peer = NetworkPeerType.Disconnected;
			self = new NetworkPlayer(-1);
			buffer.Clear(); waiting.Clear();
			incomingPassword = "";
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort) { return InitializeServer(connections, listenPort, false); }
		/// <summary>Listens on this machine at listenPort; this peer is the server, player "0", and every script hears OnServerInitialized.</summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			if (peer != NetworkPeerType.Disconnected) {
				Debug.LogError("Cannot initialize the server: this peer is already connected.");
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			try {
				// The server listens on the loopback address only, and the connections and useNat
				// arguments go unused, so any number of clients may join. Unity listens on the
				// machine's network interfaces and refuses clients beyond connections with
				// TooManyConnectedPlayers.
				listener = new TcpListener(IPAddress.Loopback, listenPort);
				listener.Start();
			} catch (SocketException ex) {
				listener = null;
				Debug.LogError("Failed to initialize network interface. " + ex.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			peer = NetworkPeerType.Server;
			self = new NetworkPlayer(0);
			nextPlayer = 1;
			Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string IP, int remotePort) { return Connect(IP, remotePort, ""); }
		/// <summary>Starts connecting; OnConnectedToServer or OnFailedToConnect follows in a later frame.</summary>
		public static NetworkConnectionError Connect(string IP, int remotePort, string password) {
			if (peer != NetworkPeerType.Disconnected) {
				Debug.LogError("Cannot connect: this peer is already connected.");
				return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			}
			if (string.IsNullOrEmpty(IP)) return NetworkConnectionError.EmptyConnectTarget;
			var server = new Peer { id = 0, tcp = new TcpClient { NoDelay = true } };
			peers.Add(server);
			Network.password = password ?? "";
			peer = NetworkPeerType.Connecting;
			connecting = server.tcp.ConnectAsync(IP, remotePort);
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() { Disconnect(200); }
		/// <summary>Tells the others and closes; OnDisconnectedFromServer(Disconnected) goes to every script, on a server too as the engine documents.</summary>
		public static void Disconnect(int timeout) {
			// The timeout is not used here: the goodbye is written and each connection is closed
			// at once. Unity instead waits up to timeout milliseconds for the disconnection
			// notices to go out.
			if (peer == NetworkPeerType.Disconnected) return;
			foreach (var p in peers.ToArray()) { Write(p, new Msg { kind = Kind.Bye }); Drop(p); }
			listener?.Stop();
			listener = null; connecting = null;
			peer = NetworkPeerType.Disconnected;
			self = new NetworkPlayer(-1);
			buffer.Clear(); waiting.Clear();
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		/// <summary>The server drops a client; the server's scripts hear OnPlayerDisconnected.</summary>
		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) {
			var p = peers.FirstOrDefault(c => c.id == target.index && c.id > 0);
			if (!isServer || p == null) return;
			if (sendDisconnectionNotification) Write(p, new Msg { kind = Kind.Bye });
			Left(p);
		}

		/// <summary>Milliseconds, from the transport's own round trips: 0 to this peer, -1 for a player not connected.</summary>
		public static int GetAveragePing(NetworkPlayer target) {
			if (target == self && self.index >= 0) return 0;
			var p = peers.FirstOrDefault(c => c.id == target.index);
			return p == null ? -1 : p.pings.Count == 0 ? 0 : (int)(p.pings.Average() * 1000);
		}

		/// <summary>Instantiates the prefab on every peer, kept in the buffer for peers that join later.</summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			if (peer != NetworkPeerType.Server && peer != NetworkPeerType.Client) {
				Debug.LogError("Failed Network.Instantiate because we are not connected.");
				return null;
			}
			var m = new Msg { kind = Kind.Spawn, name = prefab.name, position = position, rotation = rotation, value = group, sender = self.index, view = "P" + self.index + "#" + spawned++ };
			var made = Spawn(m);
			if (isServer) { buffer.Add(m); foreach (var p in Joined()) Write(p, m); }
			else Write(peers[0], m);
			return made is GameObject go && prefab is Component c ? go.GetComponent(c.GetType()) : made;
		}

		static GameObject Spawn(Msg m) {
			var prefab = Engine.FindPrefab(m.name);
			if (prefab == null) { Debug.LogError("Network.Instantiate: no prefab named " + m.name); return null; }
			var made = (GameObject)Object.Instantiate(prefab, m.position, m.rotation);
			int i = 0;
			foreach (var v in Views(made)) v.key = m.view + "." + i++;
			return made;
		}

		static IEnumerable<NetworkView> Views(GameObject go) {
			foreach (var c in go.components) if (c is NetworkView v && !v.destroyed) yield return v;
			foreach (var child in go.transform.children) foreach (var v in Views(child.gameObject)) yield return v;
		}

		/// <summary>Numbers the views of a level just built the same way on every peer.</summary>
		internal static void LevelBuilt(string level) {
			int n = 0;
			foreach (var go in Engine.SceneObjects())
				foreach (var c in go.components)
					if (c is NetworkView v && v.key == null) v.key = level + "#" + n++;
		}

		static IEnumerable<Peer> Joined() { return peers.Where(p => p.id > 0).ToArray(); }

		/// <summary>Sends a message to every script of the active scene objects; no error where there is none.</summary>
		static void Broadcast(string message, params object[] args) {
			foreach (var go in Engine.SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed) Messages.TryCall(mb, message, args, null, true, out _);
			}
		}

		internal static void Send(NetworkView view, string name, RPCMode? mode, int target, object[] args) {
			if (peer != NetworkPeerType.Server && peer != NetworkPeerType.Client) {
				Debug.LogError("Can't send RPC function since no connection was started.");
				return;
			}
			Route(new Msg { kind = Kind.Call, view = view.key ?? "", name = name, mode = mode.HasValue ? (int)mode.Value : -1, target = target, sender = self.index, args = args }, null, view);
		}

		/// <summary>Passes a call on to the peers its mode or target names, and runs it here where it names this peer.</summary>
		static void Route(Msg m, Peer from, NetworkView view) {
			var mode = (RPCMode)m.mode;
			bool toAll = m.mode >= 0 && mode != RPCMode.Server;
			bool here;
			if (isServer) {
				here = m.mode < 0 ? m.target == 0 : mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server || from != null && toAll;
				foreach (var p in Joined())
					if (p != from && (toAll || m.mode < 0 && m.target == p.id)) Write(p, m);
				if (mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered) buffer.Add(m);
			} else if (from == null) {
				here = m.mode < 0 ? m.target == self.index : mode == RPCMode.All || mode == RPCMode.AllBuffered;
				if (!(m.mode < 0 && m.target == self.index)) Write(peers[0], m);
			} else here = true;
			if (!here) return;
			var sender = from == null ? SelfSender : new NetworkPlayer(m.sender);
			if (view != null) Deliver(view, m.name, m.args, sender);
			else Arrive(m);
		}

		static void Arrive(Msg m) {
			var view = Find(m.view);
			if (view != null) Deliver(view, m.name, m.args, m.sender == self.index ? SelfSender : new NetworkPlayer(m.sender));
			else waiting.Add(new KeyValuePair<Msg, double>(m, Now + ViewWait));
		}

		static NetworkView Find(string key) {
			foreach (var go in Engine.SceneObjects())
				foreach (var c in go.components)
					if (c is NetworkView v && v.key == key && !v.destroyed) return v;
			return null;
		}

		/// <summary>Runs an arriving call: the method on every script of the view's object that has it; it must be marked [RPC].</summary>
		internal static void Deliver(NetworkView view, string name, object[] args, NetworkPlayer sender) {
			if (view == null) return;
			var go = view.gameObject;
			// The timestamp here is the receiver's Time.time at the moment the call runs. Unity
			// instead gives the time the message was sent, on the Network.time clock.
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

		/// <summary>Each frame: connections made or lost, the messages that came, round trips, calls still waiting for their view.</summary>
		internal static void Poll() {
			if (connecting != null && connecting.IsCompleted) {
				bool ok = connecting.Status == TaskStatus.RanToCompletion;
				connecting = null;
				var server = peers[0];
				if (ok) {
					server.stream = server.tcp.GetStream();
					Write(server, new Msg { kind = Kind.Hello, name = password });
				} else Failed(NetworkConnectionError.ConnectionFailed);
			}
			while (listener != null && listener.Pending()) {
				var tcp = listener.AcceptTcpClient();
				tcp.NoDelay = true;
				peers.Add(new Peer { tcp = tcp, stream = tcp.GetStream() });
			}
			foreach (var p in peers.ToArray()) Read(p);
			foreach (var p in peers.ToArray())
				if (p.id >= 0 && p.stream != null && Now >= p.nextPing) {
					p.nextPing = Now + 1;
					Write(p, new Msg { kind = Kind.Ping, value = (int)(Now * 1000) });
				}
			foreach (var w in waiting.ToArray()) {
				var view = Find(w.Key.view);
				if (view == null && Now < w.Value) continue;
				waiting.Remove(w);
				if (view != null) Deliver(view, w.Key.name, w.Key.args, new NetworkPlayer(w.Key.sender));
			}
		}

		static void Failed(NetworkConnectionError error) {
			foreach (var p in peers.ToArray()) Drop(p);
			peer = NetworkPeerType.Disconnected;
			Broadcast("OnFailedToConnect", error);
		}

		static void Read(Peer p) {
			if (p.stream == null) return;
			bool closed = false;
			try {
				while (p.tcp.Available > 0) {
					var chunk = new byte[p.tcp.Available];
					p.inbox.AddRange(chunk.Take(p.stream.Read(chunk, 0, chunk.Length)));
				}
				closed = p.tcp.Client.Poll(0, SelectMode.SelectRead) && p.tcp.Available == 0;
			} catch (Exception) { closed = true; }
			while (p.inbox.Count >= 4) {
				int length = BitConverter.ToInt32(p.inbox.ToArray(), 0);
				if (p.inbox.Count < 4 + length) break;
				var data = p.inbox.GetRange(4, length).ToArray();
				p.inbox.RemoveRange(0, 4 + length);
				Handle(p, Decode(data));
				if (!peers.Contains(p)) return;
			}
			if (closed) Lost(p);
		}

		static void Handle(Peer p, Msg m) {
			switch (m.kind) {
				case Kind.Hello:
					if (m.name != incomingPassword) { Write(p, new Msg { kind = Kind.Refuse, value = (int)NetworkConnectionError.InvalidPassword }); Drop(p); return; }
					p.id = nextPlayer++;
					Write(p, new Msg { kind = Kind.Welcome, value = p.id });
					foreach (var b in buffer) Write(p, b);
					Broadcast("OnPlayerConnected", new NetworkPlayer(p.id));
					break;
				case Kind.Welcome:
					peer = NetworkPeerType.Client;
					self = new NetworkPlayer(m.value);
					Broadcast("OnConnectedToServer");
					break;
				case Kind.Refuse: Failed((NetworkConnectionError)m.value); break;
				case Kind.Call:
					if (isServer) { m.sender = p.id; Route(m, p, null); }
					else Arrive(m);
					break;
				case Kind.Spawn:
					Spawn(m);
					if (isServer) { buffer.Add(m); foreach (var c in Joined()) if (c != p) Write(c, m); }
					break;
				case Kind.Ping: Write(p, new Msg { kind = Kind.Pong, value = m.value }); break;
				case Kind.Pong:
					p.pings.Add(Now - m.value / 1000.0);
					if (p.pings.Count > 10) p.pings.RemoveAt(0);
					break;
				case Kind.Bye: Left(p); break;
			}
		}

		/// <summary>The other side closed: a client that left the server, or the server gone from a client.</summary>
		static void Lost(Peer p) {
			if (isServer) { Left(p); return; }
			Drop(p);
			if (peer == NetworkPeerType.Connecting) { Failed(NetworkConnectionError.ConnectionFailed); return; }
			peer = NetworkPeerType.Disconnected;
			self = new NetworkPlayer(-1);
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
		}

		static void Left(Peer p) {
			Drop(p);
			if (isServer) { if (p.id > 0) Broadcast("OnPlayerDisconnected", new NetworkPlayer(p.id)); return; }
			peer = NetworkPeerType.Disconnected;
			self = new NetworkPlayer(-1);
			buffer.Clear(); waiting.Clear();
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		static void Drop(Peer p) {
			peers.Remove(p);
			try { p.tcp.Close(); } catch (Exception) {}
		}

		static void Write(Peer p, Msg m) {
			if (p.stream == null) return;
			var ms = new MemoryStream();
			var w = new BinaryWriter(ms);
			w.Write(0);
			w.Write((byte)m.kind); w.Write(m.view); w.Write(m.name); w.Write(m.mode); w.Write(m.target); w.Write(m.sender); w.Write(m.value);
			w.Write(m.position.x); w.Write(m.position.y); w.Write(m.position.z);
			w.Write(m.rotation.x); w.Write(m.rotation.y); w.Write(m.rotation.z); w.Write(m.rotation.w);
			w.Write(m.args.Length);
			foreach (var a in m.args) WriteValue(w, a);
			w.Flush();
			var bytes = ms.ToArray();
			BitConverter.GetBytes(bytes.Length - 4).CopyTo(bytes, 0);
			try { p.stream.Write(bytes, 0, bytes.Length); } catch (Exception) {}
		}

		static void WriteValue(BinaryWriter w, object a) {
			switch (a) {
				case int i: w.Write('i'); w.Write(i); break;
				case float f: w.Write('f'); w.Write(f); break;
				case bool b: w.Write('b'); w.Write(b); break;
				case string s: w.Write('s'); w.Write(s); break;
				case Vector3 v: w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
				case Quaternion q: w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
				case NetworkPlayer n: w.Write('p'); w.Write(n.index); break;
				default: throw new ArgumentException("RPC argument of type " + (a == null ? "null" : a.GetType().Name) + " can't be sent");
			}
		}

		static Msg Decode(byte[] data) {
			var r = new BinaryReader(new MemoryStream(data));
			var m = new Msg { kind = (Kind)r.ReadByte(), view = r.ReadString(), name = r.ReadString(), mode = r.ReadInt32(), target = r.ReadInt32(), sender = r.ReadInt32(), value = r.ReadInt32() };
			m.position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			m.rotation = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			m.args = new object[r.ReadInt32()];
			for (int i = 0; i < m.args.Length; i++) {
				switch (r.ReadChar()) {
					case 'i': m.args[i] = r.ReadInt32(); break;
					case 'f': m.args[i] = r.ReadSingle(); break;
					case 'b': m.args[i] = r.ReadBoolean(); break;
					case 's': m.args[i] = r.ReadString(); break;
					case 'v': m.args[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 'q': m.args[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 'p': m.args[i] = new NetworkPlayer(r.ReadInt32()); break;
				}
			}
			return m;
		}
	}
}
