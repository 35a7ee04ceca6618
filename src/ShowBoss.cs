/*
 * Shows the boss for the current level on a turntable before a race. Awake loads resources and
 * player data. Start dresses the car in the boss's customization and sets the screen title to the
 * boss name. Each Update turns the car and checks for back or confirm: back puts the player's own
 * customization back on the car and returns to the level list after a delay, while confirm starts
 * loading the current level's map.
 */
using Drakkar;
using UnityEngine;

public class ShowBoss : MonoBehaviour 
{
	public static ShowBoss instance;
	
	public CustomizableCar Car;
	public Camera CarCamera;
	public Transform CarExpo;
	
	internal DrakkarGUI gui;
	private bool rotating;
	private float rotatingTimer;
	private Vector2 v2;
	
	/// <summary>
	/// Fixed local position that Start gives the car camera.
	/// </summary>
	private Vector3 finalCam = new Vector3(0.55f, 1.01935f, -4.659893f);
	
	private void Awake()
	{
		// Runs in Awake so Player.BossList and ResourcesList.instance are ready when Start reads
		// them.
		ResourcesList.Load();
		Player.Init();
		
		instance = this;
		
		gui = GetComponent(typeof(DrakkarGUI)) as DrakkarGUI;
	}
	
	public void Start()
	{
		int id = Player.BossList[Player.SaveGame.CurrentLevel].BossNumber;
		
		// The car's customization is overwritten with the boss's here, and copied back from the
		// save game when the player backs out.
		Car.Customization.CopyFrom(ResourcesList.instance.Bosses[id].Custom);
		Car.CustomizeAll();
		Car.SetBossTarga();
		
		gui.Focus = true;
		gui.SpriteTable["Title"].SetText(ResourcesList.instance.Bosses[id].Custom.Name);
		
		CarExpo.localRotation = Quaternion.Euler(0.0f, 150.0f, 0.0f);
		
		Car.MonkeyAnim.Stop("Taunt1");
		Car.MonkeyAnim.Stop("Taunt2");
		Car.MonkeyAnim.Stop("Taunt3");
		Car.MonkeyAnim.Stop("Taunt4");
		Car.MonkeyAnim.Stop("Taunt5");
		Car.MonkeyAnim.Stop("OK");
		
		CarCamera.transform.localPosition = finalCam;
	}
	
	private void Update()
	{
		RotateCar();
		
		DrakkarInput.DriveGUI(gui);
		
		if(
		DrakkarInput.Button(gui.SpriteTable["Back"]) ||
		DrakkarInput.GetBack() ||
		DrakkarJoypad.GetBack())
		{
			gui.Focus = false;
			gui.HideWithAnim();
			
			Car.Customization.CopyFrom(Player.SaveGame.Customization);
			
			MainMenu_SC.instance.PlayClick();
			
			// The level list message is sent one second later, which leaves time for the hide
			// animation.
			Tweener.DelayCall(MainMenu_SC.instance, delegate(float t) { MainMenu_SC.instance.Get_Msg("levels"); }, 1.0f);
		}
		
		if(DrakkarInput.Button(gui.SpriteTable["Confirm"]))
		{
			MainMenu_SC.instance.PlayClick();
			
			Player.LocalPlayer = 0;
			gui.HideWithAnim();
			
			Player.LoadLevelFromPlayer = true;
			LoadingManager.Show(ResourcesList.GetMapNameFromTrack(Player.SaveGame.CurrentLevel));
		}
	}
	
	private void RotateCar()
	{
		// refVel starts at zero every frame, so SmoothDamp carries no speed between frames and
		// only shrinks v2.x toward zero. A drag becomes degrees in proportion to the camera
		// viewport: with a 1000 px wide full-screen viewport and aspect 1.6, a 100 px drag gives
		// 100 / 1000 * 360 * 1.6 = 57.6 degrees.
		float refVel = 0.0f;
		
		rotatingTimer += Time.deltaTime;
		
		if(DrakkarInput.IsInside(gui.SpriteTable["CarView"]) && DrakkarInput.GetTouch())
		{
			if(DrakkarInput.IsDragging())
			{
				v2 = DrakkarInput.drag;
				v2.x /= Screen.width * CarCamera.rect.width;
				v2.x *= 360.0f * CarCamera.aspect;
			}
			else
			{
				v2.x = 0.0f;
			}
			
			// A new touch starts with no spin, so motion left from an earlier drag is dropped.
			if(DrakkarInput.GetTouchDown())
			{
				v2.x = 0.0f;
			}
			
			// Any touch on the car view stops the automatic turn and restarts the five-second idle
			// count.
			rotating = false;
			rotatingTimer = 0.0f;
		}
		
		if(rotatingTimer > 5.0f)
		{
			rotating = true;
		}
		
		if(rotating)
		{
			// After five seconds without a touch, the car turns at 10 degrees per second.
			CarExpo.Rotate(0.0f, 10.0f * Time.deltaTime, 0.0f);
		}
		else
		{
			v2.x = Mathf.SmoothDamp(v2.x, 0.0f, ref refVel, 0.1f);
			
			CarExpo.Rotate(0.0f, v2.x, 0.0f);
		}
	}
}
