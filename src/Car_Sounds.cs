/*
 * Serializable set of SoundFX slots for one car: engine idle and run with a curve, surface, boost
 * and weapon cues, and arrays of hit, taunt and voice clips.
 */
using UnityEngine;
using Drakkar;

[System.Serializable]
public class Car_Sounds
{
	public SoundFX EngineIdle;
	public SoundFX EngineRun;
	public AnimationCurve EngineSoundCurve;
	public SoundFX Skids;
	public SoundFX Offroad;
	public SoundFX NOS;
	public SoundFX Burst;
	public SoundFX RocketLaunch;
	public SoundFX WaveShot;
	public SoundFX Bonus;
	public SoundFX[] Hits;
	public SoundFX[] Taunts;
	public SoundFX[] MonkeyNOS;
	public SoundFX MonkeyPanic;
	public SoundFX FinishFlash;
	public SoundFX Confetti;
}
