/*
 * Runs a linear tutorial as an array of TutState steps indexed by actState; an index at or past
 * the array length means the tutorial is finished. Game code reports actions through OnAction,
 * which advances when an action matches the step's requiredAction. SetState applies each step's
 * text, popup, highlight, inventory tab, particles, target marker and scripted action. Other
 * systems call the static Is... checks to learn which buttons and actions the current step
 * permits. The step index is saved through Savegame.
 */
using UnityEngine;
using System;


[System.Serializable]
public class TutState
{
	/// <summary>
	/// When set and no animal box is open, entering the step calls ParkManager.EnterTutorialBox.
	/// </summary>
	public bool					inTutorialBox = true;
	public ActionType			requiredAction = ActionType.none;
	public string				loca;
	/// <summary>
	/// Seconds before the popup shows; zero or less shows it at once and points the marker
	/// immediately.
	/// </summary>
	public float				popupDelay = 2.0f;
	public bool					showPopup = true;
	public string				highlightedItem;
	public TutorialAction		tutorialAction;
	public Inventory.ItemTab	inventoryTab;
	public ParticleSystem		particles = null;
	public TutorialTarget		target;
	/// <summary>
	/// When loading at this step, the next step is used instead; only one step is skipped this way.
	/// </summary>
	public bool					skipOnLoad = false;
	public AudioClip			soundOnStart = null;

	/// <summary>
	/// While this step is current, every action is allowed and inventory highlights are cleared.
	/// </summary>
	public bool					pretendInactive = false;
	public bool					btnBackActive = false;
	public bool					btnShopActive = false;
	public bool					btnAchievementsActive = false;
	public bool					btnClockoutActive = false;
	public bool					btnMapActive = false;
}


public class Tutorial : ISavedata
{
	public TutState[] states;
	
	public TutorialTargetMarker targetMarker;
	
	
	public static int actState { get; protected set; }
	public static bool isActive { get; protected set; }
	public static string actText { get; protected set; }
	
	private static Tutorial instance = null;
	/// <summary>
	/// Counts down popupDelay; the popup fires on the frame the value drops below zero.
	/// </summary>
	private static float popupCounter;
	
	
	void Awake()
	{
		instance = this;
		Savegame.AddClass(this);
	}
	
	void Update()
	{
		// The countdown pauses outside the ingame state.
		if(isActive && popupCounter > 0f && Game.state == Game.GameState.ingame)
		{
			popupCounter -= Time.deltaTime;
			if(popupCounter < 0f)
			{
				HUD.ShowPopup(PopupType.tutor);
				if(instance.states[actState].soundOnStart != null)
					GetComponent<AudioSource>().PlayOneShot(instance.states[actState].soundOnStart);
				
				// Releases the focus lock taken when SetState started the delay.
				FocusManager.Lock(false);
				
				instance.targetMarker.SetTarget(instance.states[actState].target);
			}
		}
	}
	
	public override string GetSaveData()
	{
		return actState.ToString();
	}
	
	public override void SetSaveData(int _version, string _in)
	{
		// Cleared first so that SetState sees no active previous step and skips particle cleanup.
		actState = -1;	// if tutorial is already finished
		isActive = false;
		
		if(_version == 0 || string.IsNullOrEmpty(_in))	// if there is no saved data use current value of all variables (must be initialized before)
		{
			// With no saved data the tutorial starts at the first step.
			SetState(0, true);
		}
		else
		{
			SetState(System.Convert.ToInt32(_in), true);
		}
	}
	
	public static bool OnAction(ActionType _action, AnimalType _animal)
	{	
		// Actions that don't match the current step's requirement are ignored and return false.
		if(isActive && _action == instance.states[actState].requiredAction)
		{
			SetState(actState+1, false);
			return true;
		}
		else
			return false;
	}
	
	public static void SetState(int _state, bool _loaded)
	{
		// The bounds check keeps a saved finished index from being read.
		if(_loaded && _state < instance.states.Length && instance.states[_state].skipOnLoad)
			_state++;
		
		// remove particles from old state
		if(isActive && instance.states[actState].particles != null)
		{
			instance.states[actState].particles.Stop();
			Inventory.SetHighlight(string.Empty);
		}
		
		// tutorial end
		if(actState < instance.states.Length && _state >= instance.states.Length)
		{
			// Fires only on the move from an unfinished index to one at or past the end.
			ActionCounter.OnAction(ActionType.tutorialDone, AnimalType.none);
		}
		
		actState = _state;
		// Every state lookup below is guarded by isActive, so an index past the end is never read.
		isActive = actState < instance.states.Length;
		
		
		// Outside ingame nothing is shown and the marker and highlight are cleared, but actState
		// still moves.
		if(isActive && Game.state == Game.GameState.ingame)
		{
			TutState newState = instance.states[actState];
			
			if(newState.popupDelay <= 0f)
			{
				instance.targetMarker.SetTarget(newState.target);
			}
			
			
			if(!string.IsNullOrEmpty(newState.loca))
			{ 
				
				actText = LocaManager.GetString(newState.loca);
				
				// A step restored from a save always shows its popup, even when showPopup is off.
				if(_loaded || newState.showPopup)
				{
					
					if(newState.popupDelay > 0f)
					{
						popupCounter = newState.popupDelay;
						FocusManager.Lock(true);
					}
					else
					{
						if(instance.states[actState].soundOnStart != null)
							instance.GetComponent<AudioSource>().PlayOneShot(instance.states[actState].soundOnStart);
						HUD.ShowPopup(PopupType.tutor);
					}
				}
				else if(instance.states[actState].soundOnStart != null)
					instance.GetComponent<AudioSource>().PlayOneShot(instance.states[actState].soundOnStart);
			}
			
			if(newState.pretendInactive)
				Inventory.ResetHighlight();
			else
				Inventory.SetHighlight(newState.highlightedItem);
			
			if(newState.inventoryTab != Inventory.ItemTab.undef)
				Inventory.Reload(newState.inventoryTab);
			
			if(newState.inTutorialBox && ParkManager.actAnimalBox == null)
				ParkManager.EnterTutorialBox();
			
			if(newState.particles != null)
				newState.particles.Play();
			
			// endTutorial finishes the tutorial recursively, which is why the check below tests
			// isActive again.
			switch(newState.tutorialAction)
			{
				case TutorialAction.startFirstTransporter:
					ParkManager.StartSpecialTransporter(AnimalData.instance.specialAnimals[0]);
					break;
				case TutorialAction.startSecondTransporter:
					ParkManager.StartSpecialTransporter(AnimalData.instance.specialAnimals[1]);
					break;
				case TutorialAction.forceRequestTutorialAnimal1:
					ParkManager.ForceRequest(AnimalType.elephant);
					break;
				case TutorialAction.forceRequestTutorialAnimal2:
					ParkManager.ForceRequest(AnimalType.zebra);
					break;
				case TutorialAction.endTutorial:
					SetState(instance.states.Length, false);
					break;
			}
			
			// action not required go to next state immediately
			if(isActive && instance.states[actState].requiredAction == ActionType.none)
				SetState(actState+1, false);
		}
		else
		{
			Inventory.ResetHighlight();
			instance.targetMarker.SetTarget(TutorialTarget.none);
		}
		
	}
	
	public static bool IsBoxAllowed(AnimalBox _box)
	{
		// While the tutorial runs, only boxes that hold an animal are allowed.
		return !isActive || _box.animal != null;
	}
	
	public static bool IsAllowedAction(ActionType _action)
	{
		if(!isActive || instance.states[actState].pretendInactive)
			return true;

		return _action == instance.states[actState].requiredAction;
	}
	
	private bool IsActionCompleted(ActionType _type)
	{
		// True only if every box in every house reports the action done; with no houses it returns
		// true.
		for(int house = 0; house < ParkManager.instance.houses.Length; ++house)
			for(int box = 0; box < ParkManager.instance.houses[house].boxes.Length; ++box)
				if(!ParkManager.instance.houses[house].boxes[box].IsActionDone(_type))
					return false;
			
		return true;
	}
	
	public static bool CheckFinishDay()
	{
		// During the tutorial, the day can end only on a step that enables the clock-out button.
		if(isActive && !instance.states[actState].btnClockoutActive)
			return false;
		
		// Checks run in a fixed order and actText names the first unmet task; sweeping and
		// cleaning share one text.
		if(!instance.IsActionCompleted(ActionType.giveFood)) 
		{ 
			actText = LocaManager.GetString("TODO_FOOD");
			return false;
		}
		
		if(!instance.IsActionCompleted(ActionType.giveWater))
		{
			actText = LocaManager.GetString("TODO_WATER");
			return false;
		}
		
		if(!instance.IsActionCompleted(ActionType.giveMedication))
		{
			actText = LocaManager.GetString("TODO_MED");
			return false;
		}
		
		if(!instance.IsActionCompleted(ActionType.giveLitter))
		{
			actText = LocaManager.GetString("TODO_LITTER");
			return false;
		}

		if(!instance.IsActionCompleted(ActionType.sweepBox))
		{
			actText = LocaManager.GetString("TODO_CLEAN");
			return false;
		}

		if(!instance.IsActionCompleted(ActionType.cleanBox))
		{
			actText = LocaManager.GetString("TODO_CLEAN");
			return false;
		}
		
		return true;
	}
	
	public static bool IsBackButtonActive()
	{
		// The button checks allow everything once the tutorial is over.
		return !isActive || instance.states[actState].btnBackActive;
	}
	
	public static bool IsShopButtonActive()
	{
		return !isActive || instance.states[actState].btnShopActive;
	}
	
	public static bool IsAchievementsButtonActive()
	{
		return !isActive || instance.states[actState].btnAchievementsActive;
	}
	
	public static bool IsMapButtonActive()
	{
		return !isActive || instance.states[actState].btnMapActive;
	}
}
