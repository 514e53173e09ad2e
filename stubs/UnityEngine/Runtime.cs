// Stand-in for the game engine, which can't be had here: the screen, the platform, scene loading,
// components and their messages, the cursor, input and the GUI event.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; internal set; } = 800;
		public static int height { get; internal set; } = 600;
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Each scene asked for, as "name method", for the host.
		/// </summary>
		internal static readonly List<string> scenes = new List<string>();

		public static void LoadLevel(string name)
		{
			scenes.Add(name + " LoadLevel");
		}

		public static void LoadLevelAsync(string name)
		{
			scenes.Add(name + " LoadLevelAsync");
		}

		public static void LoadLevelAdditive(string name)
		{
			scenes.Add(name + " LoadLevelAdditive");
		}

		public static void LoadLevelAdditiveAsync(string name)
		{
			scenes.Add(name + " LoadLevelAdditiveAsync");
		}
	}

	public class MonoBehaviour : Object
	{
		/// <summary>
		/// Calls this component's method of that name that takes one parameter, whatever its access.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name == methodName && method.GetParameters().Length == 1)
					{
						method.Invoke(this, new object[] { value });
						return;
					}
				}
			}
			Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public static class Cursor
	{
		internal static Texture2D current;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
		{
			current = texture;
		}
	}

	public struct Touch
	{
		/// <summary>
		/// Origin bottom left, as the pointer's.
		/// </summary>
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		/// <summary>
		/// The pointer, origin bottom left.
		/// </summary>
		public static Vector2 mousePosition { get; internal set; }
		internal static readonly HashSet<int> mouseButtons = new HashSet<int>();
		internal static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
		internal static readonly HashSet<string> buttons = new HashSet<string>();
		internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
		internal static readonly List<Touch> touches = new List<Touch>();

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return mouseButtons.Contains(button);
		}

		/// <summary>
		/// True only in the frame the button went down.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return mouseButtonsDown.Contains(button);
		}

		public static bool GetButton(string buttonName)
		{
			return buttons.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonsDown.Contains(buttonName);
		}
	}

	public class Event
	{
		public static Event current { get; internal set; } = new Event();

		public EventType type = EventType.Layout;
		/// <summary>
		/// The pointer, origin top left.
		/// </summary>
		public Vector2 mousePosition;
		internal Vector2 delta;
		internal string characters = "";
	}
}
