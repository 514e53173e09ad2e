/*
 * Builds an immediate-mode Unity GUI from an HTML TextAsset and CSS TextAssets, then draws it and
 * routes input to it every frame. Start parses the files into the html tree and settles the input
 * mode. OnGUI then draws the body recursively through DrawHTMLElement, draws draggable elements as
 * GUILayout windows through DoMyWindow, and draws the remaining elements of html.draggableElements
 * by zIndex. At the end of OnGUI, hover state is recomputed. Update turns mouse, input-manager or
 * touch presses into handler calls through SendMouseDown and SendMouseUp, which read
 * html.hoverElement from OnGUI and use html.activeElement to pair each release with its press.
 * OnGUI and Update do nothing until Start has created html.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Handler names found in the markup are invoked with SendMessage, which targets the components on
/// this component's own GameObject. Each handler receives one object[] argument: the element (or
/// its owner), then either a position or an old and a new value.
/// </summary>
public class GUIDesign : MonoBehaviour {

    /// <summary>
    /// css files
    /// </summary>
    public List<TextAsset> cssFiles = new List<TextAsset>();

    /// <summary>
    /// Css stylesheet
    /// </summary>
    public StyleSheet css;

    /// <summary>
    /// Created in Start. OnGUI, Update and Find all reach the element tree through this object, and
    /// OnGUI and Update skip their work while it is null.
    /// </summary>
    public HTML html;

    /// <summary>
    /// Required: Start throws before building anything when it is not set.
    /// </summary>
    public TextAsset htmlFile;

    /// <summary>
    /// The requested input mode. Start resolves Auto into Touch or Mouse and copies the result to
    /// html.inputMode, which is the value Update actually reads.
    /// </summary>
    public EInputType InputType;

    #region private elements

    /// <summary>
    /// click element
    /// </summary>
    private HTMLElement clickElement;

    /// <summary>
    /// Indica se o mouse/script esta pressionado em cima de determinado elemento
    /// </summary>
    private bool mouseKeyDown = false;

    /// <summary>
    /// Indica qual mouse button esta sendo pressionado
    /// </summary>
    private int mouseDownKey = 0;

    /// <summary>
    /// Fully transparent colour set as GUI.backgroundColor while a draggable window frame is laid
    /// out, so the window background adds no tint.
    /// </summary>
    private Color AuxColor = new Color(0f, 0f, 0f, 0f);
    private List<HTMLElement> AuxList = new List<HTMLElement>();

    /// <summary>
    /// Name of the input-manager button that started the current press. It stays empty while
    /// nothing is pressed, so the release check in Update tests the same button that was pressed.
    /// </summary>
    private string AuxStr = "";
    private GUIContent guiC = new GUIContent();
    private DateTime AuxTimer = DateTime.Now;

    /// <summary>
    /// Time of the last hover recomputation, used by OnGUI to run that scan at most about once
    /// every 20 ms.
    /// </summary>
    private DateTime OnGUIClearAuxTimer = DateTime.Now;

    /// <summary>
    /// Screen-filling texture behind a modal, made once
    /// </summary>
    private Texture2D modalTexture;

    #endregion

    /// <summary>
    /// Assigned to GUI.skin at the start of every OnGUI, and passed by reference to the HTML
    /// constructor in Start.
    /// </summary>
    public GUISkin guiSkin;

    /// <summary>
    /// Indica a configuração de alinhamento para os elementos
    /// </summary>
    private byte align = 0;

    private DateTime ClearRectTimer = DateTime.Now;

    /// <summary>
    /// Reset on each mouse-down to 0. It is then set to the Index of the top element's container
    /// when that container has tag byte 28.
    /// </summary>
    private int AuxDraggableContainerHoverIndex = 0;

    private delegate void VoidCallback();

    // Use this for initialization
    public virtual void Start () {
        // Resets the input, hover and layout-stage fields, so a Start call begins from the same
        // state as a freshly added component.
        mouseKeyDown = false;
        mouseDownKey = 0;
        AuxStr = "";
        OnGUIClearAuxTimer = DateTime.Now;
        clickElement = null;
        AuxColor = new Color(0f, 0f, 0f, 0f);
        AuxList = new List<HTMLElement>();
        guiC = new GUIContent();
        AuxTimer = DateTime.Now;
        align = 0;
        ClearRectTimer = DateTime.Now;

        AuxDraggableContainerHoverIndex = 0;

        if (htmlFile == null)
        {
            throw new Exception("You need set a HTML file to GUI Design script");
        }

        // When no CSS asset is assigned, an empty list is passed, so css is never null after
        // Start.
        if (cssFiles.Count > 0)
        {
            css = new StyleSheet(cssFiles);
        } else {
            css = new StyleSheet(new List<TextAsset>());
        }

        // The element tree is built from the HTML asset, the stylesheet and the skin.
        html = new HTML(htmlFile, css, ref guiSkin);

        html.inputMode = InputType;
        html.isTouch = false;

        // In Auto mode, mobile platforms use touch input and all others use the mouse. isTouch
        // marks touch mode for OnGUI and Update.
        if (html.inputMode == EInputType.Auto)
        {
            if(Application.platform == RuntimePlatform.Android) {
                html.inputMode = EInputType.Touch;
                html.isTouch = true;
            } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
                html.inputMode = EInputType.Touch;
                html.isTouch = true;
            } else if(Application.platform == RuntimePlatform.WP8Player) {
                html.inputMode = EInputType.Touch;
                html.isTouch = true;
            } else if(Application.platform == RuntimePlatform.BlackBerryPlayer) {
                html.inputMode = EInputType.Touch;
                html.isTouch = true;
            } else {
                html.inputMode = EInputType.Mouse;
            }
        } else {
            // An explicit Touch choice enables touch handling. Mouse and InputManager both leave
            // isTouch false, so Update's mouse or button branch handles them.
            if (html.inputMode == EInputType.Touch)
            {
                html.inputMode = EInputType.Touch;
                html.isTouch = true;
            } else
            {
                html.isTouch = false;
            }
        }
    }

    /// <summary>
    /// Runs several times per frame, once for each IMGUI event (Layout, Repaint, input events). The
    /// hover scan at the end only runs when the 20 ms throttle allows it.
    /// </summary>
    public virtual void OnGUI()
    {
        if (html != null)
        {
            GUI.skin = guiSkin;
            
            // Update returns early while this flag is false. It is cleared for the duration of
            // drawing and set again at the end of this block.
            html.updateEnable = false;

            // The body is drawn first. Draggable and absolutely positioned children are not drawn
            // inside their parents' layout groups; they are left to the passes below.
            DrawHTMLElement(html.Body, true);

            #region draggable elements

            // Only draggables that are both draggable and visible get a window in this event.
            List<HTMLElement> draggables = html.draggableElements.Where(n => n.Draggable ==  true && n.Visible == true).ToList();
            
            foreach(var n in draggables)
            {
                clickElement = n;

                Color backgroundColor = n.backgroundColorAux;

                // The element's current background colour is saved here and restored after the
                // window call.
                GUI.backgroundColor = AuxColor;

                if (Event.current.type == EventType.Layout)
                {
                    // n.Index serves as the window ID, and DoMyWindow uses that ID to look the
                    // element up again. The window starts at dragRect's top-left corner and uses
                    // the element's Width and Height.
                    Rect myRect = GUILayout.Window(n.Index, new Rect(n.dragRect.xMin, n.dragRect.yMin, n.Width, n.Height), DoMyWindow, "", n.styleAux, n.GuiOptions.ToArray());
                    
                    // Change position every one layout event and window with and height higher than 0
                    if (myRect.width > 0f && myRect.height > 0f)
                    {
                        n.dragRect = myRect;
                    }
                    
                }

                // Rect, Left and Top are copied from dragRect on every event, so hover and click
                // hit tests follow the dragged position. Left and Top are truncated to int, so an
                // xMin of 120.7 gives a Left of 120.
                n.Rect = n.dragRect;
                n.Left = (int)n.dragRect.xMin;
                n.Top = (int)n.dragRect.yMin;

                GUI.backgroundColor = backgroundColor;

                // Bring-to-front, bring-to-back, focus and unfocus are one-shot requests: each
                // flag is cleared as soon as it has been applied.
                if (n.bringToFront == true)
                {
                    GUI.BringWindowToFront(n.Index);
                    n.bringToFront = false;
                }

                if (n.bringToBack == true)
                {
                    GUI.BringWindowToBack(n.Index);
                    n.bringToBack = false;
                }

                if (n.focusWindow == true)
                {
                    GUI.FocusWindow(n.Index);
                    n.focusWindow = false;
                }
                
                if (n.unfocusWindow == true)
                {
                    GUI.UnfocusWindow();
                    n.unfocusWindow = false;
                }

            }

            // The focused control's name is looked up once, when a script asked for it.
            if (HTMLElement.getFocusedControl == true)
            {
                HTMLElement.focusedControl = GUI.GetNameOfFocusedControl();
                HTMLElement.getFocusedControl = false;
            }

            // Entries of draggableElements that are not draggable are drawn after the windows, in
            // ascending zIndex, so an element with a higher zIndex is drawn later and appears on
            // top.
            IEnumerable<HTMLElement> absoluteElements = html.draggableElements.Where(n => n.Draggable == false).OrderBy(n => n.zIndex);

            foreach (HTMLElement n in absoluteElements)
            {
                DrawHTMLElement(n, true);
            }
            
            #endregion
            
            // Drawing is finished for this event, so Update may process input again.
            html.updateEnable = true;
        
            // Hover is recomputed at most about every 20 ms, and only in mouse or input-button
            // mode; in touch mode isTouch is true and this block never runs.
            if(!html.isTouch && (DateTime.Now - OnGUIClearAuxTimer).TotalMilliseconds > 20)
            {
                // Elements hovered in the previous scan are given their normal style and
                // background colour back before hover is recomputed.
                foreach (HTMLElement n in html.hoveredElements)
                {
                    n.styleAux = n.Style;
                    n.backgroundColorAux = n.BackgroundColor;
                }

                html.hoveredElements.Clear();

                // The hit test uses Event.current.mousePosition, which is in GUI coordinates with
                // the origin at the top left, matching the rects stored by DrawHTMLElement.
                List<HTMLElement> aux = html.AllElements.FindAll(y => y.Visible == true && y.Enable == true && y.Rect.Contains(Event.current.mousePosition));

                if (aux.Any())
                {
                    // The cursor is first reset to the default. Hovered elements are then visited
                    // in ascending zIndex, so the last one with a Cursor, the deepest in z,
                    // decides the final cursor.
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

                    foreach (HTMLElement n in aux.OrderBy(n => n.zIndex))
                    {
                        html.hoveredElements.Add(n);

                        n.styleAux = n.StyleHover;

                        n.backgroundColorAux = n.BackgroundColorHover;
                        
                        if (n.Cursor != null)
                        {
                            Cursor.SetCursor(n.Cursor, Vector2.zero, CursorMode.Auto);
                        }
                    }

                    // The hover target is the first hovered element at the highest ZIndex, with
                    // ties broken by AllElements order. For ZIndex values 1, 3, 3, the first
                    // element with 3 is chosen.
                    HTMLElement auxhtmlElement = aux.First(x => x.ZIndex == aux.Max(y => y.ZIndex));

                    if (auxhtmlElement != null)
                    {
                        html.hoverElement = auxhtmlElement;
                        html.hoverElementIndex = auxhtmlElement.Index;
                    } else
                    {
                        html.hoverElement = null;
                        html.hoverElementIndex = -1;
                    }
                    
                } else
                {
                    html.hoverElement = null;
                    html.hoverElementIndex = -1;
                }
                
                OnGUIClearAuxTimer = DateTime.Now;
            }
        }
        
    }

    // Update is called once per frame
    public virtual void Update () {
        // Nothing is processed until Start has built the tree.
        if (html == null)
        {
            return;
        }

        if (html.updateEnable == false)
        {
            return;
        }

        // While not in touch mode, any finger on the screen suspends mouse and button handling for
        // that frame.
        if (!html.isTouch && Input.touchCount > 0)
        {
            return;
        }

        // Mouse mode checks for release before press. Returning after a release means a new press
        // is only recognised on a later frame.
        if (!html.isTouch && html.inputMode == EInputType.Mouse)
        {
            // Release is tested on the same button index that started the press, not on the button
            // of whatever element is hovered now.
            if(mouseKeyDown && !Input.GetMouseButton(mouseDownKey))
            {
                mouseDownKey = 0;
                mouseKeyDown = false;

                //Mouse Up Event
                SendMouseUp();

                return;
            }

            // A press only counts when OnGUI has found a hover element and that element's own
            // MouseKey button went down this frame. mouseKeyDown blocks a second press until the
            // first is released.
            if (!mouseKeyDown && html.hoverElement != null && Input.GetMouseButtonDown(html.hoverElement.MouseKey))
            {
                mouseDownKey = html.hoverElement.MouseKey;
                mouseKeyDown = true;

                //Mouse Down Event
                SendMouseDown();
            }
        }

        // Same press/release pairing as mouse mode, but with input-manager button names taken from
        // the hovered element's InputKey.
        if (!html.isTouch && html.inputMode == EInputType.InputManager)
        {
            if (mouseKeyDown && !Input.GetButton(AuxStr))
            {
                mouseKeyDown = false;

                AuxStr = "";

                //Mouse Up Event
                SendMouseUp();

                return;
            }

            if (!mouseKeyDown && html.hoverElement != null && Input.GetButtonDown(html.hoverElement.InputKey))
            {
                AuxStr = html.hoverElement.InputKey;
                mouseKeyDown = true;

                //Mouse Down Event
                SendMouseDown();
            }
        }

        // Touch mode works per touch and does not use hoverElement. Each new touch does its own
        // hit test against AllElements.
        if (html.isTouch && html.inputMode == EInputType.Touch)
        {
            if (Input.touchCount > 0)
            {
                for(int i = 0; i < Input.touchCount; i++)
                {
                    Touch t = Input.GetTouch(i);

                    // When a touch ends, the up handler of the element pressed earlier fires.
                    // mouseKeyDown is cleared whether or not a handler ran.
                    if(t.phase == TouchPhase.Ended)
                    {
                        if (mouseKeyDown && html.activeElement != null && html.activeElement.Enable == true)
                        {
                            //Mouse Up Event
                            if (string.IsNullOrEmpty(html.activeElement.OnMouseUp) == false)
                            {
                                SendMessage(html.activeElement.OnMouseUp, new object[] { html.activeElement, Input.mousePosition });
                                html.activeElement = null;
                            }
                            else if (string.IsNullOrEmpty(html.activeElement.OnMouseUpChild) == false)
                            {
                                SendMessage(html.activeElement.OnMouseUpChild, new object[] { html.activeElement.OnMouseUpOwner, Input.mousePosition });
                                html.activeElement = null;
                            }

                        }


                        mouseKeyDown = false;
                    }

                    if (t.phase == TouchPhase.Began)
                    {
                        mouseKeyDown = true;

                        // Touch positions have their origin at the bottom left, while element
                        // rects use the top left, so y is flipped. With Screen.height 800, a touch
                        // at y 100 is tested at y 700.
                        var touched = html.AllElements.FindAll(y => y.Visible == true && y.Enable == true && 
                            y.Rect.Contains(new Vector2(Input.GetTouch(i).position.x, Screen.height - Input.GetTouch(i).position.y)));
                        if (touched.Any())
                        {
                            // A draggable element wins over depth. Otherwise the element with the
                            // highest ZIndex among those that are not innertext is chosen; an
                            // innertext element can still be picked if it shares that ZIndex.
                            var htmlElement = touched.First(x => x.Draggable == true || 
                            x.ZIndex == touched.Where(n => n.tagByte != TAGS.INNERTEXT).Max(y => y.ZIndex));
                            
                            if (htmlElement != null && htmlElement.Enable == true)
                            {
                                // An element with tag byte 12 and a non-empty Href loads the scene
                                // named by Href. LoadMethod chooses the call, and "load-level" or
                                // any unrecognised value falls through to LoadLevel.
                                if (htmlElement.tagByte == 12 && !string.IsNullOrEmpty(htmlElement.Href))
                                {
                                    switch (htmlElement.LoadMethod.ToLower())
                                    {
                                        case "load-level-async":
                                            Application.LoadLevelAsync(htmlElement.Href);
                                            break;
                                        case "load-level-additive":
                                            Application.LoadLevelAdditive(htmlElement.Href);
                                            break;
                                        case "load-level-additive-async":
                                            Application.LoadLevelAdditiveAsync(htmlElement.Href);
                                            break;
                                        case "load-level":
                                        default:
                                            Application.LoadLevel(htmlElement.Href);
                                            break;
                                    }
                                }
                                
                                // activeElement is set only when a down handler exists, so only
                                // those elements later receive an up handler call when the touch
                                // ends.
                                if (!string.IsNullOrEmpty(htmlElement.OnMouseDown))
                                {
                                    html.activeElement = htmlElement;
                                    SendMessage(htmlElement.OnMouseDown, new object[] { htmlElement, Input.GetTouch(i).position });
                                }
                                else if (!string.IsNullOrEmpty(htmlElement.OnMouseDownChild))
                                {
                                    html.activeElement = htmlElement;
                                    SendMessage(htmlElement.OnMouseDownChild, new object[] { htmlElement.OnMouseDownOwner, Input.GetTouch(i).position });
                                }

                                // The click handler fires at touch start, together with the down
                                // handler. Unlike the mouse path, there is no fallback to objRel's
                                // OnClick.
                                if (!string.IsNullOrEmpty(htmlElement.OnClick))
                                {
                                    SendMessage(htmlElement.OnClick, new object[] { htmlElement, Input.GetTouch(i).position });
                                } else if (!string.IsNullOrEmpty(htmlElement.OnClickChild))
                                {
                                    SendMessage(htmlElement.OnClickChild, new object[] { htmlElement.OnClickOwner, Input.GetTouch(i).position });
                                }
                                

                                // An element linked through objRel changes that target's check
                                // state. For tag byte 22, every element with the same group is
                                // unchecked and then the target is checked; any other tag flips
                                // the target's IsChecked.
                                if (htmlElement.objRel != null)
                                {
                                    if (htmlElement.objRel.tagByte == 22)
                                    {
                                        var rLst = html.AllElements.FindAll(n => n.tagByte == 22 && n.group == htmlElement.objRel.group);

                                        foreach (var r in rLst)
                                        {
                                            r.IsChecked = false;
                                        }

                                        htmlElement.objRel.IsChecked = true;
                                    } else
                                    {
                                        htmlElement.objRel.IsChecked = !htmlElement.objRel.IsChecked;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            
        }
    }

    /// <summary>
    /// Window callback for GUILayout.Window, called by Unity with the window ID that OnGUI passed,
    /// which is the element's Index. Only elements found in draggableElements are drawn.
    /// </summary>
    void DoMyWindow(int windowID)
    {
        HTMLElement n = html.draggableElements.Find(x => x.Index == windowID);

        if (n != null)
        {
            if (html != null)
            {
                DrawHTMLElement(n, true);
            }

            // Clears the background tint after the element's contents have been drawn.
            GUI.backgroundColor = new Color(0f ,0f , 0f, 0f);

            if (n.Draggable == true && n.enableDrag == true && n.Visible == true && n.Enable == true)
            {
                // DragWindow with no rect makes the whole window a drag handle. It is called after
                // the contents so controls inside the window receive their events first.
                GUI.DragWindow();
            }
        }
    }

    /// <summary>
    /// Desenha os elementos na tela
    /// </summary>
    /// <param name="htmlElement">HTMLElement desenhado primeiro</param>
    /// <param name="isDragable">Indica se o elemento atual é draggable</param>
    void DrawHTMLElement(HTMLElement htmlElement, bool isDragable = false)
    {
        // Draws one element and, through recursion, its layout children. Opening and closing calls
        // are paired by tag byte across the two switches, so each Begin call must have a matching
        // End in the second switch.
        if (htmlElement == null) {
            return;
        }

        // Visibility changes are copied into visibleAux only during Repaint. A change made between
        // events therefore takes effect from the next Layout, so Layout and Repaint see the same
        // set of controls.
        if (htmlElement.visibleAux == false)
        {
            if (Event.current.type == EventType.Repaint)
            {
                htmlElement.visibleAux = htmlElement.Visible;
            }

            return;
        }

        // Naming the control with the element's Id lets GUI.FocusControl and
        // GUI.GetNameOfFocusedControl find it later.
        if (htmlElement.hasId)
        {
            GUI.SetNextControlName(htmlElement.Id);
        }

        // GUI.enabled is set for this element only and is set back to true before returning.
        GUI.enabled = htmlElement.Enable;

        Color guiPosColor = GUI.backgroundColor;

        Color guiColorBkp = GUI.backgroundColor;

        // The element's background colour is applied only when it has no background image, and it
        // is restored before the children are drawn.
        if (htmlElement.BackgroundImage == null)
        {
            GUI.backgroundColor = htmlElement.backgroundColorAux;
        }

        switch (htmlElement.tagByte) {
            case TAGS.BODY:
                GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height), htmlElement.styleAux);
                break;

            case 28:
                // Tag byte 28 opens a fixed area at Left and Top, sized by the style's fixedWidth
                // and fixedHeight rather than by layout.
                GUILayout.BeginArea(new Rect(htmlElement.Left, htmlElement.Top, htmlElement.styleAux.fixedWidth, htmlElement.styleAux.fixedHeight), htmlElement.styleAux);
                break;

            case 2:
                GUILayout.BeginVertical(htmlElement.styleAux, htmlElement.GuiOptions.ToArray());

                // An empty group gets a blank label so it still produces a layout entry and a
                // rect.
                if (htmlElement.childs.Count == 0)
                {
                    GUILayout.Label("", new GUILayoutOption[] { });
                }

                break;

            case TAGS.DIV:
            case 6:
                GUILayout.BeginVertical(htmlElement.styleAux, htmlElement.GuiOptions.ToArray());

                if (htmlElement.childs.Count == 0)
                {
                    GUILayout.Label("", new GUILayoutOption[] { });
                }
                break;

            case 3:
                GUILayout.BeginHorizontal(htmlElement.styleAux, htmlElement.GuiOptions.ToArray());

                if (htmlElement.childs.Count == 0)
                {
                    GUILayout.Label("", new GUILayoutOption[] { });
                }

                break;

            case 4:
            case 7:
            case 8:
                GUILayout.BeginHorizontal(htmlElement.styleAux, htmlElement.GuiOptions.ToArray());

                if (htmlElement.childs.Count == 0)
                {
                    GUILayout.Label("", new GUILayoutOption[] { });
                }

                break;

            case 9:
                Color backgroundColor;

                backgroundColor = GUI.color;

                // Only the alpha of GUI.color is changed, and the previous colour is restored
                // after the label.
                GUI.color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, htmlElement.alpha);
                
                if (htmlElement.Image != null)
                {
                    GUILayout.Label(htmlElement.Image, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                }
                else
                {
                    GUILayout.Label("", new GUILayoutOption[] { });
                }

                GUI.color = backgroundColor;

                break;

            // This case returns at once, so its children and rect tracking are skipped; the
            // background colour and GUI.enabled are restored first.
            case 29:
                if (htmlElement.Image != null)
                {
                    GUILayout.Label(htmlElement.Image, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                }
                GUI.backgroundColor = guiColorBkp;
                GUI.enabled = true;
                return;

            case 10:
                // Word wrap is turned on in the element's own styleAux, so the change stays on
                // that style after this call.
                htmlElement.styleAux.wordWrap = true;
                GUILayout.Label(htmlElement.Text, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                break;

            case 11:
                // Uses the style's fixedHeight as the spacer height, or 20 pixels when the style
                // gives none (0 or less).
                float elementHeight = (htmlElement.styleAux.fixedHeight > 0 ? htmlElement.styleAux.fixedHeight : 20);
                GUILayout.Space(elementHeight);
                break;

            case 12:
                // The result of Button is ignored. Clicks reach handlers through Update and
                // SendMouseDown instead.
                GUILayout.Button(htmlElement.Text, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                break;

            case TAGS.INNERTEXT:
                GUILayout.Label(htmlElement.Value, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                break;

            case 20:
                GUILayout.Button(htmlElement.Value, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                break;

            case 21:
                // A MaxLenght of -1 means no length limit. The change handler receives the
                // element, the old text and the new text, and only runs when the text actually
                // changed.
                string oldValue = htmlElement.Value;

                if (htmlElement.MaxLenght == -1)
                {
                    htmlElement.Value = GUILayout.TextField(htmlElement.Value, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                }
                else
                {
                    htmlElement.Value = GUILayout.TextField(htmlElement.Value, htmlElement.MaxLenght, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                }

                if (!string.IsNullOrEmpty(htmlElement.OnValueChanged))
                {
                    if (oldValue != htmlElement.Value)
                    {
                        SendMessage(htmlElement.OnValueChanged, new object[] { htmlElement, oldValue, htmlElement.Value });
                    }
                } 

                break;

            case 42:
                string oldValue2 = htmlElement.Value;

                if (htmlElement.MaxLenght == -1)
                {
                    htmlElement.Value = GUILayout.TextArea(htmlElement.Value, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                }
                else
                {
                    htmlElement.Value = GUILayout.TextArea(htmlElement.Value, htmlElement.MaxLenght, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                }

                if (!string.IsNullOrEmpty(htmlElement.OnValueChanged))
                {
                    if (oldValue2 != htmlElement.Value)
                    {
                        SendMessage(htmlElement.OnValueChanged, new object[] { htmlElement, oldValue2, htmlElement.Value });
                    }
                }
                break;

            case 22:
                // When this toggle is changed, every element with tag byte 22 in the same group is
                // unchecked and this one is checked. Clicking a checked one therefore leaves it
                // checked.
                bool oldChecked = htmlElement.IsChecked;
                htmlElement.IsChecked = GUILayout.Toggle(htmlElement.IsChecked, "", htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                if(oldChecked != htmlElement.IsChecked)
                {
                    var rLst = html.AllElements.FindAll(n => n.tagByte == 22 && n.group == htmlElement.group);

                    foreach (var r in rLst)
                    {
                        r.IsChecked = false;
                    }

                    htmlElement.IsChecked = true;
                }
                break;

            case 23:
                htmlElement.IsChecked = GUILayout.Toggle(htmlElement.IsChecked, htmlElement.Value, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                break;

            case 24:
            #region
                // In Auto mode, a scroll bar is forced on when the current scroll offset on that
                // axis is greater than the content size measured on the previous pass; otherwise
                // it is forced off.
                if(((HTMLElementScrollView)htmlElement).scrollTypeX == EScrollType.Auto)
                {
                if (((HTMLElementScrollView)htmlElement).scrollPosition.x > ((HTMLElementScrollView)htmlElement).contentSize.x)
                {
                    ((HTMLElementScrollView)htmlElement).enableScrollX = true;
                }
                else
                {
                    ((HTMLElementScrollView)htmlElement).enableScrollX = false;
                }
                }
                if (((HTMLElementScrollView)htmlElement).scrollTypeY == EScrollType.Auto) {
                if (((HTMLElementScrollView)htmlElement).scrollPosition.y > ((HTMLElementScrollView)htmlElement).contentSize.y)
                {
                    ((HTMLElementScrollView)htmlElement).enableScrollY = true;
                }
                else
                {
                    ((HTMLElementScrollView)htmlElement).enableScrollY = false;
                }
                }

                ((HTMLElementScrollView)htmlElement).scrollPosition = GUILayout.BeginScrollView(((HTMLElementScrollView)htmlElement).scrollPosition, ((HTMLElementScrollView)htmlElement).enableScrollX, ((HTMLElementScrollView)htmlElement).enableScrollY, ((HTMLElementScrollView)htmlElement).Style_Horizontal, ((HTMLElementScrollView)htmlElement).Style_Vertical, htmlElement.GuiOptions.ToArray());
                // An inner horizontal and vertical group wrap the children, so the closing switch
                // can measure the content size with GetLastRect.
                GUILayout.BeginHorizontal();
                GUILayout.BeginVertical();
                #endregion
                break;

            case 25:
            #region
                Color bg = Color.Lerp(Color.yellow, Color.black, 0.7f);

                // After a change, Value holds the new value as text. The handler gets the old
                // float and Value parsed back to a float.
                float auxValue = htmlElement.SlideValue;

                htmlElement.SlideValue = GUILayout.HorizontalSlider(htmlElement.SlideValue, htmlElement.Min, htmlElement.Max, htmlElement.styleAux, htmlElement.ThumbStyle, htmlElement.GuiOptions.ToArray());

                if (auxValue != htmlElement.SlideValue)
                {
                    htmlElement.Value = htmlElement.SlideValue.ToString();
                    if (!string.IsNullOrEmpty(htmlElement.OnValueChanged))
                    {
                        SendMessage(htmlElement.OnValueChanged, new object[] { htmlElement, auxValue, float.Parse(htmlElement.Value) });
                    }
                }

                #endregion
                break;

            case 26:
            #region
                Color guiColor = GUI.color;
                Color guiBackgroundColor = GUI.backgroundColor;

                GUI.backgroundColor = Color.white;
                GUI.color = Color.white;

                float auxValue2 = htmlElement.SlideValue;

                // Max is passed as the top value and Min as the bottom value, so dragging the
                // thumb upward increases the value.
                htmlElement.SlideValue = GUILayout.VerticalSlider(htmlElement.SlideValue, htmlElement.Max, htmlElement.Min, htmlElement.styleAux, htmlElement.ThumbStyle, htmlElement.GuiOptions.ToArray());
                
                if (auxValue2 != htmlElement.SlideValue)
                {
                    htmlElement.Value = htmlElement.SlideValue.ToString();
                    if (!string.IsNullOrEmpty(htmlElement.OnValueChanged))
                    {
                        SendMessage(htmlElement.OnValueChanged, new object[] { htmlElement, auxValue2, float.Parse(htmlElement.Value) });
                    }
                }

                GUI.color = guiColor;
                GUI.backgroundColor = guiBackgroundColor;

                #endregion
                break;

            case 37:
            #region

                // The full-screen overlay texture is created on first use at the current screen
                // size and then reused on later draws.
                GUI.backgroundColor = new Color(0f, 0f, 0f, 0.1f);

                GUI.depth = 0;

                //draw screen-filling background
                if (modalTexture == null)
                {
                    modalTexture = Util.MakeTex(Screen.width, Screen.height, new Color(0f, 0f, 0f, 0.7f));
                }
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), modalTexture);

                GUI.backgroundColor = new Color(0f, 1f, 0f, 1f);
                #endregion
                break;

            case 41:
                htmlElement.styleAux.wordWrap = true;
                GUILayout.Label(htmlElement.Value, htmlElement.styleAux, htmlElement.GuiOptions.ToArray());
                break;
        }

        // The caller's background colour comes back before children are drawn, so one element's
        // tint does not spread to its children.
        GUI.backgroundColor = guiColorBkp;

        foreach (HTMLElement child in htmlElement.childs)
        {
            // Draggable and absolutely positioned children are skipped here, so they are not drawn
            // inside this element's layout group.
            if (!child.Draggable && !child.positionAbsolute)
            {
                DrawHTMLElement(child, isDragable);
            }
        }

        switch (htmlElement.tagByte) {
            case TAGS.BODY:
                GUILayout.EndArea();

                // align records the layout stage. It is 0 until the first body pass has been fully
                // laid out, then 1 while rects and sizes are captured during Repaint, and then 2
                // once the body finds that every element has its size.
                if (align == 0)
                {
                    align = 1;
                }

                break;

            case 28:
                GUILayout.EndArea();
                break;

            case 2:
                GUILayout.EndVertical();
                break;

            case 3:
                GUILayout.EndHorizontal();
                break;

            case 4:
                GUILayout.EndHorizontal();
                break;

            case TAGS.DIV:
                GUILayout.EndVertical();
                break;

            case 6:
                GUILayout.EndVertical();
                break;

            case 7:
                GUILayout.EndHorizontal();
                break;

            case 8:
                GUILayout.EndHorizontal();
                break;

            case 24:
            #region
                // Closing the inner horizontal group gives the content width through its rect's
                // xMax. Closing the vertical group gives the height through yMax. Both are stored
                // for the Auto scroll-bar test on the next pass.
                GUILayout.EndHorizontal();
                Rect lastRect2 = GUILayoutUtility.GetLastRect();
                int contentWidth = (int)lastRect2.xMax;
                GUILayout.EndVertical();
                Rect lastRect3 = GUILayoutUtility.GetLastRect();
                int contentHeight = (int)lastRect3.yMax;

                ((HTMLElementScrollView)htmlElement).contentSize = new Vector2(contentWidth, contentHeight);
                
                GUILayout.EndScrollView();
                #endregion
                break;
        }

        // Rects are only captured during Repaint, when GUILayoutUtility.GetLastRect returns the
        // final laid-out rect of the control just drawn.
        if (Event.current.type == EventType.Repaint)//Evento que muda sempre o rect
        {
            if (align == 1)
            {
                if (htmlElement.tag != "body")
                {
                    if(htmlElement.positionAbsolute || htmlElement.Draggable)
                    {
                        // Absolute and draggable elements take their rect from Left, Top and the
                        // style's fixed size, not from layout.
                        htmlElement.Rect = new Rect(htmlElement.Left, htmlElement.Top, htmlElement.styleAux.fixedWidth, htmlElement.styleAux.fixedHeight);
                    } else
                    {
                        if (htmlElement.tagByte != 119)
                        {
                            // GetLastRect is relative to the enclosing group, so it is offset by
                            // the container's Left and Top. A container at (100, 50) with a local
                            // rect at (10, 20) gives (110, 70).
                            htmlElement.Rect = GUILayoutUtility.GetLastRect();
                            htmlElement.Rect = new Rect(htmlElement.Container.Left + htmlElement.Rect.x, htmlElement.Container.Top + htmlElement.Rect.y, htmlElement.Rect.width, htmlElement.Rect.height);
                        }

                        // The captured rect is also written to the element in AllElements with the
                        // same Index, which is the list the hover and click hit tests search.
                        html.AllElements.Find(n => n.Index == htmlElement.Index).Rect = htmlElement.Rect;

                        // Width and Height are taken only from the first captured rect. After
                        // that, getHW keeps them fixed.
                        if (!htmlElement.getHW)
                        {
                            htmlElement.Width = htmlElement.Rect.width;
                            htmlElement.Height = htmlElement.Rect.height;
                        }
                    }

                    htmlElement.getHW = true;
                }
                else
                {

                    // The body only gets its full-screen rect and moves align from 1 to 2 once no
                    // other element is still missing its size.
                    if (!html.AllElements.Any(n => n.tagByte != TAGS.BODY && n.getHW == false))
                    {
                        htmlElement.Rect = new Rect(0f, 0f, Screen.width, Screen.height);
                        htmlElement.getHW = true;
                        htmlElement.Width = htmlElement.Rect.width;
                        htmlElement.Height = htmlElement.Rect.height;

                        if (align == 1)
                        {
                            align = 2;
                        }
                    }
                }
            }

            // In stage 2, elements inside a draggable container refresh their rect on every
            // Repaint, offset by the container's current Left and Top, so hit tests follow the
            // dragged window.
            if (align == 2 && htmlElement.Container != null && htmlElement.Container.Draggable == true)
            {
                htmlElement.Rect = GUILayoutUtility.GetLastRect();
                htmlElement.Rect = new Rect(htmlElement.Container.Left + htmlElement.Rect.x, htmlElement.Container.Top + htmlElement.Rect.y, htmlElement.Rect.width, htmlElement.Rect.height);
            }
        }

        // Focus is a one-shot request, cleared after GUI.FocusControl has used the Id set by
        // SetNextControlName.
        if (htmlElement.focusControl == true)
        {
            UnityEngine.GUI.FocusControl(htmlElement.Id);
            htmlElement.focusControl = false;
        }

        GUI.enabled = true;

        if (Event.current.type == EventType.Repaint)
        {
            htmlElement.visibleAux = htmlElement.Visible;
        }
    }
    
    /// <summary>
    /// Find a HTML element recursive
    /// </summary>
    /// <returns></returns>
    HTMLElement findHtmlElement(HTMLElement element, int index) {
        foreach(HTMLElement e in element.childs) {
            if(e.Index == index) {
                return e;
            }
            
            HTMLElement auxHtmlElement = findHtmlElement(e, index);
            if(auxHtmlElement != null) {
                return auxHtmlElement;
            }
        }

        return null;
    }

    /// <summary>
    /// Sends the mouse up event of the element that received the mouse down
    /// </summary>
    private void SendMouseUp()
    {
        // Only the element recorded at mouse-down gets an up handler. The own handler takes
        // priority over the child handler, which receives OnMouseUpOwner instead of the element.
        // activeElement is cleared only when one of the handlers ran.
        if (html.activeElement != null && html.activeElement.Enable == true)
        {
            if (string.IsNullOrEmpty(html.activeElement.OnMouseUp) == false)
            {
                SendMessage(html.activeElement.OnMouseUp, new object[] { html.activeElement, Input.mousePosition });
                html.activeElement = null;
            }
            else if (string.IsNullOrEmpty(html.activeElement.OnMouseUpChild) == false)
            {
                SendMessage(html.activeElement.OnMouseUpChild, new object[] { html.activeElement.OnMouseUpOwner, Input.mousePosition });
                html.activeElement = null;
            }
        }
    }

    /// <summary>
    /// Sends the mouse down and click events of the topmost element under the mouse
    /// </summary>
    private void SendMouseDown()
    {
        // Only hovered elements collected by OnGUI are candidates, and innertext elements are
        // left out. The y axis is flipped from screen coordinates to GUI coordinates.
        List<HTMLElement> aux = html.hoveredElements.FindAll(n => n.Visible && n.Enable && n.tagByte != TAGS.INNERTEXT &&
            n.Rect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)));

        // Only elements collected by OnGUI's hover scan are candidates, so a press that starts
        // before the first hover scan, or on an element whose hit test fails, sends nothing.
        if (aux.Any())
        {
            // topElement is the first candidate with the highest ZIndex.
            HTMLElement topElement = aux.First(n => n.ZIndex == aux.Max(m => m.ZIndex));

            AuxDraggableContainerHoverIndex = 0;

            // When the top element sits in a container with tag byte 28, that container's Index is
            // remembered for the selection below.
            if (topElement.Container != null && topElement.Container.tagByte == 28)
            {
                AuxDraggableContainerHoverIndex = topElement.Container.Index;
            }

            HTMLElement htmlElement = aux.First(x => (x.Container != null && x.Container.Index == AuxDraggableContainerHoverIndex && x.ZIndex == aux.Max(y => y.ZIndex)) ||
                x.ZIndex == aux.Max(y => y.ZIndex));

            // The chosen element is the first candidate at the highest ZIndex.
            if (htmlElement != null && htmlElement.Enable == true)
            {
                // Scene loading by Href and LoadMethod works the same way here as on the touch
                // path.
                if (htmlElement.tagByte == 12 && !string.IsNullOrEmpty(htmlElement.Href))
                {
                    switch (htmlElement.LoadMethod.ToLower())
                    {
                        case "load-level-async":
                            Application.LoadLevelAsync(htmlElement.Href);
                            break;
                        case "load-level-additive":
                            Application.LoadLevelAdditive(htmlElement.Href);
                            break;
                        case "load-level-additive-async":
                            Application.LoadLevelAdditiveAsync(htmlElement.Href);
                            break;
                        case "load-level":
                        default:
                            Application.LoadLevel(htmlElement.Href);
                            break;
                    }
                }

                // activeElement is set only when a down handler exists, so SendMouseUp later fires
                // only for such elements.
                if (!string.IsNullOrEmpty(htmlElement.OnMouseDown))
                {
                    html.activeElement = htmlElement;
                    SendMessage(htmlElement.OnMouseDown, new object[] { htmlElement, Input.mousePosition });
                }
                else if (!string.IsNullOrEmpty(htmlElement.OnMouseDownChild))
                {
                    html.activeElement = htmlElement;
                    SendMessage(htmlElement.OnMouseDownChild, new object[] { htmlElement.OnMouseDownOwner, Input.mousePosition });
                }

                // Click fires on press, not on release. When the element has no click handler of
                // its own, objRel's OnClick runs with objRel as the argument.
                if (!string.IsNullOrEmpty(htmlElement.OnClick))
                {
                    SendMessage(htmlElement.OnClick, new object[] { htmlElement, Input.mousePosition });
                }
                else if (!string.IsNullOrEmpty(htmlElement.OnClickChild))
                {
                    SendMessage(htmlElement.OnClickChild, new object[] { htmlElement.OnClickOwner, Input.mousePosition });
                }
                else if (htmlElement.objRel != null && !string.IsNullOrEmpty(htmlElement.objRel.OnClick))
                {
                    SendMessage(htmlElement.objRel.OnClick, new object[] { htmlElement.objRel, Input.mousePosition });
                }

                // The objRel check state changes after the handlers run, with the same group rule
                // for tag byte 22 as on the touch path and a simple flip for any other tag.
                if (htmlElement.objRel != null)
                {
                    if (htmlElement.objRel.tagByte == 22)
                    {
                        var rLst = html.AllElements.FindAll(n => n.tagByte == 22 && n.group == htmlElement.objRel.group);

                        foreach (var r in rLst)
                        {
                            r.IsChecked = false;
                        }

                        htmlElement.objRel.IsChecked = true;
                    }
                    else
                    {
                        htmlElement.objRel.IsChecked = !htmlElement.objRel.IsChecked;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Find a HTMLElement by HTML Id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public HTMLElement Find(string id)
    {
        // Returns the first element in AllElements with the given Id, or null when none matches.
        // It needs Start to have created html.
        return html.AllElements.Find(n => n.Id == id);
    }
}
