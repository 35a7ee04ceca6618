// Stand-in for the Unity engine's legacy networking: plain, it carries nothing between machines.
namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }
	public enum NetworkStateSynchronization { Off, ReliableDeltaCompressed, Unreliable }

	public class NetworkView : Behaviour
	{
		public Component observed;
		public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
	}

	public static class Network
	{
		public static string connectedTo;
		public static NetworkConnectionError Connect(string ip, int port, string password)
		{
			connectedTo = ip + ":" + port;
			return NetworkConnectionError.NoError;
		}
	}
}
