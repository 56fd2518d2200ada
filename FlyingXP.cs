/*
 * Shows an XP number that slides by way over duration seconds, fades out in its second half, then
 * destroys its GameObject. Call Setup first. It ignores _startPos and centres the label at 30% of
 * the scaled height.
 */
using UnityEngine;

public class FlyingXP : MonoBehaviour
{
	string text;
	float counter;
	Vector2 startPos;
	float way;
	float duration;
	GUIStyle style;

	public void Setup( int _value, Vector2 _startPos, float _way, float _duration, GUIStyle _style )
	{
		text = _value.ToString();
		way = _way;
		duration = _duration;
		style = _style;
		startPos.Set( (GuiScaling.scaledWidth - style.fixedWidth) * 0.5f, GuiScaling.scaledHeight * 0.3f );
		useGUILayout = false;
	}

	void Update()
	{
		counter += Time.deltaTime;
		if (counter >= duration) Destroy(gameObject);
	}
	
	void OnGUI()
	{
		GUI.depth = 10;
		Color tmpColor = GUI.color;
		if (counter > 0.5f*duration)
			GUI.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, 1.0f - (counter - 0.5f*duration) / (0.5f*duration));
		GuiScaling.SetScaling( true );
		GUI.Label(new Rect(startPos.x, startPos.y + way * (counter / duration), style.fixedWidth, style.fixedHeight), text, style);
		GuiScaling.SetScaling( false );
		GUI.color = tmpColor;
	}
}
