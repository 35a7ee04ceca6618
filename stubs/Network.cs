// Stand-in for the Unity engine's legacy networking: plain, it carries nothing between machines.
// A call sent to all runs here at once; one sent to the others is only recorded.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }
	public enum RPCMode { Server, Others, All }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;

		public void RPC(string method, RPCMode mode, params object[] args)
		{
			if (mode != RPCMode.All)
			{
				Network.sent.Add(method);
				return;
			}
			foreach (MonoBehaviour m in gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo f = m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null && f.IsDefined(typeof(RPC))) f.Invoke(m, args);
			}
		}
	}

	public static class Network
	{
		public static readonly List<string> sent = new List<string>();
		public static string connectedTo;
		public static bool isServer;

		/// <summary>
		/// This always succeeds and only sets isServer, unlike Unity, which opens a server; the
		/// connection count, port and NAT flag are ignored.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int port, bool useNat)
		{
			isServer = true;
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int port, string password)
		{
			connectedTo = ip + ":" + port;
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			connectedTo = null;
			isServer = false;
		}
	}
}
