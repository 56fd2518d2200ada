/*
 * Selects the font set for the current language and publishes its fonts as static properties. Init
 * needs both a scene instance and locale characters, so it runs from Awake when SetLocaChars came
 * first, or from SetLocaChars once Awake has run. It then preloads the glyphs the language uses
 * into the font textures.
 */
using UnityEngine;

[System.Serializable]
public class FontSet
{
	public string id;
	public Font fontStd;
	public Font fontBold;
	public Font fontCounter;
}


public class FontManager : MonoBehaviour
{
	public static Font fontStd {get; protected set;}
	public static Font fontBold {get; protected set;}
	public static Font fontCounter {get; protected set;}

	
	private static FontManager instance;
	public FontSet[] fontsets;
	private static int activeSet;
	private static string locaChars;
	private static string fontID;

	
	private void Awake()
	{
		instance = this;

		if(!string.IsNullOrEmpty(locaChars))
		{
			Init();
		}
	}

	public static void SetLocaChars(string _chars, string _fontID)
	{
		locaChars = _chars;
		fontID = _fontID;
		
		if(instance != null)
		{
			Init();
		}
	}

	
	private static void Init()
	{
		if(string.IsNullOrEmpty(fontID))
		{
			Debug.LogError("FontManager Init(): fontID empty!");
		}
		// A missing fontID is only logged; the search below then finds no match and the first set
		// is used.
		if(instance.fontsets == null || instance.fontsets.Length < 1)
		{
			Debug.LogError("FontManager Init(): no fontsets!");
			return;
		}
		
		// look for matching id
		activeSet = 0;
		for(int i=0; i<instance.fontsets.Length; i++)
		{
			// With fontID "y" and sets with ids "x" and "y", activeSet becomes 1; with no match,
			// it stays 0.
			if(instance.fontsets[i].id.Equals(fontID))
			{
				activeSet = i;
				break;
			}
		}
		fontStd = instance.fontsets[activeSet].fontStd;
		fontBold = instance.fontsets[activeSet].fontBold;
		fontCounter = instance.fontsets[activeSet].fontCounter;

		// Standard and bold get the locale characters plus digits; the counter font gets only
		// digits.
		fontStd.RequestCharactersInTexture(locaChars+"0123456789");
		fontBold.RequestCharactersInTexture(locaChars + "0123456789");
		fontCounter.RequestCharactersInTexture("0123456789");
	}
	
	/// <summary>
	/// Any type other than bold or counter returns the standard font; all three are null until Init
	/// has run.
	/// </summary>
	public static Font GetFont(FontType _type)
	{
		switch(_type)
		{
		case FontType.bold:
			return fontBold;
		case FontType.counter:
			return fontCounter;
		default:
			return fontStd;
		}
	}

}
