using UnityEngine;

public class GameSettings : MonoBehaviour {
	public static bool Controller;
	public static int ControllerType;

	void Awake ()
	{
		if (Input.GetJoystickNames().Length > 0 || SocialSystemToggle.AirConsole) {
			Controller = true;
		}

		ChangeControllerType(PlayerPrefs.GetInt("Controller Type", 0) - ControllerType);
	}
	
	void Update () 
	{
		// Console platforms and AirConsole force controller mode every frame; elsewhere a stick
		// push of 0.6 or more, or Submit, switches to it.
		if(!Controller && ((Input.GetAxis("Horizontal") >= 0.6f || Input.GetAxis("Horizontal") <= -0.6f || Input.GetAxis("Vertical") >= 0.6f || Input.GetAxis("Vertical") <= -0.6f || Input.GetButtonDown("Submit")) && !SocialSystemToggle.AirConsole || (SocialSystemToggle.AirConsole || Application.isConsolePlatform)))
		{
			Controller = true;
			Cursor.visible = false;
		}
		else if(Controller && !SocialSystemToggle.AirConsole && !Application.isConsolePlatform && (Input.GetAxis("Mouse X") >= 0.6f || Input.GetAxis("Mouse X") <= -0.6f || Input.GetMouseButtonDown(0)))
		{
			Controller = false;
			Cursor.visible = true;
		}
	}

	/// <summary>
	/// The value is added as a step, not set; Awake passes the stored value less the current type, so
	/// the saved type is restored on every scene load. The range wraps 0..2, e.g. 2 + 1 gives 0.
	/// </summary>
	public static void ChangeControllerType(int change)
	{
		ControllerType += change;
		if(ControllerType < 0)
		{
			ControllerType = 2;
		}

		if(ControllerType > 2)
		{
			ControllerType = 0;
		}

		if(SocialSystemToggle.XboxLive)
		{
			ControllerType = 2;
		}

		PlayerPrefs.SetInt("Controller Type", ControllerType);
	}
}
