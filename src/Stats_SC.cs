/*
 * Holds the shared state of the skill upgrade screen, which Stats_SM drives: the static parent,
 * visibility flag and GUI, and the sprites for the four skills. Show opens the screen for a
 * calling controller. UpdateBars redraws bar lengths, costs and button states from the save game.
 * CanIncreaseSkills reports whether any upgrade can be made now. The sound helpers forward to the
 * main menu, the game manager, or both, whichever exist.
 */
using UnityEngine;
using Drakkar;
using Drakkar.TextBox;

public class Stats_SC : State_Controller 
{
	/// <summary>
	/// owner is kept as parent so that it can be sent "statsClose" when the screen closes. statsGUI
	/// must already be set, either by OnEnable or by the state machine's INIT state.
	/// </summary>
	public static void Show(State_Controller owner)
	{
		parent = owner;
		visible = true;
		statsGUI.Show();
		statsGUI.Focus = true;
	}
	
	/// <summary>
	/// Skills are fractions that are full at 1.0. The method returns false once all four are full.
	/// Otherwise it returns true while the ad reward is still on offer, whatever the banana count.
	/// Failing that, it returns true only if the bananas cover the cost of at least one skill.
	/// </summary>
	public static bool CanIncreaseSkills()
	{
		if((Player.SaveGame.Skills.MaxSpeed >= 1.0f) && (Player.SaveGame.Skills.Acceleration >= 1.0f) && (Player.SaveGame.Skills.Stability >= 1.0f) && (Player.SaveGame.Skills.Grip >= 1.0f))
		{
			return false;
		}
		
		if(Player.SaveGame.Ads_CanAddCoins)
		{
			return true;
		}
		
		int amount = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.MaxSpeed);
		if(amount <= Player.SaveGame.Skills.Bananas)
		{
			return true;
		}
		
		amount = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Acceleration);
		if(amount <= Player.SaveGame.Skills.Bananas)
		{
			return true;
		}
		
		amount = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Stability);
		if(amount <= Player.SaveGame.Skills.Bananas)
		{
			return true;
		}
		
		amount = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Grip);
		if(amount <= Player.SaveGame.Skills.Bananas)
		{
			return true;
		}
		
		return false;
	}
	
	private void OnEnable()
	{
		statsGUI = GetComponent<DrakkarGUI>();
		s_Back = statsGUI.GetSprite("Back");
		Reset();
	}
	
	/// <summary>
	/// Each bar's x offset is interpolated between the x offsets of its Carve1 and Carve3 sprites
	/// by the skill value. For example, min 0, max 200 and skill 0.25 give 50. The y offset comes
	/// from the min sprite. A cost shows red and its add button is disabled when bananas fall
	/// short. The cost label is hidden once the skill reaches 1.0.
	/// </summary>
	public void UpdateBars()
	{
		s_Bananas.SetText(Player.SaveGame.Skills.Bananas.ToString());
		
		s_Speed.SetDrivenOffset(Mathf.Lerp(s_SpeedMin.DrivenBy.Offset.x, s_SpeedMax.DrivenBy.Offset.x, Player.SaveGame.Skills.MaxSpeed), s_SpeedMin.DrivenBy.Offset.y);
		int cost = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.MaxSpeed);
		s_SpeedCost.SetText(cost.ToString());
		s_SpeedCost.SetColor(cost > Player.SaveGame.Skills.Bananas ? Color.red : Color.green);
		s_SpeedAdd.SetEnableButton(cost <= Player.SaveGame.Skills.Bananas);
		s_SpeedCost.SetEnable(Player.SaveGame.Skills.MaxSpeed < 1.0f);
		
		s_Acceleration.SetDrivenOffset(Mathf.Lerp(s_AccelerationMin.DrivenBy.Offset.x, s_AccelerationMax.DrivenBy.Offset.x, Player.SaveGame.Skills.Acceleration), s_AccelerationMin.DrivenBy.Offset.y);
		cost = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Acceleration);
		s_AccelerationCost.SetText(cost.ToString());
		s_AccelerationCost.SetColor(cost > Player.SaveGame.Skills.Bananas ? Color.red : Color.green);
		s_AccelerationAdd.SetEnableButton(cost <= Player.SaveGame.Skills.Bananas);
		s_AccelerationCost.SetEnable(Player.SaveGame.Skills.Acceleration < 1.0f);
		
		s_Stability.SetDrivenOffset(Mathf.Lerp(s_StabilityMin.DrivenBy.Offset.x, s_StabilityMax.DrivenBy.Offset.x, Player.SaveGame.Skills.Stability), s_StabilityMin.DrivenBy.Offset.y);
		cost = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Stability);
		s_StabilityCost.SetText(cost.ToString());
		s_StabilityCost.SetColor(cost > Player.SaveGame.Skills.Bananas ? Color.red : Color.green);
		s_StabilityAdd.SetEnableButton(cost <= Player.SaveGame.Skills.Bananas);
		s_StabilityCost.SetEnable(Player.SaveGame.Skills.Stability < 1.0f);
		
		s_Grip.SetDrivenOffset(Mathf.Lerp(s_GripMin.DrivenBy.Offset.x, s_GripMax.DrivenBy.Offset.x, Player.SaveGame.Skills.Grip), s_GripMin.DrivenBy.Offset.y);
		cost = Player.SaveGame.Skills.GetSkillCost(Player.SaveGame.Skills.Grip);
		s_GripCost.SetText(cost.ToString());
		s_GripCost.SetColor(cost > Player.SaveGame.Skills.Bananas ? Color.red : Color.green);
		s_GripAdd.SetEnableButton(cost <= Player.SaveGame.Skills.Bananas);
		s_GripCost.SetEnable(Player.SaveGame.Skills.Grip < 1.0f);
		
		// Skills grow in steps of 0.031, so from 0 a skill is 0.992 after 32 steps and 1.023 after
		// 33. The 0.99999 check turns off the add button once a skill is full, even where float
		// rounding leaves it a little under 1.0.
		if(Player.SaveGame.Skills.MaxSpeed >= 0.99999f)
		{
			s_SpeedAdd.SetEnableButton(false);
		}
		
		if(Player.SaveGame.Skills.Acceleration >= 0.99999f)
		{
			s_AccelerationAdd.SetEnableButton(false);
		}
		
		if(Player.SaveGame.Skills.Stability >= 0.99999f)
		{
			s_StabilityAdd.SetEnableButton(false);
		}
		
		if(Player.SaveGame.Skills.Grip >= 0.99999f)
		{
			s_GripAdd.SetEnableButton(false);
		}
	}
	
	/// <summary>
	/// Plays through each manager that exists in the current scene, so both may play.
	/// </summary>
	public void PlayClick()
	{
		if(MainMenu_SC.instance)
		{
			MainMenu_SC.instance.PlayClick();
		}
		
		if(GameManager_SC.instance)
		{
			GameManager_SC.instance.PlayClick();
		}
	}
	
	public void PlayDing()
	{
		if(MainMenu_SC.instance)
		{
			MainMenu_SC.instance._audioM.PlaySound(Ding);
		}
		
		if(GameManager_SC.instance)
		{
			GameManager_SC.instance._audioM.PlaySound(Ding);
		}
	}
	
	public SoundFX Button;
	public SoundFX Ding;
	
	/// <summary>
	/// Controller that opened the screen, set by Show.
	/// </summary>
	internal static State_Controller parent;
	internal static Stats_SC instance;
	
	internal DrakkarSprite s_Bananas;
	internal DrakkarSprite s_Back;
	
	internal DrakkarSprite s_SpeedMin;
	internal DrakkarSprite s_SpeedMax;
	internal DrakkarSprite s_SpeedCost;
	internal DrakkarSprite s_Speed;
	internal DrakkarSprite s_SpeedAdd;
	
	internal DrakkarSprite s_AccelerationMin;
	internal DrakkarSprite s_AccelerationMax;
	internal DrakkarSprite s_AccelerationCost;
	internal DrakkarSprite s_Acceleration;
	internal DrakkarSprite s_AccelerationAdd;
	
	internal DrakkarSprite s_StabilityMin;
	internal DrakkarSprite s_StabilityMax;
	internal DrakkarSprite s_StabilityCost;
	internal DrakkarSprite s_Stability;
	internal DrakkarSprite s_StabilityAdd;
	
	internal DrakkarSprite s_GripMin;
	internal DrakkarSprite s_GripMax;
	internal DrakkarSprite s_GripCost;
	internal DrakkarSprite s_Grip;
	internal DrakkarSprite s_GripAdd;

	internal DrakkarSprite s_speedInfo;
	internal DrakkarSprite s_accInfo;
	internal DrakkarSprite s_stabilityInfo;
	internal DrakkarSprite s_gripInfo;

	internal DrakkarSprite s_AddBananas;
	internal DrakkarSprite s_BananasHighlighter;
	internal DrakkarSprite s_AddBananaButton;

	internal static bool visible;
	/// <summary>
	/// Static so that Show and the state machine can reach the GUI without an instance.
	/// </summary>
	internal static DrakkarGUI statsGUI = null;

	internal AudioManager Audio;
}
