// Stand-in for the game engine, which can't be had here: the host side that the engine's player
// would be, used by example/ and the tests. It sets the screen, the platform and the Resources
// folders, feeds the pointer, buttons, keys and touches, runs frames as the engine does, and
// reads back what was drawn, the scenes asked for and the cursor.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		private static readonly List<Event> pending = new List<Event>();
		private static Vector2 pointer;
		private static DateTime lastFrame = DateTime.MinValue;

		/// <summary>
		/// The Resources folders that Resources.Load searches, in order.
		/// </summary>
		public static List<string> ResourceFolders
		{
			get { return Resources.folders; }
		}

		public static RuntimePlatform Platform
		{
			get { return Application.platform; }
			set { Application.platform = value; }
		}

		/// <summary>
		/// What the last Repaint drew, in order.
		/// </summary>
		public static IReadOnlyList<Drawn> Record
		{
			get { return Layout.record; }
		}

		/// <summary>
		/// Each scene asked for, as "name method", oldest first.
		/// </summary>
		public static List<string> Scenes
		{
			get { return Application.scenes; }
		}

		public static Texture2D Cursor
		{
			get { return UnityEngine.Cursor.current; }
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>
		/// Forgets the GUI's windows, scroll views, focus, drawing, input, scenes and cursor.
		/// </summary>
		public static void Reset()
		{
			Layout.Reset();
			GUI.keyboardControl = -1;
			GUI.keyboardControlName = "";
			GUI.focusName = null;
			GUI.focusedWindow = -1;
			pending.Clear();
			pointer = Vector2.zero;
			Input.mousePosition = Vector2.zero;
			Input.mouseButtons.Clear();
			Input.buttons.Clear();
			Application.scenes.Clear();
			UnityEngine.Cursor.current = null;
			Application.platform = RuntimePlatform.LinuxPlayer;
		}

		/// <summary>
		/// The focused window's id, or -1.
		/// </summary>
		public static int FocusedWindow
		{
			get { return GUI.focusedWindow; }
		}

		/// <summary>
		/// The window ids, front-most last.
		/// </summary>
		public static List<int> WindowOrder
		{
			get { return Layout.windows.ConvertAll(n => n.id); }
		}

		/// <summary>
		/// Moves the pointer; x and y are GUI coordinates, origin top left.
		/// </summary>
		public static void MoveMouse(float x, float y)
		{
			pointer = new Vector2(x, y);
			Input.mousePosition = new Vector2(x, Screen.height - y);
		}

		public static void MouseDown(int button = 0)
		{
			Input.mouseButtons.Add(button);
			Input.mouseButtonsDown.Add(button);
			pending.Add(new Event { type = EventType.MouseDown });
		}

		public static void MouseUp(int button = 0)
		{
			Input.mouseButtons.Remove(button);
			pending.Add(new Event { type = EventType.MouseUp });
		}

		/// <summary>
		/// Moves the pointer with the button held.
		/// </summary>
		public static void Drag(float x, float y)
		{
			Vector2 from = pointer;
			MoveMouse(x, y);
			pending.Add(new Event { type = EventType.MouseDrag, delta = new Vector2(x - from.x, y - from.y) });
		}

		public static void Type(string text)
		{
			pending.Add(new Event { type = EventType.KeyDown, characters = text });
		}

		/// <summary>
		/// Presses or releases an input-manager button.
		/// </summary>
		public static void Button(string name, bool down)
		{
			if (down)
			{
				Input.buttons.Add(name);
				Input.buttonsDown.Add(name);
			}
			else
			{
				Input.buttons.Remove(name);
			}
		}

		/// <summary>
		/// A touch for the next frame; x and y are GUI coordinates, origin top left.
		/// </summary>
		public static void Touch(float x, float y, TouchPhase phase)
		{
			MoveMouse(x, y);
			Input.touches.Add(new Touch { position = Input.mousePosition, phase = phase });
		}

		/// <summary>
		/// Runs one frame as the engine does: Update, then OnGUI for Layout, for each pending input
		/// event, then Layout and Repaint; each OnGUI is followed by the registered windows. Each
		/// frame starts at least 25 ms after the previous one's last OnGUI.
		/// </summary>
		public static void RunFrame(MonoBehaviour behaviour)
		{
			TimeSpan wait = lastFrame.AddMilliseconds(25) - DateTime.Now;
			if (wait > TimeSpan.Zero)
			{
				Thread.Sleep(wait);
			}
			Call(behaviour, "Update");
			List<Event> events = new List<Event> { new Event { type = EventType.Layout } };
			events.AddRange(pending);
			events.Add(new Event { type = EventType.Layout });
			events.Add(new Event { type = EventType.Repaint });
			pending.Clear();
			foreach (Event e in events)
			{
				e.mousePosition = pointer;
				Event.current = e;
				Layout.BeginPass();
				Call(behaviour, "OnGUI");
				Layout.RunWindows();
			}
			lastFrame = DateTime.Now;
			Input.mouseButtonsDown.Clear();
			Input.buttonsDown.Clear();
			Input.touches.Clear();
		}

		private static void Call(MonoBehaviour behaviour, string name)
		{
			MethodInfo method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
			if (method != null)
			{
				try
				{
					method.Invoke(behaviour, null);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}
}
