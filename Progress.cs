/*
 * Tracks the player's level and XP in static state, which one component fills after registering
 * itself with Savegame in Awake. AddXP adds XP and levels up at most once per call. On a level-up
 * it triggers analytics, tutorial, shop and HUD updates; otherwise it plays a sound. Each call
 * with nonzero XP also spawns a flying XP display. State is saved as "xp|level", and visibleXp
 * holds the bar fraction for the current level.
 */
using System;
using UnityEngine;

public class Progress : ISavedata
{
	public float barFillTime = 1.0f;
	public float barClearTime = 1.0f;
	
	private float bellCounter = 0f;
	
	public GUIStyle	styleStar;
	public GUIStyle styleMoney;
	
	public float timeFlyingXP = 1f;
	public float offsetFlyingXP = 0f;
	public float wayFlyingXP = 0f;
	
	public GUIStyle styleLevel;
	public Vector2 offsetLevel;
	
	public GUIStyle styleGiftCounter;
	public Vector2 offsetGiftCounter;
	
	public GUIStyle styleProgressCounter;
	public Vector2 offsetProgressCounter;
	
	public AudioClip soundXP;

	public float maxSizeFactor = 3.5f;
	
	
	
	
	
	
	public static int level { get; protected set; }
	public static int xp { get; protected set; }
	public static float progress { get; protected set; }
	public static float visibleXp = 0;
	
	private static Progress instance;
	
	private float barFillSpeed;
	
	// for analytics
	private int trackXP;
	
	
	
	void Awake()
	{
		instance = this;
		Savegame.AddClass(this);
	}
	
	void Start()
	{	
	}
	
	void Update()
	{
		
	}
	
	public static void AddXP(int _xp)
	{
		if(_xp == 0)
			return;
		
		GameObject xpObj = new GameObject();
		FlyingXP flyingXp = (FlyingXP) xpObj.AddComponent(typeof(FlyingXP));
		Vector2 newXpPos = Game.WorldToScreenPoint(Vector3.zero);
		newXpPos.y += instance.offsetFlyingXP;
		
		xp = xp + _xp;
		instance.trackXP += _xp;
		// Only one level is gained per call: 200 XP at level 0 (60 needed) leaves xp 140 at level
		// 1, which is above the 75 needed for level 2, and it stays there until the next call.
		if(xp >= instance.GetXpForLevel(level + 1))
		{
			xp -= instance.GetXpForLevel(level + 1);
			++level;
			
			// The counter, tutorial and shop updates share this filter: next level below 20, a
			// multiple of 10, or a multiple of 5 below 50, so reaching 24 logs "Level 25" while
			// reaching 54 logs nothing.
			if( 	level+1 < 20 
				|| (level+1) % 10 == 0
				|| (level+1) % 5 == 0 && level+1 < 50 ) {
				// Divides by 60 and keeps two decimals: 90 gives round(150)*0.01 = 1.5.
				float playedMins =  Mathf.Round(DayManager.totalPlayTime / 0.6f) * 0.01f;
				FlurryHandler.LogEvent("Level "+(level+1),"playedMinutes",playedMins+"");
				
				
				ActionCounter.SetLevel( 	level );
				Tutorial.OnAction( ActionType.levelUp, AnimalType.none);
				
				DecoShop.UpdateNew();
			}
			
			
			
			HUD.SetNewsItemIcons(DecoShop.GetNewItemsForLevel(level));
			
				
			HUD.ShowPopup(PopupType.levelup);
			
		}
		else
			instance.GetComponent<AudioSource>().PlayOneShot(instance.soundXP);
		
		// Bar fraction toward the next level, e.g. 40 of 75 gives about 0.53.
		visibleXp = Mathf.Clamp01((float)xp / (float)instance.GetXpForLevel(level + 1));
		
		flyingXp.Setup(_xp, newXpPos, instance.wayFlyingXP, instance.timeFlyingXP, instance.styleStar);
	}
	
	private int GetXpForLevel(int _level)
	{
		// XP needed to reach _level from the level below it: 60 for level 1, 100 for level 3.
		return 55 + 5*_level*_level;
	}
	
	
	public override string GetSaveData()
	{
		string data = string.Empty;
		data += xp.ToString();
		data += "|";
		data += level.ToString();
		
		return data;
	}
	
	public override void SetSaveData(int _version, string _in)
	{
		// Savegame passes version 0 when nothing is stored.
		if(_version == 0 || string.IsNullOrEmpty(_in))	// if there is no saved data use current value of all variables (must be initialized before)
			return;
		
		string[] data = _in.Split('|');
		xp = Convert.ToInt32(data[0]);
		level = Convert.ToInt32(data[1]);
		
		// A third field, when present, is a coin amount that is handed to the store on load.
		if(data.Length > 2)
		{
			int coins = Convert.ToInt32(data[2]);
			if(coins > 0)
				Store.IngameStore.AddCoins(coins);
		}
		
		visibleXp = Mathf.Clamp01((float)xp / (float)instance.GetXpForLevel(level + 1));		
			
	}
	
	public int GetAndResetTrackXP() {
		int save = trackXP;
		trackXP = 0;
		return save;
	}
	
}
