// Stand-in for Standard Assets' CrossPlatformInput: the joystick's axes, as the host sets them.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		public static float GetAxis (string name) => axes.TryGetValue (name, out float v) ? v : 0;
	}
}
