/*
 * Animates the options start button. It slides up into place while the state is start, and in
 * other states it slides down and is deactivated. Init records the rest position that both
 * directions use.
 */
using UnityEngine;

public class OptionsMenuUI : MonoBehaviour
{
	public GameObject objStartButton;
	

	OptionsMenu.State state;
	float counterStartButton;
	const float timeFadeStartButton = 0.5f;
	Vector3 posStartButton;
	float lockCounter = 0;
	float lockDuration = 0.7f;
	void Update (){
		if(state == OptionsMenu.State.full){
			if(lockCounter > 0){
				lockCounter -= Time.deltaTime;
			}
		}
		if(state != OptionsMenu.State.start && objStartButton.activeSelf){
			counterStartButton -= Time.deltaTime;
			if(counterStartButton <= 0){
				counterStartButton = 0;
				objStartButton.SetActive(false);
			}else{
				// Offset below rest is (1 - counter/0.5) * 200 units; at counter 0.25 the button
				// sits 100 units lower, and at 0 it is hidden.
				objStartButton.transform.position = new Vector3(posStartButton.x, posStartButton.y-(1.0f-counterStartButton/timeFadeStartButton)*200.0f, posStartButton.z);
			}
		}else if(state == OptionsMenu.State.start && counterStartButton < timeFadeStartButton){
			counterStartButton += Time.deltaTime;
			if(counterStartButton >= timeFadeStartButton){
				counterStartButton = timeFadeStartButton;
			}
			objStartButton.transform.position = new Vector3(posStartButton.x, posStartButton.y-(1.0f-counterStartButton/timeFadeStartButton)*200.0f, posStartButton.z);
		}
	}




	/// <summary>
	/// Must run before the first slide, since Update positions the button relative to
	/// posStartButton.
	/// </summary>
	public void Init(){
		objStartButton.SetActive(false);
		posStartButton = objStartButton.transform.position;
	}


	public void OnClick(GameObject _obj){
		if(_obj == objStartButton){
			OptionsMenu.ShowPolicy();
		}
	}
	
	/// <summary>
	/// Entering start only reactivates the button; Update then raises the counter from its current
	/// value back to 0.5.
	/// </summary>
	public void SetState(OptionsMenu.State _state){
		state = _state;
		if(state == OptionsMenu.State.start) objStartButton.SetActive(true);
	}
}
