using UnityEngine;

public class GuiScaling : MonoBehaviour
{
	static GuiScaling instance;

	/// <summary>
	/// Stores the real width of the device on which the application is running
	/// </summary>
	public static float realWidth { get; protected set; }
	/// <summary>
	/// Stores the real height of the device on which the application is running
	/// </summary>
	public static float realHeight { get; protected set; }

	/// <summary>
	/// Stores the screen rect with real dimensions (realWidth, realHeight)
	/// </summary>
	public static Rect realScreenRect { get; protected set; }

	/// <summary>
	/// Stores the length of diagonal of the screen with real dimensions (realWidth, realHeight), used to define touch sensitivity  
	/// </summary>
	public static float realDiagonal { get; protected set; }

	/// <summary>
	/// Stores the scaled width of the device upon which the application is running. 
	/// </summary>
	public static float scaledWidth { get; protected set; }
	/// <summary>
	/// Stores the scaled height of the device upon which thee application is running. 
	/// </summary>
	public static float scaledHeight { get; protected set; }

	/// <summary>
	/// Stores the length of diagonal of the screen with scaled dimensions (scaledWidth, scaledHeight), used to define touch sensitivity
	/// </summary>
	public static float scaledDiagonal { get; protected set; }

	/// <summary>
	/// Stores screen rect with the scaled dimensions 
	/// </summary>
	public static Rect scaledScreenRect { get; protected set; }

	/// <summary>
	/// This rect determines the place of control panel 
	/// </summary>
	public static Rect scaledScreenSquare { get; protected set; }

	/// <summary>
	/// Stores comparison factor to determine the position of objects on the device screen
	/// </summary>
	public static float factor { get; protected set; }

	/// <summary>
	/// Stores the comparison matrix for GUI class 
	/// </summary>
	public static Matrix4x4 matrix { get; protected set; }


	public void Awake()
	{
		// Only the first instance sets the static values; later ones remove themselves.
		if (instance != null) { Destroy(this); return; }
		
		instance = this;
///Define real screen width & height
		if (Screen.width > Screen.height)
		{
			realWidth = Screen.width;
			realHeight = Screen.height;
		}
		else
		{ //if we have currently the portrait orientation, swap width and height
			realWidth = Screen.height;
			realHeight = Screen.width;
		}
///Define comparison factor, depending of device screen width & height
		factor =  realHeight / 768f <= realWidth / 1024f ? realHeight / 768f : realWidth / 1024f ;
		
		// With that example the scaled screen is about 1365x768, so the shorter scaled side is
		// never below 768 and the longer never below 1024.
		scaledWidth = realWidth / factor;
		scaledHeight = realHeight / factor;
///Define comparison matrix depending on comparison factor
		matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(factor, factor, 1) );
///Define scaled screen rect
		scaledScreenRect = new Rect(0, 0, scaledWidth, scaledHeight);
///Define control panel position
		scaledScreenSquare = new Rect((scaledWidth - scaledHeight) * 0.5f, 0.0f, scaledHeight, scaledHeight);

		scaledDiagonal = Mathf.Sqrt( scaledWidth * scaledWidth + scaledHeight * scaledHeight );
		realDiagonal = Mathf.Sqrt( realWidth * realWidth + realHeight * realHeight );
		realScreenRect = new Rect( 0, 0, realWidth, realHeight );
	}
	
	/// <summary>
	/// _pos is in real pixels with y counted from the bottom, as touch input reports it; it is
	/// flipped and divided by factor to compare with a GUI rect in scaled units. Edges count as
	/// inside.
	/// </summary>
	public static bool IsFingerInScaledRect( Vector2 _pos, Rect _rect )
	{
		Vector2 convertedPos = new Vector2( _pos.x / factor - _rect.x, (realHeight - _pos.y) / factor - _rect.y );
		if (convertedPos.x < 0 || convertedPos.x > _rect.width) return false;
		if (convertedPos.y < 0 || convertedPos.y > _rect.height) return false;
		return true;  
	}

	/// <summary>
	/// Drawing done between SetScaling(true) and SetScaling(false) uses scaled units.
	/// </summary>
	public static void SetScaling( bool _set )
	{
		GUI.matrix = _set ? matrix : Matrix4x4.identity;
	}
	
	/// <summary>
	/// A zero or negative width or height means full scaled screen size; a zero or negative x or y
	/// centres the rect on that axis.
	/// </summary>
	public static Rect CreateRectScaled(float _x, float _y, float _width, float _height)
	{
		Rect result = new Rect();
		result.width = _width > 0  ? _width  : scaledWidth;
		result.height = _height > 0  ? _height : scaledHeight;
		result.x = _x > 0  ? _x : (scaledWidth - result.width) * 0.5f;
		result.y = _y > 0  ? _y : (scaledHeight - result.height) * 0.5f;
		return result;
	}
}
