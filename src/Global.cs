using UnityEngine;

/// <summary>
/// App-wide settings: the base screen in pixels and the platform flags.
/// </summary>
public static class Global {

	public static bool isEditor;
	public static bool isAndroid;
	public static bool isIPhone;

	public static bool isAnnotation;
	// true: energy is in play beside production.
	public static bool isTwoParamater = true;

	public const float BaseScreenWidth = 500f;
	public const float BaseScreenHeight = 888f;
	public const float PixelToUnits = 100f;
	public const float TopZ = -100f;
	public const float BottomZ = 100f;
	public const float BaseTopLeftX = -BaseScreenWidth / 2 / PixelToUnits;
	public const float BaseTopLeftY = BaseScreenHeight / 2 / PixelToUnits;

	public static void Init () {
		isEditor = Application.isEditor;
		isAndroid = Application.platform == RuntimePlatform.Android;
		isIPhone = Application.platform == RuntimePlatform.IPhonePlayer;
	}
}
