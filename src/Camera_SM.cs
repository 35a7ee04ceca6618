/*
 * Drives the race camera through a byte-indexed state machine. INIT caches the path, the followed
 * car and the camera, then waits for the path to come online before opening the last used view.
 * FOLLOW_CAR, FP_VIEW and ADV_VIEW share one per-frame routine that differs only in offsets, pitch
 * and speed pull-in, and a "camSwitch" message cycles between them. A global "finish" message from
 * the followed car moves to FINISH, which reparents the camera to a fixed finish mount and runs a
 * timed slow-motion shot.
 */
using UnityEngine;
using Drakkar;

public class Camera_SM : StateMachine<Camera_SC>
{
	/// <summary>
	/// Values are used as byte state indices, and NUM_STATES must stay last because it is passed as
	/// the state count.
	/// </summary>
	public enum STATES : int
	{
		INIT		= 0,
		FOLLOW_CAR	= 1,
		FINISH		= 2,
		FP_VIEW		= 3,
		ADV_VIEW	= 4,

		NUM_STATES
	}

	public STATES InitialState = STATES.INIT;

	void Awake()
	{
		// Both values are cast to byte, so the state count and the initial state must fit in
		// 0..255.
		Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
	}

	/// <summary>
	/// Each Edit_State selects the state that the following Set_State_Event and Register_State_Msg
	/// calls attach to, so the order of these calls decides which state owns each callback.
	/// "finish" is registered before any Edit_State. "camSwitch" cycles FOLLOW_CAR to FP_VIEW to
	/// ADV_VIEW and back to FOLLOW_CAR; INIT and FINISH register no handler for it.
	/// </summary>
	protected override void Setup_States()
	{

		// Catch MSG finish from Car
		Register_Msg("finish", MSG_Finish);

		// ------------------------ MSG : init ----------------------------- //

		Edit_State((byte)STATES.INIT);

		// set state LOCAL events callback
		Set_State_Event(SM_STATE_EVENT.ENTER, 		Init_StateEnter);
		Set_State_Event(SM_STATE_EVENT.LATE_UPDATE,	Init_StateLateUpdate);

		// ------------------------ MSG : followCar ----------------------------- //

		Edit_State((byte)STATES.FOLLOW_CAR);

		// set state LOCAL events callback
		Set_State_Event(SM_STATE_EVENT.ENTER,		FollowCar_StateEnter);
		Set_State_Event(SM_STATE_EVENT.LATE_UPDATE, FollowCar_StateLateUpdate);

		// set state LOCAL msg callback and link
		Register_State_Msg("camSwitch", ()=>{
			Change_State((byte)STATES.FP_VIEW);
		});

		// ------------------------ MSG : FP_View ----------------------------- //

		Edit_State((byte)STATES.FP_VIEW);

		// set state LOCAL events callback
		Set_State_Event(SM_STATE_EVENT.ENTER,		FPView_StateEnter);
		Set_State_Event(SM_STATE_EVENT.LATE_UPDATE, FPView_StateLateUpdate);

		// set state LOCAL msg callback and link
		Register_State_Msg("camSwitch",()=>{
			Change_State((byte)STATES.ADV_VIEW);
		});

		// ------------------------ MSG : Advanced_View ----------------------------- //

		Edit_State((byte)STATES.ADV_VIEW);

		// set state LOCAL events callback
		Set_State_Event(SM_STATE_EVENT.ENTER,		Advanced_StateEnter);
		Set_State_Event(SM_STATE_EVENT.LATE_UPDATE, Advanced_StateLateUpdate);

		// set state LOCAL msg callback and link
		Register_State_Msg("camSwitch",()=>{
			Change_State((byte)STATES.FOLLOW_CAR);
		});

		// ------------------------ MSG : finish ----------------------------- //

		Edit_State((byte)STATES.FINISH);

		// set state LOCAL events callback
		Set_State_Event(SM_STATE_EVENT.ENTER, 		Finish_StateEnter);
		Set_State_Event(SM_STATE_EVENT.LATE_UPDATE,	Finish_StateLateUpdate);
	}

	private void MSG_Finish()
	{
		// Finishes by other cars are ignored; only the car this camera follows moves it to FINISH
		// and reports "race_over" to the game manager.
		Car_SC car = sc.sender as Car_SC;
		if (sc.FollowingPlayerNumber == car.PlayerNumber)
		{
			Change_State((byte)STATES.FINISH);
			// send some msg to layout
			GameManager_SC.instance.Get_Msg("race_over", sc);
		}
	}

	/* ------------------------------ Init ---------------------------------- */

	private void Init_StateEnter()
	{
		// Resetting lastNode makes the later path lookups begin from the first node.
		sc.path = RoadBuilder.instance.Path;
		sc.pathPos.lastNode = 0;
		sc.FollowingPlayerNumber = Player.LocalPlayer;
		sc.car = Car_SC.Cars[sc.FollowingPlayerNumber]._transform;
		sc.cam = Camera.main;
		sc._fxT = sc.SpeedFX.transform;
	}

	private void Init_StateLateUpdate()
	{
		// The static FPView and AdvancedView flags are set by each view's enter, so the camera
		// reopens in the last chosen view.
		if (sc.path.online) // wait till sync with server
		{
			if (Camera_SC.FPView)
				Change_State((byte)STATES.FP_VIEW);
			else if (Camera_SC.AdvancedView)
				Change_State((byte)STATES.ADV_VIEW);
			else
				Change_State((byte)STATES.FOLLOW_CAR);
		}
	}
	/* ------------------------------- FollowCar ---------------------------- */

	private void FollowCar_StateEnter()
	{
		Vector3 acc = DrakkarInput.GetAcceleration(0);
		// Seeds oldRotZ from the device tilt: acc.x=0.5 and acc.y=-1 give 0.5*90*1 = 45; any acc.y
		// of 0 or above gives 0.
		sc.oldRotZ = acc.x * 90 * Mathf.Clamp01(-acc.y);

		// Chase view: followRange 0.75 keeps the rig partly toward the path point, with the camera
		// 4.8 behind, 1.6 up and pitched 17 degrees.
		sc.followRange = .75f;
		sc.FollowHeight = 1.6f;
		sc.FollowDistance = 4.8f;
		sc.FollowAngle = 17;

		Camera_SC.FPView = false;
		Camera_SC.AdvancedView = false;
		GameManager_SC.instance.s_Camera.SetText("1");
	}

	private void FollowCar_StateLateUpdate()
	{
		// Skips the frame until the car list and the followed car exist.
		if (Car_SC.Cars == null || Car_SC.Cars[sc.FollowingPlayerNumber] == null)
			return;

		// Only yaw is taken from the spline; pitch and roll are added after the position is set.
		float a = sc.path.GetSplineOrientation(ref sc.pathPos, sc._transform.position, 20);
		sc._transform.rotation = Quaternion.Euler(0, a, 0);

		sc.pos 	= sc.car.position;
		// pos starts as the car position and is replaced, by reference, with a point on the path;
		// pathPos is updated by the same call.
		sc.path.GetPositionOnPath(ref sc.pathPos, ref sc.pos);

		sc.HandleTilting();

		// Blends from the path point toward the car: with followRange 0.75 the rig sits 75% of the
		// way to the car.
		sc._transform.position = sc.pos + (sc.car.position - sc.pos)*sc.followRange;
		// Applied in local space after the yaw above, adding the view pitch and a roll of -rotz.
		sc._transform.Rotate(sc.FollowAngle, 0, -sc.rotz, Space.Self);

		Vector3 pos; float vel,n;
		pos.x = sc.FollowSide;
		pos.y = sc.FollowHeight;
		pos.z = -sc.FollowDistance;

		vel = Car_SC.Cars[sc.FollowingPlayerNumber].WheelSet.Velocity;
		// Speed effects start above 20, but InverseLerp(22, 50) returns 0 up to 22. At vel 36, n
		// is 0.5, giving FOV 95, z Lerp(-4.8, -3.3) = -4.05 and emission 25.
		if(vel>20)
		{
			n = Mathf.InverseLerp(22, 50, vel);
			sc.cam.fieldOfView = Mathf.Lerp(70, 120, n);
			pos.z = Mathf.Lerp (-sc.FollowDistance, -sc.FollowDistance+1.5f, n);
			sc.SpeedFX.emissionRate = Mathf.Lerp(0,50,n);
			sc._fxT.localRotation = Quaternion.Euler(sc.FollowAngle, 180,0);
		}
		else 
		{
			sc.SpeedFX.emissionRate = 0;
		}

		sc.CameraHolder.localPosition = pos;

		// Update GUI
		GameManager_SC.instance.s_Missile.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentAmmo>0);
		GameManager_SC.instance.s_Shield.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentShieldTime>0 && !Car_SC.Cars[sc.FollowingPlayerNumber].currentShieldActive);
		GameManager_SC.instance.s_Shock.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentWaves>0);
		GameManager_SC.instance.s_XButton.SetEnable(DrakkarJoypad.JoyPad && (GameManager_SC.instance.s_Missile.enable || GameManager_SC.instance.s_Shield.enable || GameManager_SC.instance.s_Shock.enable));
	}

	/* ------------------------------ FP View ------------------------------- */

	private void FPView_StateEnter()
	{
		Vector3 acc = DrakkarInput.GetAcceleration(0);
		sc.oldRotZ = acc.x * 90 * Mathf.Clamp01(-acc.y);

		// followRange 1 puts the rig at the car itself. FollowDistance -1 makes z +1, placing the
		// camera ahead of the pivot, with no pitch.
		sc.followRange = 1f;
		sc.FollowHeight = .9f;
		sc.FollowDistance = -1f;
		sc.FollowAngle = 0f;

		Camera_SC.FPView = true;
		Camera_SC.AdvancedView = false;
		GameManager_SC.instance.s_Camera.SetText("2");
	}

	private void FPView_StateLateUpdate()
	{
		if (Car_SC.Cars == null || Car_SC.Cars[sc.FollowingPlayerNumber] == null)
			return;

		float a = sc.path.GetSplineOrientation(ref sc.pathPos, sc._transform.position, 20);
		sc._transform.rotation = Quaternion.Euler(0, a, 0);

		sc.pos 	= sc.car.position;
		sc.path.GetPositionOnPath(ref sc.pathPos, ref sc.pos);

		sc.HandleTilting();

		// No Rotate follows here, so this view keeps the spline yaw without added pitch or roll.
		sc._transform.position = sc.pos + (sc.car.position - sc.pos)*sc.followRange;

		Vector3 pos; float vel,n;
		pos.x = sc.FollowSide;
		pos.y = sc.FollowHeight;
		pos.z = -sc.FollowDistance;


		vel = Car_SC.Cars[sc.FollowingPlayerNumber].WheelSet.Velocity;
		if(vel>20)
		{
			n = Mathf.InverseLerp(22, 50, vel);
			sc.cam.fieldOfView = Mathf.Lerp(70, 120, n);
			// Unlike the other views, z is not pulled in at speed; only the FOV and particles
			// react.
			pos.z = -sc.FollowDistance;
			sc.SpeedFX.emissionRate = Mathf.Lerp(0,50,n);
			sc._fxT.localRotation = Quaternion.Euler(sc.FollowAngle, 180,0);
		}
		else 
		{
			sc.SpeedFX.emissionRate = 0;
		}

		sc.CameraHolder.localPosition = pos;

		// Update GUI
		GameManager_SC.instance.s_Missile.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentAmmo>0);
		GameManager_SC.instance.s_Shield.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentShieldTime>0 && !Car_SC.Cars[sc.FollowingPlayerNumber].currentShieldActive);
		GameManager_SC.instance.s_Shock.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentWaves>0);
		GameManager_SC.instance.s_XButton.SetEnable(DrakkarJoypad.JoyPad && (GameManager_SC.instance.s_Missile.enable || GameManager_SC.instance.s_Shield.enable || GameManager_SC.instance.s_Shock.enable));
	}

	/* ----------------------- Advanced_View --------------------------------- */

	private void Advanced_StateEnter()
	{
		Vector3 acc = DrakkarInput.GetAcceleration(0);
		sc.oldRotZ = acc.x * 90 * Mathf.Clamp01(-acc.y);

		// Raised view: at the car, 3.5 behind, 2.1 up and pitched 33 degrees.
		sc.followRange = 1f;
		sc.FollowHeight = 2.1f;
		sc.FollowDistance = 3.5f;
		sc.FollowAngle = 33f;

		Camera_SC.FPView = false;
		Camera_SC.AdvancedView = true;
		GameManager_SC.instance.s_Camera.SetText("3");
	}

	private void Advanced_StateLateUpdate()
	{
		if (Car_SC.Cars == null || Car_SC.Cars[sc.FollowingPlayerNumber] == null)
			return;

		float a = sc.path.GetSplineOrientation(ref sc.pathPos, sc._transform.position, 20);
		sc._transform.rotation = Quaternion.Euler(0, a, 0);

		sc.pos 	= sc.car.position;
		sc.path.GetPositionOnPath(ref sc.pathPos, ref sc.pos);

		sc.HandleTilting();

		sc._transform.position = sc.pos + (sc.car.position - sc.pos)*sc.followRange;
		sc._transform.Rotate(sc.FollowAngle, 0, -sc.rotz, Space.Self);

		Vector3 pos; float vel,n;
		pos.x = sc.FollowSide;
		pos.y = sc.FollowHeight;
		pos.z = -sc.FollowDistance;

		vel = Car_SC.Cars[sc.FollowingPlayerNumber].WheelSet.Velocity;
		if(vel>20)
		{
			n = Mathf.InverseLerp(22, 50, vel);
			sc.cam.fieldOfView = Mathf.Lerp(70, 120, n);
			pos.z = Mathf.Lerp (-sc.FollowDistance, -sc.FollowDistance+1.5f, n);
			sc.SpeedFX.emissionRate = Mathf.Lerp(0,50,n);
			sc._fxT.localRotation = Quaternion.Euler(sc.FollowAngle, 180,0);
		}
		else 
		{
			sc.SpeedFX.emissionRate = 0;
		}

		sc.CameraHolder.localPosition = pos;

		// Update GUI
		GameManager_SC.instance.s_Missile.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentAmmo>0);
		GameManager_SC.instance.s_Shield.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentShieldTime>0 && !Car_SC.Cars[sc.FollowingPlayerNumber].currentShieldActive);
		GameManager_SC.instance.s_Shock.SetEnableButton(Car_SC.Cars[sc.FollowingPlayerNumber].currentWaves>0);
		GameManager_SC.instance.s_XButton.SetEnable(DrakkarJoypad.JoyPad && (GameManager_SC.instance.s_Missile.enable || GameManager_SC.instance.s_Shield.enable || GameManager_SC.instance.s_Shock.enable));
	}

	/* -------------------------------- Finish -------------------------------- */

	private void Finish_StateEnter()
	{
		// The camera leaves the follow rig for the fixed finish mount, so the rig's later movement
		// no longer affects it.
		sc._cameraT.parent = RoadBuilder.instance.finishCamera;
		sc._cameraT.localPosition = Vector3.zero;
		sc._cameraT.localRotation = Quaternion.identity;

		sc.cam.fieldOfView = 35;
		sc.SpeedFX.emissionRate = 0;

		// camera slomo
		Time.timeScale = .2f;
		Time.fixedDeltaTime = .005f;

		D_DrakkarGUI.MainGUI.SpriteTable["Flash"].SetEnable(true);
		D_DrakkarGUI.MainGUI.SpriteTable["Flash"].SetState(0);
		// The flash colour lerps over 0.4 seconds in real time, so the slowed timeScale does not
		// stretch it; the callback below then hides the sprite.
		D_DrakkarGUI.MainGUI.SpriteTable["Flash"].LerpToState(1, .4f, null, TimeSlices.RealTime, SpriteState.StateConfigs.SpriteColor);
		
		
		Tweener.LerpCallGUI(this, null, (float t)=>{
			D_DrakkarGUI.MainGUI.SpriteTable["Flash"].SetEnable(false);
		},.4f, null);
		
		// reset timescale after 2 secs
		Tweener.LerpCallGUI(this, null, ResetTimeScale, 2, null);

		sc.TurnOffGUI();
	}

	private void Finish_StateLateUpdate()
	{
		// Each frame aims the fixed finish camera at the followed car.
		sc._cameraT.LookAt(Car_SC.Cars[sc.FollowingPlayerNumber]._transform.position);
	}

	/// <summary>
	/// t is unused; the parameter matches the tween callback signature. 0.02 is Unity's default
	/// fixed step and 70 the normal FOV.
	/// </summary>
	private void ResetTimeScale(float t)
	{
		Time.timeScale = 1;
		Time.fixedDeltaTime = 0.02f;

		sc.cam.fieldOfView = 70;
	}

}
