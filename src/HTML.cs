/*
 * Turns a markup TextAsset and a StyleSheet into a tree of HTMLElement objects whose GUIStyles,
 * sizes and positions are set up for Unity's immediate-mode GUI. The constructor parses the markup
 * as XML and builds the tree with BuildElement, which also records each element in the flat
 * allElements list. It then runs fixed passes over that list: empty text holders, styling,
 * alignment, overlay wrappers, containers, detaching of draggable and absolute elements, and child
 * events. ApplyStyles gathers each element's properties from stylesheet rules matched by
 * ApplySelectorToElement, from ancestors through CollectInheritedStyles and from its inline style,
 * and setStyles writes them into the element. Each pass reads what the earlier ones wrote: styling
 * needs the parent already styled, align needs final sizes, and overlays copy the aligned
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using UnityEngine;
using System.Xml;
using System.Globalization;

public partial class HTML
{
    /// <summary>
    /// Raw markup text as it was loaded, comments included. The parser works on a copy that has its
    /// comments removed.
    /// </summary>
    private string textHTML;
    public string TextHTML
    {
        get { return textHTML; }
        set { textHTML = value; }
    }
    /// <summary>
    /// Set by the constructor to the instance being built, after every element has been styled and
    /// before the align pass, so it refers to the most recently constructed document.
    /// </summary>
    internal static HTML Current;

    /// <summary>
    /// Skin resolved by the constructor. ApplyStyles copies input, slider, scroll-view and checkbox
    /// styles from it, and its font fills any style that is left without one.
    /// </summary>
    public GUISkin skin;
    internal HTMLElement hoverElement;
    internal HTMLElement activeElement;
    internal bool isTouch;
    internal EInputType inputMode;

    /// <summary>
    /// Root element, built from the document's root XML element at depth 0. ApplyStyles sizes it to
    /// the screen. For absolute or draggable elements, both 100% sizes and align measure against
    /// it.
    /// </summary>
    private HTMLElement body;
    public HTMLElement Body
    {
        get { return body; }
    }

    internal bool updateEnable;

    internal List<HTMLElement> hoveredElements = new List<HTMLElement>();
    /// <summary>
    /// Stylesheet given to the constructor. It must be assigned before BuildElement runs, because
    /// class attributes are looked up in css.AllClass while the tree is built.
    /// </summary>
    internal StyleSheet css;
    /// <summary>
    /// One-pixel white texture, created once and shared as the default normal background of every
    /// element except inner-text holders.
    /// </summary>
    internal Texture2D backgroundTexture;

    /// <summary>
    /// Flat list of every element. BuildElement appends each element after its whole subtree, so
    /// the constructor re-sorts it. Holders and overlays created later are appended at the end.
    /// </summary>
    private List<HTMLElement> allElements = new List<HTMLElement>();
    /// <summary>
    /// Replacing this list also replaces the list that FindHTMLElement searches.
    /// </summary>
    public List<HTMLElement> AllElements
    {
        get { return allElements; }
        set { allElements = value; }
    }

    /// <summary>
    /// Counter behind HTMLElement.Index. BuildElement advances it for each element and each text
    /// holder it creates. A parent takes its number before any of its children.
    /// </summary>
    private int index;

    /// <summary>
    /// Elements taken out of their parent's flow and placed by their own rectangle: draggable
    /// elements, overlay wrappers and absolute divs. The constructor adds each one at most once,
    /// matched by Index.
    /// </summary>
    internal List<HTMLElement> draggableElements = new List<HTMLElement>();
    internal int hoverElementIndex = -1;

    /// <summary>
    /// pGUISkin is passed by reference. When it is null, the default skin loaded from Resources is
    /// written back to the caller's variable as well as to skin. A skin that is still null throws
    /// before anything is parsed. Parse and build failures surface as an Exception with a generic
    /// message.
    /// </summary>
    internal HTML(TextAsset textAsset, StyleSheet css, ref GUISkin pGUISkin)
    {
        textHTML = "";

        if (pGUISkin == null)
        {
            // Resources.Load returns null when no asset of that name exists, and the check below
            // turns that into an exception.
            pGUISkin = (GUISkin)Resources.Load("defaultSkin", typeof(GUISkin));
            skin = pGUISkin;
        }
        else
        {
            skin = pGUISkin;
        }

        if (skin == null)
        {
            throw new Exception("Error: You need to have a defaultSkin.guiskin file at Resources folder");
        }

        this.css = css;
        // Created before any element is styled, because ApplyStyles assigns this texture as the
        // default background.
        backgroundTexture = CreateSolidTexture(1, 1, new Color(1f, 1f, 1f, 1f));

        textHTML = textAsset.text;

        // After comments are removed, the markup must be well-formed XML, since XDocument.Load
        // rejects anything else, such as an unclosed tag.
        string html = Util.RemoveComments(textAsset.text);

        XDocument xmlDoc = new XDocument();

        // Any reader or parse error is replaced by one generic message, so the details of the
        // original exception are not passed on.
        try
        {
            xmlDoc = XDocument.Load(XmlReader.Create(new StringReader(html)));
        }

        catch (Exception)
        {
            throw new Exception("Error: Check your HTML file");
        }

        // BuildElement fills allElements recursively. The new HTMLElement becomes the root unless
        // the root tag calls for a fresh instance or subclass.
        body = BuildElement(new HTMLElement(), xmlDoc.Root, 0);

        // OrderBy is a stable sort, so elements with equal ZChildIndex keep the
        // child-before-parent order that BuildElement produced.
        allElements = allElements.OrderBy(n => n.ZChildIndex).ToList();
        List<HTMLElement> innerTexts = new List<HTMLElement>();

        // Every td, li or div without an inner-text child gets an empty one. Example: a div whose
        // children have ZChildIndex 0, 1 and 2 gets a holder with ZChildIndex 3, ordered after
        // them. A div with no children gets 1. Each holder sits one zIndex above its parent and
        // takes its Index from HTMLElement.indexMax.
        foreach (HTMLElement htmlElement in allElements.OrderBy(n => n.ZIndex))
        {
            if (htmlElement.tag == "td" || htmlElement.tag == "li" || htmlElement.tag == "div")
            {
                // A child whose tagByte is TAGS.INNERTEXT counts as an existing holder, so text
                // holders made in BuildElement are not doubled.
                HTMLElement elementInnerText = htmlElement.childs.FirstOrDefault(n => n.tagByte == TAGS.INNERTEXT);

                if (elementInnerText == null)
                {
                    HTMLElement htmlElementSpan = new HTMLElement();

                    htmlElementSpan.Tag = "innertext";
                    htmlElementSpan.Index = HTMLElement.indexMax + 1;

                    if (htmlElement.childs.Any())
                    {
                        htmlElementSpan.ZChildIndex = htmlElement.childs.Max(n => n.ZChildIndex) + 1;
                    }

                    else
                    {
                        htmlElementSpan.ZChildIndex = 1;
                    }

                    htmlElementSpan.zIndex = htmlElement.zIndex + 1;

                    htmlElementSpan.Value = "";
                    htmlElementSpan.Text = "";
                    htmlElementSpan.parent = htmlElement;
                    htmlElement.childs.Add(htmlElementSpan);
                    innerTexts.Add(htmlElementSpan);
                }
            }
        }

        // New holders are collected in innerTexts and added only after the loop, so the loop only
        // runs over elements that were there before.
        allElements.AddRange(innerTexts);

        // ApplyStyles copies sizes, fonts and text-align from an element's parent and reads body
        // for 100% sizes, so this order must style parents before their children.
        foreach (HTMLElement htmlElement in allElements.OrderBy(n => n.ZIndex))
        {
            ApplyStyles(css, backgroundTexture, htmlElement);
        }

        // Current is set here, before the align pass and the Util calls that follow it.
        Current = this;

        foreach (HTMLElement htmlElement in allElements.OrderBy(n => n.ZIndex))
        {
            // Alignment runs only after every element is styled, because it measures the final
            // Width and Height of the element, its parent and body. It adds to the margins of the
            // style it is given, once for Normal and once for Hover.
            align(htmlElement, htmlElement.Style, InteractionState.Normal);
            align(htmlElement, htmlElement.StyleHover, InteractionState.Hover);

            // The rel attribute waits in relAux during building and is handed to Rel only here,
            // once styles and alignment are in place. relAux is then emptied so the hand-over
            // happens once.
            if (!string.IsNullOrEmpty(htmlElement.relAux))
            {
                htmlElement.Rel = htmlElement.relAux;
                htmlElement.relAux = "";
            }

            Util.SetVisible(htmlElement);
            Util.SetEnable(htmlElement);
        }

        // allElements is being enumerated in the loop below, so new wrappers wait in this list
        // until the loop ends. Adding to a List during its foreach would throw.
        List<HTMLElement> overlays = new List<HTMLElement>();

        // An absolute, non-draggable element other than a div is wrapped in a new overlay with
        // tagByte 28. The overlay takes over its position, size, background colour and the two
        // align properties, and the element becomes its only child. An absolute div is not
        // wrapped: it only gets tagByte 28 and moves one layer up.
        foreach (HTMLElement elementAux in allElements)
        {
            if (elementAux.positionAbsolute == true && elementAux.Draggable == false && elementAux.Tag != "div")
            {
                HTMLElement overlayAux = new HTMLElement();

                // The overlay copies its enable and visible state from parentBkp when one is set,
                // and otherwise from the element itself.
                if (elementAux.parentBkp != null)
                {
                    overlayAux.enable = elementAux.parentBkp.enable;
                    overlayAux.visible = elementAux.parentBkp.visible;
                }

                else
                {
                    overlayAux.enable = elementAux.enable;
                    overlayAux.visible = elementAux.visible;
                }

                // The overlay takes its Index one above HTMLElement.indexMax and ZChildIndex 0,
                // and keeps the element's zIndex. The wrapped element therefore ends up one level
                // deeper than before.
                overlayAux.Index = HTMLElement.indexMax + 1;
                overlayAux.zIndex = elementAux.zIndex;
                overlayAux.ZChildIndex = 0;
                overlayAux.tagByte = 28;
                overlayAux.positionAbsolute = true;
                // align has already set Top and Left for absolute elements, so the overlay starts
                // at the aligned position.
                overlayAux.Top = elementAux.Top;
                overlayAux.Left = elementAux.Left;
                overlayAux.parent = null;
                overlayAux.childs.Add(elementAux);
                Util.SetVisible(overlayAux);
                Util.SetEnable(overlayAux);
                // The element loses its absolute flag, so only the overlay is lifted into its own
                // layer in the pass below, and it leaves its parent's flow for the overlay.
                elementAux.positionAbsolute = false;
                elementAux.parent.childs.Remove(elementAux);
                elementAux.parent = overlayAux;
                elementAux.zIndex = overlayAux.zIndex + 1;
                overlayAux.backgroundColor = elementAux.backgroundColor;
                // Sizes are copied field by field into the overlay's own styles, and styleAux is
                // then pointed at its Style. The dragRect built for the overlay later therefore
                // uses these copied sizes.
                overlayAux.Style.fixedWidth = elementAux.Style.fixedWidth;
                overlayAux.Style.fixedHeight = elementAux.Style.fixedHeight;
                overlayAux.StyleHover.fixedWidth = elementAux.StyleHover.fixedWidth;
                overlayAux.StyleHover.fixedHeight = elementAux.StyleHover.fixedHeight;
                overlayAux.Width = elementAux.Width;
                overlayAux.Height = elementAux.Height;
                // Only horizontal-align and vertical-align reach the overlay's property lists. The
                // rest of the element's CSS stays with the element.
                overlayAux.attrs.AddRange(elementAux.attrs.Where(n => n.Name == "horizontal-align" || n.Name == "vertical-align"));
                overlayAux.attrsHover.AddRange(elementAux.attrsHover.Where(n => n.Name == "horizontal-align" || n.Name == "vertical-align"));
                overlayAux.styleAux = overlayAux.Style;
                overlays.Add(overlayAux);
                // Util.SetZIndex moves the element one layer above its current one. The absolute
                // div branch below does the same.
                Util.SetZIndex(elementAux, elementAux.layer + 1);
            }

            else if (elementAux.positionAbsolute == true && elementAux.Draggable == false && elementAux.Tag == "div")
            {
                elementAux.tagByte = 28;
                Util.SetZIndex(elementAux, elementAux.layer + 1);
            }
        }

        allElements.AddRange(overlays);

        // Containers are set from the deepest zIndex upward, so each child is handled before its
        // ancestors.
        foreach (HTMLElement x in allElements.OrderByDescending(n => n.zIndex))
        {
            Util.SetContainer(x);
        }

        // Draggable and absolute elements leave the tree: their parent is kept in parentBkp,
        // parent becomes null, and dragRect is built from Left, Top and the sizes in styleAux. An
        // element wrapped in an overlay is no longer absolute, so it is picked here only if it is
        // draggable; its overlay is picked instead.
        foreach (HTMLElement na in allElements.FindAll(n => n.Draggable || n.positionAbsolute))
        {
            // A draggable element that is not absolute first takes its visible flag from parentBkp
            // when that is set, otherwise from parent.
            if (na.positionAbsolute == false)
            {
                if (na.parentBkp != null)
                {
                    na.visible = na.parentBkp.visible;
                    Util.SetVisible(na);
                }

                else if (na.parent != null)
                {
                    na.visible = na.parent.visible;
                    Util.SetVisible(na.parent);
                }
            }

            na.parentBkp = na.parent;
            na.parent = null;

            // Left and Top already hold any position set by align, so centred or right-aligned
            // positions carry into dragRect. Example: an overlay 200 wide, centred on a body 800
            // wide, starts at x 300.
            na.dragRect = new Rect(na.Left, na.Top, na.styleAux.fixedWidth, na.styleAux.fixedHeight);

            // An element is registered at most once, matched by Index.
            if (!draggableElements.Any(n => n.Index == na.Index))
            {
                draggableElements.Add(na);
            }
        }

        // Child events are set deepest first, like the containers. The enableBkp and visibleBkp
        // flags, which BuildElement set for explicit enable and visible attributes, are cleared
        // once building is done.
        foreach (HTMLElement x in allElements.OrderByDescending(n => n.zIndex))
        {
            Util.SetChildEvents(x);

            x.enableBkp = false;
            x.visibleBkp = false;
        }
    }

    /// <summary>
    /// Fills a width × height array with one colour, writes it with SetPixels and calls Apply,
    /// which uploads the pixels so the texture shows them. For 1 × 1 the array holds a single
    /// entry.
    /// </summary>
    internal Texture2D CreateSolidTexture(int width, int height, Color col)
    {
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

    /// <summary>
    /// Builds one element from an XML element, and recursively all its children at zindex + 1, then
    /// returns it. The element passed in is used unless the tag is img, a, select or scroll; these
    /// get a fresh instance, with select and scroll getting their subclasses. Every element built,
    /// and every text holder made for a child, is added to allElements, with the element itself
    /// appended last.
    /// </summary>
    internal HTMLElement BuildElement(HTMLElement htmlElement, XElement element, int zindex)
    {
        if (element.Name.LocalName.ToLower() == "img" || element.Name.LocalName.ToLower() == "a")
        {
            htmlElement = new HTMLElement();
        }

        if (element.Name.LocalName.ToLower() == "select")
        {
            htmlElement = new HTMLElementSelect();
        }

        if (element.Name.LocalName.ToLower() == "scroll")
        {
            htmlElement = new HTMLElementScrollView();
        }

        // First attribute pass, for attributes that stand on their own. Names are matched in lower
        // case, values as written, and attributes not listed here are ignored.
        foreach (XAttribute item in element.Attributes())
        {
            switch (item.Name.LocalName.ToLower())
            {
                case "class":
                    // cssClassRef is the first stylesheet class whose name, with dots and >
                    // removed, equals the attribute exactly, including case. For class="menu", a
                    // rule named .menu matches.
                    htmlElement.cssClass = item.Value;

                    htmlElement.cssClassRef = css.AllClass.FirstOrDefault(n => n.Name.Replace(".", "").Replace(">", "") == item.Value);

                    break;

                case "style":
                    {
                        // The inline style is only stored here. ApplyStyles parses it last, so it
                        // overrides stylesheet and inherited values.
                        htmlElement.styleInline = item.Value;
                    }
                    break;

                case "enable":
                    {
                        // Only true and false parse, in any letter case. Any other value, even an
                        // empty one, counts as enabled. enableBkp records that the attribute was
                        // present, until the constructor clears it.
                        bool enable;

                        if (bool.TryParse(item.Value, out enable))
                        {
                            htmlElement.enable = enable;
                        }

                        else
                        {
                            htmlElement.enable = true;
                        }

                        htmlElement.enableBkp = true;
                    }
                    break;

                case "visible":
                    {
                        // Same rule as enable, applied through the Visible property and recorded
                        // in visibleBkp.
                        bool visible;

                        if (bool.TryParse(item.Value, out visible))
                        {
                            htmlElement.Visible = visible;
                        }

                        else
                        {
                            htmlElement.Visible = true;
                        }

                        htmlElement.visibleBkp = true;
                    }
                    break;

                case "id":
                    htmlElement.Id = item.Value;
                    break;

                case "type":
                    htmlElement.Type = item.Value;
                    break;

                case "value":
                    htmlElement.Value = item.Value;
                    break;

                case "rel":
                    // Held in relAux until the constructor hands it to Rel after styling.
                    htmlElement.relAux = item.Value;
                    break;

                case "maxlength":
                    {
                        // A value that is not a whole number leaves MaxLenght unchanged; continue
                        // here only moves on to the next attribute.
                        int maxLength = -1;

                        if (!int.TryParse(item.Value, out maxLength))
                        {
                            continue;
                        }

                        htmlElement.MaxLenght = maxLength;
                    }
                    break;

                case "onclick":
                    htmlElement.OnClick = item.Value;
                    break;

                case "onmousedown":
                    htmlElement.OnMouseDown = item.Value;
                    break;

                case "onmouseup":
                    htmlElement.OnMouseUp = item.Value;
                    break;

                case "onvaluechanged":
                    htmlElement.OnValueChanged = item.Value;
                    break;

                case "mouse-key":
                    {
                        // Same as maxlength: a value such as "left" leaves MouseKey unchanged.
                        int mouseKey = 0;

                        if (!int.TryParse(item.Value, out mouseKey))
                        {
                            continue;
                        }

                        htmlElement.MouseKey = mouseKey;
                    }
                    break;

                case "input-key":
                    htmlElement.InputKey = item.Value;
                    break;

                case "src":
                    {
                        // An empty src is skipped. The path keeps only what comes before the first
                        // dot and is loaded from Resources, so "icons/play.png" loads
                        // "icons/play". An asset that does not load leaves Image unset.
                        if (string.IsNullOrEmpty(item.Value))
                        {
                            continue;
                        }

                        string src = item.Value.Contains(".") ? item.Value.Split(new[] { '.' })[0] : item.Value;

                        Texture2D image = (Texture2D)Resources.Load(src, typeof(Texture2D));

                        if (image != null)
                        {
                            htmlElement.Image = image;
                        }
                    }
                    continue;

                case "href":
                    htmlElement.Href = item.Value;
                    break;

                case "load-method":
                    htmlElement.LoadMethod = item.Value;
                    break;

                case "draggable":
                    {
                        // Anything other than true or false makes the element non-draggable.
                        bool draggable = false;

                        if (bool.TryParse(item.Value, out draggable))
                        {
                            htmlElement.Draggable = draggable;
                        }

                        else
                        {
                            htmlElement.Draggable = false;
                        }
                    }
                    break;

                case "group":
                    {
                        // An empty group value leaves group untouched.
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            htmlElement.group = item.Value;
                        }
                    }
                    break;
            }
        }

        // Tag, Index and zIndex are set after the first pass and before the children are built, so
        // a parent always has a lower Index and a lower zIndex than its children.
        htmlElement.Tag = element.Name.LocalName;
        htmlElement.Index = index++;
        htmlElement.zIndex = zindex;

        // Second attribute pass, for attributes that depend on Type, which the first pass has
        // already read. They therefore work whatever their order in the markup. draggable is
        // skipped because the first pass handled it.
        foreach (XAttribute item in element.Attributes())
        {
            switch (item.Name.LocalName.ToLower())
            {
                default:
                    break;

                case "draggable":
                    continue;

                case "checked":
                    {
                        // Accepts true, false or checked, in any letter case; anything else
                        // unchecks. Example: checked="checked" gives true, checked="yes" gives
                        // false.
                        bool isChecked = false;

                        if (bool.TryParse(item.Value.ToLower(), out isChecked))
                        {
                            htmlElement.IsChecked = isChecked;
                        }

                        else if (item.Value.ToLower() == "checked")
                        {
                            isChecked = true;
                        }

                        else
                        {
                            isChecked = false;
                        }

                        if (isChecked)
                        {
                            // For a radio, elements with tagByte 22 in the same group are
                            // unchecked first. Only elements finished before this one are in
                            // allElements, so elements later in the markup are not touched.
                            if (htmlElement.Type == "radio")
                            {
                                allElements.Where(n => n.tagByte == 22 && n.Group == htmlElement.group).ToList().ForEach(n => n.IsChecked = false);
                            }

                            htmlElement.IsChecked = true;
                        }

                        else
                        {
                            htmlElement.IsChecked = false;
                        }
                    }
                    break;

                case "min":
                    {
                        // min, max and orientation count only when Type is range. Other elements
                        // ignore them, and so do values that are not whole numbers.
                        if (htmlElement.Type != "range")
                        {
                            continue;
                        }

                        int min = 0;

                        if (!int.TryParse(item.Value, out min))
                        {
                            continue;
                        }

                        htmlElement.Min = min;
                    }
                    break;

                case "max":
                    {
                        if (htmlElement.Type != "range")
                        {
                            continue;
                        }

                        int max = 0;

                        if (!int.TryParse(item.Value, out max))
                        {
                            continue;
                        }

                        htmlElement.Max = max;
                    }
                    break;

                case "orientation":
                    {
                        if (htmlElement.Type != "range")
                        {
                            continue;
                        }

                        // orientation sets tagByte 25 or 26 together with the matching axis. Any
                        // other value leaves both unchanged, and ApplyStyles treats every axis
                        // other than vertical as horizontal.
                        switch (item.Value)
                        {
                            case "horizontal":
                                htmlElement.tagByte = 25;
                                htmlElement.orientation = Axis.Horizontal;
                                break;

                            case "vertical":
                                htmlElement.tagByte = 26;
                                htmlElement.orientation = Axis.Vertical;
                                break;
                        }
                    }
                    break;

                case "value":
                    // value is read again here, with the same result as in the first pass.
                    htmlElement.Value = item.Value;

                    break;
            }
        }

        if (element.Name == "code")
        {
            // A code element keeps its inner markup as its Value, with &lt; and &gt; turned back
            // for display, and its children are not built as elements.
            htmlElement.Value = Util.DecodeHtml(element.InnerXml().Trim());

            int childrenCount = element.Elements().Count();

            for (int i = 0; i < childrenCount; i++)
            {
                if (element.Elements().ToList()[i].Name.LocalName != "#text")
                {
                    element.Elements().ToList()[i].Remove();
                }
            }
        }

        // Children are numbered 0, 1, 2 and so on through ZChildIndex in document order. Text
        // holders take the next number from the same counter.
        int htmlElementChildIndex = 0;

        // A code element builds no children; its content is already held in Value.
        if (htmlElement.tag != "code")
        {
            foreach (XElement child in element.Elements())
            {
                try
                {
                    HTMLElement htmlElementAux = new HTMLElement();

                    XAttribute typeAttribute = child.Attribute(XName.Get("type", ""));

                    string type = "";

                    if (typeAttribute != null)
                    {
                        type = typeAttribute.Value;
                    }

                    if (!string.IsNullOrEmpty(type))
                    {
                        switch (type.ToLower())
                        {
                            case "range":
                                htmlElementAux = new HTMLElement();

                                break;
                        }
                    }

                    // Each child is built one level deeper. Its parent and its position among its
                    // siblings are set once the call returns.
                    HTMLElement htmlElementChild = BuildElement(htmlElementAux, child, zindex + 1);
                    htmlElementChild.parent = htmlElement;
                    htmlElementChild.ZChildIndex = htmlElementChildIndex;
                    htmlElementChildIndex++;

                    // Only a child that has text and no child elements of its own is treated as a
                    // text leaf. Newlines, carriage returns and tabs are removed and the result is
                    // trimmed: "\n\tPlay now\n" becomes "Play now". Tabs inside the text go too,
                    // so "a\tb" becomes "ab".
                    if (!string.IsNullOrEmpty(child.InnerText()) && child.Elements().Count() == 0)
                    {
                        htmlElementChild.ClearChild();
                        string textAux = new string(child.InnerText().Where(x => (x != '\n' && x != '\r' && x != '\t')).ToArray()).Trim();

                        // p and a keep their text directly, and code draws its own Value. Other
                        // leaves get an inner-text child as well, unless the current parent is an a.
                        if (htmlElementChild.tag == "p" || htmlElementChild.tag == "a" || htmlElementChild.tag == "code")
                        {
                            htmlElementChild.Text = textAux;
                        }

                        else if (htmlElement.tag != "a" && !string.IsNullOrEmpty(textAux))
                        {
                            // The holder carries the text in Value. It is attached to the child
                            // and added to allElements here, because it never passes through
                            // BuildElement.
                            HTMLElement htmlElementSpan = new HTMLElement();

                            htmlElementSpan.Tag = "innertext";
                            htmlElementSpan.Index = index++;
                            htmlElementSpan.ZChildIndex = htmlElementChildIndex;
                            htmlElementChildIndex++;

                            htmlElementSpan.zIndex = zindex + 1;

                            htmlElementSpan.Value = textAux;

                            htmlElementChild.Text = textAux;
                            htmlElementSpan.parent = htmlElementChild;
                            htmlElementChild.childs.Add(htmlElementSpan);
                            allElements.Add(htmlElementSpan);
                        }

                        else
                        {
                            htmlElementChild.Text = textAux;
                        }
                    }

                    htmlElement.childs.Add(htmlElementChild);
                }

                catch (System.InvalidCastException)
                {
                    // Runs for each child whose build fails with an InvalidCastException. This
                    // element's whole inner text, cleaned the same way, is then used for this
                    // element itself: as Text for a p, through a new text holder for other tags
                    // except a, or as plain Text.
                    string textAux = new string(element.InnerText().Where(x => (x != '\n' && x != '\r' && x != '\t')).ToArray()).Trim();

                    if (htmlElement.tag == "p")
                    {
                        htmlElement.Text = textAux;
                    }

                    else if (htmlElement.tag != "a" && !string.IsNullOrEmpty(textAux))
                    {
                        HTMLElement htmlElementSpan = new HTMLElement();

                        htmlElementSpan.Tag = "innertext";
                        htmlElementSpan.Index = index++;
                        htmlElementSpan.ZChildIndex = htmlElementChildIndex;
                        htmlElementChildIndex++;
                        htmlElementSpan.zIndex = zindex + 1;

                        htmlElementSpan.Value = textAux;

                        htmlElement.Text = textAux;
                        htmlElementSpan.parent = htmlElement;
                        htmlElement.childs.Add(htmlElementSpan);
                        allElements.Add(htmlElementSpan);
                    }

                    else
                    {
                        htmlElement.Text = textAux;
                    }
                }

                catch
                {
                    // Any other failure becomes the generic markup error, including one rethrown
                    // from a deeper level.
                    throw new Exception("Error: Check your HTML file");
                }
            }
        }

        switch (htmlElement.tag.ToLower())
        {
            case "modal":
                htmlElement.parent = null;
                break;
        }

        // Children are sorted by ZChildIndex, so text holders made above sit in document order
        // among the element children.
        htmlElement.childs = htmlElement.childs.OrderBy(n => n.ZChildIndex).ToList();
        allElements.Add(htmlElement);
        return htmlElement;
    }

    /// <summary>
    /// Collects the properties an element passes down, starting with the element itself and then
    /// each ancestor, nearest first. Normal reads attrs and Hover reads attrsHover. An element
    /// whose tag is * passes all its properties. Any other passes only color, cursor,
    /// text-decoration, text-align and the four font properties. A null element gives an empty
    /// list.
    /// </summary>
    internal List<CSSProperty> CollectInheritedStyles(HTMLElement element, InteractionState state)
    {
        List<CSSProperty> list = new List<CSSProperty>();

        if (element != null)
        {
            if (state == InteractionState.Normal)
            {
                if (element.tag == "*")
                {
                    list.AddRange(element.attrs);
                }

                else
                {
                    foreach (CSSProperty item in element.attrs)
                    {
                        switch (item.Name)
                        {
                            case "color":
                            case "cursor":
                            case "text-decoration":
                            case "text-align":
                            case "font-family":
                            case "font-size":
                            case "font-style":
                            case "font-weight":
                                {
                                    if (element.attrs.Any(n => n.Name == item.Name))
                                    {
                                        list.Add(item);
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            else if (state == InteractionState.Hover)
            {
                if (element.tag == "*")
                {
                    list.AddRange(element.attrsHover);
                }

                else
                {
                    foreach (CSSProperty item in element.attrsHover)
                    {
                        switch (item.Name)
                        {
                            case "color":
                            case "cursor":
                            case "text-decoration":
                            case "text-align":
                            case "font-family":
                            case "font-size":
                            case "font-style":
                            case "font-weight":
                                {
                                    if (element.attrsHover.Any(n => n.Name == item.Name))
                                    {
                                        list.Add(item);
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            // An ancestor's list already includes what it inherited when it was styled, so names
            // can repeat further up. ApplyStyles skips names the element already has.
            if (element.Parent != null)
            {
                list.AddRange(CollectInheritedStyles(element.Parent, state));
            }
        }

        return list;
    }

    /// <summary>
    /// Checks whether the selector tokens of cssClass, from index on, match elementAux and its
    /// ancestors. Token 0 is checked against the element itself, and each later token against an
    /// ancestor further up. A token ending in &gt; must match the element it is tried on; any other
    /// token may be found on a higher ancestor. A one-token selector, or an index past the last
    /// token, matches.
    /// </summary>
    private bool ApplySelectorToElement(HTMLElement elementAux, CSSClass cssClass, int index)
    {
        if (elementAux == null)
        {
            return false;
        }

        // Example: tokens p and .menu, for a p inside an li inside a ul of class menu. Token 0
        // matches the p, so the li is tried with index 1. The li has no class menu and the token
        // has no >, so the ul is tried with the same index. It matches, no tokens remain, and the
        // result is true.
        if (cssClass.selectorTokens.Count > 1 && cssClass.selectorTokens.Count > index)
        {
            if (cssClass.selectorTokens[index].Contains("."))
            {
                string className = cssClass.selectorTokens[index];

                // Before comparing, >, +, :hover and the leading dot are removed. The class is
                // compared without regard to case.
                className = className.
                    Replace(">", "").
                    Replace("+", "").
                    Replace(".", "").
                    Replace(":hover", "");

                // On a mismatch, a > token fails at once; any other token is retried on the
                // parent. Reaching a null parent returns false.
                if (string.IsNullOrEmpty(elementAux.CSSClass) ||
                    !string.IsNullOrEmpty(elementAux.cssClass) && !elementAux.cssClass.Equals(className, StringComparison.OrdinalIgnoreCase))
                {
                    if (cssClass.selectorTokens[index].EndsWith(">"))
                    {
                        return false;
                    }

                    return ApplySelectorToElement(elementAux.Parent, cssClass, index);
                }

                else if (cssClass.selectorTokens.Count > index + 1)
                {
                    if (elementAux.Parent != null)
                    {
                        return ApplySelectorToElement(elementAux.Parent, cssClass, index + 1);
                    }

                    return false;
                }

                return true;
            }

            else if (cssClass.selectorTokens[index].Contains("#"))
            {
                string id = cssClass.selectorTokens[index];

                // Id tokens work like class tokens, with # removed instead of the dot.
                id = id.
                    Replace(">", "").
                    Replace("+", "").
                    Replace("#", "").
                    Replace(":hover", "");

                if (string.IsNullOrEmpty(elementAux.Id) ||
                    !string.IsNullOrEmpty(elementAux.Id) && !elementAux.Id.ToLower().Equals(id, StringComparison.OrdinalIgnoreCase))
                {
                    if (cssClass.selectorTokens[index].EndsWith(">"))
                    {
                        return false;
                    }

                    return ApplySelectorToElement(elementAux.Parent, cssClass, index);
                }

                else if (cssClass.selectorTokens.Count > index + 1)
                {
                    if (elementAux.Parent != null)
                    {
                        return ApplySelectorToElement(elementAux.Parent, cssClass, index + 1);
                    }

                    return false;
                }

                return true;
            }

            else if (cssClass.selectorTokens[index].Contains("input[type=\"" + elementAux.Type + "\"]"))
            {
                string type = cssClass.selectorTokens[index];

                type = type.
                    Replace(">", "").
                    Replace("+", "").
                    Replace(":hover", "");

                if (!("input[type=\"" + elementAux.Type + "\"]").ToLower().Equals(type, StringComparison.OrdinalIgnoreCase))
                {
                    if (cssClass.selectorTokens[index].EndsWith(">"))
                    {
                        return false;
                    }

                    return ApplySelectorToElement(elementAux.Parent, cssClass, index);
                }

                else if (cssClass.selectorTokens.Count > index + 1)
                {
                    if (elementAux.Parent != null)
                    {
                        return ApplySelectorToElement(elementAux.Parent, cssClass, index + 1);
                    }

                    return false;
                }

                return true;
            }

            else if (!string.IsNullOrEmpty(cssClass.selectorTokens[index]))
            {
                // A plain token is compared with the tag name. When it matches, tokens remain and
                // there is no parent, the selector still matches for the body or an element with
                // tagByte 28, and fails for any other element.
                string tag = cssClass.selectorTokens[index];

                tag = tag.
                    Replace(">", "").
                    Replace("+", "").
                    Replace(":hover", "");

                if (!elementAux.tag.ToLower().Equals(tag, StringComparison.OrdinalIgnoreCase))
                {
                    if (cssClass.selectorTokens[index].EndsWith(">"))
                    {
                        return false;
                    }

                    return ApplySelectorToElement(elementAux.Parent, cssClass, index);
                }

                else if (cssClass.selectorTokens.Count > index + 1)
                {
                    if (elementAux.Parent != null)
                    {
                        return ApplySelectorToElement(elementAux.Parent, cssClass, index + 1);
                    }

                    else
                    {
                        if (elementAux.tagByte == TAGS.BODY || elementAux.tagByte == 28)
                        {
                            return true;
                        }

                        return false;
                    }
                }
            }
        }

        // Reached for a one-token selector, an index past the end, an empty token, or a tag token
        // that matched with no tokens left. All of these count as a match.
        return true;
    }

    /// <summary>
    /// Computes the Normal and Hover property lists of one element and turns them into its Style
    /// and StyleHover, sizes, colours and flags. Per-tag defaults are written into the styles
    /// first. setStyles then writes the lists over them, and sizes are fixed up and clamped
    /// afterwards. The parent must already have been styled.
    /// </summary>
    internal void ApplyStyles(StyleSheet css, Texture2D backgroundTexture, HTMLElement htmlElement)
    {
        List<CSSProperty> list = new List<CSSProperty>();
        List<CSSProperty> listHover = new List<CSSProperty>();

        {
            // Rules are taken in groups: tag, tag:hover, .class, .class:hover, #id, #id:hover,
            // tag[type="…"] and tag[type="…"]:hover. Each matching rule removes same-named
            // properties and adds its own, so later groups win. A rule without :hover fills both
            // lists; a :hover rule fills only the Hover list. Example: p {color:#000}, p:hover
            // {color:#f00} and .x {color:#0f0} on a p of class x give #0f0 in both lists.
            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == htmlElement.tag))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    list.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    list.AddRange(item.propertyList);

                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == (htmlElement.tag + ":hover")))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == ("." + htmlElement.CSSClass)))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    list.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    list.AddRange(item.propertyList);

                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == ("." + htmlElement.CSSClass + ":hover")))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == ("#" + htmlElement.Id)))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    list.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    list.AddRange(item.propertyList);

                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == ("#" + htmlElement.Id + ":hover")))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == (htmlElement.tag + "[type=\"" + htmlElement.Type + "\"]")))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    list.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    list.AddRange(item.propertyList);

                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            foreach (CSSClass item in css.AllClass.FindAll(x => x.selectorTokens[0] == (htmlElement.tag + "[type=\"" + htmlElement.Type + "\"]:hover")))
            {
                if (item != null && ApplySelectorToElement(htmlElement, item, 0))
                {
                    listHover.RemoveAll(n => item.propertyList.Any(y => y.Name == n.Name));
                    listHover.AddRange(item.propertyList);
                }
            }

            // Inherited properties fill only names that no rule has set on the element, so a rule
            // aimed at the element beats anything from its ancestors.
            list.AddRange(CollectInheritedStyles(htmlElement, InteractionState.Normal).Where(n => !list.Any(m => m.Name == n.Name)));
            listHover.AddRange(CollectInheritedStyles(htmlElement, InteractionState.Hover).Where(n => !listHover.Any(m => m.Name == n.Name)));

            // Every element except a text holder starts with the shared white texture as its
            // normal background.
            if (htmlElement.tag != "innertext")
            {
                htmlElement.Style.normal.background = backgroundTexture;
                htmlElement.StyleHover.normal.background = backgroundTexture;
            }

            // A select also gets the white texture for its hover state, in both styles.
            if (htmlElement.tag == "select")
            {
                htmlElement.Style.normal.background = backgroundTexture;
                htmlElement.StyleHover.normal.background = backgroundTexture;
                htmlElement.Style.hover.background = backgroundTexture;
                htmlElement.StyleHover.hover.background = backgroundTexture;
            }

            // An option directly under a select is added to that select's options under its own
            // Value.
            if (htmlElement.tag == "option" && htmlElement.Parent.tag == "select")
            {
                ((HTMLElementSelect)htmlElement.Parent).options.Add(htmlElement.Value, "abc");
            }

            // The body always covers the whole screen. Its size is set again after setStyles, so a
            // CSS width or height on body does not take effect.
            if (htmlElement.tag == "body")
            {
                htmlElement.Style.fixedHeight = Screen.height;
                htmlElement.Style.fixedWidth = Screen.width;
                htmlElement.StyleHover.fixedHeight = Screen.height;
                htmlElement.StyleHover.fixedWidth = Screen.width;
            }

            // An image takes the texture's pixel size by default. A CSS width or height written
            // later by setStyles replaces it.
            if (htmlElement.tag == "img" && htmlElement.Image != null)
            {
                htmlElement.Style.fixedHeight = htmlElement.Image.height;
                htmlElement.Height = htmlElement.Style.fixedHeight;

                htmlElement.Style.fixedWidth = htmlElement.Image.width;
                htmlElement.Width = htmlElement.Style.fixedWidth;

                htmlElement.StyleHover.fixedHeight = htmlElement.Image.height;
                htmlElement.StyleHover.fixedWidth = htmlElement.Image.width;
            }

            // A select is 200 wide by default and does not stretch; a CSS width still overrides
            // this.
            if (htmlElement.tag == "select")
            {
                htmlElement.Style.stretchWidth = false;
                htmlElement.StyleHover.stretchWidth = false;
                htmlElement.Style.fixedWidth = 200;
            }

            // An a inside an li or td stretches to its width. The stretch clean-up further down
            // spares a, so the flag is kept.
            if (htmlElement.tag == "a")
            {
                if (htmlElement.Parent.tag == "li" || htmlElement.Parent.tag == "td")
                {
                    htmlElement.Style.stretchWidth = true;
                    htmlElement.StyleHover.stretchWidth = true;
                }
            }

            // Both background colours start as transparent black. Only the tags handled below, a
            // CSS background-color or an opacity value change that.
            Color colorAux = Color.black;
            colorAux.a = 0;

            Color colorAux2 = Color.black;
            colorAux2.a = 0;

            htmlElement.BackgroundColor = colorAux;
            htmlElement.BackgroundColorHover = colorAux2;

            switch (htmlElement.tag)
            {
                // Inputs take a fresh copy of the matching skin style, which drops every style
                // value set above for this element. Sizes the skin leaves at 0 get defaults: text
                // 180×20, button 120×24, radio and checkbox 14×14, horizontal range 180×12,
                // vertical range 12×180. CSS width and height still override these in setStyles.
                case "input":
                    {
                        htmlElement.BackgroundColor = Color.black;
                        htmlElement.BackgroundColorHover = Color.black;

                        switch (htmlElement.Type)
                        {
                            case "text":
                                {
                                    htmlElement.Style = new GUIStyle(skin.textField);
                                    htmlElement.StyleHover = new GUIStyle(skin.textField);

                                    if (htmlElement.Style.fixedWidth == 0)
                                    {
                                        htmlElement.Style.fixedWidth = 180;
                                        htmlElement.StyleHover.fixedWidth = 180;
                                    }

                                    if (htmlElement.Style.fixedHeight == 0)
                                    {
                                        htmlElement.Style.fixedHeight = 20;
                                        htmlElement.StyleHover.fixedHeight = 20;
                                    }

                                    htmlElement.Width = htmlElement.Style.fixedWidth;
                                    htmlElement.Height = htmlElement.Style.fixedHeight;
                                }
                                break;

                            case "button":
                                {
                                    htmlElement.Style = new GUIStyle(skin.button);
                                    htmlElement.StyleHover = new GUIStyle(skin.button);

                                    if (htmlElement.Style.fixedWidth == 0)
                                    {
                                        htmlElement.Style.fixedWidth = 120;
                                        htmlElement.StyleHover.fixedWidth = 120;
                                    }

                                    if (htmlElement.Style.fixedHeight == 0)
                                    {
                                        htmlElement.Style.fixedHeight = 24;
                                        htmlElement.StyleHover.fixedHeight = 24;
                                    }

                                    htmlElement.Width = htmlElement.Style.fixedWidth;
                                    htmlElement.Height = htmlElement.Style.fixedHeight;
                                }
                                break;

                            case "radio":
                                {
                                    htmlElement.Style = new GUIStyle(skin.toggle);
                                    htmlElement.StyleHover = new GUIStyle(skin.toggle);
                                    htmlElement.BackgroundColor = new Color(1f, 1f, 1f, 1f);
                                    htmlElement.BackgroundColorHover = new Color(1f, 1f, 1f, 1f);

                                    if (htmlElement.Style.fixedWidth == 0)
                                    {
                                        htmlElement.Style.fixedWidth = 14;
                                        htmlElement.StyleHover.fixedWidth = 14;
                                    }

                                    if (htmlElement.Style.fixedHeight == 0)
                                    {
                                        htmlElement.Style.fixedHeight = 14;
                                        htmlElement.StyleHover.fixedHeight = 14;
                                    }

                                    htmlElement.Width = htmlElement.Style.fixedWidth;
                                    htmlElement.Height = htmlElement.Style.fixedHeight;
                                }
                                break;

                            case "checkbox":
                                {
                                    // A checkbox uses the skin's custom style named checkbox, or a
                                    // blank style when the skin has none.
                                    GUIStyle guiStyle = skin.customStyles.FirstOrDefault(n => n.name == "checkbox");

                                    if (guiStyle != null)
                                    {
                                        htmlElement.Style = new GUIStyle(guiStyle);
                                        htmlElement.StyleHover = new GUIStyle(guiStyle);
                                    }

                                    else
                                    {
                                        htmlElement.Style = new GUIStyle();
                                        htmlElement.StyleHover = new GUIStyle();
                                    }

                                    htmlElement.BackgroundColor = new Color(1f, 1f, 1f, 1f);
                                    htmlElement.BackgroundColorHover = new Color(1f, 1f, 1f, 1f);

                                    if (htmlElement.Style.fixedWidth == 0)
                                    {
                                        htmlElement.Style.fixedWidth = 14;
                                        htmlElement.StyleHover.fixedWidth = 14;
                                    }

                                    if (htmlElement.Style.fixedHeight == 0)
                                    {
                                        htmlElement.Style.fixedHeight = 14;
                                        htmlElement.StyleHover.fixedHeight = 14;
                                    }

                                    htmlElement.Width = htmlElement.Style.fixedWidth;
                                    htmlElement.Height = htmlElement.Style.fixedHeight;
                                }
                                break;

                            case "range":
                                {
                                    // Any orientation other than vertical gives a horizontal
                                    // slider.
                                    switch (htmlElement.orientation)
                                    {
                                        case Axis.Horizontal:
                                        default:
                                            {
                                                htmlElement.Style = new GUIStyle(skin.horizontalSlider);
                                                htmlElement.StyleHover = new GUIStyle(skin.horizontalSlider);
                                                htmlElement.ThumbStyle = new GUIStyle(skin.horizontalSliderThumb);

                                                if (htmlElement.Style.fixedWidth == 0)
                                                {
                                                    htmlElement.Style.fixedWidth = 180;
                                                    htmlElement.StyleHover.fixedWidth = 180;
                                                }

                                                if (htmlElement.Style.fixedHeight == 0)
                                                {
                                                    htmlElement.Style.fixedHeight = 12;
                                                    htmlElement.StyleHover.fixedHeight = 12;
                                                }

                                                htmlElement.Width = htmlElement.Style.fixedWidth;
                                                htmlElement.Height = htmlElement.Style.fixedHeight;
                                            }
                                            break;

                                        case Axis.Vertical:
                                            {
                                                htmlElement.Style = new GUIStyle(skin.verticalSlider);
                                                htmlElement.StyleHover = new GUIStyle(skin.verticalSlider);
                                                htmlElement.ThumbStyle = new GUIStyle(skin.verticalSliderThumb);

                                                if (htmlElement.Style.fixedWidth == 0)
                                                {
                                                    htmlElement.Style.fixedWidth = 12;
                                                    htmlElement.StyleHover.fixedWidth = 12;
                                                }

                                                if (htmlElement.Style.fixedHeight == 0)
                                                {
                                                    htmlElement.Style.fixedHeight = 180;
                                                    htmlElement.StyleHover.fixedHeight = 180;
                                                }

                                                htmlElement.Width = htmlElement.Style.fixedWidth;
                                                htmlElement.Height = htmlElement.Style.fixedHeight;
                                            }
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case "option":
                    break;

                case "scroll":
                    {
                        // The cast holds because BuildElement creates an HTMLElementScrollView for
                        // every scroll tag.
                        HTMLElementScrollView element = (HTMLElementScrollView)htmlElement;

                        element.Style = new GUIStyle(skin.scrollView);
                        element.StyleHover = new GUIStyle(skin.scrollView);
                        element.Style_Horizontal = new GUIStyle(skin.horizontalScrollbar);
                        element.Style_HorizontalThumb = new GUIStyle(skin.horizontalScrollbarThumb);
                        element.Style_HorizontalButtonLeft = new GUIStyle(skin.horizontalScrollbarLeftButton);
                        element.Style_HorizontalButtonRight = new GUIStyle(skin.horizontalScrollbarRightButton);
                        element.Style_Vertical = new GUIStyle(skin.verticalScrollbar);
                        element.Style_VerticalThumb = new GUIStyle(skin.verticalScrollbarThumb);
                        element.Style_VertcialButtonDown = new GUIStyle(skin.verticalScrollbarDownButton);
                        element.Style_VertcialButtonUp = new GUIStyle(skin.verticalScrollbarUpButton);
                        htmlElement.BackgroundColor = new Color(1f, 1f, 1f, 1f);
                        htmlElement.BackgroundColorHover = new Color(1f, 1f, 1f, 1f);
                    }
                    break;
            }

            // A draggable element keeps any background it already has, and the white texture fills
            // whichever normal or onNormal backgrounds are still empty.
            if (htmlElement.Draggable)
            {
                if (htmlElement.Style.normal.background == null)
                {
                    htmlElement.Style.normal.background = backgroundTexture;
                }

                if (htmlElement.Style.onNormal.background == null)
                {
                    htmlElement.Style.onNormal.background = backgroundTexture;
                }

                if (htmlElement.StyleHover.normal.background == null)
                {
                    htmlElement.StyleHover.normal.background = backgroundTexture;
                }

                if (htmlElement.StyleHover.onNormal.background == null)
                {
                    htmlElement.StyleHover.onNormal.background = backgroundTexture;
                }
            }

            // An li in a ul takes its parent's width, an li in an ol its parent's height, and a td
            // in a tr its row's height. The parent has already been styled, so these are its
            // settled values.
            if (htmlElement.parent != null && htmlElement.parent.tag == "ul" && htmlElement.tag == "li")
            {
                htmlElement.Width = htmlElement.parent.Width;
                htmlElement.Style.fixedWidth = htmlElement.parent.Style.fixedWidth;
                htmlElement.StyleHover.fixedWidth = htmlElement.parent.Style.fixedWidth;
            }

            if (htmlElement.parent != null && htmlElement.parent.tag == "ol" && htmlElement.tag == "li")
            {
                htmlElement.Height = htmlElement.parent.Height;
                htmlElement.Style.fixedHeight = htmlElement.parent.Style.fixedHeight;
                htmlElement.StyleHover.fixedHeight = htmlElement.parent.Style.fixedHeight;
            }

            if (htmlElement.parent != null && htmlElement.parent.tag == "tr" && htmlElement.tag == "td")
            {
                htmlElement.Height = htmlElement.parent.Height;
                htmlElement.Style.fixedHeight = htmlElement.parent.Style.fixedHeight;
                htmlElement.StyleHover.fixedHeight = htmlElement.parent.Style.fixedHeight;
            }

            // Every element except an input lets its text overflow its box rather than clipping
            // it.
            if (htmlElement.tag != "input")
            {
                htmlElement.Style.clipping = TextClipping.Overflow;
                htmlElement.StyleHover.clipping = TextClipping.Overflow;
            }

            if (htmlElement.tag == "a" || htmlElement.tag == "p")
            {
                // A p or a fills the parent's width when the parent is vertical, or when it is the
                // parent's only child that has content. Empty innertext children are not counted.
                // An element added at run time is not among the children yet, so a parent with no
                // counted children gives 0.
                if (htmlElement.parent.orientation == Axis.Vertical ||
                    htmlElement.parent.childs.Where(n => n.tagByte != TAGS.INNERTEXT || (n.tagByte == TAGS.INNERTEXT && n.Value != "")).Select(n => n.ZChildIndex).DefaultIfEmpty().Max() == 0)
                {
                    htmlElement.Style.fixedWidth = htmlElement.parent.Style.fixedWidth;
                    htmlElement.StyleHover.fixedWidth = htmlElement.parent.Style.fixedWidth;
                    htmlElement.Width = htmlElement.parent.Style.fixedWidth;
                }
            }

            // A text holder draws with a new style that copies only font, size and font style from
            // its parent, and its background is made transparent.
            if (htmlElement.tag == "innertext")
            {
                htmlElement.backgroundColor.a = 0;
                htmlElement.backgroundColorHover.a = 0;

                GUIStyle parentStyle = new GUIStyle(htmlElement.Parent.Style);
                GUIStyle innerStyle = new GUIStyle();
                innerStyle.font = parentStyle.font;
                innerStyle.fontSize = parentStyle.fontSize;
                innerStyle.fontStyle = parentStyle.fontStyle;
                innerStyle.alignment = TextAnchor.MiddleLeft;

                // Normal alignment is MiddleLeft unless the parent's final Normal list, kept in
                // attrsAux by setStyles, has text-align.
                CSSProperty cssPropertyAux = htmlElement.Parent.attrsAux.FirstOrDefault(n => n.Name == "text-align");

                if (cssPropertyAux != null)
                {
                    innerStyle.alignment = Util.AlignmentPosition(cssPropertyAux.Value);
                }

                htmlElement.Style = innerStyle;

                GUIStyle parentStyleHover = new GUIStyle(htmlElement.Parent.StyleHover);

                GUIStyle innerStyleHover = new GUIStyle();

                innerStyleHover.font = parentStyleHover.font;
                innerStyleHover.fontSize = parentStyleHover.fontSize;
                innerStyleHover.fontStyle = parentStyleHover.fontStyle;

                // For Hover, text-align in the parent's attrs is read first (center, left or right
                // only). A text-align in the parent's final Hover list then wins. With neither,
                // the new style keeps its default alignment.
                foreach (CSSProperty property in htmlElement.Parent.attrs)
                {
                    switch (property.Name)
                    {
                        case "text-align":
                            {
                                switch (property.Value)
                                {
                                    case "center":
                                        innerStyleHover.alignment = TextAnchor.MiddleCenter;
                                        break;

                                    case "left":
                                        innerStyleHover.alignment = TextAnchor.MiddleLeft;
                                        break;

                                    case "right":
                                        innerStyleHover.alignment = TextAnchor.MiddleRight;
                                        break;
                                }
                            }
                            break;
                    }
                }

                CSSProperty cssPropertyAuxHover = htmlElement.Parent.attrsHoverAux.FirstOrDefault(n => n.Name == "text-align");

                if (cssPropertyAuxHover != null)
                {
                    innerStyleHover.alignment = Util.AlignmentPosition(cssPropertyAuxHover.Value);
                }

                htmlElement.StyleHover = innerStyleHover;
            }

            // The inline style is applied last to both lists and replaces any same-named property,
            // inherited ones included.
            if (!string.IsNullOrEmpty(htmlElement.StyleInline))
            {
                List<CSSProperty> listAux = CSSClass.ParseProperties(htmlElement.StyleInline);

                list.RemoveAll(n => listAux.Any(y => y.Name == n.Name));
                list.AddRange(listAux);

                listHover.RemoveAll(n => listAux.Any(y => y.Name == n.Name));
                listHover.AddRange(listAux);
            }

            // The final lists are kept in attrs and attrsHover. Children read them through
            // CollectInheritedStyles, and align reads the align properties from them.
            htmlElement.attrs = list;

            setStyles(list, htmlElement, htmlElement.Style, InteractionState.Normal);
            htmlElement.attrsHover = listHover;
            setStyles(listHover, htmlElement, htmlElement.StyleHover, InteractionState.Hover);

            // A tr with no width of its own takes its table's width once CSS has been applied.
            if (htmlElement.parent != null && htmlElement.parent.tag == "table" && htmlElement.tag == "tr" && htmlElement.Style.fixedWidth == 0)
            {
                htmlElement.Style.fixedWidth = htmlElement.parent.Style.fixedWidth;
                htmlElement.Width = htmlElement.parent.Width;
            }

            // With no height, p and a are as tall as their font size: font-size 18px gives a
            // height of 18. A font size of 0 leaves the height at 0.
            if (htmlElement.tag == "p" || htmlElement.tag == "a")
            {
                if (htmlElement.Style.fixedHeight == 0 && htmlElement.Style.fontSize > htmlElement.Style.fixedHeight)
                {
                    htmlElement.Style.fixedHeight = htmlElement.Style.fontSize;
                    htmlElement.Height = htmlElement.Style.fixedHeight;
                }

                if (htmlElement.StyleHover.fixedHeight == 0 && htmlElement.StyleHover.fontSize > htmlElement.StyleHover.fixedHeight)
                {
                    htmlElement.StyleHover.fixedHeight = htmlElement.StyleHover.fontSize;
                }
            }

            // The stretch flags that setStyles set for 100% are applied here.
            if (htmlElement.stretchWidth)
            {
                htmlElement.Style.stretchWidth = true;
            }

            if (htmlElement.stretchWidthHover)
            {
                htmlElement.StyleHover.stretchWidth = true;
            }

            if (htmlElement.stretchHeight)
            {
                htmlElement.Style.stretchHeight = true;
            }

            if (htmlElement.stretchHeightHover)
            {
                htmlElement.StyleHover.stretchHeight = true;
            }

            // Stretching is then turned off again for every tag except body, innertext, tr, td, li
            // and a. Those other tags keep the pixel size computed from their parent.
            if (htmlElement.tag != "body" && htmlElement.tag != "innertext" && htmlElement.tag != "tr" &&
                htmlElement.tag != "td" && htmlElement.tag != "li" && htmlElement.tag != "a")
            {
                htmlElement.Style.stretchWidth = false;
                htmlElement.StyleHover.stretchWidth = false;
                htmlElement.Style.stretchHeight = false;
                htmlElement.StyleHover.stretchHeight = false;
            }

            if (htmlElement.tag == "table")
            {
                htmlElement.Style.stretchWidth = false;
                htmlElement.Style.stretchHeight = false;
                htmlElement.StyleHover.stretchWidth = false;
                htmlElement.StyleHover.stretchHeight = false;
            }

            // A background colour other than transparent is made fully opaque unless opacity is
            // given. When it is, setStyles has already set the alpha.
            if (!list.Any(n => n.Name == "opacity"))
            {
                if (list.Any(n => n.Name == "background-color" && n.Value != "transparent"))
                {
                    htmlElement.backgroundColor.a = 1;
                }
            }

            if (!listHover.Any(n => n.Name == "opacity"))
            {
                if (listHover.Any(n => n.Name == "background-color" && n.Value != "transparent"))
                {
                    htmlElement.backgroundColorHover.a = 1;
                }
            }

            // The body's width and height are forced to the screen size in both lists and both
            // styles, so its stored properties agree with its Width and Height.
            if (htmlElement.tag == "body")
            {
                htmlElement.attrs.RemoveAll(n => n.Name == "width");
                htmlElement.attrs.Add(new CSSProperty("width", Screen.width.ToString()));
                htmlElement.attrs.RemoveAll(n => n.Name == "height");
                htmlElement.attrs.Add(new CSSProperty("height", Screen.height.ToString()));
                htmlElement.Style.fixedWidth = Screen.width;
                htmlElement.Style.fixedHeight = Screen.height;

                htmlElement.attrsHover.RemoveAll(n => n.Name == "width");
                htmlElement.attrsHover.Add(new CSSProperty("width", Screen.width.ToString()));
                htmlElement.attrsHover.RemoveAll(n => n.Name == "height");
                htmlElement.attrsHover.Add(new CSSProperty("height", Screen.height.ToString()));
                htmlElement.StyleHover.fixedWidth = Screen.width;
                htmlElement.StyleHover.fixedHeight = Screen.height;
                htmlElement.Width = Screen.width;
                htmlElement.Height = Screen.height;
            }

            // For an absolute or draggable element, 100% width or height means the body's size
            // rather than the parent's, because such elements are detached from their parent. The
            // Hover size follows only while it is still 0.
            if (list.Any(n => n.Name == "width" && n.Value == "100%"))
            {
                if (list.Any(n => n.Name == "position" && n.Value == "absolute") || htmlElement.Draggable)
                {
                    htmlElement.Style.fixedWidth = body.Width;
                    htmlElement.Width = body.Width;

                    if (htmlElement.StyleHover.fixedWidth == 0)
                    {
                        htmlElement.StyleHover.fixedWidth = body.Width;
                    }
                }
            }

            if (listHover.Any(n => n.Name == "width" && n.Value == "100%"))
            {
                if (listHover.Any(n => n.Name == "position" && n.Value == "absolute") || htmlElement.Draggable)
                {
                    htmlElement.StyleHover.fixedWidth = body.Width;
                }
            }

            if (list.Any(n => n.Name == "height" && n.Value == "100%"))
            {
                if (list.Any(n => n.Name == "position" && n.Value == "absolute") || htmlElement.Draggable)
                {
                    htmlElement.Style.fixedHeight = body.Height;
                    htmlElement.Height = body.Height;

                    if (htmlElement.StyleHover.fixedHeight == 0)
                    {
                        htmlElement.StyleHover.fixedHeight = body.Height;
                    }
                }
            }

            if (listHover.Any(n => n.Name == "height" && n.Value == "100%"))
            {
                if (listHover.Any(n => n.Name == "position" && n.Value == "absolute") || htmlElement.Draggable)
                {
                    htmlElement.StyleHover.fixedHeight = body.Height;
                }
            }

            // Min limits are applied before max ones, so when the two conflict, max wins. Example:
            // a width of 50 with min-width 80 and max-width 60 becomes 80, then 60. Only the
            // Normal limits are applied here, each also setting the Hover size. A limit of 0 means
            // no limit.
            if (htmlElement.minWidth > 0 && htmlElement.minWidth > htmlElement.Width)
            {
                htmlElement.Width = htmlElement.minWidth;
                htmlElement.Style.fixedWidth = htmlElement.Width;
                htmlElement.StyleHover.fixedWidth = htmlElement.Width;
            }

            if (htmlElement.maxWidth > 0 && htmlElement.Width > htmlElement.maxWidth)
            {
                htmlElement.Width = htmlElement.maxWidth;
                htmlElement.Style.fixedWidth = htmlElement.Width;
                htmlElement.StyleHover.fixedWidth = htmlElement.Width;
            }

            if (htmlElement.minHeight > 0 && htmlElement.minHeight > htmlElement.Height)
            {
                htmlElement.Height = htmlElement.minHeight;
                htmlElement.Style.fixedHeight = htmlElement.Height;
                htmlElement.StyleHover.fixedHeight = htmlElement.Height;
            }

            if (htmlElement.maxHeight > 0 && htmlElement.Height > htmlElement.maxHeight)
            {
                htmlElement.Height = htmlElement.maxHeight;
                htmlElement.Style.fixedHeight = htmlElement.Height;
                htmlElement.StyleHover.fixedHeight = htmlElement.Height;
            }

            switch (htmlElement.tag)
            {
                case "p":
                case "code":
                    {
                        htmlElement.CanGetWidth = false;
                        htmlElement.CanGetHeight = false;
                    }
                    break;
            }

            // A style without a font falls back to the skin's font, when the skin has one.
            if (htmlElement.Style.font == null && skin.font != null)
            {
                htmlElement.Style.font = skin.font;
            }

            if (htmlElement.StyleHover.font == null && skin.font != null)
            {
                htmlElement.StyleHover.font = skin.font;
            }

            // An image whose size is still 0 after CSS and limits takes the texture's size.
            if (htmlElement.tag == "img" && htmlElement.Image != null)
            {
                if (htmlElement.Width == 0)
                {
                    htmlElement.Width = htmlElement.Image.width;
                }

                if (htmlElement.Height == 0)
                {
                    htmlElement.Height = htmlElement.Image.height;
                }
            }

            // styleAux is the same GUIStyle object as Style, not a copy. backgroundColorAux holds
            // a copy of the colour value, since Color is a struct.
            htmlElement.styleAux = htmlElement.Style;
            htmlElement.backgroundColorAux = htmlElement.BackgroundColor;
        }
    }

    /// <summary>
    /// Writes one property list into the GUIStyle given and into the element's fields for that
    /// state: Normal writes the plain fields, Hover their Hover twins. Fields that have no Hover
    /// twin (position, top, left, background image, cursor, overflow) are written for Normal only.
    /// </summary>
    internal void setStyles(List<CSSProperty> list, HTMLElement htmlElement, GUIStyle style, InteractionState state)
    {
        // The state only chooses which element fields receive values; the GUIStyle written to is
        // always the one passed in.
        bool normal = state == InteractionState.Normal;

        // The list itself is kept, so the inner text can read its parent's text-align from it.
        if (normal)
        {
            htmlElement.attrsAux = list;
        }

        else
        {
            htmlElement.attrsHoverAux = list;
        }

        foreach (CSSProperty property in list)
        {
            string value = property.Value.Trim();
            float pixels = 0;

            switch (property.Name)
            {
                case "width":
                case "height":
                    {
                        // Width and height accept pixels or a percentage of the parent. A
                        // percentage needs a parent and is computed from the parent's Width or
                        // Height as already styled. Only Normal writes the element's Width or
                        // Height; Hover writes its style only.
                        bool isWidth = property.Name == "width";

                        // A percentage is that share of the parent's size, and 100% also
                        // stretches. For example, 50% of a parent 400 wide gives 200.
                        if (value.EndsWith("%"))
                        {
                            if (htmlElement.Parent == null || !TryParsePixels(value.TrimEnd('%'), out pixels))
                            {
                                continue;
                            }

                            pixels = (isWidth ? htmlElement.Parent.Width : htmlElement.Parent.Height) * pixels / 100f;

                            // Exactly "100%" also sets the stretch flag for that axis and state. A
                            // value such as "100.0%" gives the same size but no flag.
                            if (value == "100%")
                            {
                                if (isWidth && normal)
                                {
                                    htmlElement.stretchWidth = true;
                                }

                                else if (isWidth)
                                {
                                    htmlElement.stretchWidthHover = true;
                                }

                                else if (normal)
                                {
                                    htmlElement.stretchHeight = true;
                                }

                                else
                                {
                                    htmlElement.stretchHeightHover = true;
                                }
                            }
                        }

                        else if (!TryParsePixels(value, out pixels))
                        {
                            continue;
                        }

                        if (isWidth)
                        {
                            style.fixedWidth = pixels;
                        }

                        else
                        {
                            style.fixedHeight = pixels;
                        }

                        if (isWidth && normal)
                        {
                            htmlElement.Width = pixels;
                        }

                        else if (normal)
                        {
                            htmlElement.Height = pixels;
                        }
                    }
                    break;

                case "min-width":
                case "max-width":
                case "min-height":
                case "max-height":
                    {
                        // Values are truncated to whole pixels, so "12.7px" gives 12. Under Hover,
                        // the :hover suffix routes each value to its Hover field.
                        if (!TryParsePixels(value, out pixels))
                        {
                            continue;
                        }

                        // ApplyStyles applies these limits afterwards.
                        switch (property.Name + (normal ? "" : ":hover"))
                        {
                            case "min-width":
                                htmlElement.minWidth = (int)pixels;
                                break;

                            case "max-width":
                                htmlElement.maxWidth = (int)pixels;
                                break;

                            case "min-height":
                                htmlElement.minHeight = (int)pixels;
                                break;

                            case "max-height":
                                htmlElement.maxHeight = (int)pixels;
                                break;

                            case "min-width:hover":
                                htmlElement.minWidthHover = (int)pixels;
                                break;

                            case "max-width:hover":
                                htmlElement.maxWidthHover = (int)pixels;
                                break;

                            case "min-height:hover":
                                htmlElement.minHeightHover = (int)pixels;
                                break;

                            case "max-height:hover":
                                htmlElement.maxHeightHover = (int)pixels;
                                break;
                        }
                    }
                    break;

                case "position":
                    {
                        // Only absolute in the Normal list sets the flag, and no value ever clears
                        // it.
                        if (normal && value == "absolute")
                        {
                            htmlElement.positionAbsolute = true;
                        }
                    }
                    break;

                case "top":
                case "left":
                    {
                        // top and left apply to Normal only and are truncated to whole pixels. For
                        // absolute or draggable elements, align may replace them later.
                        if (!normal || !TryParsePixels(value, out pixels))
                        {
                            continue;
                        }

                        if (property.Name == "top")
                        {
                            htmlElement.Top = (int)pixels;
                        }

                        else
                        {
                            htmlElement.Left = (int)pixels;
                        }
                    }
                    break;

                case "color":
                    {
                        // Colours go through Util.HexToColor. The text colour is set on the
                        // style's normal state and stored in color or hoverColor by state.
                        Color color = Util.HexToColor(value);

                        style.normal.textColor = color;

                        if (normal)
                        {
                            htmlElement.color = color;
                        }

                        else
                        {
                            htmlElement.hoverColor = color;
                        }
                    }
                    break;

                case "background-color":
                    {
                        // The background colour is stored on the element, not on the style.
                        // ApplyStyles then adjusts its alpha.
                        if (normal)
                        {
                            htmlElement.BackgroundColor = Util.HexToColor(value);
                        }

                        else
                        {
                            htmlElement.BackgroundColorHover = Util.HexToColor(value);
                        }
                    }
                    break;

                case "background-image":
                    {
                        // A background image replaces the style's normal background texture. One
                        // that does not load is skipped, so the style keeps its current
                        // background.
                        Texture2D image = LoadTexture(value);

                        if (image == null)
                        {
                            continue;
                        }

                        style.normal.background = image;

                        if (normal)
                        {
                            htmlElement.BackgroundImage = image;
                        }
                    }
                    break;

                case "font-size":
                    {
                        // Font size is truncated to whole pixels: "13.5px" gives 13.
                        if (TryParsePixels(value, out pixels))
                        {
                            style.fontSize = (int)pixels;
                        }
                    }
                    break;

                // Italic and bold add to each other, so both give BoldAndItalic.
                case "font-style":
                    {
                        // Only italic and bold are read. Values such as normal leave fontStyle
                        // unchanged.
                        if (value == "italic")
                        {
                            style.fontStyle = style.fontStyle == FontStyle.Bold || style.fontStyle == FontStyle.BoldAndItalic ? FontStyle.BoldAndItalic : FontStyle.Italic;
                        }
                    }
                    break;

                case "font-weight":
                    {
                        if (value == "bold")
                        {
                            style.fontStyle = style.fontStyle == FontStyle.Italic || style.fontStyle == FontStyle.BoldAndItalic ? FontStyle.BoldAndItalic : FontStyle.Bold;
                        }
                    }
                    break;

                case "font-family":
                    {
                        // Quotes around the family name are removed and the rest is loaded from
                        // Resources as a Font. A name that does not load keeps the current font.
                        Font font = (Font)Resources.Load(value.Trim('"', '\''), typeof(Font));

                        if (font != null)
                        {
                            style.font = font;
                        }
                    }
                    break;

                case "text-align":
                    style.alignment = Util.AlignmentPosition(value);
                    break;

                case "margin":
                case "margin-top":
                case "margin-right":
                case "margin-bottom":
                case "margin-left":
                case "padding":
                case "padding-top":
                case "padding-right":
                case "padding-bottom":
                case "padding-left":
                    // margin properties go to the style's margin and padding ones to its padding.
                    // SetOffset writes into that RectOffset.
                    SetOffset(property.Name.StartsWith("margin") ? style.margin : style.padding, property.Name, value);
                    break;

                case "cursor":
                    {
                        // cursor applies to Normal only and is loaded like a background image. A
                        // path that does not load sets Cursor to null.
                        if (normal)
                        {
                            htmlElement.Cursor = LoadTexture(value);
                        }
                    }
                    break;

                case "overflow":
                case "overflow-x":
                case "overflow-y":
                    {
                        // Overflow applies only to scroll views, and only from the Normal list.
                        // overflow sets both axes, overflow-x and overflow-y one axis each. Values
                        // other than scroll and auto, such as visible, give Hidden.
                        HTMLElementScrollView scrollView = htmlElement as HTMLElementScrollView;

                        if (!normal || scrollView == null)
                        {
                            continue;
                        }

                        // Only scroll shows its bar at once; auto decides while drawing.
                        EScrollType scrollType = value == "scroll" ? EScrollType.Scroll : value == "auto" ? EScrollType.Auto : EScrollType.Hidden;

                        if (property.Name != "overflow-y")
                        {
                            scrollView.scrollTypeX = scrollType;
                            scrollView.enableScrollX = scrollType == EScrollType.Scroll;
                        }

                        if (property.Name != "overflow-x")
                        {
                            scrollView.scrollTypeY = scrollType;
                            scrollView.enableScrollY = scrollType == EScrollType.Scroll;
                        }
                    }
                    break;
            }
        }

        // Opacity is the background colour's alpha, so it is set once that colour is known.
        CSSProperty opacity = list.FirstOrDefault(n => n.Name == "opacity");
        float alpha;

        // Opacity is parsed with the invariant culture, so 0.5 reads as one half in every locale.
        // A value that does not parse leaves the alpha as it is.
        if (opacity != null && float.TryParse(opacity.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out alpha))
        {
            if (normal)
            {
                htmlElement.backgroundColor.a = alpha;
            }

            else
            {
                htmlElement.backgroundColorHover.a = alpha;
            }
        }
    }

    /// <summary>
    /// Reads "120px" or "120" as 120.
    /// </summary>
    private static bool TryParsePixels(string value, out float pixels)
    {
        // Every "px" is removed and the rest is parsed with the invariant culture. "-4px" gives -4
        // and "1.5" gives 1.5. "12em" and "1,5" fail, and callers then skip the property.
        return float.TryParse(value.Trim().Replace("px", ""), NumberStyles.Float, CultureInfo.InvariantCulture, out pixels);
    }

    /// <summary>
    /// Loads a texture from Resources the way the img src attribute does: url(...), quotes and
    /// everything from the first dot on are dropped. For example, url('ui/bg.png') loads "ui/bg".
    /// </summary>
    private static Texture2D LoadTexture(string value)
    {
        // An empty path, as from url(), gives null. Because everything from the first dot on is
        // dropped, "ui/v1.2/bg.png" loads "ui/v1".
        string path = value.Replace("url(", "").Replace(")", "").Trim().Trim('"', '\'');

        if (string.IsNullOrEmpty(path))
        {
            return null;
        }

        return (Texture2D)Resources.Load(path.Split(new[] { '.' })[0], typeof(Texture2D));
    }

    /// <summary>
    /// Writes margin or padding: a shorthand of one to four values in the order top, right,
    /// bottom, left, as in CSS, or one side by name. For example, "4px 8px" gives 4 above and
    /// below and 8 at the sides.
    /// </summary>
    private static void SetOffset(RectOffset offset, string name, string value)
    {
        List<int> sizes = new List<int>();

        // Any part that does not parse, such as auto, cancels the whole property. So does an empty
        // value or one with more than four parts.
        foreach (string part in value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            float pixels;

            if (!TryParsePixels(part, out pixels))
            {
                return;
            }

            sizes.Add((int)pixels);
        }

        if (sizes.Count == 0 || sizes.Count > 4)
        {
            return;
        }

        // A missing right repeats top, a missing bottom repeats top, a missing left repeats right.
        int top = sizes[0];
        int right = sizes.Count > 1 ? sizes[1] : top;
        int bottom = sizes.Count > 2 ? sizes[2] : top;
        int left = sizes.Count > 3 ? sizes[3] : right;

        // The side comes from the text after the first hyphen. A side property uses its first
        // value, so margin-left: 6px sets left to 6. Plain margin or padding has no hyphen:
        // IndexOf gives -1, the whole name is kept, and the default case writes all four sides.
        // Example: "1px 2px 3px" gives top 1, right 2, bottom 3 and left 2.
        switch (name.Substring(name.IndexOf('-') + 1))
        {
            case "top":
                offset.top = top;
                break;

            case "right":
                offset.right = top;
                break;

            case "bottom":
                offset.bottom = top;
                break;

            case "left":
                offset.left = top;
                break;

            default:
                offset.top = top;
                offset.right = right;
                offset.bottom = bottom;
                offset.left = left;
                break;
        }
    }

    /// <summary>
    /// Turns vertical-align and horizontal-align into a position. A draggable or absolute element
    /// gets Top or Left set against the body, and the matching edge of dragRect is updated. Any
    /// other element gets its top or left margin, in the style given, increased relative to its
    /// parent. Margins are added to rather than set, so a second call for the same style shifts the
    /// element again.
    /// </summary>
    internal void align(HTMLElement htmlElement, GUIStyle styleAux, InteractionState state)
    {
        List<CSSProperty> attributes = new List<CSSProperty>();

        if (state == InteractionState.Normal)
        {
            attributes = htmlElement.attrs;
        }

        else
        {
            attributes = htmlElement.attrsHover;
        }

        foreach (CSSProperty attribute in attributes.Where(n => n.Name == "vertical-align" || n.Name == "horizontal-align"))
        {
            switch (attribute.Name)
            {
                case "vertical-align":
                    {
                        switch (attribute.Value)
                        {
                            case "center":
                            case "middle":
                                {
                                    if (htmlElement.Draggable || htmlElement.positionAbsolute)
                                    {
                                        // Example: a body 600 high and an element 100 high give
                                        // Top 250. Math.Abs keeps the result positive when the
                                        // element is taller than the body.
                                        htmlElement.Top = Math.Abs(System.Convert.ToInt32((body.Height / 2f) - (htmlElement.Height / 2f)));
                                        htmlElement.dragRect = new Rect(htmlElement.dragRect.xMin, htmlElement.Top, htmlElement.dragRect.width, htmlElement.dragRect.height);
                                    }

                                    else
                                    {
                                        // An in-flow element without a parent is left as it is;
                                        // the same holds in the branches below.
                                        if (htmlElement.Parent == null)
                                        {
                                            continue;
                                        }

                                        // Example: a parent 80 high and an element 20 high add 30
                                        // to the top margin.
                                        styleAux.margin.top += Math.Abs(System.Convert.ToInt32((htmlElement.Parent.Height / 2f) - (htmlElement.Height / 2f)));
                                    }
                                }
                                break;

                            case "lower":
                            case "bottom":
                                if (htmlElement.Draggable || htmlElement.positionAbsolute)
                                {
                                    // Top is the body height minus the element height: 600 and 100
                                    // give 500. In flow, the parent height minus the element
                                    // height is added without Abs, so a taller element gets a
                                    // negative offset.
                                    htmlElement.Top = Math.Abs(System.Convert.ToInt32(body.Height - htmlElement.Height));
                                    htmlElement.dragRect = new Rect(htmlElement.dragRect.xMin, htmlElement.Top, htmlElement.dragRect.width, htmlElement.dragRect.height);
                                }

                                else
                                {
                                    if (htmlElement.Parent == null)
                                    {
                                        continue;
                                    }

                                    styleAux.margin.top += (int)(htmlElement.Parent.Height - htmlElement.Height);
                                }
                                break;

                            case "upper":
                            case "top":
                                {
                                    // top or upper moves only absolute or draggable elements,
                                    // setting Top to 0. An in-flow element keeps its margin.
                                    if (htmlElement.Draggable || htmlElement.positionAbsolute)
                                    {
                                        htmlElement.Top = 0;
                                        htmlElement.dragRect = new Rect(htmlElement.dragRect.xMin, htmlElement.Top, htmlElement.dragRect.width, htmlElement.dragRect.height);
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case "horizontal-align":
                    {
                        int firstX = 0;
                        int secondX = 0;
                        int margin = 0;
                        int marginHover = 0;

                        switch (attribute.Value)
                        {
                            case "middle":
                            case "center":
                                {
                                    if (htmlElement.Draggable || htmlElement.positionAbsolute)
                                    {
                                        // Example: a body 800 wide and an element 200 wide give
                                        // Left 300.
                                        htmlElement.Left = Math.Abs(System.Convert.ToInt32((body.Width / 2f) - (htmlElement.Width / 2f)));
                                        htmlElement.dragRect = new Rect(htmlElement.Left, htmlElement.dragRect.yMin, htmlElement.dragRect.width, htmlElement.dragRect.height);
                                    }

                                    else
                                    {
                                        if (htmlElement.Parent == null)
                                        {
                                            continue;
                                        }

                                        firstX = (int)(htmlElement.Parent.Width / 2f);
                                        secondX = (int)(htmlElement.Parent.Width / 2f);
                                        margin = 0;
                                        marginHover = 0;

                                        // In a parent that is not vertical, only the first child
                                        // (ZChildIndex 0) gets the margin; the other children are
                                        // skipped.
                                        if (htmlElement.ZChildIndex != 0 && htmlElement.parent.orientation != Axis.Vertical)
                                        {
                                            continue;
                                        }

                                        // In a horizontal parent the offset centres the combined
                                        // width of all the children; otherwise it centres the
                                        // element's own width. Example: a parent 400 wide with
                                        // children 100 and 60 wide gives the first child 200 − 80
                                        // = 120 more left margin.
                                        if (htmlElement.parent.orientation == Axis.Horizontal)
                                        {
                                            foreach (HTMLElement elementAux in htmlElement.Parent.childs)
                                            {
                                                margin += (int)elementAux.Width;
                                                marginHover += (int)elementAux.Width;
                                            }
                                        }

                                        else
                                        {
                                            margin += (int)htmlElement.Width;
                                            marginHover += (int)htmlElement.Width;
                                        }

                                        switch (state)
                                        {
                                            case InteractionState.Normal:
                                                styleAux.margin.left += (firstX - (margin / 2));
                                                break;

                                            case InteractionState.Hover:
                                                styleAux.margin.left += (secondX - (marginHover / 2));
                                                break;
                                        }
                                    }
                                }
                                break;

                            case "left":
                                {
                                    if (htmlElement.Draggable || htmlElement.positionAbsolute)
                                    {
                                        // left moves only absolute or draggable elements, setting
                                        // Left to 0.
                                        htmlElement.Left = 0;
                                        htmlElement.dragRect = new Rect(htmlElement.Left, htmlElement.dragRect.yMin, htmlElement.dragRect.width, htmlElement.dragRect.height);
                                    }
                                }
                                break;

                            case "right":
                                {
                                    if (htmlElement.Draggable || htmlElement.positionAbsolute)
                                    {
                                        // The right margin is read from styleAux, the element's
                                        // Normal style, whichever state is being aligned. Example:
                                        // body 800, element 200 and margin-right 10 give Left 590.
                                        htmlElement.Left = Math.Abs(System.Convert.ToInt32(body.Width - htmlElement.Width - htmlElement.styleAux.margin.right));
                                        htmlElement.dragRect = new Rect(htmlElement.Left, htmlElement.dragRect.yMin, htmlElement.dragRect.width, htmlElement.dragRect.height);
                                    }

                                    else
                                    {
                                        if (htmlElement.Parent == null)
                                        {
                                            continue;
                                        }

                                        // In flow, the left margin grows by the parent's width
                                        // minus the content width and the right margin. Example: a
                                        // parent 400 wide with row children 100 and 60 and no
                                        // right margin gives 240. Unlike centring, every child
                                        // that asks for right is shifted, not only the first.
                                        firstX = (int)htmlElement.Parent.Width;
                                        secondX = (int)htmlElement.Parent.Width;
                                        margin = 0;
                                        marginHover = 0;

                                        if (htmlElement.parent.orientation == Axis.Horizontal)
                                        {
                                            foreach (HTMLElement elementAux in htmlElement.Parent.childs)
                                            {
                                                margin += (int)elementAux.Width;
                                                marginHover += (int)elementAux.Width;
                                            }
                                        }

                                        else
                                        {
                                            margin += (int)htmlElement.Width;
                                            marginHover += (int)htmlElement.Width;
                                        }

                                        switch (state)
                                        {
                                            case InteractionState.Normal:
                                                styleAux.margin.left += (firstX - margin - styleAux.margin.right);
                                                break;

                                            case InteractionState.Hover:
                                                styleAux.margin.left += (secondX - marginHover - styleAux.margin.right);
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first element in allElements whose Id equals id exactly, or null when there is
    /// none. With duplicate ids, the element returned depends on the order the constructor left
    /// allElements in.
    /// </summary>
    public HTMLElement FindHTMLElement(string id)
    {
        return allElements.FirstOrDefault(n => n.Id == id);
    }
}
