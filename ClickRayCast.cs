using UnityEngine;

/// <summary>
/// Finds the object under a screen point (touch pixels, y up) through the main camera.
/// </summary>
public static class ClickRayCast
{
  public static GameObject GetObjectUnderPoint(int _x, int _y)
  {
    return GetObjectUnderPoint(_x, _y, ~0);
  }

  public static GameObject GetObjectUnderPoint(int _x, int _y, int _layerMask)
  {
    Ray ray = Camera.main.ScreenPointToRay(new Vector3(_x, _y, 0));
    RaycastHit hit;
    if (Physics.Raycast(ray, out hit, 1000f, _layerMask))
      return hit.collider.gameObject;
    return null;
  }
}
