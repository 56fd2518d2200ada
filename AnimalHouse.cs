/*
 * Holds a house's boxes, content object and camera target; it needs no updates.
 */
using UnityEngine;

public class AnimalHouse : MonoBehaviour
{
  public AnimalType animalType;
  public AnimalBox[] boxes;
  public GameObject contentObject;
  public CameraTarget camPosition;


  private void Start()
  {
    enabled = false;
  }
}
