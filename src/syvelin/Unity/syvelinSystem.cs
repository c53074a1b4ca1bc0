using UnityEngine;

namespace syvelin.Unity
{
	// The app's system settings that the settings page changes: the frame rate (power consumption).
	public static class syvelinSystem
	{
		public static int frameRate
		{
			get { return Application.targetFrameRate; }
			set
			{
				Application.targetFrameRate = value;
				syvelin.Unity.Gui.System.frameRate = value;
			}
		}
	}
}
