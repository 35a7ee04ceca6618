using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// A table of states, each with its own events, messages and timer; machine events and
	/// messages run in every state.
	/// </summary>
	public abstract class StateMachine : MonoBehaviour
	{
		public enum SM_MACHINE_EVENT
		{
			FIRST_BOOT = 0, BOOT = 0, BOOT_EVENT = 0,
			EXTERNAL_UPDATE = 3, ALWAYS_UPDATE = 3
		}

		public enum SM_STATE_EVENT
		{
			ENTER = 0, STATE_ENTER = 0, ON_ENTER = 0,
			UPDATE = 1, STATE_UPDATE = 1,
			LATE_UPDATE = 2,
			EXIT = 3, ON_EXIT = 3,
			TIMER = 4
		}

		class State
		{
			internal readonly Action[] events = new Action[5];
			internal readonly Dictionary<string, Action> msgs = new Dictionary<string, Action>();
		}

		State[] states;
		State editing;
		readonly Action[] machineEvents = new Action[4];
		readonly Dictionary<string, Action> machineMsgs = new Dictionary<string, Action>();
		int initial;
		int current = -1;
		float timer = -1;
		int timerState = -1;

		/// <summary>The state the machine is in; -1 before it has entered any.</summary>
		public int CurrentState { get { return current; } }

		protected void Init_StateMachine(int count, int initialState)
		{
			states = new State[count];
			for (int i = 0; i < count; i++) states[i] = new State();
			initial = initialState;
			Bind();
			Setup_States();
		}

		internal abstract void Bind();
		protected abstract void Setup_States();

		protected void Set_Event(SM_MACHINE_EVENT e, Action a) { machineEvents[(int)e] = a; }
		protected void Edit_State(int state) { editing = states[state]; }
		protected void Set_State_Event(SM_STATE_EVENT e, Action a) { editing.events[(int)e] = a; }
		protected void Register_State_Msg(string msg, Action a) { editing.msgs[msg] = a; }
		protected void Register_Msg(string msg, Action a) { machineMsgs[msg] = a; }

		/// <summary>Leaves the current state and enters the new one at once; nothing if already there.</summary>
		protected void Change_State(int state)
		{
			if (state != current) Force_Change_State(state);
		}

		/// <summary>Exits and enters even when the state is the current one.</summary>
		protected void Force_Change_State(int state)
		{
			if (current >= 0) Fire(states[current].events[(int)SM_STATE_EVENT.EXIT]);
			Stop_Timer();
			current = state;
			Fire(states[state].events[(int)SM_STATE_EVENT.ENTER]);
		}

		/// <summary>Fires the state's TIMER event after the given seconds of game time.</summary>
		protected void Set_Timer(float seconds) { timer = seconds; timerState = -1; }

		protected void Set_Timer_ChangeState(float seconds, int state) { timer = seconds; timerState = state; }

		protected void Stop_Timer() { timer = -1; timerState = -1; }

		internal void Receive(string msg)
		{
			Action a;
			if (current >= 0 && states[current].msgs.TryGetValue(msg, out a)) a();
			if (machineMsgs.TryGetValue(msg, out a)) a();
		}

		internal void Restart()
		{
			if (states != null) Force_Change_State(initial);
		}

		static void Fire(Action a) { if (a != null) a(); }

		void Start()
		{
			Fire(machineEvents[(int)SM_MACHINE_EVENT.BOOT]);
			if (current < 0) Force_Change_State(initial);
		}

		void Update()
		{
			if (current >= 0)
			{
				int state = current;
				Fire(states[state].events[(int)SM_STATE_EVENT.UPDATE]);
				if (timer >= 0 && state == current)
				{
					timer -= Time.deltaTime;
					if (timer < 0)
					{
						int next = timerState;
						Stop_Timer();
						Fire(states[state].events[(int)SM_STATE_EVENT.TIMER]);
						if (next >= 0) Change_State(next);
					}
				}
			}
			Fire(machineEvents[(int)SM_MACHINE_EVENT.EXTERNAL_UPDATE]);
		}

		void LateUpdate()
		{
			if (current >= 0) Fire(states[current].events[(int)SM_STATE_EVENT.LATE_UPDATE]);
		}
	}

	public abstract class StateMachine<T> : StateMachine where T : State_Controller
	{
		protected T sc;

		internal override void Bind() { sc = GetComponent<T>(); }
	}
}
