/*
 * Each frame derives the menu state from the park and HUD and passes only changes to the UI. While
 * the start state shows, each finished touch is raycast and any hit object goes to the UI's click
 * handler.
 */
using UnityEngine;

/// <summary>
/// The options menu: its start button shows in the park overview; tapping it shows the privacy policy.
/// </summary>
public class OptionsMenu : MonoBehaviour
{
  public enum State
  {
    start,
    full,
    hidden
  }

  public OptionsMenuUI ui;
  public string urlPolicy;

  static OptionsMenu instance;
  State state = State.hidden;

  void Awake()
  {
    instance = this;
  }

  void Start()
  {
    ui.Init();
    // Applies the initial hidden state here, since Update only pushes changes.
    ui.SetState(state);
  }

  void Update()
  {
    // Only start or hidden is chosen here; for example, an open popup gives hidden.
    State newState = ParkManager.actAnimalBox == null && !HUD.IsPopupActive() && !HUD.IsStoreVisible() ? State.start : State.hidden;
    if (newState != state)
    {
      state = newState;
      ui.SetState(state);
    }

    if (state != State.start)
    {
      return;
    }
    foreach (Touch touch in Input.touches)
    {
      if (touch.phase == TouchPhase.Ended)
      {
        GameObject obj = ClickRayCast.GetObjectUnderPoint((int)touch.position.x, (int)touch.position.y);
        if (obj != null)
        {
          ui.OnClick(obj);
        }
      }
    }
  }

  public static void ShowPolicy()
  {
    Application.OpenURL(instance.urlPolicy);
  }
}
