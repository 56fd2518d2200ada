/*
 * Runs the in-game day. While play is in game and no tutorial is active, dayTime counts up to
 * secondsPerDay and animalCounter counts down to the next animal event. The day number, the play
 * time and the ready-to-finish flag are saved as a pipe-separated string. Static methods reach the
 * single instance set in Awake, and the rewarded video offer depends on the day number and a
 * PlayerPrefs entry.
 */
using UnityEngine;
using System;

public class DayManager : ISavedata {
	
	/// <summary>
	/// Counted in Time.deltaTime seconds. 28800 is eight hours of play.
	/// </summary>
	public float secondsPerDay = 28800;
    /// <summary>
    /// The least dayTime needed before OnRelevantAction allows clocking out, unless the tutorial is
    /// active.
    /// </summary>
    public float clockoutSecondsMin = 60;

    public float animalDelayMin;
    public float animalDelayMax;
    /// <summary>
    /// Subtracted once for each possible animal event when the counter is restarted, so more boxes
    /// bring events sooner.
    /// </summary>
    public float animalDelayMalusPerBox = 2.5f;

	float dayTime;

	float animalCounter;
	
	static DayManager instance;

    bool readyToFinish;

    /// <summary>
    /// PlayerPrefs key that holds the day number on which the rewarded video was last watched.
    /// </summary>
    const string videoKey = "lastVideoDay";


    public static int numDays
    {
        get;
        protected set;
    }

    public static string labelDay
    {
        get;
        protected set;
    }

    public static float totalPlayTime
    {
        get;
        protected set;
    }

    public static bool rewardedVideoActive
    {
        get;
        protected set;
    }

    void Awake()
    {
        instance = this;
        Savegame.AddClass(this);
    }

	// Use this for initialization
	void Start () {
        if (!PlayerPrefs.HasKey(videoKey))
        {
            PlayerPrefs.SetInt(videoKey, 0);
        }
        RewardedVideoPlayer.onReward += OnVideoReward;
    }

    void OnDestroy()
    {
        RewardedVideoPlayer.onReward -= OnVideoReward;
    }
	
	// Update is called once per frame
	void Update () {
		if(Game.state != Game.GameState.ingame)
		{
			return;
		}

       
        // Total play time also grows during the tutorial, but the day clock and the animal counter
        // do not.
        float deltaTime = Time.deltaTime;
        totalPlayTime += deltaTime;
		if(Tutorial.isActive)
		{
			return;
		}

		if(dayTime < secondsPerDay)
		{
			dayTime += deltaTime;
			// Animal events count down only after the first day has begun and before the day is
			// marked ready to finish, and only while the counter is above zero.
			if( animalCounter > 0 && numDays > 0 && !readyToFinish)
			{
				animalCounter -= deltaTime;
				if(animalCounter <= 0)
				{
					if(!Tutorial.isActive)
					{
						ParkManager.StartAnimalEvent();
					}
					else
					{
						ExtendAnimalCounter();
					}
				}
			}
		}
	}
	
	public static void StartNewDay()
	{
        Debug.Log("StartNewDay() 1" + DateTime.Now.ToString());

        // No interstitial is shown when the very first day starts.
        if (numDays > 0)
        {
            AdmobWrapper.ShowIntertitial();
        }

		numDays ++;
		labelDay = LocaManager.GetString("LABEL_DAY") + " " + numDays.ToString();
		instance.dayTime = 0;
        instance.readyToFinish = false;
        // The first animal event of a new day comes after 15 to 25 seconds.
        instance.animalCounter = UnityEngine.Random.Range(15f,25f);

        ParkManager.OnNewDay();
        ActionCounter.OnAction(ActionType.startNewDay);

        FocusManager.ReleaseFocus(null);
        FocusManager.Lock(false);

        UpdateVideoState();
	}

    public static void FinishDay()
    {
        // If the tutorial allows it, the game is saved and the clock-out popup opens. Otherwise
        // the unfinished boxes are marked and the tutor popup explains them.
        if(Tutorial.CheckFinishDay())
        {
            Savegame.Save();
            ParkManager.OnDayFinished();
            CamControl.SetStartPosition();
            ActionCounter.OnAction(ActionType.finishedDay); 
            instance.dayTime = 0;
            HUD.ShowPopup(PopupType.clockout);
        }
        else
        {
            ParkManager.MarkUnfinishedBoxes();
            HUD.ShowPopup(PopupType.tutor);
        }
        Debug.Log("FinishDay()");
    }

    public static bool ReadyToFinish()
    {
        // The day can end early through OnRelevantAction, or when the clock reaches secondsPerDay.
        return instance.readyToFinish || instance.dayTime >= instance.secondsPerDay;
    }

	public static void StartAnimalCounter()
	{
		// For example, with min 30 and max 60, a roll of 40 and 4 possible events at 2.5 each
		// gives 40 - 10 = 30. With no animals the counter starts at 0, so it ends at
		// animalDelayMin when that is positive.
		instance.animalCounter =  ParkManager.GetNumAnimals() == 0 ? 0 : UnityEngine.Random.Range(instance.animalDelayMin,instance.animalDelayMax);
        instance.animalCounter -= instance.animalDelayMalusPerBox * ParkManager.GetNumPossibleAnimalEvents();
        if (instance.animalCounter < instance.animalDelayMin)
            instance.animalCounter = instance.animalDelayMin;
	}

    public static void ExtendAnimalCounter()
    {
        // Pushes the next animal event back by five seconds.
        instance.animalCounter += 5f;
    }

	public override string GetSaveData()
	{
        // Format: dayTime|animalCounter|numDays|totalPlayTime|1 or 0. SetSaveData reads the fields
        // in the same order.
        string str = string.Empty;
        str += dayTime.ToString();
        str += "|";
        str += animalCounter.ToString();
        str += "|";
        str += numDays.ToString();
        str += "|";
        str += totalPlayTime.ToString();
        str += "|";
        str += readyToFinish ? "1" : "0";
        return str;
	}

    public override void SetSaveData(int _version, string _in)
	{
        // Version 0 or no data starts a new game, and StartNewDay raises numDays from 0 to 1.
        if (_version == 0 || string.IsNullOrEmpty(_in))
        {
            numDays = 0;
            StartNewDay();
        }
        else
        {
            string[] split = _in.Split('|');
            
            if(split.Length > 0)
            {
                dayTime = Convert.ToSingle(split[0]);
                animalCounter =  Convert.ToSingle(split[1]);
                numDays = Convert.ToInt32(split[2]);
                totalPlayTime = Convert.ToSingle(split[3]);
                readyToFinish = split[4][0] == '1';
                // The day label is not saved, so it is rebuilt from the restored day number.
                labelDay = LocaManager.GetString("LABEL_DAY") + " " + numDays.ToString();
                UpdateVideoState();
            }
        }
    }

	public static float GetRelDayTime()
	{
		// For example, 14400 / 28800 gives 0.5, halfway through the day.
		return instance.dayTime / instance.secondsPerDay;
	}

	public static void SetEvening()
	{
		// Moves the clock to the end of the day, which makes ReadyToFinish return true.
		instance.dayTime = instance.secondsPerDay;
	}

    public static void OnRelevantAction()
    {
        // Clocking out is allowed only when no new animal and no request are pending and the
        // tutorial allows finishing. The day must also have run at least clockoutSecondsMin
        // seconds, unless the tutorial is active.
        if (!instance.readyToFinish && ParkManager.newAnimal == null && !ParkManager.IsRequestActive() && Tutorial.CheckFinishDay())
        {
            if (Tutorial.isActive || instance.dayTime >= instance.clockoutSecondsMin)
            {
                instance.readyToFinish = true;
                Tutorial.OnAction(ActionType.clockoutAllowed, AnimalType.none);
            }
        }
    }
    
    public static void UpdateVideoState()
    {
        if (PlayerPrefs.GetInt(videoKey) == numDays)
        {
            rewardedVideoActive = false;
        }
        else
        {
            // The video is offered on even days after day 3, meaning days 4, 6 and 8 and so on,
            // and not again on a day it was already watched.
            rewardedVideoActive = (numDays % 2 == 0) && numDays > 3;
        }
    }

    public void OnVideoReward()
    {
        // Records today so that UpdateVideoState keeps the offer off until a later day.
        PlayerPrefs.SetInt(videoKey, numDays);
        rewardedVideoActive = false;
    }
}
