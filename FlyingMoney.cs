/*
 * Draws coin amounts that drift in a straight line from posStart toward posEnd while fading out.
 * Show adds a FlyingCoin for a value. Each OnGUI pass moves every coin forward, draws its shadow,
 * text and coin icon inside a group placed along the line, and removes coins once their progress
 * reaches 1. Start must run before drawing, because it caches the offset and the label rects taken
 * from each style's margins and fixed size.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingMoney : MonoBehaviour
{
	
	public Vector2 posStart;
	public Vector2 posEnd;
	public Vector2 size;
	public float speed = 1.0f;
	
	public GUIStyle styleFont;
	public GUIStyle styleShadow;
	public GUIStyle styleCoin;
	
	private Vector2 posDiff;
	private Rect rectFont;
	private Rect rectShadow;
	private Rect rectCoin;
	
	private List<FlyingCoin> coins = new List<FlyingCoin>();
	
	void Start()
	{
		// This offset is computed once, so moving posStart or posEnd after Start does not change
		// the path.
		posDiff = posEnd - posStart;
		
		rectFont = new Rect(styleFont.margin.left, styleFont.margin.top, styleFont.fixedWidth, styleFont.fixedHeight);
		rectShadow = new Rect(styleShadow.margin.left, styleShadow.margin.top, styleShadow.fixedWidth, styleShadow.fixedHeight);
		rectCoin = new Rect(styleCoin.margin.left, styleCoin.margin.top, styleCoin.fixedWidth, styleCoin.fixedHeight);
		
		styleFont.font = FontManager.GetFont(FontType.Body);
		styleShadow.font = FontManager.GetFont(FontType.Body);
	}

	void OnGUI()
	{
		if (coins == null || coins.Count < 1) return;
		
		// Going backwards lets RemoveAt drop a coin without skipping the coin after it.
		for (int i = coins.Count - 1; i >= 0; i--)
		{
			// Progress grows by speed per second, so a coin lives about 1/speed seconds; at speed
			// 2 that is half a second. It grows in the repaint event only, as OnGUI runs for every event.
			if (Event.current.type == EventType.Repaint)
				coins[i].progress += Time.deltaTime * speed;
			if (coins[i].progress < 1)
			{
				// Example: with progress 0.5, posStart (100,200) and posEnd (300,0), the group
				// sits at (200,100).
				GUI.BeginGroup(new Rect(posStart.x + coins[i].progress * posDiff.x, posStart.y + coins[i].progress * posDiff.y, size.x, size.y));
				GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - coins[i].progress);
				GUI.Label(rectShadow, coins[i].value, styleShadow);
				GUI.Label(rectFont, coins[i].value, styleFont);
				GUI.Label(rectCoin, GUIContent.none, styleCoin);
				GUI.EndGroup();
				// Resetting the tint keeps later GUI drawing opaque.
				GUI.color = Color.white;
			}
			else
			{
				coins.RemoveAt(i);
			}
		}
	}
	
	public void Show(int _value) { coins.Add(new FlyingCoin(_value)); }
}
