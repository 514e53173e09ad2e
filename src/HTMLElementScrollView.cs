/*
 * Holds the settings of a scroll-view element: per-axis scroll flags and scroll types, the current
 * scroll position, a content size that starts at (-1, -1), and GUIStyles for the bars, thumbs and
 * arrow buttons.
 */
using UnityEngine;

public class HTMLElementScrollView: HTMLElement {
	public bool enableScrollX = false;
	public bool enableScrollY = false;
	public EScrollType scrollTypeX;
	public EScrollType scrollTypeY;
	public Vector2 scrollPosition = new Vector2 (0, 0);
	public Vector2 contentSize = new Vector2 (-1, -1);
	public GUIStyle Style_Horizontal;
	public GUIStyle Style_HorizontalThumb;
	public GUIStyle Style_Vertical;
	public GUIStyle Style_VerticalThumb;
	public GUIStyle Style_VertcialButtonUp;
	public GUIStyle Style_VertcialButtonDown;
	public GUIStyle Style_HorizontalButtonLeft;
	public GUIStyle Style_HorizontalButtonRight;

	public HTMLElementScrollView() : base(){
	}
}
