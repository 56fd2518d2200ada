using UnityEngine;

/// <summary>
/// A dirt patch of a box, washed off with the hose. It fades with the dirt left (its collider keeps
/// its size, so the hose still finds the last of it) and hides when clean.
/// </summary>
public class BoxDirt : MonoBehaviour
{
  private float amount = 1f; //dirt left: 1 full, 0 clean
  private Renderer rend; //faded by the dirt left (optional)


  private void Awake()
  {
    rend = GetComponent<Renderer>();
  }


  //shown again in a dirty box: full dirt
  private void OnEnable()
  {
    SetAmount(1f);
  }


  /// <summary>
  /// Washes _amount off; returns true once the patch is clean and hidden.
  /// </summary>
  public bool OnClean(float _amount)
  {
    SetAmount(amount - _amount);
    if (amount > 0f) { return false; }

    gameObject.SetActive(false);
    return true;
  }


  private void SetAmount(float _amount)
  {
    amount = _amount;
    if (rend != null) { Color c = rend.material.color; c.a = Mathf.Clamp01(amount); rend.material.color = c; }
  }
}
