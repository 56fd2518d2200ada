/*
 * Turns finger gestures inside the current animal box into box actions: scooping litter with a
 * spade into the trash bucket, spraying dirt with the hose, stroking or tapping the animal,
 * tapping the clipboard or decorations, and swiping to a neighbouring box. The gesture and finger
 * handlers only record an action type, the finger and a position, and then ask FocusManager for
 * focus. OnGetFocus reads that action type and the focus priority, and it either does the action
 * at once or sets dragMode. OnDrag advances the chosen dragMode on each drag update, and
 * OnFingerUp or the drag's end finishes it. Update times how a stroke ends, and OnGUI draws the
 * spade button or a spade that follows the finger.
 */
using UnityEngine;

public class BoxInteraction : MonoBehaviour {

	public GUIStyle styleBtnSpade;
    public Texture2D texSpadeFull;
    public AudioClip sndHose;
    public AudioClip sndDrag;
    public AudioClip sndDrop;

    /// <summary>
    /// The slide-in spade button. Its on-rect sits at the bottom centre of the scaled screen, and
    /// its off-rect sits 50 units below the bottom edge.
    /// </summary>
    UIpos posSpade;
    /// <summary>
    /// Set by the gesture handlers before they request focus, and read later by OnGetFocus to
    /// decide what to do.
    /// </summary>
    ActionType actionType;

    /// <summary>
    /// Screen position of the last tap. OnGetFocus raycasts from it.
    /// </summary>
    Vector2 actionPosition;

    /// <summary>
    /// Time spent moving the finger over the animal, added only on drag updates that move. A stroke
    /// counts once this reaches strokeDelay.
    /// </summary>
    float strokeCounter;
    /// <summary>
    /// Countdown reset by each moving drag update. When it drops below zero, Update switches the
    /// animal to OnStroke(true, false) on every frame.
    /// </summary>
    float strokeEndCounter;

	public float fadeSpeed = 2f;
	public float strokeDelay = 0.2f;
	public float strokeEndDelay = 1f;
	public float fadeSpeedCleanTools = 2f;
    public float hoseDuration = 2f;
    public float hoseDelay = 1f;
    /// <summary>
    /// Allowed range, in degrees, for the hose's pitch (x Euler angle).
    /// </summary>
    public Vector2 hoseAngleX = new Vector2(10,50);
    public float spadeDragScaleFactor = 1.1f;

    /// <summary>
    /// Index of the finger that owns the current action, or -1 when there is none. OnFingerUp
    /// ignores every other finger.
    /// </summary>
    int dragFinger = -1;
    /// <summary>
    /// Finger position in screen pixels with y measured from the bottom. OnGUI flips it into GUI
    /// space.
    /// </summary>
    Vector2 dragPos;

	float counterCleanTools;

    BoxDragMode dragMode;

    /// <summary>
    /// Bit masks (1 &lt;&lt; layer index) that are passed to raycasts so that only objects on that
    /// layer are hit.
    /// </summary>
    int layerDirt;
    int layerTrash;

	int layerLitter;
    /// <summary>
    /// The pile picked up by the spade. OnFingerUp restores it if the drop misses the trash bucket.
    /// </summary>
    LitterPile lastPile;


    /// <summary>
    /// The dirt hit on the previous hose update. Cleaning only starts after the same dirt has
    /// stayed under the finger for hoseDelay seconds, and hoseCounter counts that delay down.
    /// </summary>
    BoxDirt lastDirt;
    float hoseCounter;

	/// <summary>
	/// Set in Start. The static entry points use it, so they need Start to have run first.
	/// </summary>
	static BoxInteraction instance;

    /// <summary>
    /// A nested enum that hides the global ActionType inside this class. That is why the calls to
    /// ActionCounter use global::ActionType.
    /// </summary>
    enum ActionType
    {
        tap,
        swipeLeft,
        swipeRight,
        stroke,
        hose,
        spade,        
	}	

    /// <summary>
    /// spade means an empty spade is being dragged, and spadeFull means it is carrying a litter
    /// pile. stroke is active only after focus is granted.
    /// </summary>
    enum BoxDragMode
    {
        undef,
        hose,
        spade,
        spadeFull,
        stroke
    }

    /// <summary>
    /// Handlers are attached to recognizers on the same GameObject. OnDisable detaches them in the
    /// same way, so re-enabling never adds duplicates.
    /// </summary>
    void OnEnable()
    {
        GetComponent<TapRecognizer>().OnGesture += OnTap;
        GetComponent<DragRecognizer>().OnGesture += OnDrag;
        GetComponent<SwipeRecognizer>().OnGesture += OnSwipe;

        GetComponent<FingerDownDetector>().OnFingerDown += OnFingerDown;
        GetComponent<FingerUpDetector>().OnFingerUp += OnFingerUp;
    }

    void OnDisable()
    {
		GetComponent<TapRecognizer>().OnGesture -= OnTap;
		GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		GetComponent<SwipeRecognizer>().OnGesture -= OnSwipe;

		GetComponent<FingerDownDetector>().OnFingerDown -= OnFingerDown;
		GetComponent<FingerUpDetector>().OnFingerUp -= OnFingerUp;
    }

    void Start()
    {
		instance = this;
        layerDirt = 1 << LayerMask.NameToLayer("dirt");
        layerTrash = 1 << LayerMask.NameToLayer("item_reciever");
        layerLitter = 1 << LayerMask.NameToLayer("litter");

        // Centres the button horizontally. For example, a scaled width of 1024 and a button width
        // of 128 give posx = 448.
        float posx = (GuiScaling.scaledWidth - styleBtnSpade.fixedWidth) * 0.5f;
        posSpade = new UIpos(new Rect(posx, GuiScaling.scaledHeight - styleBtnSpade.fixedHeight - styleBtnSpade.margin.bottom, styleBtnSpade.fixedWidth, styleBtnSpade.fixedHeight), 
                             new Rect(posx, GuiScaling.scaledHeight + 50, styleBtnSpade.fixedWidth, styleBtnSpade.fixedHeight), 
                             2, false);

        // Skips Unity's layout pass for OnGUI, since only GUI.DrawTexture is used.
        useGUILayout = false;
    }

	/// <summary>
	/// Sets the box tools when a box is entered. A cleaned, empty box shows the inventory, and a
	/// missing or cleaned box hides the spade. Otherwise the litter charge decides: 0 shows the
	/// spade, a negative value shows the hose, and a positive value shows neither.
	/// </summary>
	public static void OnEnterBox(AnimalBox _box)
    {
        if (_box != null && _box.cleaned && _box.animal == null)
        {
            Inventory.Show(true);
        }
        else if(_box == null || _box.cleaned)
        {
            instance.posSpade.SetOnOff(false);
        }
        else 
        {
            instance.posSpade.SetOnOff(_box.GetLitterCharge() == 0);
            _box.waterHose.Show(_box.GetLitterCharge() < 0, false);
        }
    }

    void Update()
    {      
        // The stroke ending is timed only after the stroke has really started, meaning
        // strokeCounter has reached strokeDelay.
        if (dragMode == BoxDragMode.stroke && strokeCounter >= strokeDelay)
        {
            if (ParkManager.actAnimalBox != null && ParkManager.actAnimalBox.animal != null)
            {
                // strokeEndCounter keeps falling until it goes below zero, and from then on
                // OnStroke(true, false) is called every frame until a new movement resets it.
                if (strokeEndCounter >= 0)
                {
                    strokeEndCounter -= Time.deltaTime;
                }
                if (strokeEndCounter < 0)
                {
                    ParkManager.actAnimalBox.animal.OnStroke(true, false);
                }
            }
            else
            {
                // The box or its animal has gone away during a stroke, so the stroke is stopped
                // and focus is released.
                InterruptStroke();
            }
        }

        posSpade.Update();

        if (ParkManager.actAnimalBox == null)
		{
			return; 
		}
    }

    /// <summary>
    /// Has an effect only in stroke mode. It tells the animal the stroke ended, releases focus and
    /// clears the finger and the mode.
    /// </summary>
    public static void InterruptStroke()
    {
        if (instance.dragMode == BoxDragMode.stroke)
        {
            if (ParkManager.actAnimalBox != null && ParkManager.actAnimalBox.animal != null)
            {
                ParkManager.actAnimalBox.animal.OnStroke(false, false);
            }
            FocusManager.ReleaseFocus(null);
            instance.dragFinger = -1;
            instance.dragMode = BoxDragMode.undef;
        }
    }

	void OnGUI()
	{
        if (HUD.IsStoreVisible())
            return;

        GuiScaling.SetScaling(true);

        // The button is hidden while the spade is being dragged, because the spade itself is drawn
        // under the finger.
        if (posSpade.IsVisible() && dragMode != BoxDragMode.spade && dragMode != BoxDragMode.spadeFull)
        {
            GUI.depth = 2;
            GUI.DrawTexture(posSpade.rectCurrent, styleBtnSpade.normal.background);
            GUI.depth = 1;

        }

        if (dragMode == BoxDragMode.spade || dragMode == BoxDragMode.spadeFull)
        {
            // Divides dragPos by GuiScaling.factor to get scaled GUI units, flips y against
            // scaledHeight, and offsets by half the scaled texture size so the spade sits on the
            // finger.
            Rect rect = new Rect(dragPos.x / GuiScaling.factor - 0.5f * texSpadeFull.width * spadeDragScaleFactor, GuiScaling.scaledHeight - dragPos.y / GuiScaling.factor - 0.5f * texSpadeFull.width * spadeDragScaleFactor,
                                texSpadeFull.width * spadeDragScaleFactor, texSpadeFull.height * spadeDragScaleFactor);
            // The button's own background is drawn while empty, and texSpadeFull is drawn while
            // carrying litter.
            GUI.DrawTexture(rect, dragMode == BoxDragMode.spade ? styleBtnSpade.normal.background : texSpadeFull);
        }

        GuiScaling.SetScaling(false);
	}

    /// <summary>
    /// For gui priority, the hose or spade drag starts and focus is released at once, and the drag
    /// then runs on dragMode alone. For active priority, swipes and taps are handled and released,
    /// while a stroke keeps focus until the drag ends or InterruptStroke runs.
    /// </summary>
    public void OnGetFocus()
    {
        if (FocusManager.GetFocusPriority() == FocusPriority.gui)
        {
            if (actionType == ActionType.hose)
            {
                dragMode = BoxDragMode.hose;
                // This sound plays while the hose is held. It is stopped in OnFingerUp or when the
                // whole box is clean.
                GetComponent<AudioSource>().Play();
                ParkManager.actAnimalBox.waterHose.Show(true, true);
                lastDirt = null;
                // Cleaning waits hoseDelay seconds over the same dirt before it begins.
                hoseCounter = hoseDelay;
            }
            else if (actionType == ActionType.spade)
            {
                dragMode = BoxDragMode.spade;
                // The litter animator stays off while scooping. OnFingerUp turns it back on once
                // the last litter is removed.
                ParkManager.actAnimalBox.SetLitterAnimatorActive(false);
            }
            FocusManager.ReleaseFocus(null);
        }
        else if (FocusManager.GetFocusPriority() == FocusPriority.active)
        {
            if (actionType == ActionType.swipeLeft || actionType == ActionType.swipeRight)
            {
                // true asks for the left neighbour. A missing neighbour leaves the player in the
                // current box.
                AnimalBox _box = ParkManager.GetNeightbour(ParkManager.actAnimalBox, actionType == ActionType.swipeLeft);
                if (_box != null)
                {
                    ParkManager.OnLeaveBox();
                    ParkManager.EnterBox(_box);
                }
                FocusManager.ReleaseFocus(null);
            }
            else if (actionType == ActionType.tap)
            {
                GameObject obj = ClickRayCast.GetObjectUnderPoint((int)actionPosition.x, (int)actionPosition.y);

                // A tap on the clipboard opens the stats popup, but only if the box has an animal.
                if (obj == ParkManager.actAnimalBox.clipboard.gameObject)
                {
                    if (ParkManager.actAnimalBox.animal != null)
                    {
                        HUD.ShowPopup(PopupType.animalStats);
                        Game.PlaySound(SoundType.btnClipboard);
                    }
                }
                else if (Inventory.IsAtPosition())
                {
                    if (ParkManager.actAnimalBox.animal != null && obj == ParkManager.actAnimalBox.animal.gameObject)
                    {
                        ParkManager.actAnimalBox.animal.OnTap();
                        ActionCounter.OnAction(global::ActionType.tapAnimal, ParkManager.actAnimalBox.animalType);
                    }
                    else if (ParkManager.actAnimalBox.IsBabies(obj))
                    {
                        ParkManager.actAnimalBox.OnTapBabies();
                        ActionCounter.OnAction(global::ActionType.tapBabies, ParkManager.actAnimalBox.animalType);
                    }
                    else if (obj != null)
                    {
                        BoxEquipment equip = obj.GetComponent<BoxEquipment>();
                        // Only equipment of the current box that has a decoration and is not
                        // litter sends the animal to that decoration's BoxPosition.
                        if (equip != null && equip.box == ParkManager.actAnimalBox && ParkManager.actAnimalBox.animal != null && equip.decoObject != null && equip.type != BoxEquipmentType.litter)
                        {
                            BoxPosition boxPos = equip.decoObject.GetComponent<BoxPosition>();
                            if (boxPos != null)
                            {
                                ParkManager.actAnimalBox.animal.SetTarget(boxPos);
                                // Logs an event with the animal type and the item id returned by
                                // Inventory.GetFlurryID.
                                FlurryHandler.LogEvent("Deko per Animal", ParkManager.actAnimalBox.animal.type.ToString(), Inventory.GetFlurryID(equip.decoID).ToString());
                                ActionCounter.OnAction(global::ActionType.decoInteraction, ParkManager.actAnimalBox.animalType);
                            }
                        }
                    }
                }
                FocusManager.ReleaseFocus(null);
            }
            else if (actionType == ActionType.stroke)
            {
                // A stroke needs the same inventory condition as the taps. Otherwise focus is
                // given back and no stroke starts.
                if (Inventory.IsAtPosition())
                {
                    strokeCounter = 0;
                    strokeEndCounter = strokeEndDelay;
                    dragMode = BoxDragMode.stroke;
                }
                else
                {
                    FocusManager.ReleaseFocus(null);
                }
            }
        }
    }

    /// <summary>
    /// If the hose is visible, a finger down anywhere asks for hose focus. Otherwise the spade
    /// starts only when the button is fully shown and the touch is inside it.
    /// </summary>
    public void OnFingerDown(FingerDownEvent _event)
    {
        if (ParkManager.actAnimalBox == null || HUD.IsPopupActive())
            return;
        if(ParkManager.actAnimalBox.IsHoseVisible())
        {            
             dragFinger = _event.Finger.Index;
             actionType = ActionType.hose;
             FocusManager.RequestFocus(this.gameObject, FocusPriority.gui);
        }
        else if (posSpade.IsReady())
        {
            if (posSpade.IsInScaled((int)_event.Position.x, (int)_event.Position.y))
            {
                dragFinger = _event.Finger.Index;
                actionType = ActionType.spade;
                dragPos = _event.Position;
                FocusManager.RequestFocus(this.gameObject, FocusPriority.gui);
            }
        }
    }

    public void OnFingerUp(FingerUpEvent _event)
    {
        // Only the finger that started the current action can finish it.
        if (ParkManager.actAnimalBox == null || HUD.IsPopupActive() || _event.Finger.Index != dragFinger)
            return;
        if(dragMode == BoxDragMode.spadeFull)
        {           
            // The raycast is limited to the trash layer, so only the bucket can catch the drop.
            GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_event.Position.x, (int)_event.Position.y, layerTrash);
            bool dropped = false;
            if (obj == ParkManager.actAnimalBox.trashBucket.gameObject)
            {
                dropped = true;
                // true means that was the last litter. The spade is then hidden and the hose is
                // shown for the next cleaning step.
                if (ParkManager.actAnimalBox.OnLitterRemoved())
                {
                    posSpade.SetOnOff(false);
                    ParkManager.actAnimalBox.waterHose.Show(true, false);
                    ParkManager.actAnimalBox.SetLitterAnimatorActive(true);
                }
                dragMode = BoxDragMode.undef;
                GetComponent<AudioSource>().PlayOneShot(sndDrop);
            }
            // The drop missed, so the pile is brought back. dragMode stays spadeFull until the
            // drag's Ended phase resets it.
            if (!dropped)
            {
                lastPile.Restore(true);
                lastPile.Restore(false);
            }  
        }
        else if(dragMode == BoxDragMode.hose)
        {
            // true means the whole box is clean, so the hose is hidden and the inventory opens.
            // Otherwise the hose stays for the next spray.
            if (ParkManager.actAnimalBox.OnCleaned())
            {
                ParkManager.actAnimalBox.waterHose.Show(false, false);
                Inventory.Show(true);
            }
            else
            {
                ParkManager.actAnimalBox.waterHose.Show(true, false);
            }
            GetComponent<AudioSource>().Stop();
        }
    }

	public void OnDrag(DragGesture _gesture)
    {
        if (ParkManager.actAnimalBox == null || HUD.IsPopupActive())
            return;
        if (_gesture.Phase == ContinuousGesturePhase.Started)
        {
            // A stroke can only start when neither the hose nor the spade button is offered.
            if (!ParkManager.actAnimalBox.IsHoseVisible() && !posSpade.IsReady())
            {
                GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y);
                if (obj != null && ParkManager.actAnimalBox.animal != null && obj == ParkManager.actAnimalBox.animal.gameObject)
                {
                    dragFinger = _gesture.Fingers[0].Index;
                    actionType = ActionType.stroke;
                    FocusManager.RequestFocus(this.gameObject, FocusPriority.active);
                }
            }
        }
        else if (_gesture.Phase == ContinuousGesturePhase.Updated)
        {
            if (dragMode == BoxDragMode.stroke)
            {
                // Only drag updates that move advance or refresh the stroke, so a finger held
                // still lets strokeEndCounter run out.
                if (_gesture.DeltaMove.sqrMagnitude > 0)
                {
                    GameObject objNow = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y);

                    if (objNow != null && objNow == ParkManager.actAnimalBox.animal.gameObject)
                    {
                        // Example with strokeDelay 0.2 at 60 frames per second: about 12 moving
                        // updates over the animal start the stroke, which counts as a strokeAnimal
                        // action once.
                        if (strokeCounter < strokeDelay)
                        {
                            strokeCounter += Time.deltaTime;

                            if (strokeCounter >= strokeDelay)
                            {
                                strokeEndCounter = strokeEndDelay;
                                ParkManager.actAnimalBox.animal.OnStroke(true, true);

                                ActionCounter.OnAction(global::ActionType.strokeAnimal, ParkManager.actAnimalBox.animalType);
                            }
                        }
                        else
                        {
                            // The animal had switched to the idle stroke state, so a new movement
                            // calls OnStroke(true, true) again.
                            if (strokeEndCounter < 0)
                            {
                                ParkManager.actAnimalBox.animal.OnStroke(true, true);
                            }
                            strokeEndCounter = strokeEndDelay;
                        }
                    }
                }
            }
            else if(dragMode == BoxDragMode.spade)
            {
                dragPos = _gesture.Position;
                GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y, layerLitter);
                if(obj != null)
                {
                    LitterPile pile = obj.GetComponent<LitterPile>();
                    // An enabled renderer marks a pile that has not been scooped yet. FadeOut
                    // hides it, and the mode switches to carrying.
                    if(pile != null && pile.GetComponent<Renderer>().enabled)
                    {
                        lastPile = pile;
                        pile.FadeOut();
                        dragMode = BoxDragMode.spadeFull;
                        GetComponent<AudioSource>().PlayOneShot(sndDrag);
                    }
                }
            }
            else if(dragMode == BoxDragMode.spadeFull)
            {
                dragPos = _gesture.Position;
            }
            else if (dragMode == BoxDragMode.hose)
            {
                dragPos = _gesture.Position;

                // Casts the finger's screen point into the scene so the hose can aim at the
                // ground.
                Ray ray = CamControl.instance.cam.ScreenPointToRay(new Vector3((int)_gesture.Position.x, (int)_gesture.Position.y, 0));
                // Intersects the ray with the plane y = 0. For example, with origin.y = 10 and
                // direction.y = -0.5, the factor is -20, so pos = origin + 20·direction, which has
                // y = 0.
                Vector3 pos = ray.origin - (ray.origin.y / ray.direction.y) * ray.direction;
				ParkManager.actAnimalBox.waterHose.gameObject.transform.LookAt(pos);
                Vector3 angs = ParkManager.actAnimalBox.waterHose.gameObject.transform.eulerAngles;
                // Clamps the pitch that LookAt produced into hoseAngleX, so 70 becomes 50 and 5
                // becomes 10. The roll is set to zero.
                angs = new Vector3(Mathf.Clamp(angs.x, hoseAngleX.x, hoseAngleX.y), angs.y, 0);
				ParkManager.actAnimalBox.waterHose.gameObject.transform.eulerAngles = angs;

                GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y, layerDirt);
                if(obj != null)
                {
                    BoxDirt dirt = obj.GetComponent<BoxDirt>();
                    // Cleaning goes on only while the same dirt stays under the finger. Hitting a
                    // different object, or one with no BoxDirt, restarts the hoseDelay wait.
                    if (dirt == lastDirt && dirt != null)
                    {
                        if (hoseCounter > 0)
                        {
                            hoseCounter -= Time.deltaTime;
                        }
                        else
                        {
                            // Passes this frame's share of hoseDuration. For example, 0.016 / 2 =
                            // 0.008 per frame at 60 frames per second.
                            bool cleaned = dirt.OnClean(Time.deltaTime / hoseDuration);
                            if (cleaned)
                            {

                                // The whole box is clean, so hose mode ends here even though the
                                // finger may still be down.
                                if(ParkManager.actAnimalBox.OnCleaned())
                                {
                                    ParkManager.actAnimalBox.waterHose.Show(false, false);
                                    Inventory.Show(true);  
									dragMode = BoxDragMode.undef;
									lastPile = null;
									dragFinger = -1;
									GetComponent<AudioSource>().Stop();
                                }
                            }
                        }
                    }
                    else
                    {
                        hoseCounter = hoseDelay;
                    }
                    // If nothing on the dirt layer is hit, lastDirt stays as it was, so the delay
                    // is not restarted by a brief gap.
                    lastDirt = dirt;
                }
            }
        }
        else if (_gesture.Phase == ContinuousGesturePhase.Ended)
        {
            // Only the finger that started the stroke ends it. Any drag end resets the mode, the
            // pile and the finger.
            if(dragMode == BoxDragMode.stroke && dragFinger == _gesture.Fingers[0].Index)
            {
				ParkManager.actAnimalBox.animal.OnStroke(false, false);
                strokeCounter = 0;
                FocusManager.ReleaseFocus(null);
            }
            dragMode = BoxDragMode.undef;
            lastPile = null;
            dragFinger = -1;
        }
    }

    public void OnSwipe(SwipeGesture _gesture)
    {
        // Swiping changes boxes, so it is blocked whenever the tutorial does not allow entering a
        // box.
        if (ParkManager.actAnimalBox == null || HUD.IsPopupActive() || !Tutorial.IsAllowedAction(global::ActionType.enterBox))
            return;

        if (_gesture.Direction == FingerGestures.SwipeDirection.Left)
        {
            actionType = ActionType.swipeLeft;
        }
        else if (_gesture.Direction == FingerGestures.SwipeDirection.Right)
        {
            actionType = ActionType.swipeRight;
        }
        else
        {
            // Up and down swipes are ignored and request no focus.
            return;
        }

        FocusManager.RequestFocus(this.gameObject, FocusPriority.active);
    }

    public void OnTap(TapGesture _gesture)
    {
        if (ParkManager.actAnimalBox == null || HUD.IsPopupActive())
            return;
        // The tap is only recorded here. OnGetFocus does the raycast once focus is granted.
        actionType = ActionType.tap;
        actionPosition = _gesture.Position;
        FocusManager.RequestFocus(this.gameObject, FocusPriority.active);
    }

	public static void OnAnimalRemoved()
	{
		// Shows the spade button again after the animal has left the box.
		instance.posSpade.SetOnOff(true);
	}
}
