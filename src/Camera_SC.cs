/*
 * Holds the race camera's shared state (static flags for the view modes, the followed car and the
 * follow offsets), which other code reads and sets through instance. HandleTilting eases rotz
 * toward the device tilt, and TurnOffGUI disables the race buttons that GameManager_SC holds.
 */
using UnityEngine;
using Drakkar;

public class Camera_SC : State_Controller
{
	public static Camera_SC instance;
	public static bool FPView;
	public static bool AdvancedView;

	public SoundFX Music;
	public AnimationCurve SmoothGUI;
	public ParticleSystem SpeedFX;
	public Transform CameraHolder;

	internal int FollowingPlayerNumber;
	internal Transform car;
	internal Transform _fxT;
	internal Transform _cameraT;
	internal float FollowHeight;
	internal float FollowDistance;
	internal float FollowAngle;
	internal float FollowSide;
	internal float oldRotZ;
	internal float followRange;
	internal float rotz;
	internal RoadPath path;
	internal PathPosition pathPos;
	internal Camera cam;
	internal Vector3 pos;

	void Awake()
	{
		instance = this;
		// CameraHolder must be set and must already hold a child before Awake runs. Scenes.Race
		// builds the rig inactive and adds Main Camera under it before activating it.
		_cameraT = CameraHolder.GetChild(0);
	}

	/// <summary>The view rolls with the tilt of the device, smoothly.</summary>
	public void HandleTilting()
	{
		Vector3 acc = DrakkarInput.GetAcceleration(0);
		// The target is acc.x times 90 degrees, scaled by how far acc.y is below zero: acc.x 0.5
		// and acc.y -1 give 45. Each frame closes 5*deltaTime of the gap, which is 10% at 0.02 s.
		oldRotZ = Mathf.Lerp(oldRotZ, acc.x * 90 * Mathf.Clamp01(-acc.y), 5 * Time.deltaTime);
		rotz = oldRotZ;
	}

	/// <summary>At the finish the buttons of the race go.</summary>
	public void TurnOffGUI()
	{
		GameManager_SC gm = GameManager_SC.instance;
		gm.s_Missile.SetEnableButton(false);
		gm.s_Shock.SetEnableButton(false);
		gm.s_Shield.SetEnableButton(false);
		gm.s_Camera.SetEnableButton(false);
		gm.s_Taunt.SetEnableButton(false);
		gm.s_Pause.SetEnableButton(false);
		gm.s_XButton.SetEnable(false);
	}
}
