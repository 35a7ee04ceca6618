/*
 * Builds one tile of the track selection menu. It shows the level number, road length, best time,
 * a miniature of the route drawn with a LineRenderer, lock state, and a cup or flag with the
 * player's place. Setup with alreadyDone false does the first full build and subscribes Deselect
 * to the menu's deselectTrack event. With alreadyDone true, it refreshes the tile through update
 * and, past the first five levels, counts the wins in the previous group of five. Select and
 * Deselect change the tint of the tile's quads.
 */
using UnityEngine;
using System;
using Drakkar;
using Drakkar.TextBox;

public class TrackIconGenerator : MonoBehaviour 
{
	public CCText LevelNumber;
	public CCText TrackLength;
	public CCText TimeText; 
	public LineRenderer Line;
	public GameObject Selector;
	public GameObject Lock;
	public GameObject Cup;
	public GameObject Hard;
	public GameObject Flag;
	public GameObject Prize;
	public CCText CupText;
	public CCText FlagText;
	public CCText CupCounter;
	public QuadMapper[] Quads;
	public GameObject[] Shots;
	
	internal int index;
	internal TrackDescriptor track;
	
	private float width;
	private float height;
	private float norm;
		
	private float X;
	private float Y;
	
	private Vector3 v3;
	
	private int i;
	private int count;
	
	private Color col;
	
	public void Setup(int level, bool alreadyDone)
	{
		index = level;
		
		int countFirsts = 0;
		// Start of the level's group of five. For index 13 this gives 10, so the loop counts
		// tracks 5 to 9.
		int lokBoss = index - (index % 5);
		bool isCupIndex;
		if(alreadyDone == true)
		{
			update();
			if(index > 4)
			{
				countFirsts = 0;
				for(i = lokBoss - 5; i < lokBoss; i++)
				{
					// A win is first place (0) on a boss track, or any of the top three places (0
					// to 2) on other tracks.
					if(Player.BossList[i].BossPresent)
					{
						if(Player.TrackPosition[i] == 0 )
						{
							countFirsts ++;
						}
					}
					else if(Player.TrackPosition[i] <= 2)
					{
						countFirsts ++;
					}
				}
				CupCounter.Text = countFirsts.ToStringLookup() + "/5";
				CupCounter.UpdateText();
			}
		}
		else
		{
			track = ResourcesList.LoadTrackDescriptor(level);
			
			Prize.SetActive(Player.BossList[level].BossPresent);
			
			LevelNumber.Text = (level + 1).ToString();
			TrackLength.Text =  (Mathf.FloorToInt(track.RoadLength)).ToString()+" mt";
			SetTime();
			
			for(i = 0; i < Shots.Length; i ++)
			{
				Shots[i].SetActive(false);
			}
			// track.Type indexes Shots, so exactly one shot is left active.
			Shots[(int)track.Type].SetActive(true);
			
			width = track.PathBounds.extents.x;
			height = track.PathBounds.extents.z;
			
			// Both axes are divided by the larger half-extent so the route keeps its proportions.
			// With extents 400 by 200, norm is 400, and a point 400 right of centre maps to x = 7.
			norm = Mathf.Max(width, height);
			
			X = track.PathBounds.center.x;
			Y = 1600.0f;
			
			// MiniPath is read at every other entry, so only half its points are drawn.
			count = track.MiniPath.Length / 2;
			
			Line.SetVertexCount(count);
			Line.SetWidth(transform.localScale.x, transform.localScale.x);
			
			for(i = 0; i < count; i ++)
			{
				v3.x = 7.0f * (track.MiniPath[i * 2].x - X) / norm;
				v3.y = 6.0f * (track.MiniPath[i * 2].y - Y) / norm;
				v3.z = 0.0f;
				
				Line.SetPosition(i, v3);
			}
			
			Lock.SetActive(Player.LockedTracks[index]);
			if(Player.LockedTracks[index] == true)
			{
				col = Color.gray * 0.7f;
				col.a = 1.0f;
				
				foreach(QuadMapper Q in Quads)
				{
					Q.SetColor(col);
				}
			}
			// A position of 10 hides both the cup and the flag.
			if(Player.TrackPosition[index] == 10)
			{
				Flag.SetActive(false);
				Cup.SetActive(false);
				Hard.SetActive(false);
			}
			else
			{
				if(Player.BossList[level].BossPresent)
				{
					if(Player.TrackPosition[index] == 0)
					{
						isCupIndex = true;
					}
					else
					{
						isCupIndex = false;
					}
				}
				else
				{
					if(Player.TrackPosition[index] <= 2)
						isCupIndex = true;
					else
						isCupIndex = false;
				}
				if(isCupIndex)
				{
					Flag.SetActive(false);
					Cup.SetActive(true);
					// Positions are stored from zero and shown from one.
					CupText.Text = (Player.TrackPosition[index] + 1).ToStringLookup();
					CupText.UpdateText();
					Hard.SetActive(Player.HardTracks[index]);
				}
				else
				{
					Hard.SetActive(false);
					Flag.SetActive(true);
					Cup.SetActive(false);
					FlagText.Text = (Player.TrackPosition[index] + 1).ToStringLookup();
					FlagText.UpdateText();
				}
			}
			// Each call with alreadyDone false adds another subscription.
			MainMenu_SC.instance.deselectTrack += Deselect;
		}
	}
		
	/// <summary>
	/// Reads track, so it needs an earlier Setup call with alreadyDone false. Locked tiles are
	/// tinted 0.7 gray and hide the route line, length and time; unlocked tiles are tinted 0.7
	/// white.
	/// </summary>
	public void update()
	{
		bool isCupIndex = false;
		TrackLength.Text =  ((Mathf.FloorToInt(track.RoadLength)).ToString()+ " mt");
		SetTime();
		Prize.SetActive(Player.BossList[index].BossPresent);
		Lock.SetActive(Player.LockedTracks[index]);
		Line.enabled = !Player.LockedTracks[index];
		TrackLength.gameObject.SetActive(!Player.LockedTracks[index]);
		TimeText.gameObject.SetActive(!Player.LockedTracks[index]);
		if(Player.LockedTracks[index] == true)
		{
			col = Color.gray * 0.7f;
			col.a = 1.0f;
			
			foreach(QuadMapper Q in Quads)
			{
				Q.SetColor(col);
			}
		}
		else
		{
			Lock.SetActive(false);
			col = Color.white * 0.7f;
			col.a = 1.0f;
			
			foreach(QuadMapper Q in Quads)
			{
				Q.SetColor(col);
			}
		}
		if(Player.TrackPosition[index] == 10)
		{
			Flag.SetActive(false);
			Cup.SetActive(false);
		}
		else
		{
			if(Player.BossList[index].BossPresent)
			{
				if(Player.TrackPosition[index] == 0)
				{
					isCupIndex = true;
				}
				else
				{
					isCupIndex = false;
				}
			}
			else
			{
				if(Player.TrackPosition[index] <= 2)
					isCupIndex = true;
				else
					isCupIndex = false;
			}
			if(isCupIndex)
			{
				Flag.SetActive(false);
				Cup.SetActive(true);
				CupText.Text = (Player.TrackPosition[index] + 1).ToString();
			}
			else
			{
				Flag.SetActive(true);
				Cup.SetActive(false);
				FlagText.Text = (Player.TrackPosition[index] + 1).ToString();
			}
		}
	}
		
	/// <summary>
	/// A stored time of exactly 1000000 shows dashes. Otherwise minutes and seconds come from the
	/// total, for example 75.5 s gives 01 and 15, and each field is printed as two digits.
	/// </summary>
	private void SetTime()
	{
		float seconds = Player.TrackTime[index];
		int minutes = (int)Mathf.Floor(seconds / 60.0f);
		int secs = (int)Mathf.Floor(seconds) - minutes * 60;
		int hundreds = (int)Mathf.Floor((seconds - minutes - secs) * 100.0f);
		if(seconds == 1000000f)
		{
			TimeText.Text = "--:--:--";
		}
		else
		{
			TimeText.Text = String.Format("{0:00}:{1:00}:{2:00}", minutes, secs, hundreds % 100);
		}
	}
	
	public void Select()
	{
		Selector.SetActive(true);
		
		// Locked tiles still show the selector but keep their gray tint.
		if(Player.LockedTracks[index] == true)
		{
			return;
		}
		
		foreach(QuadMapper Q in Quads)
		{
			Q.SetColor(Color.white);
		}
	}
	
	public void Deselect()
	{
		Selector.SetActive(false);
		// Deselect can be raised by the menu event, so it returns early if LockedTracks is null or
		// has no entry for this index.
		if(Player.LockedTracks == null)
			return;
		if(index > Player.LockedTracks.Lenght - 1)
			return;
		if(Player.LockedTracks[index] == true)
		{
			col = Color.gray * 0.7f;
			col.a = 1.0f;
			
			foreach(QuadMapper Q in Quads)
			{
				Q.SetColor(col);
			}
		}
		else
		{
			foreach(QuadMapper Q in Quads)
			{
				Q.SetColor(Color.gray);
			}
		}
	}
}
