/*
 * Exposes an inspector-set array of savegame names on a scene object.
 */
using UnityEngine;

public class SavegameFixer : MonoBehaviour
{
	public string[] savegames;
	
	private void Start ()
	{
	}
}
