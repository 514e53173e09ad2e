// Stand-in for the game engine, which can't be had here: the plain layout behind its GUI. An area
// or a window is an origin; a vertical group stacks its children downward, a horizontal one to the
// right; margins space them and a group's rect wraps its children and padding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal static class Layout
	{
		internal class Group
		{
			public bool horizontal;
			public bool area;
			public float x, y, width, height;
			public float areaX, areaY;
			public float contentX, contentY;
			public float availableWidth, availableHeight;
			public float cursor, extentWidth, extentHeight;
			public GUIStyle style;
			public int scrollId = -1;
		}

		internal class Window
		{
			public int id;
			public Rect rect;
			public Vector2 moved;
			public Vector2 content;
			public GUI.WindowFunction func;
			public GUIStyle style;
		}

		internal class ScrollState
		{
			public Vector2 content;
			public Vector2 view;
		}

		private static readonly GUIStyle plain = new GUIStyle();
		private static readonly Stack<Group> groups = new Stack<Group>();
		internal static readonly List<Window> windows = new List<Window>();
		internal static readonly HashSet<int> registered = new HashSet<int>();
		private static readonly Dictionary<int, ScrollState> scrolls = new Dictionary<int, ScrollState>();
		internal static readonly List<Drawn> record = new List<Drawn>();
		internal static Rect lastRect;
		internal static Window currentWindow;
		internal static int dragWindow = -1;
		internal static bool used;
		private static int controlId;
		private static int scrollCount;
		private static int hotControl = -1;
		private static int dragScroll = -1;
		private static bool dragScrollVertical;

		internal static Group Top
		{
			get { return groups.Peek(); }
		}

		/// <summary>
		/// Forgets the windows, scroll views, drags and drawing.
		/// </summary>
		internal static void Reset()
		{
			windows.Clear();
			registered.Clear();
			scrolls.Clear();
			record.Clear();
			dragWindow = -1;
			dragScroll = -1;
			hotControl = -1;
		}

		/// <summary>
		/// Starts one event's pass: the screen is the outermost area.
		/// </summary>
		internal static void BeginPass()
		{
			groups.Clear();
			groups.Push(new Group { area = true, width = Screen.width, height = Screen.height, availableWidth = Screen.width, availableHeight = Screen.height });
			controlId = 0;
			GUI.nextControlName = null;
			scrollCount = 0;
			used = false;
			currentWindow = null;
			if (Event.current.type == EventType.Repaint)
			{
				record.Clear();
			}
			if (Event.current.type == EventType.Layout)
			{
				registered.Clear();
			}
		}

		/// <summary>
		/// Calls each registered window's function with the window's rect as origin, front-most last.
		/// </summary>
		internal static void RunWindows()
		{
			foreach (Window window in windows.Where(n => registered.Contains(n.id)).ToList())
			{
				currentWindow = window;
				groups.Push(NewArea(window.rect, window.style, Top));
				Record("Window", window.rect, window.id.ToString());
				window.func(window.id);
				Group group = groups.Pop();
				RectOffset padding = Padding(window.style);
				window.content = new Vector2(group.extentWidth + padding.left + padding.right, group.extentHeight + padding.top + padding.bottom);
				currentWindow = null;
			}
			if (Event.current.type == EventType.MouseUp)
			{
				dragWindow = -1;
				dragScroll = -1;
				hotControl = -1;
			}
		}

		internal static Rect RegisterWindow(int id, Rect rect, GUI.WindowFunction func, GUIStyle style)
		{
			Window window = windows.FirstOrDefault(n => n.id == id);
			if (window == null)
			{
				window = new Window { id = id };
				windows.Add(window);
			}
			window.func = func;
			window.style = style;
			window.rect = new Rect(rect.x + window.moved.x, rect.y + window.moved.y, rect.width > 0 ? rect.width : window.content.x, rect.height > 0 ? rect.height : window.content.y);
			window.moved = Vector2.zero;
			registered.Add(id);
			return window.rect;
		}

		internal static void MoveWindow(int id, bool front)
		{
			Window window = windows.FirstOrDefault(n => n.id == id);
			if (window != null)
			{
				windows.Remove(window);
				windows.Insert(front ? windows.Count : 0, window);
			}
		}

		private static RectOffset Padding(GUIStyle style)
		{
			return (style ?? plain).padding;
		}

		private static RectOffset Margin(GUIStyle style)
		{
			return (style ?? plain).margin;
		}

		private static Group NewArea(Rect rect, GUIStyle style, Group parent)
		{
			RectOffset padding = Padding(style);
			Group area = new Group { area = true, style = style, x = rect.x + parent.areaX, y = rect.y + parent.areaY, width = rect.width, height = rect.height };
			area.areaX = area.x;
			area.areaY = area.y;
			area.contentX = area.x + padding.left;
			area.contentY = area.y + padding.top;
			area.availableWidth = rect.width - padding.left - padding.right;
			area.availableHeight = rect.height - padding.top - padding.bottom;
			return area;
		}

		internal static void BeginArea(Rect rect, GUIStyle style)
		{
			groups.Push(NewArea(rect, style, Top));
		}

		/// <summary>
		/// Where the next child of the current group goes, in screen coordinates, before margins.
		/// </summary>
		private static Vector2 Next(Group parent)
		{
			return parent.horizontal ? new Vector2(parent.contentX + parent.cursor, parent.contentY) : new Vector2(parent.contentX, parent.contentY + parent.cursor);
		}

		internal static void BeginGroup(bool horizontal, GUIStyle style)
		{
			style = style ?? plain;
			Group parent = Top;
			Vector2 next = Next(parent);
			Group group = new Group { horizontal = horizontal, style = style, areaX = parent.areaX, areaY = parent.areaY };
			group.x = next.x + style.margin.left;
			group.y = next.y + style.margin.top;
			group.contentX = group.x + style.padding.left;
			group.contentY = group.y + style.padding.top;
			group.availableWidth = (style.fixedWidth > 0 ? style.fixedWidth : parent.availableWidth - (group.x - parent.contentX) - style.margin.right) - style.padding.left - style.padding.right;
			group.availableHeight = (style.fixedHeight > 0 ? style.fixedHeight : parent.availableHeight - (group.y - parent.contentY) - style.margin.bottom) - style.padding.top - style.padding.bottom;
			groups.Push(group);
		}

		/// <summary>
		/// Closes the innermost open group, whatever its kind, and places it in its parent.
		/// </summary>
		internal static void End()
		{
			Group group = groups.Pop();
			if (group.area)
			{
				lastRect = new Rect(0, 0, group.width, group.height);
				return;
			}
			if (group.scrollId >= 0)
			{
				ScrollState state = scrolls[group.scrollId];
				state.content = new Vector2(group.extentWidth, group.extentHeight);
				Place(state.view.x, state.view.y, null);
				return;
			}
			GUIStyle style = group.style;
			float width = style.fixedWidth > 0 ? style.fixedWidth : group.extentWidth + style.padding.left + style.padding.right;
			float height = style.fixedHeight > 0 ? style.fixedHeight : group.extentHeight + style.padding.top + style.padding.bottom;
			Place(width, height, style);
		}

		/// <summary>
		/// A scroll view fills what its parent has left and shifts its content by the scroll
		/// position; a drag on its bars moves that position.
		/// </summary>
		internal static Vector2 BeginScrollView(Vector2 position, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			int id = scrollCount++;
			ScrollState state;
			if (!scrolls.TryGetValue(id, out state))
			{
				state = scrolls[id] = new ScrollState();
			}
			Group parent = Top;
			Vector2 next = Next(parent);
			state.view = new Vector2(Math.Max(0, parent.availableWidth - (next.x - parent.contentX)), Math.Max(0, parent.availableHeight - (next.y - parent.contentY)));
			Rect view = new Rect(next.x, next.y, state.view.x, state.view.y);
			bool vertical = alwaysShowVertical || state.content.y > state.view.y;
			bool horizontal = alwaysShowHorizontal || state.content.x > state.view.x;
			Event e = Event.current;
			if (e.type == EventType.MouseDown && GUI.enabled && !used)
			{
				if (vertical && e.mousePosition.x >= view.xMax - 12 && view.Contains(e.mousePosition))
				{
					dragScroll = id;
					dragScrollVertical = true;
				}
				else if (horizontal && e.mousePosition.y >= view.yMax - 12 && view.Contains(e.mousePosition))
				{
					dragScroll = id;
					dragScrollVertical = false;
				}
			}
			if (dragScroll == id && (e.type == EventType.MouseDown || e.type == EventType.MouseDrag))
			{
				used = true;
				if (dragScrollVertical)
				{
					position.y = Math.Clamp((e.mousePosition.y - view.y) / Math.Max(1, view.height), 0, 1) * Math.Max(0, state.content.y - state.view.y);
				}
				else
				{
					position.x = Math.Clamp((e.mousePosition.x - view.x) / Math.Max(1, view.width), 0, 1) * Math.Max(0, state.content.x - state.view.x);
				}
			}
			Record("ScrollView", new Rect(view.x, view.y, view.width, view.height), position.x + "," + position.y);
			Group group = new Group { scrollId = id, areaX = parent.areaX, areaY = parent.areaY, style = plain };
			group.x = next.x;
			group.y = next.y;
			group.contentX = next.x - position.x;
			group.contentY = next.y - position.y;
			group.availableWidth = state.view.x;
			group.availableHeight = state.view.y;
			groups.Push(group);
			return position;
		}

		/// <summary>
		/// Places a child of the given size and margins in the current group; returns its rect in
		/// screen coordinates and keeps it, in area coordinates, as the last rect.
		/// </summary>
		internal static Rect Place(float width, float height, GUIStyle style)
		{
			RectOffset margin = Margin(style);
			Group parent = Top;
			Vector2 next = Next(parent);
			Rect rect = new Rect(next.x + margin.left, next.y + margin.top, width, height);
			if (parent.horizontal)
			{
				parent.cursor += margin.left + width + margin.right;
				parent.extentWidth = parent.cursor;
				parent.extentHeight = Math.Max(parent.extentHeight, margin.top + height + margin.bottom);
			}
			else
			{
				parent.cursor += margin.top + height + margin.bottom;
				parent.extentHeight = parent.cursor;
				parent.extentWidth = Math.Max(parent.extentWidth, margin.left + width + margin.right);
			}
			lastRect = new Rect(rect.x - parent.areaX, rect.y - parent.areaY, width, height);
			return rect;
		}

		/// <summary>
		/// A control's size is its style's fixed size where set, else a rough size of its text from
		/// the font size: half the font size a character, and the font size and 6 a line.
		/// </summary>
		internal static Rect Place(string text, GUIStyle style)
		{
			style = style ?? plain;
			float fontSize = style.fontSize > 0 ? style.fontSize : 12;
			string[] lines = (text ?? "").Split('\n');
			float width = style.fixedWidth > 0 ? style.fixedWidth : (float)Math.Ceiling(lines.Max(n => n.Length) * fontSize / 2) + style.padding.left + style.padding.right;
			float height = style.fixedHeight > 0 ? style.fixedHeight : lines.Length * (fontSize + 6) + style.padding.top + style.padding.bottom;
			return Place(width, height, style);
		}

		internal static Rect Control(string kind, string text, GUIStyle style)
		{
			Rect rect = Place(text, style);
			Record(kind, rect, text);
			return rect;
		}

		/// <summary>
		/// True when the current event is of that kind, inside the rect, not taken by another
		/// control and the GUI is enabled; the event is then taken.
		/// </summary>
		internal static bool Takes(EventType type, Rect rect)
		{
			Event e = Event.current;
			if (e.type == type && !used && GUI.enabled && rect.Contains(e.mousePosition))
			{
				used = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// A text field takes keyboard focus on a mouse-down inside it, or through FocusControl of
		/// its name; typed characters go into the focused field, capped at maxLength.
		/// </summary>
		internal static string Text(string kind, string text, int maxLength, GUIStyle style)
		{
			text = text ?? "";
			Rect rect = Place(text, style);
			if (Focus(Takes(EventType.MouseDown, rect)) == GUI.keyboardControl)
			{
				Event e = Event.current;
				if (e.type == EventType.KeyDown && GUI.enabled)
				{
					foreach (char c in e.characters)
					{
						if (c == '\b')
						{
							text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
						}
						else if (maxLength < 0 || text.Length < maxLength)
						{
							text += c;
						}
					}
				}
			}
			Record(kind, rect, text);
			return text;
		}

		/// <summary>
		/// Gives the next control its id and the name SetNextControlName gave it. It takes keyboard
		/// focus when a text field is clicked, or when FocusControl asked for its name.
		/// </summary>
		internal static int Focus(bool clicked)
		{
			int id = controlId++;
			string name = GUI.nextControlName;
			GUI.nextControlName = null;
			if (clicked || (name != null && name == GUI.focusName))
			{
				GUI.keyboardControl = id;
				GUI.focusName = null;
			}
			if (GUI.keyboardControl == id)
			{
				GUI.keyboardControlName = name ?? "";
			}
			return id;
		}

		/// <summary>
		/// Takes the value under the pointer on a mouse-down inside the slider, and on a drag that
		/// began there; start is the value at its left or top.
		/// </summary>
		internal static float Slider(string kind, float value, float start, float end, GUIStyle style, bool horizontal)
		{
			Rect rect = Place("", style);
			Event e = Event.current;
			int id = Focus(false);
			if (Takes(EventType.MouseDown, rect))
			{
				hotControl = id;
			}
			if (hotControl == id && (e.type == EventType.MouseDown || e.type == EventType.MouseDrag))
			{
				used = true;
				float t = horizontal ? (e.mousePosition.x - rect.x) / Math.Max(1, rect.width) : (e.mousePosition.y - rect.y) / Math.Max(1, rect.height);
				value = start + Math.Clamp(t, 0, 1) * (end - start);
			}
			Record(kind, rect, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}

		internal static void Record(string kind, Rect rect, string text)
		{
			if (Event.current.type == EventType.Repaint)
			{
				record.Add(new Drawn { Kind = kind, Rect = rect, Text = text ?? "", Enabled = GUI.enabled });
			}
		}
	}
}
