// Stand-in for the game engine, which can't be had here: the host side that the engine's editor
// and player would be, used by example/ and the tests.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>
		/// The Resources folders that Resources.Load searches, in order.
		/// </summary>
		public static List<string> ResourceFolders
		{
			get { return Resources.folders; }
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static RuntimePlatform Platform
		{
			get { return Application.platform; }
			set { Application.platform = value; }
		}
	}
}
