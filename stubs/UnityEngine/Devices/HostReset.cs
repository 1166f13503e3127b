// Stands in for Unity's fresh start of the device and render state: Host.Reset puts it back for the next test.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static partial class Host
	{
		static partial void ResetHook()
		{
			Input.Reset();
			// The desktop platform, until a start (Player/Program.cs) plays the phone.
			Application.platform = RuntimePlatform.LinuxPlayer;
			Screen.width = 1920;
			Screen.height = 1080;
			Handheld.vibrateCount = 0;
			RenderTexture.active = null;
			EventSystem.current = null;
		}
	}
}
