using UnityEngine;

public class Babies : MonoBehaviour 
{
  public CameraTarget camPosition;
  public Animator animator;
  public Renderer[] animalRenderers; //used to change animal material

  private AnimalBox box;


	private void Start() 
  {
	}
	
	
  /// <summary>
  /// A null material keeps the prefab's own materials.
  /// </summary>
  public void Init(AnimalBox _box, Material _animalMaterial) //called when animal added, set animal material
  {
    box = _box;

    if (_animalMaterial != null)
    {
      for (int i=0; i<animalRenderers.Length; i++) { animalRenderers[i].material = _animalMaterial;  }
    }
  }


  public void OnActionStarted(BabiesState _state) //called from animal animator 
  {
  }


  public void OnActionFinished(BabiesState _state) //called from animal animator OnStateExit()
  {
  }


  public void OnTap()
  {
    // Starts the watch animation; the state whose state is watch ends the viewing on exit.
    animator.SetTrigger("watch");
  }
}
