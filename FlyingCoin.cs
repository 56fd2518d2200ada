/*
 * Stores a coin gain as "+N" text and a progress value that starts at zero.
 */
using UnityEngine;

public class FlyingCoin
{
	public string value;
	public float progress;
	
	public FlyingCoin(int _value)
	{
		value = "+" + _value.ToString();
		progress = 0f;
	}
}
