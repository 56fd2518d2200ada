using UnityEngine;

/// <summary>
/// A dirt patch of a box, washed off with the hose. It shrinks with the dirt left and hides when
/// clean.
/// </summary>
public class BoxDirt : MonoBehaviour
{
  private float amount = 1f; //dirt left: 1 full, 0 clean
  private Vector3 scale;


  private void Awake()
  {
    scale = transform.localScale;
  }


  //shown again in a dirty box: full dirt
  private void OnEnable()
  {
    amount = 1f;
    transform.localScale = scale;
  }


  /// <summary>
  /// Washes _amount off; returns true once the patch is clean and hidden.
  /// </summary>
  public bool OnClean(float _amount)
  {
    amount -= _amount;
    if (amount > 0f)
    {
      transform.localScale = scale * amount;
      return false;
    }

    gameObject.SetActive(false);
    return true;
  }
}
