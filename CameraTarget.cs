using UnityEngine;

/// <summary>
/// A camera view: the camera takes this transform's position and the field of view.
/// </summary>
public class CameraTarget : MonoBehaviour
{
  public float fieldOfView = 60f;
}
