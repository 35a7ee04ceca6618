using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// The data side of a state machine on the same object: other objects talk to the machine
	/// through Get_Msg.
	/// </summary>
	public class State_Controller : MonoBehaviour
	{
		internal State_Controller sender;
		internal Params Params = new Params();
		AudioManager audioManager;

		internal Transform _transform { get { return transform; } }
		internal GameObject _gameObject { get { return gameObject; } }

		/// <summary>Built on first use, one channel per SOUND_CHANNEL.</summary>
		internal AudioManager _audioM
		{
			get { return audioManager ?? (audioManager = new AudioManager(gameObject, (int)SOUND_CHANNEL.FAF + 1)); }
		}

		public void Get_Msg(string msg, State_Controller sender = null)
		{
			this.sender = sender;
			StateMachine machine = GetComponent<StateMachine>();
			if (machine) machine.Receive(msg);
		}

		/// <summary>Restarts the machine at its initial state, once it has been set up.</summary>
		public void Reset()
		{
			StateMachine machine = GetComponent<StateMachine>();
			if (machine) machine.Restart();
		}
	}

	public class Params
	{
		public int P1;
	}
}
