/*
 * Draws the park HUD with immediate-mode GUI in scaled coordinates: labels, bars and the park
 * buttons, or the achievements overlay in their place, plus any visible popups. A button press
 * only records a pending action and asks FocusManager for hud focus. The action runs in
 * OnGetFocus, in the frame after the press. Popups are opened by ShowPopup one at a time.
 * OpenPopup fills the popup's strings and icons, the popup's show function draws them, and
 * OnPopupButton closes it, runs its outcome and opens the next queued type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The park's head-up display: day, coins, level and XP, the park buttons and the popups. Presses
/// request FocusPriority.hud and act in OnGetFocus, so a press never also reaches the world.
/// </summary>
public class HUD : MonoBehaviour
{
	/// <summary>
	/// Each popup's draw routine, chosen by type in Awake and called by DrawPopup inside the
	/// popup's group.
	/// </summary>
	public delegate void Show(PopupInfo _info);
	
	public PopupInfo[]	popups;
	public GUIStyle		styleButton			= new GUIStyle();
	public GUIStyle		styleLabel			= new GUIStyle();
	public GUIStyle		styleBar			= new GUIStyle();
	public GUIStyle		styleBarFill		= new GUIStyle();
	public GUIStyle		styleDim			= new GUIStyle();
	public Vector2		buttonSize			= new Vector2(180f, 60f);
	public float		margin				= 10f;
	
	private static HUD	instance;
	
	private HudAction	pendingAction;
	private PopupInfo	actPopup;
	/// <summary>
	/// Popup types waiting while another popup is actPopup, opened first-in first-out, each type at
	/// most once.
	/// </summary>
	private List<PopupType> queue			= new List<PopupType>();
	/// <summary>
	/// One icon array per PopupType value (six of them), filled by OpenPopup and read by the show
	/// functions.
	/// </summary>
	private Texture2D[][] icons				= new Texture2D[6][];
	/// <summary>
	/// Set from outside through SetNewsItemIcons and shown in a row in the level-up popup.
	/// </summary>
	private Texture2D[]	newsIcons			= new Texture2D[0];
	/// <summary>
	/// True while the stats popup shows the truck's animal; its OK button then accepts the
	/// accommodation.
	/// </summary>
	private bool		statsDelivery;
	private AnimalType	statsAnimal;
	/// <summary>
	/// Recomputed for each popup drawn, so only the current popup's buttons can be pressed.
	/// </summary>
	private bool		popupButtonsActive;
	private bool		achievementsShown;
	/// <summary>
	/// Set through the CrossPromoWrapper callback; it hides the park and close buttons and disables
	/// popup buttons.
	/// </summary>
	private bool		locked;
	
	/// <summary>
	/// Sized by popupOk, so every action before it, from none to close, has a slot; popup buttons
	/// get their rects from popup styles instead.
	/// </summary>
	private Rect[]		rects				= new Rect[(int)HudAction.popupOk];
	private Rect		rectDay, rectDayTime, rectLevel, rectXp, rectCoins;
	
	/// <summary>
	/// The order matters because values index rects: every park button must come before popupOk.
	/// </summary>
	enum HudAction
	{
		none, back, map, delivery, request, clockout, shop, achievements, news, video, close, popupOk, popupDeny
	};
	
	void Awake()
	{
		instance = this;
		CrossPromoWrapper.onLockedHUD = OnLocked;
		useGUILayout = false;
		
		InitGUI();
		
		foreach(PopupInfo p in popups)
		{
			Rect on = Place(p.size.x, p.size.y, p.offset, p.anchor, GuiScaling.scaledScreenRect);
			// The hidden rect lies just outside the screen edge in the fade direction; with
			// Direction.none it equals the shown rect.
			Rect off = on;
			switch(p.fadeDirection)
			{
			case Direction.up:		off.y = -on.height;					break;
			case Direction.down:	off.y = GuiScaling.scaledHeight;	break;
			case Direction.left:	off.x = -on.width;					break;
			case Direction.right:	off.x = GuiScaling.scaledWidth;		break;
			}
			p.pos = new UIpos(on, off, p.fadeSpeed, false);
			
			// element rects inside the popup: the style's fixed size (0 = popup size less the
			// margins) placed by its anchor and margins
			Rect area = new Rect(0f, 0f, on.width, on.height);
			foreach(PopupStyleInfo s in p.styles)
			{
				float w = s.style.fixedWidth > 0f ? s.style.fixedWidth : on.width - s.style.margin.left - s.style.margin.right;
				float h = s.style.fixedHeight > 0f ? s.style.fixedHeight : on.height - s.style.margin.top - s.style.margin.bottom;
				// Example: a 400-wide popup whose style has margins 20 and 20 and no fixed width
				// gives w = 360, and an upper-left anchor puts it at x = 20.
				s.rect = Place(w, h, s.style.margin, s.anchor, area);
			}
			
			switch(p.type)
			{
			case PopupType.animalStats:	p.showFunction = ShowAnimalStats;	break;
			case PopupType.adoption:	p.showFunction = ShowAdoption;		break;
			case PopupType.clockout:	p.showFunction = ShowClockout;		break;
			case PopupType.levelup:		p.showFunction = ShowLevelup;		break;
			case PopupType.tutor:		p.showFunction = ShowTutor;			break;
			}
		}
	}
	
	void Start()
	{
		// Each style's font is swapped for the active font set's font of the same role.
		styleButton.font = Game.GetFont(styleButton.font);
		styleLabel.font = Game.GetFont(styleLabel.font);
		foreach(PopupInfo p in popups)
		{
			foreach(PopupStyleInfo s in p.styles)
				s.style.font = Game.GetFont(s.style.font);
		}
	}
	
	void Update()
	{
		// Every popup's movement is advanced, including closed ones still sliding out.
		foreach(PopupInfo p in popups)
			p.pos.Update();
	}
	
	void OnGUI()
	{
		GuiScaling.SetScaling(true);
		GUI.depth = (int)DrawDepth.hud;
		
		if(achievementsShown)
		{
			// The achievements overlay dims the screen at 70% and replaces the day, level and coin
			// labels and the park buttons.
			GUI.color = new Color(1f, 1f, 1f, 0.7f);
			GUI.Label(GuiScaling.scaledScreenRect, GUIContent.none, styleDim);
			GUI.color = Color.white;
			ActionCounter.Draw(1f);
			if(!locked)
				DrawButton(HudAction.close, "BUTTON_CLOSE");
		}
		else
		{
			GUI.Label(rectDay, DayManager.labelDay, styleLabel);
			DrawBar(rectDayTime, DayManager.GetRelDayTime());
			GUI.Label(rectLevel, LocaManager.GetString("LABEL_LEVEL") + " " + (Progress.level + 1), styleLabel);
			DrawBar(rectXp, Progress.visibleXp);
			GUI.Label(rectCoins, Store.IngameStore.GetCoins().ToString(), styleLabel);
			
			// Park buttons are left out while any popup, the store or the lock is up.
			if(!IsPopupActive() && !IsStoreVisible() && !locked)
				DrawButtons();
		}
		
		foreach(PopupInfo p in popups)
		{
			// Visible popups are drawn, so one that is fading out still shows.
			if(p.pos.IsVisible())
				DrawPopup(p);
		}
		
		GUI.depth = (int)DrawDepth.def;
		GuiScaling.SetScaling(false);
	}
	
	void DrawButtons()
	{
		if(ParkManager.actAnimalBox != null && Tutorial.IsBackButtonActive())
			DrawButton(HudAction.back, "BUTTON_BACK");
		if(Tutorial.IsMapButtonActive())
			DrawButton(HudAction.map, "BUTTON_MAP");
		// Delivery is offered only when a ready new animal and a truck exist and the camera is not
		// already at the truck.
		if(ParkManager.newAnimal != null && ParkManager.newAnimal.ready && ParkManager.transporter != null && CamControl.state != CamState.transporter)
			DrawButton(HudAction.delivery, "BUTTON_DELIVERY");
		if(ParkManager.IsRequestActive())
			DrawButton(HudAction.request, "BUTTON_REQUEST");
		if(DayManager.ReadyToFinish())
			DrawButton(HudAction.clockout, "BUTTON_CLOCKOUT");
		if(Tutorial.IsShopButtonActive())
			DrawButton(HudAction.shop, "BUTTON_SHOP");
		if(Tutorial.IsAchievementsButtonActive())
		{
			string text = LocaManager.GetString("BUTTON_ACHIEVEMENTS");
			if(ActionCounter.numNew > 0)
				text += " (" + ActionCounter.numNew + ")";
			// This button is drawn by hand because its label has the count of new entries added,
			// for example "(3)".
			if(GUI.Button(rects[(int)HudAction.achievements], text, styleButton))
				Press(HudAction.achievements);
		}
		DrawButton(HudAction.news, "BUTTON_NEWS");
		if(DayManager.rewardedVideoActive && RewardedVideoPlayer.IsReady())
			DrawButton(HudAction.video, "BUTTON_VIDEO");
	}
	
	void DrawButton(HudAction _action, string _loca)
	{
		if(GUI.Button(rects[(int)_action], LocaManager.GetString(_loca), styleButton))
			Press(_action);
	}
	
	void DrawBar(Rect _rect, float _fill)
	{
		GUI.Label(_rect, GUIContent.none, styleBar);
		GUI.Label(new Rect(_rect.x, _rect.y, _rect.width * Mathf.Clamp01(_fill), _rect.height), GUIContent.none, styleBarFill);
	}
	
	void Press(HudAction _action)
	{
		// Only one action is kept; a second press before the focus is granted replaces the first.
		pendingAction = _action;
		FocusManager.RequestFocus(this, FocusPriority.hud);
	}
	
	public void OnGetFocus()
	{
		// other components of this object get the message too
		if(FocusManager.GetFocusPriority() != FocusPriority.hud)
			return;
		// The focus is released at once so the next press can request it again.
		FocusManager.ReleaseFocus(this);
		
		HudAction action = pendingAction;
		// The action is cleared before it runs, so a message with nothing pending plays no sound
		// and does nothing.
		pendingAction = HudAction.none;
		if(action != HudAction.none)
			Game.PlaySound(SoundType.btnStd);
		
		switch(action)
		{
		case HudAction.back:
			AnimalBox box = ParkManager.actAnimalBox;
			if(box != null)
			{
				ParkManager.OnLeaveBox();
				// Leaving a box moves the camera to that box's own leave view, not to the park
				// start view.
				CamControl.SetState(CamState.park, box.camPositionLeave);
				CamControl.EnableScrolling(true);
			}
			break;
		case HudAction.map:
			ParkManager.OnLeaveBox();
			CamControl.SetStartPosition();
			break;
		case HudAction.delivery:
			// at the target the truck opens; its OnOpened shows the stats popup
			ParkManager.OnLeaveBox();
			CamControl.SetState(CamState.transporter, ParkManager.transporter.camTarget);
			break;
		case HudAction.request:
			ParkManager.ShowRequest();
			break;
		case HudAction.clockout:
			// the night's bonuses go to equipment that is active: every house shown again first
			ParkManager.OnLeaveBox();
			CamControl.SetStartPosition();
			DayManager.FinishDay();
			break;
		case HudAction.shop:
			Store.IngameStoreUI.Show(AnimalData.GetIapId(GetShopAnimal()));
			break;
		case HudAction.achievements:
			achievementsShown = true;
			ActionCounter.OnShow(true);
			break;
		case HudAction.close:
			achievementsShown = false;
			ActionCounter.OnShow(false);
			break;
		case HudAction.news:
			CrossPromoWrapper.Show(true);
			break;
		case HudAction.video:
			RewardedVideoPlayer.Show();
			break;
		case HudAction.popupOk:
		case HudAction.popupDeny:
			OnPopupButton(action == HudAction.popupOk);
			break;
		}
	}
	
	/// <summary>
	/// The first locked animal type that is sold, else the last selected one.
	/// </summary>
	AnimalType GetShopAnimal()
	{
		// Only the five animal types before all are checked; an animal type with an empty IAP id
		// is not sold.
		for(int i = 0; i < (int)AnimalType.all; i++)
		{
			if(!ParkManager.IsAnimalAvailable((AnimalType)i) && AnimalData.GetIapId((AnimalType)i).Length > 0)
				return (AnimalType)i;
		}
		return ParkManager.lastSelectedAnimalType;
	}
	
	void OnLocked(bool _locked)
	{
		locked = _locked;
	}
	
	//
	// popups
	//
	public static void ShowPopup(PopupType _type)
	{
		instance.OpenPopup(_type);
	}
	
	/// <summary>
	/// One popup at a time: while another one is up, the new one waits until it is closed.
	/// </summary>
	void OpenPopup(PopupType _type)
	{
		PopupInfo p = null;
		foreach(PopupInfo info in popups)
		{
			// The loop does not stop at the first match, so of several popups with one type the
			// last one is used.
			if(info.type == _type)
				p = info;
		}
		if(p == null)
		{
			Debug.LogError("HUD: no popup " + _type);
			return;
		}
		// Reopening the popup that is already up refreshes its contents instead of queueing it.
		if(actPopup != null && actPopup != p)
		{
			if(!queue.Contains(_type))
				queue.Add(_type);
			return;
		}
		
		// Popups without icons store an empty array, so their show functions find no stale icons.
		Texture2D[] tex = new Texture2D[0];
		switch(_type)
		{
		case PopupType.animalStats:
			// the truck's animal during a delivery (no box is entered then), else the box's one
			statsDelivery = ParkManager.actAnimalBox == null && ParkManager.newAnimal != null;
			Animal a = statsDelivery ? ParkManager.newAnimal.instance : ParkManager.actAnimalBox.animal;
			statsAnimal = a.type;
			// A negative affliction index means the animal has none, and the no-affliction icon
			// and text are used.
			bool none = a.affliction < 0;
			p.strings = new string[] {
				a.animalName,
				LocaManager.GetString("LABEL_DAYS") + " " + a.days,
				LocaManager.GetString("LABEL_WEIGHT") + " " + Percent(a.weight),
				LocaManager.GetString("LABEL_WELLNESS") + " " + Percent(a.wellness),
				LocaManager.GetString("LABEL_HEALTH") + " " + Percent(a.health),
				LocaManager.GetString(none ? "AFFLICTION_NONE" : AnimalData.instance.afflictions[a.affliction].locaID),
				LocaManager.GetString(statsDelivery ? "BUTTON_ACCEPT" : "BUTTON_OK") };
			tex = new Texture2D[] {
				a.portrait,
				none ? AnimalData.instance.IconNoAffliction : AnimalData.instance.afflictions[a.affliction].icon,
				statsDelivery ? AnimalData.instance.transporterPics[ParkManager.newAnimal.deliveryVar] : null };
			break;
		case PopupType.adoption:
			p.strings = new string[] { LocaManager.GetString("POPUP_ADOPTION"), ParkManager.requestedText, LocaManager.GetString("BUTTON_ACCEPT"), LocaManager.GetString("BUTTON_DENY") };
			tex = new Texture2D[] { AnimalData.instance.adoptionPics[ParkManager.requestPic].iconN };
			break;
		case PopupType.clockout:
			p.strings = new string[] { LocaManager.GetString("POPUP_CLOCKOUT"), LocaManager.GetString("CLOCKOUT_TEXT"), LocaManager.GetString("BUTTON_NEXTDAY") };
			break;
		case PopupType.levelup:
			p.strings = new string[] { LocaManager.GetString("POPUP_LEVELUP"), LocaManager.GetString("LABEL_LEVEL") + " " + (Progress.level + 1), LocaManager.GetString("BUTTON_OK") };
			tex = newsIcons;
			break;
		case PopupType.tutor:
			p.strings = new string[] { Tutorial.actText, LocaManager.GetString("BUTTON_OK") };
			break;
		}
		icons[(int)_type] = tex;
		
		// a popup stops the drags under it, so a running stroke would keep the focus
		BoxInteraction.InterruptStroke();
		actPopup = p;
		p.Show(true);
	}
	
	void OnPopupButton(bool _ok)
	{
		PopupInfo p = actPopup;
		// a deny the tutorial's step does not allow is refused, the popup stays
		if(p == null || (!_ok && !Tutorial.IsAllowedAction(ActionType.adoptionDenied)))
			return;
		// actPopup is cleared before the outcome runs, so a popup opened by that outcome opens
		// directly instead of being queued.
		p.pos.SetOnOff(false);
		actPopup = null;
		
		switch(p.type)
		{
		case PopupType.animalStats:
			if(statsDelivery)
				ParkManager.OnAccommodationAccepted(true);
			Tutorial.OnAction(ActionType.closeAnimalStats, statsAnimal);
			break;
		case PopupType.adoption:
			ParkManager.OnRequestAccepted(_ok);
			break;
		case PopupType.clockout:
			DayManager.StartNewDay();
			break;
		case PopupType.tutor:
			Tutorial.OnAction(ActionType.closePopup, AnimalType.none);
			break;
		}
		
		// the actions above may have opened a popup already
		if(actPopup == null && queue.Count > 0)
		{
			// The oldest waiting popup type is opened next.
			PopupType next = queue[0];
			queue.RemoveAt(0);
			OpenPopup(next);
		}
	}
	
	void DrawPopup(PopupInfo _info)
	{
		// The popup's fade progress drives both the dimmed background and the content alpha.
		float alpha = _info.pos.GetProgress();
		GUI.depth = (int)DrawDepth.popup;
		GUI.color = new Color(1f, 1f, 1f, _info.alphaBg * alpha);
		GUI.Label(GuiScaling.scaledScreenRect, GUIContent.none, styleDim);
		GUI.color = new Color(1f, 1f, 1f, alpha);
		
		// A popup that is still moving or not current draws its buttons, but a click on them does
		// nothing.
		popupButtonsActive = _info == actPopup && _info.pos.IsReady() && !locked;
		// Element rects are relative to the popup, so the group moves them with it while it
		// slides.
		GUI.BeginGroup(_info.pos.rectCurrent);
		// The background element is drawn first with no text, so it stays behind everything else.
		DrawPopupLabel(_info, "bg", string.Empty);
		_info.showFunction(_info);
		GUI.EndGroup();
		
		GUI.color = Color.white;
		GUI.depth = (int)DrawDepth.hud;
	}
	
	void ShowAnimalStats(PopupInfo _info)
	{
		Texture2D[] tex = icons[(int)_info.type];
		DrawPopupLabel(_info, "title", _info.strings[0]);
		DrawPopupIcon(_info, "icon", tex[0]);
		DrawPopupLabel(_info, "days", _info.strings[1]);
		DrawPopupLabel(_info, "weight", _info.strings[2]);
		DrawPopupLabel(_info, "wellness", _info.strings[3]);
		DrawPopupLabel(_info, "health", _info.strings[4]);
		DrawPopupIcon(_info, "afflictionIcon", tex[1]);
		DrawPopupLabel(_info, "affliction", _info.strings[5]);
		DrawPopupIcon(_info, "truck", tex[2]);
		DrawPopupButton(_info, "button", _info.strings[6], HudAction.popupOk);
	}
	
	void ShowAdoption(PopupInfo _info)
	{
		DrawPopupLabel(_info, "title", _info.strings[0]);
		DrawPopupIcon(_info, "icon", icons[(int)_info.type][0]);
		DrawPopupLabel(_info, "text", _info.strings[1]);
		DrawPopupButton(_info, "button", _info.strings[2], HudAction.popupOk);
		DrawPopupButton(_info, "button2", _info.strings[3], HudAction.popupDeny);
	}
	
	void ShowClockout(PopupInfo _info)
	{
		DrawPopupLabel(_info, "title", _info.strings[0]);
		DrawPopupLabel(_info, "text", _info.strings[1]);
		DrawPopupButton(_info, "button", _info.strings[2], HudAction.popupOk);
	}
	
	void ShowLevelup(PopupInfo _info)
	{
		DrawPopupLabel(_info, "title", _info.strings[0]);
		DrawPopupLabel(_info, "text", _info.strings[1]);
		// the new items in a row, squares of the element's height
		PopupStyleInfo s = GetStyle(_info, "news");
		Texture2D[] tex = icons[(int)_info.type];
		for(int i = 0; s != null && i < tex.Length; i++)
			GUI.DrawTexture(new Rect(s.rect.x + i * (s.rect.height + margin), s.rect.y, s.rect.height, s.rect.height), tex[i]);
		DrawPopupButton(_info, "button", _info.strings[2], HudAction.popupOk);
	}
	
	void ShowTutor(PopupInfo _info)
	{
		DrawPopupLabel(_info, "text", _info.strings[0]);
		DrawPopupButton(_info, "button", _info.strings[1], HudAction.popupOk);
	}
	
	static PopupStyleInfo GetStyle(PopupInfo _info, string _hint)
	{
		foreach(PopupStyleInfo s in _info.styles)
		{
			if(s.hint == _hint)
				return s;
		}
		return null;
	}
	
	/// <summary>
	/// Elements without a style of their hint are not drawn.
	/// </summary>
	void DrawPopupLabel(PopupInfo _info, string _hint, string _text)
	{
		PopupStyleInfo s = GetStyle(_info, _hint);
		if(s != null)
			GUI.Label(s.rect, _text, s.style);
	}
	
	void DrawPopupIcon(PopupInfo _info, string _hint, Texture2D _tex)
	{
		PopupStyleInfo s = GetStyle(_info, _hint);
		if(s != null && _tex != null)
			GUI.DrawTexture(s.rect, _tex);
	}
	
	/// <summary>
	/// Without a style of their hint, "button" sits at the popup's lower right, "button2" at its
	/// lower left.
	/// </summary>
	void DrawPopupButton(PopupInfo _info, string _hint, string _text, HudAction _action)
	{
		PopupStyleInfo s = GetStyle(_info, _hint);
		// Example of a fallback: a 500×300 popup with 180×60 buttons and margin 10 puts "button"
		// at (310, 230) and "button2" at (10, 230).
		Rect r = s != null ? s.rect : Place(buttonSize.x, buttonSize.y, new RectOffset((int)margin, (int)margin, (int)margin, (int)margin),
			_hint == "button" ? TextAnchor.LowerRight : TextAnchor.LowerLeft, new Rect(0f, 0f, _info.size.x, _info.size.y));
		// GUI.Button is evaluated first so the button is drawn even when the popup's buttons are
		// inactive.
		if(GUI.Button(r, _text, s != null ? s.style : styleButton) && popupButtonsActive)
			Press(_action);
	}
	
	//
	// helper functions
	//
	
	/// <summary>
	/// A rect of that size in _area, placed by the anchor and kept off the edges by the margins
	/// (centred ones are moved by left minus right, top minus bottom).
	/// </summary>
	static Rect Place(float _w, float _h, RectOffset _m, TextAnchor _anchor, Rect _area)
	{
		// TextAnchor lists upper, middle and lower rows of three, left to right, so MiddleCenter
		// (4) gives column 1 and row 1.
		int col = (int)_anchor % 3;
		int row = (int)_anchor / 3;
		// Example: a centred 200-wide rect in a 1000-wide area with left margin 20 and right
		// margin 0 gets x = 400 + 20 = 420.
		float x = col == 0 ? _m.left : (col == 1 ? 0.5f * (_area.width - _w) + _m.left - _m.right : _area.width - _w - _m.right);
		float y = row == 0 ? _m.top : (row == 1 ? 0.5f * (_area.height - _h) + _m.top - _m.bottom : _area.height - _h - _m.bottom);
		return new Rect(_area.x + x, _area.y + y, _w, _h);
	}
	
	static string Percent(float _value)
	{
		// The value is rounded to a whole percent, so 0.756 shows as 76%.
		return Mathf.RoundToInt(_value * 100f) + "%";
	}
	
	/// <summary>
	/// Park buttons in two columns from y = 100: back, map, delivery, request, clock-out on the
	/// left; shop, achievements, news, video on the right. Labels along the top.
	/// </summary>
	void InitGUI()
	{
		float w = buttonSize.x;
		float h = buttonSize.y;
		float right = GuiScaling.scaledWidth - w - margin;
		HudAction[] left = { HudAction.back, HudAction.map, HudAction.delivery, HudAction.request, HudAction.clockout };
		HudAction[] other = { HudAction.shop, HudAction.achievements, HudAction.news, HudAction.video };
		for(int i = 0; i < left.Length; i++)
			rects[(int)left[i]] = new Rect(margin, 100f + i * (h + margin), w, h);
		for(int i = 0; i < other.Length; i++)
			rects[(int)other[i]] = new Rect(right, 100f + i * (h + margin), w, h);
		// The close button sits in the coins' top-right spot; that causes no overlap because the
		// achievements overlay hides the labels.
		rects[(int)HudAction.close] = new Rect(right, margin, w, h);
		
		rectDay = new Rect(margin, margin, w, 40f);
		rectDayTime = new Rect(2f * margin + w, margin + 10f, w, 20f);
		// Level and XP sit in a column left of the coins column.
		rectLevel = new Rect(right - margin - w, margin, w, 40f);
		rectXp = new Rect(right - margin - w, margin + 45f, w, 15f);
		rectCoins = new Rect(right, margin, w, 40f);
	}
	
	//
	// for others
	//
	public static bool IsPopupActive()
	{
		// Besides the current popup, the achievements overlay and any popup still fading out count
		// as active.
		if(instance.actPopup != null || instance.achievementsShown)
			return true;
		foreach(PopupInfo p in instance.popups)
		{
			if(p.pos.IsVisible())
				return true;
		}
		return false;
	}
	
	public static bool IsPopupActive(PopupType _type)
	{
		// Unlike the parameterless form, this counts only the current or queued popup of that
		// type, not one fading out.
		return (instance.actPopup != null && instance.actPopup.type == _type) || instance.queue.Contains(_type);
	}
	
	public static bool IsStoreVisible()
	{
		return Store.IngameStoreUI.IsVisible();
	}
	
	public static void SetNewsItemIcons(Texture2D[] _icons)
	{
		instance.newsIcons = _icons;
	}
	
	/// <summary>
	/// Scaled GUI point of a HUD button's centre.
	/// </summary>
	public static Vector2 GetButtonCenter(TutorialTarget _target)
	{
		switch(_target)
		{
		case TutorialTarget.btnClockout:		return instance.rects[(int)HudAction.clockout].center;
		case TutorialTarget.btnDelivery:		return instance.rects[(int)HudAction.delivery].center;
		case TutorialTarget.btnRequest:			return instance.rects[(int)HudAction.request].center;
		}
		// Only the three HUD button targets have centres; any other target gives the zero point.
		return Vector2.zero;
	}
}
