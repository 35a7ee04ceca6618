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

	public void HandleTilting() { }
	public void TurnOffGUI() { }
}
