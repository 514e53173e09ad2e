// Stand-in for the game engine, which can't be had here: its immediate-mode GUI, drawn plainly
// as rects with no pixels. Each control and group gets its rect from a plain layout as it is
// called; what the last Repaint drew is kept for the host (EngineHost.Record).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// One thing that a Repaint drew: its kind, its rect in screen coordinates, and its text, value,
	/// checked state or texture size.
	/// </summary>
	public class Drawn
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public bool Enabled;

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}", Kind, Rect.x, Rect.y, Rect.width, Rect.height, Text);
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin;
		public static bool enabled = true;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static int depth;

		internal static string nextControlName;
		internal static string focusName;
		internal static int keyboardControl = -1;
		internal static string keyboardControlName = "";
		internal static int focusedWindow = -1;

		/// <summary>
		/// Names the next control, so that FocusControl and GetNameOfFocusedControl know it.
		/// </summary>
		public static void SetNextControlName(string name)
		{
			nextControlName = name;
		}

		/// <summary>
		/// The control of that name takes keyboard focus when it is next drawn.
		/// </summary>
		public static void FocusControl(string name)
		{
			focusName = name;
		}

		public static string GetNameOfFocusedControl()
		{
			return keyboardControlName;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Layout.Record("Texture", new Rect(position.x + Layout.Top.areaX, position.y + Layout.Top.areaY, position.width, position.height), image.width + "x" + image.height);
		}

		public static void BringWindowToFront(int windowID)
		{
			Layout.MoveWindow(windowID, true);
		}

		public static void BringWindowToBack(int windowID)
		{
			Layout.MoveWindow(windowID, false);
		}

		public static void FocusWindow(int windowID)
		{
			focusedWindow = windowID;
		}

		public static void UnfocusWindow()
		{
			focusedWindow = -1;
		}

		/// <summary>
		/// Moves the window being drawn by the pointer's movement, in a drag that began inside it.
		/// </summary>
		public static void DragWindow()
		{
			Layout.Window window = Layout.currentWindow;
			Event e = Event.current;
			if (window == null || !enabled)
			{
				return;
			}
			if (e.type == EventType.MouseDown && !Layout.used && window.rect.Contains(e.mousePosition))
			{
				Layout.dragWindow = window.id;
				Layout.used = true;
			}
			else if (e.type == EventType.MouseDrag && Layout.dragWindow == window.id)
			{
				window.rect.x += e.delta.x;
				window.rect.y += e.delta.y;
				window.moved.x += e.delta.x;
				window.moved.y += e.delta.y;
			}
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect, GUIStyle style)
		{
			Layout.BeginArea(screenRect, style);
		}

		public static void EndArea()
		{
			Layout.End();
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
			Layout.BeginGroup(false, null);
		}

		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
		{
			Layout.BeginGroup(false, style);
		}

		public static void EndVertical()
		{
			Layout.End();
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			Layout.BeginGroup(true, null);
		}

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options)
		{
			Layout.BeginGroup(true, style);
		}

		public static void EndHorizontal()
		{
			Layout.End();
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options)
		{
			return Layout.BeginScrollView(scrollPosition, alwaysShowHorizontal, alwaysShowVertical);
		}

		public static void EndScrollView()
		{
			Layout.End();
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Label(text, null, options);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Layout.Control("Label", text, style);
		}

		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			Rect rect = Layout.Place(style != null && style.fixedWidth > 0 ? style.fixedWidth : image.width, style != null && style.fixedHeight > 0 ? style.fixedHeight : image.height, style);
			Layout.Record("Image", rect, image.width + "x" + image.height);
		}

		/// <summary>
		/// True when the button is released over it.
		/// </summary>
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Rect rect = Layout.Control("Button", text, style);
			Layout.Focus(false);
			return Layout.Takes(EventType.MouseUp, rect);
		}

		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return TextField(text, -1, style, options);
		}

		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
		{
			return Layout.Text("TextField", text, maxLength, style);
		}

		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return TextArea(text, -1, style, options);
		}

		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
		{
			return Layout.Text("TextArea", text, maxLength, style);
		}

		/// <summary>
		/// Flips on a mouse-down inside it.
		/// </summary>
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Rect rect = Layout.Place(text, style);
			Layout.Focus(false);
			if (Layout.Takes(EventType.MouseDown, rect))
			{
				value = !value;
			}
			Layout.Record("Toggle", rect, (value ? "checked " : "unchecked ") + text);
			return value;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			return Layout.Slider("HorizontalSlider", value, leftValue, rightValue, slider, true);
		}

		/// <summary>
		/// topValue sits at the top of the slider.
		/// </summary>
		public static float VerticalSlider(float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			return Layout.Slider("VerticalSlider", value, topValue, bottomValue, slider, false);
		}

		public static void Space(float pixels)
		{
			if (Layout.Top.horizontal)
			{
				Layout.Place(pixels, 0, null);
			}
			else
			{
				Layout.Place(0, pixels, null);
			}
		}

		/// <summary>
		/// Registers the window; its function is called after OnGUI returns, in each event of the
		/// frame. Returns its rect, moved by any drag since the last call, sized by its content
		/// where no size is given.
		/// </summary>
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return Layout.RegisterWindow(id, screenRect, func, style);
		}
	}

	public static class GUILayoutUtility
	{
		/// <summary>
		/// The rect of the last control or group, in the coordinates of the current area or window.
		/// </summary>
		public static Rect GetLastRect()
		{
			return Layout.lastRect;
		}
	}
}
