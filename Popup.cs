/*
 * Inspector-editable popup settings: size, offset, anchor, fade settings and per-label styles.
 * Hidden fields hold runtime position, strings and callback. Show(true) switches pos on and plays
 * the sound, and Show(false) does nothing.
 */
using UnityEngine;

#region helpers

[System.Serializable]
public class PopupStyleInfo
{
	public string hint;
	public GUIStyle style;
	public TextAnchor anchor;
	[HideInInspector]
	public Rect rect;
}

[System.Serializable]
public class PopupInfo
{
	public string id;
	public PopupType type;
	public Vector2 size;
	public RectOffset offset;
	public TextAnchor anchor;
	public PopupStyleInfo[] styles;
	public Direction fadeDirection;
	public float fadeSpeed = 2.0f;
	public float alphaBg = 0.7f;
	
	[HideInInspector]
	public UIpos pos;
	[HideInInspector]
	public string[] strings;
	[HideInInspector]
	public HUD.Show showFunction;

	public AudioClip sound;

	public void Show( bool _show )
	{
		if( _show )
		{
			pos.SetOnOff( true );
			Game.PlaySound(sound);
		}
	}
}

#endregion
