using UnityEngine;

/// <summary>
/// Moves the camera rig (the object holding the camera) between the views of the camera states.
/// In the park overview a drag scrolls the camera and a tap on a box enters it.
/// </summary>
public class CamControl : MonoBehaviour
{
  public static CamControl instance;
  public static CamState state;

  public Camera cam;
  public CameraTarget startTarget;
  public float moveTime = 1f;
  public Rect scrollBounds;       ///< x/z limits of the overview scroll

  bool scrolling;
  bool moving;
  float moveCounter;
  Vector3 posFrom;
  float fovFrom;
  CameraTarget target;
  AnimalBox tappedBox;

  void Awake()
  {
    instance = this;
    state = CamState.park;
  }

  void Start()
  {
    GetComponent<TapRecognizer>().OnGesture += OnTap;
    GetComponent<DragRecognizer>().OnGesture += OnDrag;
    transform.position = startTarget.transform.position;
    cam.fieldOfView = startTarget.fieldOfView;
    scrolling = true;
  }

  void Update()
  {
    if (!moving)
    {
      return;
    }

    moveCounter += Time.deltaTime;
    float t = moveTime > 0f ? moveCounter / moveTime : 1f;
    transform.position = Vector3.Lerp(posFrom, target.transform.position, Mathf.SmoothStep(0f, 1f, t));
    cam.fieldOfView = Mathf.SmoothStep(fovFrom, target.fieldOfView, t);
    if (t >= 1f)
    {
      moving = false;
      ParkManager.CamAtTarget(state);
      if (state == CamState.box)
      {
        ParkManager.actAnimalBox.OnCamAtBox();
      }
    }
  }

  /// Moves the camera to _target over moveTime; ParkManager hears the start and the arrival.
  public static void SetState(CamState _state, CameraTarget _target)
  {
    ParkManager.CamStarts(state, _state);
    state = _state;
    instance.target = _target;
    instance.posFrom = instance.transform.position;
    instance.fovFrom = instance.cam.fieldOfView;
    instance.moveCounter = 0f;
    instance.moving = true;
  }

  public static void EnableScrolling(bool _enable)
  {
    instance.scrolling = _enable;
  }

  /// Back to the park overview.
  public static void SetStartPosition()
  {
    SetState(CamState.park, instance.startTarget);
    EnableScrolling(true);
  }

  bool IsOverview()
  {
    return state == CamState.park && !moving && scrolling && !HUD.IsPopupActive() && !HUD.IsStoreVisible();
  }

  void OnDrag(DragGesture _gesture)
  {
    if (_gesture.Phase != ContinuousGesturePhase.Updated || !IsOverview() || FocusManager.GetFocusPriority() != FocusPriority.none)
    {
      return;
    }

    // the ground point under the finger stays under the finger
    Vector3 pos = transform.position + GetGroundPoint(_gesture.Position - _gesture.DeltaMove) - GetGroundPoint(_gesture.Position);
    pos.x = Mathf.Clamp(pos.x, scrollBounds.xMin, scrollBounds.xMax);
    pos.z = Mathf.Clamp(pos.z, scrollBounds.yMin, scrollBounds.yMax);
    transform.position = pos;
  }

  Vector3 GetGroundPoint(Vector2 _screenPos)
  {
    Ray ray = cam.ScreenPointToRay(_screenPos);
    return ray.GetPoint(-ray.origin.y / ray.direction.y);
  }

  void OnTap(TapGesture _gesture)
  {
    if (!IsOverview())
    {
      return;
    }

    GameObject obj = ClickRayCast.GetObjectUnderPoint((int)_gesture.Position.x, (int)_gesture.Position.y);
    // the animal, the equipment or the clipboard in a box is the box too
    tappedBox = obj != null ? obj.GetComponentInParent<AnimalBox>() : null;
    if (tappedBox != null)
    {
      FocusManager.RequestFocus(gameObject, FocusPriority.active);
    }
  }

  public void OnGetFocus()
  {
    // focus sent to this object for another component: not ours
    if (tappedBox == null)
    {
      return;
    }

    if (Tutorial.IsBoxAllowed(tappedBox))
    {
      ParkManager.EnterBox(tappedBox);
    }
    tappedBox = null;
    FocusManager.ReleaseFocus(gameObject);
  }
}

/// <summary>
/// Where the camera looks: the ground point straight below it.
/// </summary>
public class HeadTracker : MonoBehaviour
{
  public static Vector3 GetLookatPosition()
  {
    Vector3 pos = CamControl.instance.cam.transform.position;
    return new Vector3(pos.x, 0f, pos.z);
  }
}
