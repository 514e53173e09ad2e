/*
 * Represents one node of an HTML-like tree of Unity IMGUI controls. It holds the node's tag,
 * styles, handler names, layout sizes, and slider, scroll and input state. AddChild adds a node to
 * the page-wide HTML.Current.AllElements list and gives it an index and z order. It also applies
 * the page CSS, wraps absolutely positioned elements in an overlay, creates the innertext child,
 * and then re-adds the node's existing children the same way. Setters for Tag, Value, Text, Color
 * and the handlers pass changes on to tagByte, slideValue, the innertext child or Util helpers.
 * The static indexMax, zChildIndexMax and focus fields are shared by every element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HTMLElement
{
    #region Variables

    private string href;

    public string Href
    {
        get { return href; }
        set { href = value; }
    }

    private string loadMethod = "load-level";

    public string LoadMethod
    {
        get { return loadMethod; }
        set { loadMethod = value; }
    }

    private Texture2D image;

    public Texture2D Image
    {
        get { return image; }
        set { image = value; }
    }

    private bool check;

    public bool Check
    {
        get { return check; }
        set { check = value; }
    }

    /// <summary>
    /// Grouping key read by GetChecked. It defaults to the empty string, so GetChecked("") matches
    /// any checked element whose group was never set.
    /// </summary>
    internal string group = "";

    public string Group
    {
        get { return group; }
        set { group = value; }
    }

    public bool enableScrollX;
    public bool enableScrollY;
    public EScrollType scrollTypeX = EScrollType.Scroll;
    public EScrollType scrollTypeY = EScrollType.Scroll;
    public Vector2 scrollPosition = new Vector2(0f, 0f);
    public Vector2 contentSize = new Vector2(-1f, -1f);
    public GUIStyle Style_Horizontal;
    public GUIStyle Style_HorizontalThumb;
    public GUIStyle Style_Vertical;
    public GUIStyle Style_VerticalThumb;
    public GUIStyle Style_VertcialButtonUp;
    public GUIStyle Style_VertcialButtonDown;
    public GUIStyle Style_HorizontalButtonLeft;
    public GUIStyle Style_HorizontalButtonRight;

    private string slideOrientation = "horizontal";

    public string SlideOrientation
    {
        get { return slideOrientation; }
        set { slideOrientation = value; }
    }

    private float min = 0;

    public float Min
    {
        get { return min; }
        set { min = value; }
    }
    private float max = 100;

    public float Max
    {
        get { return max; }
        set { max = value; }
    }

    private float slideValue = 0;

    /// <summary>
    /// Setting SlideValue also writes its string form into Value. For a range input (tagByte 25),
    /// Value parses it back, e.g. 42.5 gives "42.5" and then 42.5 again, so the two stay in step.
    /// </summary>
    public float SlideValue
    {
        get { return slideValue; }
        set { slideValue = value; Value = slideValue.ToString(); }
    }

    private GUIStyle thumbStyle = new GUIStyle();

    public GUIStyle ThumbStyle
    {
        get { return thumbStyle; }
        set { thumbStyle = value; }
    }

    private GUIStyle thumbHoverStyle = new GUIStyle();

    public GUIStyle ThumbHoverStyle
    {
        get { return thumbHoverStyle; }
        set { thumbHoverStyle = value; }
    }

    private Color thumbColor = Color.black;

    public Color ThumbColor
    {
        get { return thumbColor; }
        set { thumbColor = value; }
    }

    /// <summary>
    /// Numeric code that the Tag setter derives from the tag name, e.g. 24 for scroll, 22 for radio
    /// and 23 for checkbox. AddChild and Rel compare this byte rather than the tag string.
    /// </summary>
    internal byte tagByte;

    private Rect rect;

    public Rect Rect
    {
        get
        {
            return rect;
        }
        internal set
        {
            rect = value;
        }
    }

    internal Rect dragRect;
    /// <summary>
    /// Shared by all elements and never lowered. It is raised only through the Index setter, so
    /// AddChild's direct writes to the index field leave it unchanged.
    /// </summary>
    internal static int indexMax = 0;

    private int index;

    internal int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
            indexMax = index > indexMax ? index : indexMax;
        }
    }

    private int zChildIndex;

    public int ZChildIndex
    {
        get
        {
            return zChildIndex;
        }
        internal set
        {
            zChildIndex = value;
            zChildIndexMax = zChildIndex > zChildIndexMax ? zChildIndex : zChildIndexMax;
        }
    }

    /// <summary>
    /// Shared by all elements and raised only through the ZChildIndex setter. Direct writes to
    /// zChildIndex in AddChild do not touch it.
    /// </summary>
    internal static int zChildIndexMax = 0;
    internal int zIndex;

    public int ZIndex
    {
        get
        {
            return zIndex;
        }
    }

    internal string tag;

    /// <summary>
    /// A tag missing from the switch leaves tagByte and orientation as they were, and img, p, br, a
    /// and the later cases set no orientation. For "input" the byte comes from type as it stands
    /// when Tag is assigned. Type must therefore be set first; an unlisted or null type leaves
    /// tagByte unchanged.
    /// </summary>
    public string Tag
    {
        get { return tag; }
        internal set
        {
            tag = value;
            switch (value)
            {
                case "body":
                    tagByte = TAGS.BODY;
                    orientation = Axis.Vertical;
                    break;
                case "table":
                    tagByte = 2;
                    orientation = Axis.Vertical;
                    break;
                case "tr":
                    tagByte = 3;
                    orientation = Axis.Horizontal;
                    break;
                case "td":
                    tagByte = 4;
                    orientation = Axis.Horizontal;
                    break;
                case "div":
                    tagByte = TAGS.DIV;
                    orientation = Axis.Vertical;
                    break;
                case "ul":
                    tagByte = 6;
                    orientation = Axis.Vertical;
                    break;
                case "li":
                    tagByte = 7;
                    orientation = Axis.Horizontal;
                    break;
                case "ol":
                    tagByte = 8;
                    orientation = Axis.Horizontal;
                    break;
                case "img":
                    tagByte = 9;
                    break;
                case "p":
                    tagByte = 10;
                    break;
                case "br":
                    tagByte = 11;
                    break;
                case "a":
                    tagByte = 12;
                    break;
                case "input":
                    switch (type)
                    {
                        case "button":
                            tagByte = 20;
                            break;
                        case "text":
                            tagByte = 21;
                            break;
                        case "textarea":
                            tagByte = 42;
                            break;
                        case "radio":
                            tagByte = 22;
                            break;
                        case "checkbox":
                            tagByte = 23;
                            break;
                        case "range":
                            tagByte = 25;
                            break;
                    }
                    break;
                case "scroll":
                    tagByte = 24;
                    break;
                case "innertext":
                    tagByte = TAGS.INNERTEXT;
                    break;
                case "select":
                    tagByte = 35;
                    break;
                case "option":
                    tagByte = 36;
                    break;
                case "modal":
                    tagByte = 37;
                    break;
                case "code":
                    tagByte = 41;
                    break;
            }
        }
    }

    internal bool getHW;
    internal bool hasId;

    private string id;

    public string Id
    {
        get { return id; }
        set
        {
            id = value;
            // An element with an id names its control, so FocusControl can find it.
            if (!string.IsNullOrEmpty(value))
            {
                hasId = true;
            }
        }
    }

    private string inputKey = "";

    public string InputKey
    {
        get { return inputKey; }
        set { inputKey = value; }
    }

    internal HTMLElement objRel;
    internal string relAux;

    private string rel;

    public string Rel
    {
        get { return rel; }
        // Assigns only when relAux is not the empty string; a null relAux passes the check. objRel
        // becomes the first radio or checkbox (tagByte 22 or 23) on the current page whose id
        // equals the new rel, or null when none matches.
        internal set
        {
            if (relAux != "")
            {
                rel = value;
                objRel = HTML.Current.AllElements.FirstOrDefault(n => (n.tagByte == 22 || n.tagByte == 23) && n.id == rel);
            }
        }
    }

    private int maxLength = -1;

    public int MaxLenght
    {
        get { return maxLength; }
        set { maxLength = value; }
    }

    private string value = "";

    public virtual string Value
    {
        get { return value; }
        set
        {
            this.value = value;
            // The string is always stored. For tagByte 25 (range) or 26 it is also parsed with the
            // current culture into slideValue. Text that fails to parse leaves slideValue at its
            // previous value.
            if (tagByte == 25 || tagByte == 26)
            {
                float parsed = 0f;
                if (float.TryParse(this.value, out parsed))
                {
                    slideValue = parsed;
                }
            }
        }
    }

    private string text;

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
            // Text is mirrored into the first innertext child, which AddChild creates for li, td
            // and div.
            var v = childs.FirstOrDefault(n => n.tagByte == TAGS.INNERTEXT);
            if (v != null) v.Value = text;
        }
    }

    /// <summary>
    /// The Visible setter writes visibleAux together with visible. AddChild resets enableBkp and
    /// visibleBkp to false on each registration.
    /// </summary>
    internal bool enable = true;
    internal bool enableBkp;
    internal bool visibleAux = true;
    internal bool visible = true;
    internal bool visibleBkp;

    public bool Enable
    {
        get
        {
            return enable;
        }
        set
        {
            // The flag is stored first, so Util.SetEnable sees the new value when this element is
            // passed to it.
            enable = value;
            Util.SetEnable(this);
        }
    }

    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
            visibleAux = value;
            Util.SetVisible(this);
        }
    }

    private string type;

    public string Type
    {
        get { return type; }
        internal set { type = value; }
    }

    private GUIStyle style = new GUIStyle();
    private GUIStyle styleHover = new GUIStyle();
    internal GUIStyle styleAux = new GUIStyle();

    internal List<CSSProperty> attrs = new List<CSSProperty>();
    internal List<CSSProperty> attrsHover = new List<CSSProperty>();
    internal List<CSSProperty> attrsAux = new List<CSSProperty>();
    internal List<CSSProperty> attrsHoverAux = new List<CSSProperty>();
    internal List<HTMLElement> childs = new List<HTMLElement>();
    internal List<HTMLElement> childsBkp = new List<HTMLElement>();

    private string onclick;

    /// <summary>
    /// A value other than the empty string, null included, calls Util.SetChildEvents. Only the
    /// empty string calls Util.ClearChildEvents, which also receives that value. OnMouseDown,
    /// OnMouseUp and OnValueChanged follow the same pattern.
    /// </summary>
    public string OnClick
    {
        get { return onclick; }
        set
        {
            onclick = value;
            if (value != "")
            {
                Util.SetChildEvents(this);
            }
            else
            {
                Util.ClearChildEvents(this, value);
            }
        }
    }

    private string onmousedown;

    public string OnMouseDown
    {
        get { return onmousedown; }
        set
        {
            onmousedown = value;
            if (value != "")
            {
                Util.SetChildEvents(this);
            }
            else
            {
                Util.ClearChildEvents(this, value);
            }
        }
    }

    private string onmouseup;

    public string OnMouseUp
    {
        get { return onmouseup; }
        set
        {
            onmouseup = value;
            if (value != "")
            {
                Util.SetChildEvents(this);
            }
            else
            {
                Util.ClearChildEvents(this, value);
            }
        }
    }

    private string onvaluechanged;

    public string OnValueChanged
    {
        get { return onvaluechanged; }
        set
        {
            onvaluechanged = value;
            if (value != "")
            {
                Util.SetChildEvents(this);
            }
            else
            {
                Util.ClearChildEvents(this, value);
            }
        }
    }

    internal int layer;

    internal string OnClickChild = "";
    internal string OnMouseDownChild = "";
    internal string OnMouseUpChild = "";
    internal string OnValueChangedChild = "";

    internal HTMLElement OnClickOwner;
    internal HTMLElement OnMouseDownOwner;
    internal HTMLElement OnMouseUpOwner;
    internal HTMLElement OnValueChangedOwner;

    /// <summary>
    /// AddChild moves parent here and sets parent to null for draggable or absolute elements. Such
    /// elements keep their structural parent only in parentBkp.
    /// </summary>
    internal HTMLElement parentBkp;
    internal HTMLElement parent;

    public HTMLElement Parent
    {
        get
        {
            return parent;
        }
    }

    internal string cssClass;

    public string CSSClass
    {
        get { return cssClass; }
        set { cssClass = value; }
    }

    internal CSSClass cssClassRef;

    public CSSClass CSSClassRef
    {
        get { return cssClassRef; }
    }

    internal string styleInline;

    public string StyleInline
    {
        get { return styleInline; }
        set { styleInline = value; }
    }

    internal bool processCSS;

    internal float alpha = 1;

    public float Alpha
    {
        get { return alpha; }
        set { alpha = value; }
    }

    public GUIStyle Style
    {
        get { return style; }
        set { style = value; }
    }

    public GUIStyle StyleHover
    {
        get { return styleHover; }
        set { styleHover = value; }
    }

    internal Color color = new Color();

    public Color Color
    {
        get { return color; }
        set
        {
            color = value;
            Style.normal.textColor = color;
            // Only childs[0] is checked for innertext, whereas Text searches for the first
            // innertext child anywhere in the list.
            if (childs != null && childs.Count > 0 && childs[0].tag == "innertext")
            {
                childs[0].Style.normal.textColor = color;
            }
        }
    }

    internal Color hoverColor = new Color();

    public Color HoverColor
    {
        get { return hoverColor; }
        set
        {
            hoverColor = value;
            if (styleAux != null)
            {
                StyleHover.normal.textColor = hoverColor;
            }
            StyleHover.normal.textColor = hoverColor;
            if (childs != null && childs.Count > 0 && childs[0].tag == "innertext")
            {
                // Like Color, this reaches only an innertext child in the first slot, and it
                // writes that child's hover style.
                childs[0].styleHover.normal.textColor = hoverColor;
            }
        }
    }

    internal Color backgroundColor = new Color();

    public Color BackgroundColor
    {
        get { return backgroundColor; }
        set
        {
            backgroundColor = value;
        }
    }

    internal Color backgroundColorHover = new Color();

    public Color BackgroundColorHover
    {
        get { return backgroundColorHover; }
        set
        {
            backgroundColorHover = value;
        }
    }

    internal Color backgroundColorAux = new Color();

    public int MouseKey
    {
        get { return mouseKey; }
        set { mouseKey = value; }
    }

    private int mouseKey;

    public bool IsChecked
    {
        get { return isChecked; }
        set { isChecked = value; }
    }

    private bool isChecked;

    internal Axis orientation;

    public bool CreatedScrollView
    {
        get { return createdScrollView; }
        set { createdScrollView = value; }
    }

    private bool createdScrollView = false;

    public Texture2D BackgroundImage
    {
        get { return backgroundImage; }
        set { backgroundImage = value; }
    }

    private Texture2D backgroundImage;

    internal int minWidth;
    internal int maxWidth;
    internal int minHeight;
    internal int maxHeight;
    internal int minWidthHover;
    internal int maxWidthHover;
    internal int minHeightHover;
    internal int maxHeightHover;
    internal bool stretchWidth;
    internal bool stretchHeight;
    internal bool stretchWidthHover;
    internal bool stretchHeightHover;

    public List<GUILayoutOption> GuiOptions
    {
        get { return guiOptions; }
        set { guiOptions = value; }
    }

    private List<GUILayoutOption> guiOptions = new List<GUILayoutOption>();

    public List<GUILayoutOption> GuiOptionsHover
    {
        get { return guiOptionsHover; }
        set { guiOptionsHover = value; }
    }

    private List<GUILayoutOption> guiOptionsHover = new List<GUILayoutOption>();

    private float width = 0;

    public float Width
    {
        get
        {
            return width;
        }

        internal set
        {
            width = value;
        }
    }

    internal bool CanGetWidth = true;
    private float height = 0;

    public float Height
    {
        get
        {
            return height;
        }
        internal set
        {
            height = value;
        }
    }

    internal bool CanGetHeight = true;

    private int left = 0;

    /// <summary>
    /// For a non-draggable element, Rect is rebuilt from the new left, the current Top and the
    /// fixed sizes in styleAux. A draggable element keeps its Rect; AddChild builds dragRect for it
    /// instead.
    /// </summary>
    public int Left
    {
        get { return left; }
        set
        {
            left = value;
            if (!draggable)
            {
                Rect = new Rect(left, Top, styleAux.fixedWidth, styleAux.fixedHeight);
            }
        }
    }

    private int top = 0;

    public int Top
    {
        get { return top; }
        // Same rebuild as Left, using the new top with the current Left.
        set
        {
            top = value;
            if (!draggable)
            {
                Rect = new Rect(Left, top, styleAux.fixedWidth, styleAux.fixedHeight);
            }
        }
    }

    internal bool positionAbsolute;

    private bool draggable;

    public bool Draggable
    {
        get { return draggable; }
        set { draggable = value; }
    }

    internal bool enableDrag = true;

    public bool EnableDrag
    {
        get { return enableDrag; }
        set { enableDrag = value; }
    }

    private Texture2D cursor;

    public Texture2D Cursor
    {
        get { return cursor; }
        set { cursor = value; }
    }

    private HTMLElement container;

    public HTMLElement Container
    {
        get { return container; }
        internal set { container = value; }
    }

    internal bool isChildNode;

    #endregion

    /// <summary>
    /// Leaves tag null, so tagByte stays 0 until something sets it. AddChild builds its overlay
    /// divs and innertext children with this constructor.
    /// </summary>
    internal HTMLElement()
    {

    }

    /// <summary>
    /// Tag is assigned here before any Type can be set, so for "input" the type switch sees a null
    /// type and tagByte keeps its default.
    /// </summary>
    public HTMLElement(string tag)
    {
        Tag = tag;
    }

    /// <summary>
    /// Position 0 inserts the element as the first child unless the parent's list already holds it.
    /// </summary>
    public void AddChild(HTMLElement htmlElement)
    {
        AddChild(htmlElement, 0);
    }

    /// <summary>
    /// Returns with nothing changed for a negative position or a null element. A position at or
    /// past the child count, or int.MaxValue, appends instead. HTML.Current must be set and
    /// AllElements must be non-empty, because Max over an empty sequence throws.
    /// </summary>
    public void AddChild(HTMLElement htmlElement, int position)
    {
        if (position < 0)
        {
            return;
        }

        if (htmlElement == null)
        {
            return;
        }

        var parent = this;
        // When this element holds a scroll child (tagByte 24), new children go into that scroll
        // child instead of this element.
        if (childs.Any(n => n.tagByte == 24))
        {
            parent = childs.FirstOrDefault(n => n.tagByte == 24);
        }
        htmlElement.parent = parent;
        // The new index is one past the highest index on the page, e.g. indices 0 to 7 give 8. It
        // is written to the field, so indexMax does not change here.
        htmlElement.index = HTML.Current.AllElements.Max(n => n.index) + 1;
        // One level deeper than the parent that actually receives the element, e.g. a parent at
        // zIndex 2 gives 3. When a scroll child takes the element, that scroll child is the parent
        // counted here.
        htmlElement.zIndex = parent.zIndex + 1;

        // ApplyStyles runs before the absolute and draggable checks below, which read
        // positionAbsolute, Draggable, Top and Left as they stand after it returns.
        HTML.Current.ApplyStyles(HTML.Current.css, HTML.Current.backgroundTexture, htmlElement);
        if (parent.childs != null && parent.childs.Any())
        {
            // With no siblings, zChildIndex keeps its current value. Otherwise it is one past the
            // highest sibling, e.g. siblings at 1 and 3 give 4.
            htmlElement.zChildIndex = parent.childs.Max(n => n.zChildIndex) + 1;
        }
        // An absolute, non-draggable element that is not a div gets wrapped in a new parentless
        // div with tagByte 28. That div takes the element's position, sizes, background and
        // alignment attributes. The element itself becomes non-absolute and a child of the div.
        if (htmlElement.positionAbsolute && !htmlElement.Draggable && htmlElement.Tag != "div")
        {
            var div = new HTMLElement();
            // parentBkp is set only by the detaching step further down. When it exists, the
            // overlay copies its enable and visible flags; otherwise it copies the element's own.
            if (htmlElement.parentBkp != null)
            {
                div.enable = htmlElement.parentBkp.enable;
                div.visible = htmlElement.parentBkp.visible;
            }
            else
            {
                div.enable = htmlElement.enable;
                div.visible = htmlElement.visible;
            }
            div.Index = indexMax + 1;
            div.zIndex = htmlElement.zIndex;
            div.ZChildIndex = 0;
            div.tagByte = 28;
            div.positionAbsolute = true;
            div.Top = htmlElement.Top;
            div.Left = htmlElement.Left;
            div.parent = null;
            div.childs.Add(htmlElement);
            Util.SetVisible(div);
            Util.SetEnable(div);
            htmlElement.positionAbsolute = false;
            htmlElement.parent = div;
            htmlElement.zIndex = div.zIndex + 1;
            div.backgroundColor = htmlElement.backgroundColor;
            div.Style.fixedWidth = htmlElement.Style.fixedWidth;
            div.Style.fixedHeight = htmlElement.Style.fixedHeight;
            div.StyleHover.fixedWidth = htmlElement.StyleHover.fixedWidth;
            div.StyleHover.fixedHeight = htmlElement.StyleHover.fixedHeight;
            div.Width = htmlElement.Width;
            div.Height = htmlElement.Height;
            div.attrs.AddRange(htmlElement.attrs.Where(n => n.Name == "horizontal-align" || n.Name == "vertical-align"));
            div.attrsHover.AddRange(htmlElement.attrsHover.Where(n => n.Name == "horizontal-align" || n.Name == "vertical-align"));
            // GUIStyle is a reference type, so styleAux and Style now name the same object, and
            // edits through either show in both.
            div.styleAux = div.Style;
            Util.SetZIndex(htmlElement, htmlElement.layer + 1);
            // The overlay is drawn on its own, like the ones made when the page loads.
            HTML.Current.AllElements.Add(div);
            HTML.Current.draggableElements.Add(div);
        }
        else if (htmlElement.positionAbsolute && !htmlElement.Draggable && htmlElement.Tag == "div")
        {
            // An absolute, non-draggable div is marked as the overlay itself (tagByte 28) instead
            // of being wrapped.
            htmlElement.tagByte = 28;
            Util.SetZIndex(htmlElement, htmlElement.layer + 1);
        }

        switch (htmlElement.Tag)
        {
            case "li":
            case "td":
            case "div":
                // An element re-added to register it keeps the innertext child it has.
                if (htmlElement.childs.Any(n => n.tagByte == TAGS.INNERTEXT))
                {
                    break;
                }
                var inner = new HTMLElement();
                inner.Tag = "innertext";
                // This element is not in AllElements yet, so the next index is counted from its own.
                inner.index = htmlElement.index + 1;
                inner.zIndex = htmlElement.ZIndex + 1;
                // With no children yet, the innertext child gets zChildIndex 1. Otherwise it gets
                // one past the highest existing child, and it is appended after them.
                inner.zChildIndex = htmlElement.childs.Count > 0 ? htmlElement.childs.Max(n => n.zChildIndex) + 1 : 1;
                inner.Value = htmlElement.Text;
                inner.Text = htmlElement.Text;
                inner.parent = htmlElement;

                HTML.Current.ApplyStyles(HTML.Current.css, HTML.Current.backgroundTexture, inner);
                htmlElement.childs.Add(inner);
                HTML.Current.AllElements.Add(inner);
                break;
        }
        Util.SetContainer(htmlElement, null);

        if (htmlElement.container == null)
        {
            // Falls back to the page body when Util.SetContainer leaves container null.
            htmlElement.container = HTML.Current.Body;
        }

        Util.SetChildEvents(htmlElement);
        htmlElement.enableBkp = false;
        htmlElement.visibleBkp = false;

        // Draggable and still-absolute elements are detached. Their parent moves to parentBkp and
        // becomes null, and dragRect is built from Left, Top and the fixed sizes in styleAux. The
        // element is then listed in draggableElements once, matched by Index. An element wrapped
        // above is no longer absolute, so unless draggable it keeps the overlay as its parent.
        if (htmlElement.Draggable || htmlElement.positionAbsolute)
        {
            htmlElement.parentBkp = htmlElement.parent;
            htmlElement.parent = null;
            htmlElement.dragRect = new Rect(htmlElement.Left, htmlElement.Top, htmlElement.styleAux.fixedWidth, htmlElement.styleAux.fixedHeight);
            if (!HTML.Current.draggableElements.Any(n => n.Index == htmlElement.Index))
            {
                HTML.Current.draggableElements.Add(htmlElement);
            }
        }
        // An element re-added to register it is listed once.
        if (!HTML.Current.AllElements.Contains(htmlElement))
        {
            HTML.Current.AllElements.Add(htmlElement);
        }
        // Run after the styles and the overlay step, so styleAux points at the element's final
        // Style object.
        htmlElement.styleAux = htmlElement.Style;

        // An element wrapped in an overlay stands there instead of in the parent's flow, and an
        // element the list already holds keeps its place.
        if ((htmlElement.parent == null || htmlElement.parent == parent) && !parent.childs.Contains(htmlElement))
        {
            if (position < parent.childs.Count && position != int.MaxValue)
            {
                parent.childs.Insert(position, htmlElement);
            }
            else
            {
                parent.childs.Add(htmlElement);
            }
        }
        // Children other than innertext are re-added as children of this element to register them;
        // each keeps its place in the list, which is copied first because AddChild may change it.
        // The array is sized to all children, so a trailing null slot reaches AddChild and is
        // skipped there.
        var arr = new HTMLElement[htmlElement.childs.Count];
        htmlElement.childs.FindAll(n => n.tagByte != TAGS.INNERTEXT).CopyTo(arr);
        foreach (var r in arr)
        {
            htmlElement.AddChild(r);
        }
    }

    /// <summary>
    /// Removes every element whose index equals the argument from AllElements, draggableElements
    /// and this element's own children. Children of a removed element stay in the page lists. An
    /// index that is not present changes nothing.
    /// </summary>
    public void RemoveChild(int index)
    {
        
            HTML.Current.AllElements.RemoveAll(n => n.index == index);
            HTML.Current.draggableElements.RemoveAll(n => n.index == index);
            childs.RemoveAll(n => n.index == index);
        
    }

    /// <summary>
    /// Matches by htmlElement.index, so the page lists lose it even when it is not a child of this
    /// element; null does nothing.
    /// </summary>
    public void RemoveChild(HTMLElement htmlElement)
    {
        if (htmlElement != null)
        {
            HTML.Current.AllElements.RemoveAll(n => n.index == htmlElement.index);
            HTML.Current.draggableElements.RemoveAll(n => n.index == htmlElement.index);
            childs.RemoveAll(n => n.index == htmlElement.index);
        }
    }

    /// <summary>
    /// Empties and replaces only this element's list; AllElements and draggableElements still hold
    /// the children. A list obtained earlier from GetChilds is left empty.
    /// </summary>
    public void ClearChild()
    {
        childs.Clear();
        childs = new List<HTMLElement>();
    }

    /// <summary>
    /// Returns the live list rather than a copy, so a caller's changes act on this element's
    /// children directly.
    /// </summary>
    public List<HTMLElement> GetChilds()
    {
        return childs;
    }

    /// <summary>
    /// Looks at direct children only and returns the first one with a matching id, or null.
    /// </summary>
    public HTMLElement FindChild(string id)
    {
        return childs.Find(n => n.id == id);
    }

    public HTMLElement FindChildByTag(string tag)
    {
        return childs.Find(n => n.tag == tag);
    }

    /// <summary>
    /// Reads isChecked (IsChecked), not Check. It returns the first match in AllElements order, or
    /// null when no page is current or nothing matches.
    /// </summary>
    public static HTMLElement GetChecked(string groupName)
    {
        if (HTML.Current != null)
        {
            return HTML.Current.AllElements.Find(n => n.group == groupName && n.isChecked);
        }
        return null;
    }

    internal bool bringToFront;

    /// <summary>
    /// Only raises a flag on this element; nothing else happens in this call. BringWindowToBack,
    /// FocusWindow, UnfocusWindow and FocusControl work the same way.
    /// </summary>
    public void BringWindowToFront()
    {
        bringToFront = true;
    }

    internal bool bringToBack;

    public void BringWindowToBack()
    {
        bringToBack = true;
    }

    internal bool focusWindow;

    public void FocusWindow()
    {
        focusWindow = true;
    }

    internal bool unfocusWindow;

    public void UnfocusWindow()
    {
        unfocusWindow = true;
    }

    internal bool focusControl;

    public void FocusControl()
    {
        focusControl = true;
    }

    /// <summary>
    /// Static, so one request flag and one control name are shared by every element on every page.
    /// </summary>
    internal static bool getFocusedControl = false;
    internal static string focusedControl = "";

    public static void GetIDOfFocusedControl()
    {
        getFocusedControl = true;
    }
}
