/*
 * Drives one animal in a box: its care stats, its reactions to items and taps, and its walk
 * between the box's positions. SetTarget plans a move that Update plays out: the animal turns
 * toward the walking direction, walks, then turns to the target's heading. On arrival an idle
 * timer runs, and OnActionFinished picks the next spot. While its box is ParkManager.actAnimalBox,
 * the animal heads for the ready position and busy decides whether the inventory is shown; in
 * other boxes it wanders at random. Weight, health and wellness feed condition, and item, heal and
 * care events are reported to ActionCounter.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public class Animal : MonoBehaviour
{
  public const AnimalType TutorialAnimal1 = AnimalType.elephant;
  public const AnimalType TutorialAnimal2 = AnimalType.zebra;

  public float moveSpeed = 1f;
  public float rotationDuration = 0.2f;
  public AnimalType type; // component
  public GameObject bandages;

  public Material matClean;
  public Material matDirty;
  public GameObject prefabBabies;
  public Material matBabies;
  public Texture2D picAnimalType;
  public Texture2D portrait;
  public BoxCollider itemBox;
  public ParticleSystem particleOnItemDrag;
  public Renderer renderer;
  public ParticleSystem particlesOnStroke;
  public ParticleSystem particlesOnHappy;
  public ParticleSystem particlesOnHeal;

  public string animalName { get; protected set; }
  public int sex { get; protected set; }
  public int days { get; protected set; }
  public int variation { get; protected set; }
  public int affliction { get; protected set; }
  public float weight { get; protected set; }
  public float health { get; protected set; }
  public float wellness { get; protected set; }
  public float condition { get; protected set; }
  public int numSnacks { get; protected set; }
  public int numMedication { get; protected set; }
  public bool busy { get; protected set; }

  int counterAniCheck = -10;
  Animator animator;

  [HideInInspector]
  public AnimalBox box;

  /// <summary>
  /// startPos and targetPos bound the current move. A new move starts from the previous targetPos,
  /// not from the current position.
  /// </summary>
  Vector3 startPos, targetPos;
  float startRot, targetRot;
  BoxPosition target;
  AnimalActionType targetAction;
  float moveRot;
  Transform trans;

  /// <summary>
  /// Times are in seconds. moveDuration is -1 while not moving, and idleCounter counts down from
  /// idleCounterMax once a move or an idle animation starts the wait.
  /// </summary>
  float moveDuration, idleCounter, idleCounterMax = 8, moveCounter;
  /// <summary>
  /// Extra yaw from an animation's rotate event, added once to the next move's start rotation.
  /// </summary>
  float delayedRotation;

  bool initialized;

  /// <summary>
  /// The ready position's pose saved by SetBox, used to reset the animal in OnEnable.
  /// </summary>
  Vector3 stdPos;
  float stdRot;

  public void Awake()
  {
    Init();
  }

  void OnEnable()
  {
    //for tutorial animals which will still have a box after the day start animation finished
    if (box != null)
    {
      startPos = stdPos;
      startRot = stdRot;
      targetPos = startPos;
      targetRot = startRot;
      trans.position = startPos;
      trans.eulerAngles = new Vector3(0, startRot, 0);
      busy = false;
      // Restarts behaviour as a non-idle finish, so the animal either heads for the ready spot or
      // picks a new random one.
      OnActionFinished(false);
    }
  }

  void Init()
  {
    // Guarded because SetBox calls it before activating the object, and Awake calls it again on
    // activation.
    if (initialized) return;
    animator = GetComponent<Animator>();
    trans = transform;
    busy = false;
    moveDuration = -1;
    targetAction = AnimalActionType.idle;
    // Starts with the drag particles and the item collider off.
    OnItemDrag(null);
    initialized = true;
  }

  public void Start()
  {
  }

  public void SetBox(AnimalBox _box)
  {
    Init();
    box = _box;
    transform.parent = box.transform;

    // The ready pose is kept for OnEnable and applied as both start and target, so no move is
    // pending.
    stdPos = box.readyPosition.transform.position;
    stdRot = box.readyPosition.transform.eulerAngles.y;

    startPos = box.readyPosition.transform.position;
    startRot = box.readyPosition.transform.eulerAngles.y;
    targetPos = startPos;
    targetRot = startRot;
    trans.position = startPos;
    trans.eulerAngles = new Vector3(0, startRot, 0);

    gameObject.SetActive(true);
  }

  public void StartParticleEffect(AnimationEvent _event)
  {
    // The event's string names the effect; an empty string starts none.
    if (_event.stringParameter.Length > 0)
    {
      Game.InstantiateParticleEffect(_event.stringParameter);
    }
  }

  public void OnPlaySound(AnimationEvent _event)
  {
    if (_event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
    {
      // The event's float is used as the volume scale.
      GetComponent<AudioSource>().PlayOneShot((AudioClip)_event.objectReferenceParameter, _event.floatParameter);
    }
  }

  public void CalculateCondition()
  {
    // Weight scores best at 0.5 and falls to 0 at 0 or 1, and the three parts are averaged. Weight
    // 0.5, health 1 and wellness 0.5 give (1 + 1 + 0.5) / 3 ≈ 0.83.
    condition = Mathf.Clamp01((1f - Mathf.Abs((weight - 0.5f) * 2f) + health + wellness) / 3f);
    // Picks matDirty or matClean from the affliction value each time the stats change.
    SetDirty(affliction == 4);
  }

  public bool OnItem(ItemData _item)
  {
    bool rightItem = false;
    // The item fits if any of its animals is AnimalType.all or this animal's type.
    for (int i = 0; i < _item.animals.Length; i++)
    {
      if (_item.animals[i] == AnimalType.all || _item.animals[i] == type)
      {
        rightItem = true;
        break;
      }
    }

    if (!rightItem)
    {
      return false;
    }

    switch (_item.type)
    {
      case ItemType.snack:
        // Each snack of the day halves the wellness gain and the XP factor: 1, then 0.5, then
        // 0.25. Weight gain is not scaled.
        float factor = Mathf.Pow(0.5f, numSnacks++);
        AddWeight(_item.weightBonus);
        AddWellness(_item.wellnessBonus * factor);
        animator.SetTrigger("feed");

        ActionCounter.OnAction(ActionType.giveSnack, type, factor);

        SetBusy();
        return true;
      case ItemType.sponge:
      case ItemType.injection:
      case ItemType.ointment:
      case ItemType.pill:
      case ItemType.bandage:
      case ItemType.midwifery:
        // Only one medication is allowed per day, and only the right one for the affliction;
        // anything else falls through to the wrong-item reaction. A right medication returns
        // without SetBusy.
        if (numMedication == 0 && AnimalData.IsRightMedication(affliction, _item.type))
        {
          numMedication++;

          // heal is reported whenever AddHealth reports the animal cured.
          if (AddHealth(_item.healthBonus))
          {
            ActionCounter.OnAction(ActionType.heal, type);
          }

          ActionCounter.OnAction(ActionType.giveMedication, type);

          if (particlesOnHeal != null)
          {
            particlesOnHeal.Play();
          }
          return true;
        }
        break;
    }
    animator.SetTrigger("wrong_item");
    SetBusy();
    return false;
  }

  public void Update()
  {
    // While moving, position is interpolated linearly, and rotation follows one of two schemes
    // chosen by the length of the move.
    if (moveDuration > 0)
    {
      moveCounter += Time.deltaTime;
      Quaternion em = new Quaternion();

      if (moveCounter >= moveDuration)
      {
        // Arrival snaps to the exact target pose, stops the move animation and starts the idle
        // countdown.
        moveDuration = -1f;
        trans.position = targetPos;

        em.eulerAngles = new Vector3(0, targetRot, 0);

        animator.SetBool("moving", false);
        idleCounter = idleCounterMax;

        if (Game.IsDebugBox(box)) Debug.Log("idleCounter: " + idleCounter);

        // Reaching the ready position frees the animal, and shows the inventory if its box is the
        // active one.
        if (targetAction == AnimalActionType.ready)
        {
          busy = false;
          if (ParkManager.actAnimalBox == box)
          {
            Inventory.Show(true);
          }
        }
      }
      else
      {
        // A move shorter than two turn durations turns straight from the start heading to the
        // target heading. Otherwise, with rotationDuration 0.2 and a 1 s move, the animal turns
        // toward the walking direction from 0 to 0.2 s, holds that heading, and turns to the
        // target heading from 0.8 to 1 s.
        if (moveDuration < 2f * rotationDuration)
        {
          em.eulerAngles = new Vector3(0, Mathf.Lerp(startRot, targetRot, moveCounter / moveDuration), 0);
        }
        else if (moveCounter < rotationDuration)
        {
          em.eulerAngles = new Vector3(0, Mathf.Lerp(startRot, moveRot, moveCounter / rotationDuration), 0);
        }
        else if (moveCounter > (moveDuration - rotationDuration))
        {
          em.eulerAngles = new Vector3(0, Mathf.Lerp(moveRot, targetRot, (moveCounter - moveDuration + rotationDuration) / rotationDuration), 0);
        }
        else
        {
          em.eulerAngles = new Vector3(0, moveRot, 0);
        }

        trans.position = Vector3.Lerp(startPos, targetPos, moveCounter / moveDuration);
      }
      trans.rotation = em;
    }
    else
    {
      // At rest the idle countdown runs only for idle targets, or at the ready spot once not busy.
      // When it passes zero the animal moves on.
      if (targetAction == AnimalActionType.idle || (targetAction == AnimalActionType.ready && !busy))
      {
        idleCounter -= Time.deltaTime;
        if (idleCounter < 0)
        {
          if (Game.IsDebugBox(box)) Debug.Log("idleCounter: finished!");
          OnActionFinished(true);
        }
      }
    }
  }

  public void SetTarget(BoxPosition _target)
  {
    if (Game.IsDebugBox(box)) Debug.Log("SetTarget(" + _target.action.ToString() + ") " + type.ToString());

    //check if there is food or water available
    if ((_target.action == AnimalActionType.eat && !box.IsFoodAvailable()) || (_target.action == AnimalActionType.drink && !box.IsWaterAvailable()))
    {
      // Without food or water the target is left unchanged and the animal only reacts.
      animator.SetTrigger("wrong_item");
      SetBusy();
      return;
    }

    target = _target;
    targetAction = _target.action;

    // The ready spot means ready only for the active box; in other boxes it is treated as an idle
    // spot.
    if (targetAction == AnimalActionType.ready && ParkManager.actAnimalBox != box)
    {
      targetAction = AnimalActionType.idle;
    }

    // Chooses the animator's action number. Idle picks 1, 2 or 3 at random, since the int Range
    // excludes its maximum.
    int a = 0;
    switch (targetAction)
    {
      case AnimalActionType.sleep:
        a = 4;
        break;
      case AnimalActionType.eat:
        a = 5;
        break;
      case AnimalActionType.drink:
        a = 6;
        break;
      case AnimalActionType.special1:
        a = 7;
        break;
      case AnimalActionType.special2:
        a = 8;
        break;
      case AnimalActionType.special3:
        a = 9;
        break;
      case AnimalActionType.idle:
        a = Random.Range(1, 4);
        break;
      case AnimalActionType.ready:
      default:
        a = 0;
        break;
    }
    animator.SetInteger("action", a);

    startPos = targetPos;
    // The start rotation includes any pending delayedRotation, which is used up here.
    startRot = LimitAngle(base.transform.eulerAngles.y + delayedRotation);
    delayedRotation = 0;
    targetPos = _target.target.position;
    targetRot = LimitAngle(_target.target.eulerAngles.y);

    // The xz displacement is stored as (dx, dz), so mv.y holds the z difference. The heading is 90
    // minus its angle in degrees: walking toward +z gives 0, and walking toward +x gives 90.
    Vector3 mv = new Vector2(targetPos.x - startPos.x, targetPos.z - startPos.z);
    mv.Normalize();
    moveRot = LimitAngle(90 + -Mathf.Atan2(mv.y, mv.x) * Mathf.Rad2Deg);

    // Duration is distance over moveSpeed, so 3 units at speed 1 take 3 s.
    moveDuration = (startPos - targetPos).magnitude / moveSpeed;
    OptimizeMoveAngles(moveDuration);

    SetBusy();

    // A move under 0.1 s becomes 0.1 s with the counter already at the end, so the next Update
    // snaps to the target and starts idling.
    if (moveDuration < 0.1f)
    {
      moveDuration = 0.1f;
      moveCounter = moveDuration;
    }
    else
    {
      moveCounter = 0;
    }

    switch (_target.moveStyle)
    {
      case MoveStyle.shortest:
        animator.SetInteger("moveStyle", 1);
        break;
      default:
        animator.SetInteger("moveStyle", 0);
        break;
    }

    animator.SetBool("moving", true);
  }

  public void AddWeight(float _value)
  {
    // Weight and wellness are clamped to 0..1; health is handled separately by AddHealth.
    weight = Mathf.Clamp01(weight + _value);
    CalculateCondition();
  }

  public void AddWellness(float _value)
  {
    wellness = Mathf.Clamp01(wellness + _value);
    CalculateCondition();
  }

  public bool AddHealth(float _value)
  {
    health += _value;
    // Health of 0.99 or more counts as full and cures the animal once: a non-negative affliction a
    // becomes -a - 1, so 0 turns into -1 and 3 into -4, and the box is told the new value. The
    // result is true whenever the affliction is negative, whether cured now or earlier.
    if (health >= 0.99f)
    {
      health = 1;
      if (affliction >= 0) // not cured yet
      {
        affliction = -affliction - 1; // standard solution if there will only be 1 affliction type for each animal
        box.SetBabies(affliction);
      }
    }
    CalculateCondition();
    return affliction < 0;
  }

  public void OnNewDay()
  {
    busy = false;
    //reposition
    moveDuration = -1;
    targetAction = AnimalActionType.idle;
    BoxPosition bPos;
    do
    {
      // Index boxPositions.Count stands for the ready position, so each draw picks among all
      // spots, the ready one included. Draws repeat until the spot's action is idle or ready.
      int nextPos = Random.Range(0, box.boxPositions.Count + 1);
      if (nextPos >= box.boxPositions.Count) // ready position
      {
        bPos = box.readyPosition;
      }
      else
      {
        bPos = box.boxPositions[nextPos];
      }
    } while (bPos.action != AnimalActionType.idle && bPos.action != AnimalActionType.ready);
    if (!bPos.gameObject.activeInHierarchy)
    {
      Debug.LogError("!bPos.gameObject.activeInHierarchy");
    }
    startPos = bPos.transform.position;
    startRot = bPos.transform.eulerAngles.y;
    targetPos = startPos;
    targetRot = startRot;
    trans.position = startPos;
    trans.eulerAngles = new Vector3(0, startRot, 0);
    // Rebind resets the animator so the new day starts from its default state.
    animator.Rebind();
  }

  public void OnDayFinished()
  {
    // For the night, the day counter grows and weight and wellness drop by the park's nightly
    // losses. The snack and medication counters reset, so the next day's first snack has full
    // effect and one medication is allowed again.
    days++;
    AddWeight(-ParkManager.instance.animalWeightLossPerNight);
    AddWellness(-ParkManager.instance.animalWellnessLossPerNight);
    numSnacks = 0;
    numMedication = 0;
    CalculateCondition();
  }

  public void SetData(AnimalInfo _data)
  {
    // Copies the stored stats; condition and the material are then derived from them.
    variation = _data.variation;
    animalName = _data.name;
    sex = _data.sex;
    days = _data.days;
    affliction = _data.affliction;
    weight = _data.weight;
    health = _data.health;
    numSnacks = _data.numSnacks;
    numMedication = _data.numMedication;
    wellness = _data.wellness;
    CalculateCondition();
  }

  public void OnTap()
  {
    // Picks touch variation 0 or 1.
    animator.SetInteger("variation", Random.Range(0, 2));
    animator.SetTrigger("touch");
    SetBusy();
  }

  public void OnRotate(AnimationEvent _event)
  {
    // Stored and applied to the next move's start rotation in SetTarget.
    delayedRotation = _event.floatParameter;
    Debug.Log("OnRotate " + Time.time);
  }

  public void OnActionStarted(AnimalState _state)
  {
    switch (_state)
    {
      case AnimalState.idle1:
      case AnimalState.idle2:
      case AnimalState.idle3:
        // Starting an idle animation restarts the idle countdown.
        idleCounter = idleCounterMax;
        break;
      default:
        break;
    }
  }

  public void OnActionFinished(AnimalState _state)
  {
    // Maps an ended animator state to the idle or non-idle path. Movement and undefined states are
    // ignored, since Update ends moves itself.
    switch (_state)
    {
      case AnimalState.move:
      case AnimalState.moveIn:
      case AnimalState.undef:
        break;
      case AnimalState.idle1:
      case AnimalState.idle2:
      case AnimalState.idle3:
      case AnimalState.ready:
        OnActionFinished(true);
        break;
      default:
        OnActionFinished(false);
        break;
    }
  }

  public void OnActionFinished(AnimationEvent _event)
  {
  }

  public void OnIdleFinished(AnimationEvent _event)
  {
  }

  public void OnHappy(AnimationEvent _event)
  {
    if (particlesOnHappy != null && box == ParkManager.actAnimalBox)
    {
      particlesOnHappy.Play();
    }
  }

  public void OnActionFinished(bool _idle)
  {
    if (Game.IsDebugBox(box))
    {
      Debug.Log("OnActionFinished(" + _idle + ") " + type.ToString() + " " + targetAction.ToString());
    }
    // Nothing happens while the animal is being stroked, or when an idle finish reaches a busy
    // animal whose target is the ready spot.
    if (animator.GetBool("stroke") || (busy && _idle && target == box.readyPosition)) return;
    // The active box pulls the animal to the ready spot. Once it is there, the inventory opens and
    // busy clears.
    if (ParkManager.actAnimalBox == box)
    {
      if (targetAction == AnimalActionType.ready)
      {
        Inventory.Show(true);
        busy = false;
      }
      else if (box != null)
      {
        SetTarget(box.readyPosition);
      }
    }
    else
    {
      //reposition
      Vector3 lastPos = targetPos;
      BoxPosition bPos;
      do
      {
        int nextPos = Random.Range(0, box.boxPositions.Count + 1);
        if (nextPos >= box.boxPositions.Count) // ready position
        {
          bPos = box.readyPosition;
        }
        else
        {
          bPos = box.boxPositions[nextPos];
        }
      } while ((lastPos - bPos.target.position).sqrMagnitude < 0.1f); // check if the new position is close to the last position

      // busy is cleared first; SetTarget then sets it again only if this box is the active one.
      busy = false;
      SetTarget(bPos);
    }
  }

  public void OnItemDrag(ItemData _item)
  {
    // null ends a drag: the particles stop emitting and the item collider is disabled.
    if (_item == null)
    {
      Game.EnableParticleEmission(particleOnItemDrag, false);
      itemBox.enabled = false;
      return;
    }

    // Item types that OnItem can use enable the collider and the particles; other types disable
    // them.
    switch (_item.type)
    {
      case ItemType.snack:
      case ItemType.sponge:
      case ItemType.injection:
      case ItemType.ointment:
      case ItemType.pill:
      case ItemType.bandage:
      case ItemType.midwifery:
        if (particleOnItemDrag != null)
        {
          Game.EnableParticleEmission(particleOnItemDrag, true);
          particleOnItemDrag.Play();
        }
        itemBox.enabled = true;
        return;
      default:
        Game.EnableParticleEmission(particleOnItemDrag, false);
        itemBox.enabled = false;
        return;
    }
  }

  public void SetBusy()
  {
    // Only the active box's animal becomes busy and hides the inventory; for any other animal this
    // does nothing.
    if (ParkManager.actAnimalBox == box)
    {
      busy = true;
      Inventory.Show(false);
    }
  }

  public float LimitAngle(float _angle)
  {
    while (_angle > 180) _angle -= 360;
    while (_angle < -180) _angle += 360;
    return _angle;
  }

  public void OptimizeMoveAngles(float _moveDuration)
  {
    // Shifts the start or target angle by 360 so that Mathf.Lerp turns the short way. For a short
    // move from -170 to 170, start becomes 190 and the turn is 20 degrees instead of 340. For a
    // long move with moveRot 100 and start -100, start becomes 260, giving a 160 degree turn.
    if (_moveDuration < 2 * rotationDuration)
    {
      if (targetRot > 90 && startRot < -90) startRot += 360;
      else if (targetRot < -90 && startRot > 90) startRot -= 360;
    }
    else
    {
      if (moveRot > 0 && startRot < moveRot - 180) startRot += 360;
      else if (moveRot < 0 && startRot > moveRot + 180) startRot -= 360;

      if (moveRot > 0 && targetRot < moveRot - 180) targetRot += 360;
      else if (moveRot < 0 && targetRot > moveRot + 180) targetRot -= 360;
    }
  }

  public bool OnEnter()
  {
    if (box != ParkManager.actAnimalBox) Debug.LogError("box != ParkManager.actAnimalBox");
    if (!gameObject.activeInHierarchy) Debug.LogError("!gameObject.activeInHierarchy");
    // Entering the active box while the animal is still moving redirects it to the ready spot.
    if (moveDuration > 0) // animal still moving to inactive box
    {
      SetTarget(box.readyPosition);
      SetBusy();
    }
    else if (targetAction == AnimalActionType.ready)
    {
      // If the animal already stands at the ready spot, busy clears and true is returned. false
      // means it still has to get there.
      targetAction = AnimalActionType.ready;
      busy = false;
      return true;
    }
    return false;
  }

  public void OnStroke(bool _strokeMode, bool _stroking)
  {
    // The stroke flag also blocks OnActionFinished while it is set.
    animator.SetBool("stroke", _stroking);
    Inventory.Show(!_strokeMode);
    if (particlesOnStroke != null)
    {
      if (_strokeMode && _stroking)
      {
        particlesOnStroke.Play();
      }
      else
      {
        particlesOnStroke.Stop();
      }
    }

    // Stroke mode makes the animal busy and moves the camera to the box's stroke position. Leaving
    // it frees the animal and returns the camera to the box view.
    if (_strokeMode)
    {
      SetBusy();
      CamControl.SetState(CamState.stroke, box.camStrokePosition);
    }
    else
    {
      busy = false;
      CamControl.SetState(CamState.box, box.camPosition);
    }
  }

  void SetDirty(bool _dirty)
  {
    renderer.material = _dirty ? matDirty : matClean;
  }
}
