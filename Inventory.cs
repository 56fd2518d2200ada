/*
 * Shows a bottom-screen strip of item slots drawn with immediate-mode GUI, filled with the
 * unlocked items of the active tab that suit the current animal box, and lets the player drag an
 * item from a slot onto that box. A finger down on a slot only records the item and asks
 * FocusManager for focus at higher priority. The drag starts in OnGetFocus, OnDrag moves it, and
 * OnFingerUp drops it on ParkManager.actAnimalBox and rebuilds the list. Arrow and tab clicks in
 * OnGUI store selectedButton and ask for gui-priority focus, which OnGetFocus then acts on. The
 * static methods all go through the instance set in Awake, so Awake must run before any of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Inventory : ISavedata
{
	/// <summary>
	/// Full item catalogue; its array order is also the order of the flags in the save string.
	/// </summary>
	public ItemData[] 	items;
	/// <summary>
	/// Number of visible slots, which is also the number of rects that InitGUI builds in itemRects.
	/// </summary>
	public int 			numEntries;
	public int 			scrollStep;
	public GUIStyle 	styleBG;
	public Vector2 		itemOffset;
	public float 		itemSpacing;
	public GUIStyle		itemStyle;
	public GUIStyle 	styleItemMarker;
	public GUIStyle[] 	styleArrows;
	public Texture2D[] 	texArrowsInactive;
	/// <summary>
	/// These arrays are indexed by the ItemTab value, so numtabs sets their size.
	/// </summary>
	public GUIStyle[]	styleTabs					= new GUIStyle[(int)ItemTab.numtabs];
	public Texture2D[]	texTabActive				= new Texture2D[(int)ItemTab.numtabs];
	public Vector2		offsetItemFlyTarget;
	
	public AudioClip		soundDrag;
	public AudioClip		soundDrop;
	public AudioClip		soundDropFalse;
	
	public float		itemHighlightFactor;
	public float		itemHighlightSpeed;
	public float		itemDragScaleFactor			= 1.1f;
	public float		collectTimeMax				= 1.5f;
	
	/// <summary>
	/// Available items of the active tab that suit the current animal; offset is the index of the
	/// item shown in the first slot.
	/// </summary>
	private List<ItemData> 	actItems			= new List<ItemData>();
	private int			  	offset;
	private UIpos			inventoryPos;
	
	private bool			dragActive;
	private Vector2			dragItemPosition;
	/// <summary>
	/// Index into actItems, not a slot index, or -1 when nothing is picked; dragFinger is the
	/// finger that picked it.
	/// </summary>
	private int				dragItemIndex				= -1;
	private int				dragFinger					= -1;
	
	private List<Rect>	  	itemRects;
	private Rect[]			rectArrows					= new Rect[2];
	private Rect[]			rectTabs					= new Rect[(int)ItemTab.numtabs];
	/// <summary>
	/// OnGUI stores 0 for the previous arrow, 1 for the next arrow and tab index plus 2 for a tab.
	/// </summary>
	private int				selectedButton;
	
	private ItemTab			activeTab;
	
	private float			highlightCounter;
	
	private static Inventory	instance;
	
	private Rect			rectBG;
	private Rect			rectItemMarker;
	
	/// <summary>
	/// Set by SetHighlight: while it is true only highlighted items can be picked up and the other
	/// slots are drawn at half alpha.
	/// </summary>
	private bool			isItemHighlighted;
	
	enum Buttons
	{
		btnNone				= 0,
		btnPrev				= 1,
		btnNext				= 2,
		btnTabs				= 3,
	};
		
	/// <summary>
	/// numtabs sizes the tab arrays; Reload ignores numtabs and undef.
	/// </summary>
	public enum ItemTab
	{
		deco				= 0,
		std					= 1,
		med					= 2,
		numtabs				= 3,
		undef				= 4,
	};
	
	void Awake()
	{
		instance = this;

		// useful for development where we load the first scene (loader) again and again...
		DontDestroyOnLoad(transform.parent.gameObject);
		
		// reset drag info
		dragItemIndex = -1;
		dragActive = false;
		
		// mark first elements as available:
		foreach(ItemData item in items)
		{
			// Only free items start unlocked; SetSaveData and AddItem can unlock more later.
			item.available = item.free;
		}
		
		// init GUI
		InitGUI();
		
		// set item index
		SetOffset(0);
		
		// ResetHighlight goes through the static instance, so it only works after instance is set
		// above.
		ResetHighlight();
		
		// add to save game
		Savegame.AddClass(this);
		
		// disable GUILayout
		useGUILayout = false;
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		inventoryPos.Update();
		// Phase of the sine pulse that OnGUI applies to highlighted items.
		highlightCounter += itemHighlightSpeed * Time.deltaTime;
	}
	
	void OnEnable()
	{
		GetComponent<DragRecognizer>().OnGesture += OnDrag;
		GetComponent<FingerDownDetector>().OnFingerDown += OnFingerDown;
		GetComponent<FingerUpDetector>().OnFingerUp += OnFingerUp;
	}
	
	void OnDisable()
	{
		GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		GetComponent<FingerDownDetector>().OnFingerDown -= OnFingerDown;
		GetComponent<FingerUpDetector>().OnFingerUp -= OnFingerUp;
	}

	// mouse/finger down
	public void OnFingerDown(FingerDownEvent _event)
	{
		if(dragActive)
		{
			return;
		}
		
		// Converts a screen position with its origin at the bottom to scaled GUI coordinates with
		// y pointing down; with realHeight 768 and factor 2, (100, 700) becomes (50, 34).
		Vector2 pos = new Vector2(_event.Position.x / GuiScaling.factor, (GuiScaling.realHeight - _event.Position.y) / GuiScaling.factor);
		
		if(inventoryPos.IsIn(pos))
		{
			for(int i = 0; i < numEntries; i++)
			{
				if(i >= actItems.Count)
				{
					break;
				}
				
				// itemRects are relative to the strip's GUI group, so the current strip position
				// is added before comparing.
				if( pos.x >= (itemRects[i].x + inventoryPos.rectCurrent.x) &&
					pos.y >= (itemRects[i].y + inventoryPos.rectCurrent.y) &&
					pos.x <= (itemRects[i].xMax + inventoryPos.rectCurrent.x) &&
					pos.y <= (itemRects[i].yMax + inventoryPos.rectCurrent.y))
				{
					// No drag starts here; dragActive is only set once focus is granted in
					// OnGetFocus.
					if(!instance.isItemHighlighted || actItems[i + offset].highlight)
					{
						dragItemIndex = i + offset;
						FocusManager.RequestFocus(gameObject, FocusPriority.higher);
						// Stored in unscaled pixels with y flipped; OnGUI divides by the scaling
						// factor when it draws.
						dragItemPosition = new Vector2(_event.Position.x, GuiScaling.realHeight - _event.Position.y);
						dragFinger = _event.Finger.Index;
					}
				}
			}
		}
	}
	
	// mouse/finger up
	public void OnFingerUp(FingerUpEvent _event)
	{
		if(dragActive && _event.Finger.Index == dragFinger)
		{
			dragActive = false;
			FocusManager.ReleaseFocus(null);

			// Released outside the strip: the box decides whether the item fits, and a matching
			// sound plays. Released over the strip: the parameterless OnItemDrop is called
			// instead.
			if(!IsOver(_event.Position) && ParkManager.actAnimalBox != null)
			{
				if(ParkManager.actAnimalBox.OnItemDrop(actItems[dragItemIndex], _event.Position))
				{
					if(actItems[dragItemIndex].soundDrop != null)
					{
						GetComponent<AudioSource>().PlayOneShot(actItems[dragItemIndex].soundDrop);
					}
					else
					{
						GetComponent<AudioSource>().PlayOneShot(soundDrop);
					}
					Debug.Log("RICHTIG");
				}
				else
				{
					GetComponent<AudioSource>().PlayOneShot(soundDropFalse);
					Debug.Log("FALSCH");
				}
			}
			else if(ParkManager.actAnimalBox != null)
			{
				ParkManager.actAnimalBox.OnItemDrop();
			}
			
			dragItemIndex = -1;
			
			// Rebuilds the list, since the drop may have changed which deco items are in use.
			Reload(instance.activeTab);
		}
	}

	// DragGesture event handling
	public void OnDrag(DragGesture _gesture)
	{
		// Only the position is tracked here; the drag ends in OnFingerUp, not on the Ended phase.
		if(_gesture.Phase == ContinuousGesturePhase.Updated || _gesture.Phase == ContinuousGesturePhase.Started)
		{
			if(dragActive)
			{
				dragItemPosition = new Vector2(_gesture.Position.x, GuiScaling.realHeight - _gesture.Position.y);
			}
		}
	}
	
	public void OnGetFocus()
	{
		// Higher priority comes from an item press in OnFingerDown; gui priority comes from an
		// arrow or tab click in OnGUI.
		if(FocusManager.GetFocusPriority() == FocusPriority.higher)
		{
			if(!HUD.IsPopupActive())
			{
				dragActive = true;
				if(ParkManager.actAnimalBox != null)
				{
					ParkManager.actAnimalBox.OnItemDrag(actItems[dragItemIndex]);
				}
				GetComponent<AudioSource>().PlayOneShot(soundDrag);
			}
			else
			{
				// An open popup cancels the pending drag and gives the focus back.
				dragItemIndex = -1;
				FocusManager.ReleaseFocus(null);
			}
		}
		else if(FocusManager.GetFocusPriority() == FocusPriority.gui)
		{
			if(selectedButton == 0)
			{
				SetOffset(offset - scrollStep);
				Game.PlaySound(SoundType.btnStd);
			}
			else if(selectedButton == 1)
			{
				SetOffset(offset + scrollStep);
				Game.PlaySound(SoundType.btnStd);
			}
			else
			{
				// Undoes the plus 2 from OnGUI: clicking the std tab (i = 1) stores 3, and 3 - 2 =
				// 1 = std.
				ItemTab newTab = (ItemTab)(selectedButton - 2);
				if(newTab == ItemTab.std)
				{
					if(Tutorial.IsAllowedAction(ActionType.inventoryTabStd))
					{
						Reload(newTab);
						Tutorial.OnAction(ActionType.inventoryTabStd, ParkManager.actAnimalBox.animalType);
					}
				}
				else if(newTab == ItemTab.med)
				{
					if(Tutorial.IsAllowedAction(ActionType.inventoryTabMed))
					{
						Reload(newTab);
						Tutorial.OnAction(ActionType.inventoryTabMed, ParkManager.actAnimalBox.animalType);
					}
				}
				else if(newTab == ItemTab.deco)
				{
					if(Tutorial.IsAllowedAction(ActionType.inventoryTabDeco))
					{
						Reload(newTab);
						Tutorial.OnAction(ActionType.inventoryTabDeco, ParkManager.actAnimalBox.animalType);
					}
				}
				// The tab sound plays even when the tutorial blocks the switch.
				Game.PlaySound(SoundType.btnTab);
			}
			// Focus is given back so that the next press can be granted.
			FocusManager.ReleaseFocus(null);
		}
	}
	
	public static void Reload()
	{
		Reload(instance.activeTab);
	}
	
	// load the actual item list depending on the active group
	public static void Reload(ItemTab _tab)
	{
		// numtabs and undef leave the list and tab as they are.
		if(_tab >= ItemTab.numtabs)
		{
			return;
		}
		
		instance.actItems.Clear();
		
		// With no animal box the list stays empty.
		if(ParkManager.actAnimalBox != null)
		{
			for(int i = 0; i < instance.items.Length; i++)
			{
				if(!instance.items[i].available)
				{
					continue;
				}
				if(instance.items[i].tab != _tab)
				{
					continue;
				}
				
				// An item is listed if any of its animals matches the box or is AnimalType.all;
				// the break keeps it from being added twice.
				for(int j = 0; j < instance.items[i].animals.Length; j++)
				{
					if(instance.items[i].animals[j] == ParkManager.actAnimalBox.animalType ||
						instance.items[i].animals[j] == AnimalType.all)
					{
						instance.actItems.Add(instance.items[i]);
						break;
					}
				}
				// Set for every available item of the tab, listed or not: true only for deco types
				// already placed in the current box.
				instance.items[i].inUse = IsItemTypeDeco(instance.items[i].type) &&
					ParkManager.actAnimalBox != null &&
					ParkManager.actAnimalBox.IsDecoPresent(instance.items[i].id);
			}
		}
		
		// Switching tabs scrolls back to the start; the same tab only clamps the old offset to the
		// new list length.
		if(instance.activeTab != _tab)
		{
			instance.activeTab = _tab;
			SetOffset(0);
		}
		else
		{
			SetOffset(instance.offset);
		}
	}
	
	// draw inventory GUI
	public void OnGUI()
	{
		GuiScaling.SetScaling(true);
		GUI.BeginGroup(inventoryPos.rectCurrent);

		// The group is always opened so EndGroup stays paired, but it is only filled while the
		// strip is visible.
		if(inventoryPos.IsVisible())
		{
			GUI.depth = (int)DrawDepth.inventory;
			GUI.DrawTexture(rectBG, styleBG.normal.background);
		
			// Arrows appear only when there are more items than slots; at either end an inactive
			// texture is drawn instead of a button.
			if(actItems.Count > numEntries)
			{
				if(offset > 0)
				{
					if(GUI.Button(rectArrows[0], GUIContent.none, styleArrows[0]))
					{
						selectedButton = 0;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
				}
				else
				{
					GUI.DrawTexture(rectArrows[0], texArrowsInactive[0]);
				}
			}
		
			if(actItems.Count > numEntries)
			{
				if(offset < actItems.Count - numEntries)
				{
					if(GUI.Button(rectArrows[1], GUIContent.none, styleArrows[1]))
					{
						selectedButton = 1;
						FocusManager.RequestFocus(gameObject, FocusPriority.gui);
					}
				}
				else
				{
					GUI.DrawTexture(rectArrows[1], texArrowsInactive[1]);
				}
			}

			// tabs
			for(int i = 0; i < (int)ItemTab.numtabs; i++)
			{
				if(activeTab == (ItemTab)i)
				{
					GUI.DrawTexture(rectTabs[i], texTabActive[i]);
				}
				else
				{
					// While dragging, and for tabs the tutorial blocks, the tab is drawn as a
					// plain texture so it can't be clicked.
					if(dragActive)
					{
						GUI.DrawTexture(rectTabs[i], styleTabs[i].normal.background);
					}
					else if(Tutorial.isActive && ((i == (int)ItemTab.std && !Tutorial.IsAllowedAction(ActionType.inventoryTabStd)) ||
					(i == (int)ItemTab.med && !Tutorial.IsAllowedAction(ActionType.inventoryTabMed)) ||
					(i == (int)ItemTab.deco && !Tutorial.IsAllowedAction(ActionType.inventoryTabDeco))))
					{
						GUI.DrawTexture(rectTabs[i], styleTabs[i].normal.background);
					}
					else
					{
						// The popup check comes after GUI.Button, so a click during a popup is
						// taken by the button and then ignored.
						if(GUI.Button(rectTabs[i], GUIContent.none, styleTabs[i]) && !HUD.IsPopupActive())
						{
							selectedButton = i + 2;
							FocusManager.RequestFocus(gameObject, FocusPriority.gui);
						}
					}
				}
			}
		
			for(int i = offset; i < offset + numEntries; i++)
			{
				if(i >= actItems.Count)
				{
					break;
				}
				// The dragged item leaves its slot empty; it is drawn at the finger after the
				// group.
				if(dragActive && i == dragItemIndex)
				{
					continue;
				}
				
				if(actItems[i].highlight)
				{
					// Grows and shrinks the slot around its centre by factor times sin of its
					// size; width 80, factor 0.1 and sin 1 give a width of 88 with x moved left by
					// 4.
					float sin = Mathf.Sin(highlightCounter);
					Vector2 diff = new Vector2(itemHighlightFactor * sin * itemRects[i - offset].width, itemHighlightFactor * sin * itemRects[i - offset].height);
					Rect rectItem = new Rect(itemRects[i - offset].x - 0.5f * diff.x, itemRects[i - offset].y - 0.5f * diff.y, itemRects[i - offset].width + diff.x, itemRects[i - offset].height + diff.y);
					
					GUI.DrawTexture(rectItem, actItems[i].sprite.texture);
				}
				else
				{
					if(isItemHighlighted)
					{
						// While a highlight is active, items that are not highlighted are dimmed
						// to half alpha; the colour is reset after each slot.
						GUI.color = new Color(1f, 1f, 1f, 0.5f);
					}
					// The sprite is drawn as the group background, so rectItemMarker is placed
					// relative to the slot.
					GUI.BeginGroup(itemRects[i - offset], actItems[i].sprite.texture);
					if(actItems[i].inUse)
					{
						GUI.DrawTexture(rectItemMarker, styleItemMarker.normal.background);
					}
					GUI.EndGroup();
					GUI.color = Color.white;
				}
			}
			GUI.depth = (int)DrawDepth.def;
		}
		GUI.EndGroup();
		
		if(dragActive)
		{
			// Drawn outside the group in scaled coordinates, centred on the finger horizontally
			// with its bottom edge at the finger.
			Vector2 scaledSize = new Vector2(actItems[dragItemIndex].sprite.texture.width * itemDragScaleFactor, actItems[dragItemIndex].sprite.texture.height * itemDragScaleFactor);
			GUI.DrawTexture(new Rect(dragItemPosition.x / GuiScaling.factor - scaledSize.x * 0.5f, dragItemPosition.y / GuiScaling.factor - scaledSize.y, scaledSize.x, scaledSize.y), actItems[dragItemIndex].sprite.texture);
		}

		GuiScaling.SetScaling(false);
	}
	
	public static ItemData GetDragItem()
	{
		// Returns null unless a drag is running with an index inside the current list.
		if(!instance.dragActive || instance.dragItemIndex < 0 || instance.dragItemIndex >= instance.actItems.Count)
		{
			return null;
		}
		return instance.actItems[instance.dragItemIndex];
	}
	
	public static void Show(bool _show)
	{
		if(instance == null)
		{
			return;
		}
		
		// The strip is not shown while the store is visible.
		if(_show && HUD.IsStoreVisible())
		{
			return;
		}
		
		instance.inventoryPos.SetOnOff(_show);
		
		// Hiding the strip cancels a running drag and gives the focus back.
		if(!_show && instance.dragActive)
		{
			instance.dragActive = false;
			instance.dragItemIndex = -1;
			FocusManager.ReleaseFocus(null);
		}
		
		if(_show && ParkManager.actAnimalBox != null)
		{
			Reload(instance.activeTab);
		}
	}
	
	/// <summary>
	/// Like Show(bool), but reloads the given tab instead of the active one.
	/// </summary>
	public static void Show(bool _show, ItemTab _tab)
	{
		instance.inventoryPos.SetOnOff(_show);
		
		if(!_show && instance.dragActive)
		{
			instance.dragActive = false;
			instance.dragItemIndex = -1;
			FocusManager.ReleaseFocus(null);
		}
		
		if(_show && ParkManager.actAnimalBox != null)
		{
			Reload(_tab);
		}
	}
	
	public static bool IsAtPosition()
	{
		return instance.inventoryPos.IsReady();
	}
	
	public static bool IsVisible()
	{
		return instance.inventoryPos.IsVisible();
	}
	
	public static Vector2 GetFlyTarget()
	{
		// Centre of the background in coordinates relative to the strip's group, not the screen.
		return instance.rectBG.center;
	}
	
	/// <summary>
	/// Clamps offset so that the last page is full; with 10 items and 4 slots, 8 becomes 6 and -2
	/// becomes 0, and with 3 items the offset is always 0.
	/// </summary>
	public static void SetOffset(int _offset)
	{
		if(_offset < 0 || instance.actItems.Count < instance.numEntries)
		{
			instance.offset = 0;
		}
		else if(_offset > instance.actItems.Count - instance.numEntries)
		{
			instance.offset = instance.actItems.Count - instance.numEntries;
		}
		else
		{
			instance.offset = _offset;
		}
	}
	
	public static void ScrollToItem(string _id)
	{
		foreach(ItemData dat in instance.items)
		{
			if(dat.id.Equals(_id))
			{
				ScrollToItem(dat);
				break;
			}
		}
	}
	
	/// <summary>
	/// Switches to the item's tab and makes the item the first one shown, clamped by SetOffset; if
	/// it isn't listed, the offset stays as Reload left it.
	/// </summary>
	public static void ScrollToItem(ItemData _item)
	{
		if(_item == null)
		{
			return;
		}
		
		Reload(_item.tab);
		for(int i = 0; i < instance.actItems.Count; i++)
		{
			if(instance.actItems[i] == _item)
			{
				SetOffset(i);
				break;
			}
		}
	}
	
	public static void ReleaseItem()
	{
		if(instance.dragActive)
		{
			instance.dragActive = false;
			instance.dragItemIndex = -1;
			FocusManager.ReleaseFocus(null);
		}
	}
	
	public static bool IsOver(Vector2 _fingerPos)
	{
		// Uses the same screen-to-GUI conversion as OnFingerDown.
		Vector2 pos = new Vector2(_fingerPos.x / GuiScaling.factor, (GuiScaling.realHeight - _fingerPos.y) / GuiScaling.factor);
		return instance.inventoryPos.IsIn(pos);
	}
	
	public static float GetMoveProgress()
	{
		return instance.inventoryPos.GetProgress();
	}
	
	// get data to save:
	public override string GetSaveData()
	{
		// Writes one flag per catalogue item in array order; with three items and the first two
		// unlocked the result is "1|1|0|".
		string ret = string.Empty;
		for(int i = 0; i < items.Length; i++)
		{
			ret += items[i].available ? "1|" : "0|";
		}
		
		return ret;
	}
	
	// set data read from save file:
	public override void SetSaveData(int _version, string _in)
	{
		// Version 0 or empty data keeps the free flags from Awake. Flags only ever get set to
		// true, so a '0' doesn't lock a free item, and the empty entry after the last '|' is
		// skipped.
		if(_version == 0 || string.IsNullOrEmpty(_in))
		{
			return;
		}
		
		string[] items = _in.Split('|');
		for(int i = 0; i < items.Length; i++)
		{
			if(i >= this.items.Length)
			{
				break;
			}
			if(items[i].Length < 1)
			{
				continue;
			}
			if(items[i][0] == '1')
			{
				this.items[i].available = true;
			}
		}
	}
	
	//
	// helper functions
	//
	private void InitGUI()
	{
		float bgWidth = styleBG.fixedWidth;
		// The strip's height includes the background's top and bottom margins. The first rect puts
		// the strip at the bottom of the screen and the second puts it 20 units below the screen.
		float bgHeight = styleBG.margin.top + styleBG.fixedHeight + styleBG.margin.bottom;
		
		inventoryPos = new UIpos(	new Rect(0.5f * (GuiScaling.scaledWidth - bgWidth), GuiScaling.scaledHeight - bgHeight, bgWidth, bgHeight),
									new Rect(0.5f * (GuiScaling.scaledWidth - bgWidth), GuiScaling.scaledHeight + 20, bgWidth, bgHeight),
									3f,
									false);
		
		// arrows
		rectArrows[0] = new Rect(styleArrows[0].margin.left, styleArrows[0].margin.top, styleArrows[0].fixedWidth, styleArrows[0].fixedHeight);
		
		// bg
		rectBG = new Rect(0, styleBG.margin.top, styleBG.fixedWidth, styleBG.fixedHeight);
		
		// arrows
		rectArrows[1] = new Rect(rectBG.width - styleArrows[1].fixedWidth - styleArrows[1].margin.right, styleArrows[1].margin.top, styleArrows[1].fixedWidth, styleArrows[1].fixedHeight);
		
		// tabs
		for(int i = 0; i < (int)ItemTab.numtabs; i++)
		{
			rectTabs[i] = new Rect(styleTabs[i].margin.left, styleTabs[i].margin.top, styleTabs[i].fixedWidth, styleTabs[i].fixedHeight);
		}
		
		// items
		itemRects = new List<Rect>();
		// Slots run left to right: slot i has x = rectBG.x + itemOffset.x + i * (spacing + width);
		// with offset 10, spacing 5 and width 60, slot 2 sits at 140.
		Vector2 offset = new Vector2(rectBG.x + itemOffset.x, rectBG.y + itemOffset.y);
		for(int i = 0; i < numEntries; i++)
		{
			itemRects.Add(new Rect(offset.x + i * (itemSpacing + itemStyle.fixedWidth), offset.y, itemStyle.fixedWidth, itemStyle.fixedHeight));
		}
		
		rectItemMarker = new Rect(styleItemMarker.margin.left, styleItemMarker.margin.top, styleItemMarker.fixedWidth, styleItemMarker.fixedHeight);
	}
	
	public static ItemData GetItemData(string _id)
	{
		for(int i = 0; i < instance.items.Length; i++)
		{
			if(instance.items[i].id.Equals(_id))
			{
				return instance.items[i];
			}
		}
		return null;
	}
	
	public static bool IsItemTypeDeco(ItemType _type)
	{
		switch(_type)
		{
		case ItemType.deco_food:
		case ItemType.deco_water:
		case ItemType.deco_sleep:
		case ItemType.deco_std:
			return true;
		}
		return false;
	}
	
	public static void AddItem(string _id)
	{
		for(int i = 0; i < instance.items.Length; i++)
		{
			// Only the first matching id is unlocked; Reload then shows it in the list.
			if(instance.items[i].id.Equals(_id))
			{
				instance.items[i].available = true;
				break;
			}
		}
		// Rebuilds the list even if no item matched the id.
		Reload();
	}
	
	public static void ResetHighlight()
	{
		for(int i = 0; i < instance.items.Length; i++)
		{
			instance.items[i].highlight = false;
		}
		instance.isItemHighlighted = false;
	}
	
	public static void SetHighlight(string _highlight)
	{
		ResetHighlight();
		// The flag stays true for a null or empty id too, so every slot is dimmed and no item can
		// be picked up.
		instance.isItemHighlighted = true;
		
		if(string.IsNullOrEmpty(_highlight))
		{
			return;
		}
		for(int i = 0; i < instance.items.Length; i++)
		{
			if(instance.items[i].id.Equals(_highlight))
			{
				instance.items[i].highlight = true;
				// Decos open the deco tab, food, water, litter and snacks the standard tab; the rest
				// open the med tab.
				switch(instance.items[i].type)
				{
				case ItemType.deco_food:
				case ItemType.deco_water:
				case ItemType.deco_sleep:
				case ItemType.deco_std:
					Reload(ItemTab.deco);
					break;
				case ItemType.water:
				case ItemType.food:
				case ItemType.litter:
				case ItemType.snack:
					Reload(ItemTab.std);
					break;
				default: // technical stuff
					Reload(ItemTab.med);
					break;
				}
				break;
			}
		}
	}
	
	public static Vector2 GetButtonCenter(TutorialTarget _target)
	{
		switch(_target)
		{
		case TutorialTarget.tabFood:
			// only one tutorial hint atm, keep code simple!
			return new Vector2(instance.inventoryPos.rectOn.x + instance.rectTabs[(int)ItemTab.std].center.x, instance.inventoryPos.rectOn.y + instance.rectTabs[(int)ItemTab.std].center.y);
		}
		return Vector2.zero;
	}
	
	public static ItemFlurryType GetFlurryID(string _itemID)
	{
		for(int i = 0; i < instance.items.Length; i++)
		{
			if(instance.items[i].id.Equals(_itemID))
			{
				return instance.items[i].flurryType;
			}
		}
		// Ids that are not in the catalogue give undef.
		return ItemFlurryType.undef;
	}
}
