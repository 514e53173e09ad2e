// Stand-in for the game engine, which can't be had here: GUI styles and skins.
namespace UnityEngine
{
	/// <summary>
	/// Holds GUI style, style-state and skin fields that can be set and copied; unlike Unity's
	/// GUIStyle, which also has active, focus, border and overflow among others, these styles carry
	/// only the members declared here.
	/// </summary>
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		public GUIStyleState()
		{
		}

		public GUIStyleState(GUIStyleState other)
		{
			background = other.background;
			textColor = other.textColor;
		}
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth;
		public bool stretchHeight;
		public bool wordWrap;
		public TextClipping clipping;
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;

		public GUIStyle()
		{
		}

		/// <summary>
		/// Copies the states and offsets too, so the copy shares none of them with the original.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = new GUIStyleState(other.normal);
			hover = new GUIStyleState(other.hover);
			onNormal = new GUIStyleState(other.onNormal);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
			wordWrap = other.wordWrap;
			clipping = other.clipping;
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
		}
	}

	/// <summary>
	/// A new skin: every style empty, as in a new skin of the engine.
	/// </summary>
	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle toggle = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
		public GUIStyle verticalSlider = new GUIStyle();
		public GUIStyle verticalSliderThumb = new GUIStyle();
		public GUIStyle scrollView = new GUIStyle();
		public GUIStyle horizontalScrollbar = new GUIStyle();
		public GUIStyle horizontalScrollbarThumb = new GUIStyle();
		public GUIStyle horizontalScrollbarLeftButton = new GUIStyle();
		public GUIStyle horizontalScrollbarRightButton = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
		public GUIStyle verticalScrollbarUpButton = new GUIStyle();
		public GUIStyle verticalScrollbarDownButton = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUILayoutOption
	{
	}

	/// <summary>
	/// Has no members in this stub, unlike Unity's GUIContent, which carries text, an image and a
	/// tooltip.
	/// </summary>
	public class GUIContent
	{
	}
}
