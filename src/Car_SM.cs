/*
 * Runs one race car through its states on the Drakkar StateMachine, with per-car data and helpers
 * held on the Car_SC controller reached through sc. On first boot the car hooks the game manager's
 * sound events, registers itself in the shared Cars and SortedCars arrays and enters INIT, which
 * moves on to RUN when the car's player number is within the configured car count. RUN drives the
 * car and checks for a stall. STALL waits on a timer, repositions the car on exit, and POST_STALL
 * returns it to RUN after a short delay. Messages such as "run", "hit" and "finish" come from
 * outside and change flags, animations or state.
 */
using UnityEngine;
using Drakkar;

public class Car_SM : StateMachine<Car_SC>
{
	/// <summary>
	/// Cast to byte and passed to Init_StateMachine as the starting state, so it should be a real
	/// state below NUM_STATES.
	/// </summary>
	public STATES InitialState;

    private void Awake()
    {
        // NUM_STATES is the last enum member, so its value, 5, is the number of real states.
        Init_StateMachine( (byte) STATES.NUM_STATES, (byte) InitialState );
    }

    /// <summary>
    /// Each Set_State_Event and Register_State_Msg applies to the state most recently chosen by
    /// Edit_State, so each region must begin with its Edit_State call.
    /// </summary>
    protected override void Setup_States()
    {
        Set_Event( SM_MACHINE_EVENT.FIRST_BOOT, FirstBoot ); // 0

        Set_Event( SM_MACHINE_EVENT.EXTERNAL_UPDATE, ExternalUpdate ); // 3

        Register_Msg( "run", MSG_StartRace );

        Register_Msg( "hit", MSG_Hit );

        Register_Msg( "idleAnim", MSG_IdleAnim );

        Register_Msg( "tauntEnd", MSG_TauntEnd ); // If the monkey is interrupted while in taunt.

        // Registered for the whole machine rather than one state, so it switches to FINISH from
        // whatever state is current.
        Register_Msg( "finish", delegate()
        {
            Change_State( (byte) STATES.FINISH );
        } );

        #region INIT
        {
            Edit_State( (byte) STATES.INIT );

            Set_State_Event( SM_STATE_EVENT.ENTER, Init_StateEnter );
        }
        #endregion //INIT

        #region RUN
        {
            Edit_State( (byte) STATES.RUN );
            
            Set_State_Event( SM_STATE_EVENT.ENTER, Run_StateEnter );
            Set_State_Event( SM_STATE_EVENT.UPDATE, Run_StateUpdate );

            // Registered inside the RUN region, so "taunt" is handled only while the car is in
            // RUN.
            Register_State_Msg( "taunt", MSG_Taunt );
        }
        #endregion //RUN
        #region STALL
        {
            Edit_State( (byte) STATES.STALL );

            Set_State_Event( SM_STATE_EVENT.ENTER, Stall_StateEnter );
            Set_State_Event( SM_STATE_EVENT.EXIT, Stall_StateExit );
            Set_State_Event( SM_STATE_EVENT.TIMER, Stall_StateTimer );
        }
        #endregion
        #region FINISH
        {
            Edit_State( (byte) STATES.FINISH );

            Set_State_Event( SM_STATE_EVENT.ENTER, Finish_StateEnter );
            Set_State_Event( SM_STATE_EVENT.UPDATE, Finish_StateUpdate );
        }
        #endregion //FINISH
        #region POSTSTALL
        {
            Edit_State( (byte) STATES.POST_STALL );

            Set_State_Event( SM_STATE_EVENT.ENTER, PostStall_StateEnter );
            Set_State_Event( SM_STATE_EVENT.UPDATE, PostStall_StateUpdate );
        }
        #endregion
    }

    #region APPS
    /// <summary>
    /// Before "run" sets canRun, this only clears taunting. After that, the taunting flag blocks
    /// another taunt until the delayed call or MSG_TauntEnd clears it. Params.P1 picks the clip
    /// from Car_SC.Taunts.
    /// </summary>
    private void MSG_Taunt()
    {
        string anim = string.Empty;
        if ( !sc.canRun )
        {
            sc.taunting = false;
            return;
        }

        if ( sc.taunting ) return;

        sc.taunting = true;

        anim = Car_SC.Taunts[ sc.Params.P1 ];
        sc.MonkeyAnim.CrossFade( anim, 0.1F );
        sc._audioM.AddRandomSound( sc.Sounds.Taunts, (int) SOUND_CHANNEL.FAF );
        // The delay is timed to when the taunt animation ends.
        Tweener.DelayCall( this, delegate ( float t )
        {
            sc.taunting = false;
        }, sc.MonkeyAnim[ anim ].length );
    }

    private void MSG_TauntEnd()
    {
        sc.taunting = false;
    }

    /// <summary>
    /// Clearing taunting first lets a later "taunt" message start again.
    /// </summary>
    private void MSG_IdleAnim()
    {
        MSG_TauntEnd();
        sc.MonkeyAnim.CrossFade( "Run", 0.1F );
    }

    private void MSG_Hit()
    {
        // Hits are ignored while ghosting is above zero. POST_STALL sets it to 5 and FINISH sets
        // it back to 0.
        if ( sc.ghosting > 0 ) return;

        MSG_TauntEnd();

        sc.MonkeyAnim.Play( "Hit" );

        sc._audioM.AddRandomSound( sc.Sounds.Hits, (int) SOUND_CHANNEL.FAF );

        if ( sc.IsFollowedByCamera() ) Handheld.Vibrate();
    }

    private void MSG_StartRace()
    {
        sc.canRun = true;

        sc.MonkeyAnim.CrossFade( "Run", 0.2F );
        sc._audioM.PlaySound( sc.Sounds.EngineRun, (int) SOUND_CHANNEL.ENGINE );

        // Draws a random skid time between 1.0 and 1.5 seconds for this race start.
        sc.WheelSet.skidTime = Random.Range( 1.0F, 1.5F );
    }
    #endregion //APPS

    #region EVENTS

    private void FirstBoot()
    {
        GameManager_SC.LowEngine += sc.MSG_LowerEngine; // Call to message when game becomes low on resources.
        GameManager_SC.PauseSounds += sc.MSG_PauseSound; // Call to message when game is paused.
        GameManager_SC.ResumeSounds += sc.MSG_ResumeSound; // Call to message when game is resumed.
        GameManager_SC.VolumeSounds += sc.MSG_VolumeSound; // Prevent any sound change if user changed music volume and the game is paused.

        // A car whose PlayerNumber is at or above CarsNumber disables itself and skips
        // registration. With CarsNumber 3, players 0 to 2 stay and player 3 is turned off.
        if ( GameManager_SC.CarsNumber <= sc.PlayerNumber )
        {
            sc._gameObject.SetActive( false );

            return;
        }
        
        // Both arrays are indexed by PlayerNumber here. Stall_StateExit later reads SortedCars by
        // race position.
        Car_SC.Cars[ sc.PlayerNumber ] = sc;
        Car_SC.SortedCars[ sc.PlayerNumber ] = sc;
        sc.FinalPosition = -1;
        // Every booting car resets the shared winner fields, so they start cleared before any car
        // reaches FINISH.
        Car_SC.TheresAWinner = false;
        Car_SC.Winner = -1;

        sc.MissileWarning.SetActive( false );
        ResourcesList.Load();
        sc.CustomizeAll();

        sc.Builder = RoadBuilder.instance;
        sc.StartGrid();

        sc.Shield = sc._transform.FindChild( "Shield" ).gameObject;
        sc.ShieldMaterial = sc.Shield.renderer.material;
        sc.shieldSound = sc.Shield.audio;

        sc.MissileSpot = sc._transform.FindChild( "Missile Spot" );

        Change_State( (byte) STATES.INIT );

        // Gives the engine sound a random offset between -0.1 and 0.1.
        sc.EngineSound = Random.Range( -0.1F, 0.1F );
        sc.defaultEngineVolume = sc.Sounds.EngineRun.Volume;
        sc._audioM.PlaySound( sc.Sounds.EngineIdle, (int) SOUND_CHANNEL.ENGINE );
    }

    #endregion //EVENTS

    #region STATES

    //=============================================== INIT

    private void Init_StateEnter()
    {
        sc.GUI_Setup();

        sc.MonkeyAnim.Play( "Stop" );
        // Starts the Stop clip at a random point, so cars that boot together do not animate in
        // step.
        sc.MonkeyAnim[ "Stop" ].normalizedTime = Random.value;

		sc.finished = false;
		
        // The setup lines below still run after this state change request.
        if ( GameManager_SC.CarsNumber > sc.PlayerNumber ) Change_State( (byte) STATES.RUN );

        // AI cars start their schedule at a random time between 0 and ActionScheduleTime, so they
        // do not all act on the same frame.
        if ( sc.AI ) sc.currentScheduleTime = Random.Range( 0.0F, sc.Sensors.ActionScheduleTime );
        sc.obstaclesHit = 0;

        sc.ConfigureCar();
    }

    //=============================================== RUN

    private void Run_StateEnter()
    {
        MSG_TauntEnd();

        // Undoes the kinematic body and frozen constraints that STALL's exit and POST_STALL set,
        // so physics moves the car again.
        sc._rigidbody.isKinematic = false;
        sc.currentMaxVelocity = 0;
        sc.stalled = false;

        sc._rigidbody.constraints = RigidbodyConstraints.None;
    }

    private void Run_StateUpdate()
    {
        sc.HandleAnims();

        // Controls apply only after the "run" message. Damage, stall and missile checks run every
        // update in RUN anyway.
        if ( sc.canRun ) sc.DrivingControls();

        sc.DetectDamage();
        if ( sc.DetectStall() ) Change_State( (byte) STATES.STALL );

        sc.Missile_Warning();
    }
	
	//=============================================== STALL
	
	private void Stall_StateEnter()
	{
        // The wait is 1 second normally and 2 seconds after a missile hit. The flag is then
        // cleared, so the next stall waits 1 second again.
        Set_Timer( 1.0F * (sc.hitByMissile ? 2 : 1) ); // Seconds to wait until change state to "Post Stall"
        sc.hitByMissile = false;
		
        sc.WheelSet.accelerationForce = false;
        sc.WheelSet.applyImpulse = false;
		sc.stalled = true;
		
		sc.MonkeyAnim[ "LTurn" ].enabled = false;
		sc.MonkeyAnim[ "RTurn" ].enabled = false;
		
		sc.MonkeyAnim.CrossFade( "Flip", 0.1F);
        sc._audioM.AddSound( sc.Sounds.MonkeyPanic, (int) SOUND_CHANNEL.FAF );
		
		sc.stalls++;
    }
	
	private void Stall_StateTimer()
	{
		// The body is put to sleep before POST_STALL takes over.
		sc._rigidbody.Sleep();
		
		Change_State( (byte) STATES.POST_STALL );
	}
	
	private void Stall_StateExit()
	{
		sc.stalled = false;
		
		if ( sc.finished ) return;
		
		// The car is placed 1.2 units above the wheel set's position and turned to face the Orient
		// of the last path node it passed.
		Vector3 p = sc.WheelSet.carPos;
		p.y += 1.2F;
		
		sc._transform.rotation = Quaternion.Euler( 0F, sc.Builder.Path.Nodes[ sc.WheelSet.pathPosition.lastNode ].Orient, 0F );
		
		float fi = 0.0F;
		// The leader compares itself with the car in second place and moves 2 units to the side
		// away from that car when it is within 50 units. Any other car compares itself with the
		// car one place behind it, clamped to the last index, and moves 2.5 units away from it.
		// With only one car, SortedCars[1] does not exist.
		if ( sc.RacePosition == 0 )
		{
			float diff = sc.lengthFromStart - Car_SC.SortedCars[ 1 ].lengthFromStart;
			
			// If the other car's relativeDistanceFromPath is negative, fi is positive and this car
			// moves along its right vector; otherwise it moves the opposite way.
			if ( diff < 50.0F ) fi = Car_SC.SortedCars[ 1 ].WheelSet.relativeDistanceFromPath < 0 ? 2 : -2;
		}
		else
		{
			// With 4 cars, the car in position 3 clamps next to 3, so it compares with its own
			// entry and gets a diff of 0.
			int next = Mathf.Clamp( sc.RacePosition + 1, 0, Car_SC.SortedCars.Length - 1 );
			float diff = Mathf.Abs( sc.lengthFromStart - Car_SC.SortedCars[ next ].lengthFromStart );
			
			if ( diff < 50.0F ) fi = Car_SC.SortedCars[ next ].WheelSet.relativeDistanceFromPath < 0 ? 2.5F : -2.5F;
		}
		
		// The rotation is set above first, so right follows the path's direction when the sideways
		// offset is applied.
		sc._transform.position = p + sc._transform.right * fi;
		
		sc._rigidbody.velocity = Vector3.zero;
		sc._rigidbody.angularVelocity = Vector3.zero;
		sc._rigidbody.isKinematic = true;
		sc.WheelSet.StopAllFXs();
		
		sc.WheelSet.breakingTorque = false;
		// Freezing X and Z position and X and Z rotation leaves only vertical movement and turning
		// about the Y axis.
		sc._rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		
		sc.MonkeyAnim[ "Flip" ].enabled = false;
	}
	
	private void PostStall_StateEnter()
	{
		// A ghosting value of 5 makes MSG_Hit ignore hits until it drops to zero or below.
		sc.ghosting = 5.0F;
		
		sc._rigidbody.isKinematic = true;
		
		Set_Timer_ChangeState( 0.1F, (byte) STATES.RUN ); // Wait until car is stabilized and go back to RUN.
		sc._rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

        // Respawns are counted only for a human car that the camera is following.
        if ( !sc.AI && sc.IsFollowedByCamera() )
        {
            Player.SaveGame.TotalRespawn++;
            Achievements.CheckRespawn();
        }
	}
	
	private void PostStall_StateUpdate()
	{
		// Holds fromLastStall at zero for the 0.1-second post-stall window.
		sc.fromLastStall = 0.0F;
	}
	
	//=============================================== FINISH
	
	private void Finish_StateEnter()
	{
		sc.finished = true;
		sc.ghosting = 0.0F;

		sc.FinalPosition = sc.RacePosition;
        // A "signal" is sent when this car finishes ahead of the car the camera is following.
        if ( sc.FinalPosition < Car_SC.Cars[ Camera_SC.instance.FollowingPlayerNumber ].RacePosition ) GameManager_SC.instance.Get_Msg( "signal", sc );
		
		// The first car to enter FINISH since the last boot becomes Winner, and later finishers
		// leave it unchanged.
		if ( !Car_SC.TheresAWinner )
		{
			Car_SC.TheresAWinner = true;
			Car_SC.Winner = sc.PlayerNumber;	
		}
		sc.currentBonus = ROAD_BONUS.NONE;
		sc.WheelSet.breakingTorque = true;
		sc.WheelSet.accelerationForce = false;
		
		if ( sc.IsFollowedByCamera() ) 
        {
		    Camera_SC.instance.Get_Msg( "finish", sc );
		    GameManager_SC.instance.Get_Msg( "finish", sc );
			sc._audioM.AddSound( sc.Sounds.FinishFlash, (int) SOUND_CHANNEL.FAF );

            if ( sc.RacePosition == 0 ) sc._audioM.AddSound( sc.Sounds.Confetti, (int) SOUND_CHANNEL.FAF );
        }

		// Position 0 plays Win, positions 1 and 2 play Second, and any other position plays Lose.
		switch ( sc.RacePosition )
		{
            case 0:
                sc.MonkeyAnim.CrossFade( "Win", 0.1F );
            break;
			case 1:
			case 2:
                sc.MonkeyAnim.CrossFade( "Second", 0.1F );
			break;
			default:
                sc.MonkeyAnim.CrossFade( "Lose", 0.1F );
			break;
		}
    }
	
	private void Finish_StateUpdate()
	{
		// An up.y below 0.4 means the car is tilted more than about 66 degrees from upright.
		if ( sc._transform.up.y < 0.4F )
		{
			sc.MonkeyAnim.CrossFade( "Flip", 0.1F );	
		}
		
		sc.Missile_Warning();

        // Brakes stay on until speed falls to 0.001 or below. stopOnFinish then latches true here
        // and turns braking torque off.
        if ( sc.WheelSet.Velocity <= 0.001F ) sc.stopOnFinish = true;
        sc.WheelSet.breakingTorque = !sc.stopOnFinish;
    }
	
	//=============================================== 3RD PARTY UPDATE
	
	private void ExternalUpdate()
	{	
		// Uses the same player-number cutoff as FirstBoot, so disabled cars skip the effects and
		// sound handlers.
		if ( GameManager_SC.CarsNumber <= sc.PlayerNumber ) return;
		
		sc.HandleBonusFX();
		sc.HandleEngineSound();
		sc.HandleSkidsVolume();
		sc.HandleGhosting();
	}
	
    #endregion

    /// <summary>
    /// Values are cast to byte for the state machine. NUM_STATES is a count, not a real state.
    /// </summary>
    public enum STATES
    {
        INIT = 0,
        RUN,
        STALL,
        POST_STALL,
        FINISH,
        NUM_STATES
    }
}
