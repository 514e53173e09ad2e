/*
 * Static helpers that serve an HTML-like UI tree drawn with Unity. Texture helpers build solid,
 * tinted or downscaled Texture2D objects. Parsing helpers turn colour names, hex codes and
 * alignment words into Unity values, and strip comments from source text. Tree helpers walk
 * HTMLElement parents and children recursively. They assign containers, pass inherited event
 * handler names down, add an innertext child, shift z-order, and copy visibility or enabled state
 * onto children. Unknown colour or alignment input never throws: it falls back to Color.clear or
 * UpperCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class Util
{
	/// <summary>
	/// Divisor used by UpdateGuiSkin to shrink skin textures; at 2 each side is halved.
	/// </summary>
	internal static float scalingFactor = 2f;

	internal static Texture2D MakeTex(int width, int height, Color col)
	{
		// Builds a solid texture by filling every pixel with col, then calling Apply to upload the
		// pixel data.
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = col;
		}
		Texture2D result = new Texture2D(width, height);
		result.SetPixels(pixels);
		result.Apply();
		return result;
	}

	internal static Texture2D ColorTex(Texture2D texture, Color col)
	{
		// A null texture gives a 100x100 texture in col with alpha forced to 1. Otherwise each
		// pixel is multiplied component-wise by col, so white (1,1,1,1) leaves pixels unchanged.
		if (texture != null)
		{
			Color[] pixels = texture.GetPixels();
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] *= col;
			}
			Texture2D result = new Texture2D(texture.width, texture.height);
			result.SetPixels(pixels);
			result.Apply();
			return result;
		}
		else
		{
			return MakeTex(100, 100, new Color(col.r, col.g, col.b, 1f));
		}
	}

	internal static Color HexToColor(string hexColor)
	{
		// Input starting with "#" after trimming is parsed as hex. Anything else is matched as a
		// name, ignoring case, and an unrecognised name returns Color.clear.
		if (hexColor.Trim().StartsWith("#"))
		{
			return HexToColorAux(hexColor);
		}
		switch (hexColor.ToLower())
		{
			case "black":
			{
				return Color.black;
			}
			case "blue":
			{
				return Color.blue;
			}
			case "clear":
			{
				return Color.clear;
			}
			case "cyan":
			{
				return Color.cyan;
			}
			case "gray":
			{
				return Color.gray;
			}
			case "green":
			{
				return Color.green;
			}
			case "grey":
			{
				return Color.grey;
			}
			case "magenta":
			{
				return Color.magenta;
			}
			case "red":
			{
				return Color.red;
			}
			case "white":
			{
				return Color.white;
			}
			case "yellow":
			{
				return Color.yellow;
			}
			case "gold":
			{
				return HexToColorAux("#ffd700");
			}
			case "pink":
			{
				return HexToColorAux("#ff69b4");
			}
			case "purple":
			{
				return HexToColorAux("#551a8b");
			}
			case "brown":
			{
				return HexToColorAux("#a52a2a");
			}
			case "lime":
			{
				return HexToColorAux("#32cd32");
			}
			case "orange":
			{
				return HexToColorAux("#ffa500");
			}
			case "salmon":
			{
				return HexToColorAux("#fa8072");
			}
			case "chocolate":
			{
				return HexToColorAux("#d2691e");
			}
			case "olive":
			{
				return HexToColorAux("#979735");
			}
			case "camel":
			{
				return HexToColorAux("#C19A6B");
			}
			case "desert":
			{
				return HexToColorAux("#C19A6B");
			}
			case "amber":
			{
				return HexToColorAux("#FFBF00");
			}
			case "coral":
			{
				return HexToColorAux("#FF7F50");
			}
			case "violet":
			{
				return HexToColorAux("#7F00FF");
			}
			case "maroon":
			{
				return HexToColorAux("#800000");
			}
			case "transparent":
			{
				return new Color(0, 0, 0, 0);
			}
		}
		return Color.clear;
	}

	private static Color HexToColorAux(string hexColor)
	{
		// Every "#" is removed before the length check.
		if (hexColor.IndexOf('#') != -1)
		{
			hexColor = hexColor.Replace("#", "");
		}
		int red = 0;
		int green = 0;
		int blue = 0;
		// Six digits give two per channel. Three digits are doubled, so "#f80" reads ff, 88 and
		// 00, which gives 255, 136 and 0. Those become about 1, 0.533 and 0 after scaling by
		// 1/255. Any other length leaves all channels at 0, so the result is black. Non-hex digits
		// make int.Parse throw.
		if (hexColor.Length == 6)
		{
			red = int.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			green = int.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			blue = int.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
		}
		else if (hexColor.Length == 3)
		{
			red = int.Parse(hexColor[0] + string.Empty + hexColor[0], System.Globalization.NumberStyles.AllowHexSpecifier);
			green = int.Parse(hexColor[1] + string.Empty + hexColor[1], System.Globalization.NumberStyles.AllowHexSpecifier);
			blue = int.Parse(hexColor[2] + string.Empty + hexColor[2], System.Globalization.NumberStyles.AllowHexSpecifier);
		}
		float r = red * (1f / 255f);
		float g = green * (1f / 255f);
		float b = blue * (1f / 255f);
		// The three-argument Color constructor sets alpha to 1, so hex colours are always opaque.
		return new Color(r, g, b);
	}

	internal static TextAnchor AlignmentPosition(string value)
	{
		// Matching is case-sensitive. Single words such as "left" mean middle-row positions, and
		// any value not listed falls back to UpperCenter.
		switch (value)
		{
			case "center":
			{
				return TextAnchor.MiddleCenter;
			}
			case "left":
			{
				return TextAnchor.MiddleLeft;
			}
			case "right":
			{
				return TextAnchor.MiddleRight;
			}
			case "upper":
			{
				return TextAnchor.UpperCenter;
			}
			case "middle":
			{
				return TextAnchor.MiddleCenter;
			}
			case "lower":
			{
				return TextAnchor.LowerCenter;
			}
			case "lower-center":
			{
				return TextAnchor.LowerCenter;
			}
			case "lower-left":
			{
				return TextAnchor.LowerLeft;
			}
			case "lower-right":
			{
				return TextAnchor.LowerRight;
			}
			case "middle-center":
			{
				return TextAnchor.MiddleCenter;
			}
			case "middle-left":
			{
				return TextAnchor.MiddleLeft;
			}
			case "middle-right":
			{
				return TextAnchor.MiddleRight;
			}
			case "upper-center":
			{
				return TextAnchor.UpperCenter;
			}
			case "upper-left":
			{
				return TextAnchor.UpperLeft;
			}
			case "upper-right":
			{
				return TextAnchor.UpperRight;
			}
		}
		return TextAnchor.UpperCenter;
	}

	internal static HTMLElement GetContainer(HTMLElement htmlElement)
	{
		// Walks up the parent chain to the nearest BODY or DIV, or to the root when neither is
		// found; the element itself counts if it qualifies.
		if (htmlElement.tagByte == TAGS.BODY || htmlElement.tagByte == TAGS.DIV || htmlElement.Parent == null)
		{
			return htmlElement;
		}
		else
		{
			return GetContainer(htmlElement.Parent);
		}
	}

	internal static void SetContainer(HTMLElement container, HTMLElement htmlElement = null)
	{
		if (htmlElement == null)
		{
			htmlElement = container;
		}
		// Gives container to every descendant, depth first. A BODY, absolutely positioned or
		// draggable child is skipped along with its whole subtree, so those branches keep their
		// own container.
		foreach (HTMLElement current in htmlElement.childs)
		{
			if (current.tagByte != TAGS.BODY && !current.positionAbsolute && !current.Draggable)
			{
				current.Container = container;
				Util.SetContainer(container, current);
			}
		}
	}

	internal static string RemoveComments(string text)
	{
		int start;
		int end;
		// Line comments are cut from "//" up to, but not including, the next "\r". If no "\r"
		// follows, that comment and any later ones are left in place.
		while (text.Contains("//"))
		{
			start = text.IndexOf("//");
			if (start <= -1)
			{
				break;
			}
			end = text.IndexOf("\r", start);
			if (end <= -1)
			{
				break;
			}
			text = text.Remove(start, end - start);
		}
		while (text.Contains("/*"))
		{
			start = text.IndexOf("/*");
			if (start <= -1)
			{
				break;
			}
			end = text.IndexOf("*/", start);
			if (end <= -1)
			{
				break;
			}
			text = text.Remove(start, end - start + 2);
		}
		while (text.Contains("<!--"))
		{
			start = text.IndexOf("<!--");
			if (start <= -1)
			{
				break;
			}
			end = text.IndexOf("-->", start);
			if (end <= -1)
			{
				break;
			}
			// The 3 covers the closing "-->". An unclosed "<!--" stops the loop and stays in the
			// text.
			text = text.Remove(start, end - start + 3);
		}
		return text;
	}

	internal static string DecodeHtml(string text)
	{
		// Only &lt; and &gt; are decoded; other entities pass through unchanged.
		return text.Replace("&lt;", "<").Replace("&gt;", ">");
	}

	internal static void SetChildEvents(HTMLElement htmlElement)
	{
		// A child with no handler of its own gets the parent's handler name in the matching *Child
		// field, with the parent as owner. If the parent only has an inherited handler, that name
		// and its owner are passed on unchanged. Recursion comes after the child is updated, so
		// inherited values pass down any number of levels.
		foreach (HTMLElement current in htmlElement.childs)
		{
			if (string.IsNullOrEmpty(current.OnClick))
			{
				if (!string.IsNullOrEmpty(htmlElement.OnClick))
				{
					current.OnClickChild = htmlElement.OnClick;
					current.OnClickOwner = htmlElement;
				}
				else
				{
					if (!string.IsNullOrEmpty(htmlElement.OnClickChild))
					{
						current.OnClickChild = htmlElement.OnClickChild;
						current.OnClickOwner = htmlElement.OnClickOwner;
					}
				}
			}
			if (string.IsNullOrEmpty(current.OnMouseDown))
			{
				if (!string.IsNullOrEmpty(htmlElement.OnMouseDown))
				{
					current.OnMouseDownChild = htmlElement.OnMouseDown;
					current.OnMouseDownOwner = htmlElement;
				}
				else
				{
					if (!string.IsNullOrEmpty(htmlElement.OnMouseDownChild))
					{
						current.OnMouseDownChild = htmlElement.OnMouseDownChild;
						current.OnMouseDownOwner = htmlElement.OnMouseDownOwner;
					}
				}
			}
			if (string.IsNullOrEmpty(current.OnMouseUp))
			{
				if (!string.IsNullOrEmpty(htmlElement.OnMouseUp))
				{
					current.OnMouseUpChild = htmlElement.OnMouseUp;
					current.OnMouseUpOwner = htmlElement;
				}
				else
				{
					if (!string.IsNullOrEmpty(htmlElement.OnMouseUpChild))
					{
						current.OnMouseUpChild = htmlElement.OnMouseUpChild;
						current.OnMouseUpOwner = htmlElement.OnMouseUpOwner;
					}
				}
			}
			if (string.IsNullOrEmpty(current.OnValueChanged))
			{
				if (!string.IsNullOrEmpty(htmlElement.OnValueChanged))
				{
					current.OnValueChangedChild = htmlElement.OnValueChanged;
					current.OnValueChangedOwner = htmlElement;
				}
				else
				{
					if (!string.IsNullOrEmpty(htmlElement.OnValueChangedChild))
					{
						current.OnValueChangedChild = htmlElement.OnValueChangedChild;
						current.OnValueChangedOwner = htmlElement.OnValueChangedOwner;
					}
				}
			}
			Util.SetChildEvents(current);
		}
	}

	internal static void ClearChildEvents(HTMLElement htmlElement, string eventName)
	{
		// Clears the inherited handler name and owner for each descendant, per event, unless that
		// descendant's own handler for the event equals eventName.
		foreach (HTMLElement current in htmlElement.childs)
		{
			if (current.OnClick != eventName)
			{
				current.OnClickChild = "";
				current.OnClickOwner = null;
			}
			if (current.OnMouseDown != eventName)
			{
				current.OnMouseDownChild = "";
				current.OnMouseDownOwner = null;
			}
			if (current.OnMouseUp != eventName)
			{
				current.OnMouseUpChild = "";
				current.OnMouseUpOwner = null;
			}
			if (current.OnValueChanged != eventName)
			{
				current.OnValueChangedChild = "";
				current.OnValueChangedOwner = null;
			}
			Util.ClearChildEvents(current, eventName);
		}
	}

	internal static void CreateInnerText(HTMLElement htmlElement)
	{
		// Runs only when no INNERTEXT child exists, so repeated calls add at most one such child.
		HTMLElement innerText = htmlElement.childs.FirstOrDefault(n => n.tagByte == TAGS.INNERTEXT);
		if (innerText == null)
		{
			innerText = new HTMLElement();
			innerText.Tag = "innertext";
			innerText.Index = HTMLElement.indexMax + 1;
			if (htmlElement.childs.Any())
			{
				// Placed after all existing siblings in child order, and one z level above its
				// parent.
				innerText.ZChildIndex = htmlElement.childs.Max(n => n.ZChildIndex) + 1;
			}
			else
			{
				innerText.ZChildIndex = 1;
			}
			innerText.zIndex = htmlElement.zIndex + 1;
			innerText.Value = "";
			innerText.Text = "";
			innerText.parent = htmlElement;
			htmlElement.childs.Add(innerText);
			// The new node is registered both under its parent and in the current document's
			// AllElements list.
			HTML.Current.AllElements.Add(innerText);
		}
	}

	internal static void SetZIndex(HTMLElement htmlElement, int layer)
	{
		// Recurses through the whole subtree. Each call adds 10 to zIndex, so calling it twice on
		// the same branch raises it by 20.
		htmlElement.layer = layer;
		htmlElement.zIndex += 10;
		foreach (HTMLElement current in htmlElement.childs)
		{
			Util.SetZIndex(current, layer);
		}
	}

	internal static void SetVisible(HTMLElement htmlElement)
	{
		// Only direct children are set here. Children whose visibleBkp is true keep their current
		// value.
		foreach (HTMLElement current in htmlElement.childs)
		{
			if (!current.visibleBkp)
			{
				current.Visible = htmlElement.Visible;
			}
		}
	}

	internal static void SetEnable(HTMLElement htmlElement)
	{
		// Absolutely positioned or draggable elements take their enable value from parentBkp,
		// unless enableBkp is set or there is no parentBkp.
		if (htmlElement.positionAbsolute || htmlElement.Draggable)
		{
			if (htmlElement.parentBkp != null && !htmlElement.enableBkp)
			{
				htmlElement.enable = htmlElement.parentBkp.enable;
			}
		}
		foreach (HTMLElement current in htmlElement.childs)
		{
			if (!current.enableBkp)
			{
				current.Enable = htmlElement.enable;
			}
		}
	}

	internal static Texture2D UpdateGuiSkin(Texture2D texture, Color primaryColor)
	{
		// The size is truncated after division, so a 65x65 source gives 32x32 at a factor of 2.
		// The copy has no mipmaps and keeps the source format.
		Texture2D result = new Texture2D((int)(texture.width / scalingFactor), (int)(texture.height / scalingFactor), texture.format, false);
		for (int i = 0; i < result.width; i++)
		{
			for (int j = 0; j < result.height; j++)
			{
				// UVs map each target pixel back onto the source. With a 64-wide source, target
				// column 10 samples u = 10*2/64 = 0.3125. The sample is then tinted by
				// primaryColor.
				Color pixelBilinear = texture.GetPixelBilinear(i * scalingFactor / texture.width, j * scalingFactor / texture.height);
				pixelBilinear *= primaryColor;
				result.SetPixel(i, j, pixelBilinear);
			}
		}
		result.Apply();
		return result;
	}
}
