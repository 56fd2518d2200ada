/*
 * Decides whether the seasonal event chosen in the inspector is active. It compares the current
 * date, or an inspector override, against a season year and an Easter start date. UpdateDate must
 * run before IsSeasonActive, and instance is assigned only in Start.
 */
using System;
using UnityEngine;

public class SeasonManager : MonoBehaviour {
	
	
	public int seasonYear = 2013;
	public int monthStartEaster = 4;
	public int dayStartEaster = 19;
	public GameTime overrideDate;
	public bool useOverrideDate;
	public Season season;
	
	private static SeasonManager instance;
	
	public static GameTime actDate { get; protected set; }
	
	
	void Start ()
	{
		instance = this;
	}
	
	void Update()
	{
	}
	
	public static void UpdateDate()
	{
		GameTime newDate = instance.useOverrideDate ? new GameTime(instance.overrideDate) : new GameTime(DateTime.Now);
		// actDate is replaced only when the day-of-month differs.
		if(actDate == null || newDate.day != actDate.day)
		{
			actDate = newDate;
		}
	}
	
	public static bool IsSeasonActive(Season _season)
	{
		// Only the season selected in the inspector can be active.
		if(instance.season != _season)
			return false;
		
		switch(_season)
		{
			case Season.christmas:
					return actDate.year > instance.seasonYear || actDate.month >= 12;
			case Season.easter:
					// Compares year, then month, then day: with the defaults, 2013-04-19 onward
					// counts as active.
					if(actDate.year > instance.seasonYear)
						return true;
					if(actDate.year < instance.seasonYear)
						return false;
					if(actDate.month > instance.monthStartEaster)
						return true;
					if(actDate.month < instance.monthStartEaster)
						return false;
					return actDate.day >= instance.dayStartEaster;
			default:
					return true;
		}
	}
}

[System.Serializable]
public class GameTime
{
	public int year;
	public int month;
	public int day;
	
	public GameTime() {}
	
	public GameTime(DateTime _time)
	{
		year = _time.Year;
		month = _time.Month;
		day = _time.Day;
	}
	
	public GameTime(GameTime _time)
	{
		year = _time.year;
		month = _time.month;
		day = _time.day;
	}
}
