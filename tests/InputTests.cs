/*
 * Drives loaded pages with simulated pointer, button, touch and typed input and checks what the
 * script's handlers log, which scenes are asked for, and how hover, text fields, check boxes,
 * radios, sliders, scroll views and draggable windows respond. Script.Load, Point and Click run
 * frames between input changes, so each assertion reads state after a frame has seen that input.
 * InputRuleTests covers narrower rules: which element owns an inherited handler, mouse-key,
 * overlay precedence, rel labels, touch chosen on a phone and window requests served once.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class InputTests
{
    [Fact]
    public void HoveredElementTakesItsHoverStyleAndCursor()
    {
        var script = Script.Load("<body><p id=\"a\">Hover</p><p id=\"b\">Plain</p></body>", "#a { cursor: url(hand.png); } #a:hover { color: red; }");
        script.Point("a");
        var a = script.Find("a");
        Assert.Same(a, script.html.hoverElement);
        Assert.Same(a.StyleHover, a.styleAux);
        Assert.Equal(Color.red, a.styleAux.normal.textColor);
        // The cursor's name is taken from the url without its extension, hand.png giving hand.
        Assert.Equal("hand", EngineHost.Cursor.name);
        script.Point("b");
        Assert.Same(a.Style, a.styleAux);
        // Leaving a sets the cursor back to null rather than to another texture.
        Assert.Null(EngineHost.Cursor);
    }

    [Fact]
    public void MouseCallsDownClickAndUpHandlersAndLinksLoadTheirScene()
    {
        // load-method load-level-async picks Application.LoadLevelAsync, which the scene list
        // records as name then method.
        var script = Script.Load("<body><input type=\"button\" id=\"b\" value=\"B\" onmousedown=\"Pressed\" onclick=\"Clicked\" onmouseup=\"Released\"/><a id=\"l\" href=\"Shop\" load-method=\"load-level-async\">Shop</a></body>");
        script.Click("b");
        // One Click gives all three handlers in the order down, click, up, each called with the
        // button element.
        Assert.Equal(new[] { "Pressed b", "Clicked b", "Released b" }, script.Calls);
        script.Click("l");
        Assert.Equal(new[] { "Shop LoadLevelAsync" }, EngineHost.Scenes);
    }

    [Fact]
    public void InputKeyPressesTheHoveredElementInInputManagerMode()
    {
        var script = Pages.Load<Script>("<body><input type=\"button\" id=\"b\" value=\"B\" input-key=\"Fire1\" onmousedown=\"Pressed\" onmouseup=\"Released\"/></body>");
        script.InputType = EInputType.InputManager;
        // Start runs again here because Pages.Load already ran it once under the default input
        // mode.
        script.Start();
        script.Click("b");
        // In InputManager mode a mouse click calls no handler, but it leaves the pointer over b,
        // making b the hovered element that Fire1 presses.
        Assert.Empty(script.Calls);
        EngineHost.Button("Fire1", true);
        EngineHost.RunFrame(script);
        // Fire1 down in one frame calls the down handler and up in the next frame calls the up
        // handler; b declares no click handler here.
        EngineHost.Button("Fire1", false);
        EngineHost.RunFrame(script);
        Assert.Equal(new[] { "Pressed b", "Released b" }, script.Calls);
    }

    [Fact]
    public void ATouchPressesClicksAndReleases()
    {
        var script = Pages.Load<Script>("<body><input type=\"button\" id=\"b\" value=\"B\" onmousedown=\"Pressed\" onclick=\"Clicked\" onmouseup=\"Released\"/></body>");
        script.InputType = EInputType.Touch;
        script.Start();
        EngineHost.RunFrame(script);
        EngineHost.Touch(10, 10, TouchPhase.Began);
        EngineHost.RunFrame(script);
        EngineHost.Touch(10, 10, TouchPhase.Ended);
        EngineHost.RunFrame(script);
        // Began presses, and Ended both clicks and releases, in the same order as the mouse.
        Assert.Equal(new[] { "Pressed b", "Clicked b", "Released b" }, script.Calls);
    }

    [Fact]
    public void TypingEditsFieldsUpToMaxLengthAndReportsTheChange()
    {
        var script = Script.Load("<body><input type=\"text\" id=\"t\" value=\"ab\" maxlength=\"4\" onvaluechanged=\"Changed\"/><input type=\"textarea\" id=\"area\" value=\"x\" onvaluechanged=\"Changed\"/></body>");
        script.Click("t");
        // Field t starts at ab with maxlength 4, so of cdef only cd fits: 2 + 2 = 4 characters.
        EngineHost.Type("cdef");
        EngineHost.RunFrame(script);
        Assert.Equal("abcd", script.Find("t").Value);
        script.Click("area");
        // The backspace character removes the z just typed, so x + yz less z gives xy.
        EngineHost.Type("yz\b");
        EngineHost.RunFrame(script);
        Assert.Equal("xy", script.Find("area").Value);
        // Typing several characters in one frame reports a single change per field, with the value
        // before and after.
        Assert.Equal(new[] { "Changed t ab -> abcd", "Changed area x -> xy" }, script.Calls);
    }

    [Fact]
    public void CheckboxesFlipAndOneRadioPerGroupStaysChecked()
    {
        var script = Script.Load("<body><table><tr><td><input type=\"checkbox\" id=\"c\"/></td><td><input type=\"radio\" id=\"r1\" group=\"g\" checked=\"true\"/></td><td><input type=\"radio\" id=\"r2\" group=\"g\"/></td></tr></table></body>");
        script.Click("c");
        Assert.True(script.Find("c").IsChecked);
        script.Click("r2");
        // The second click leaves r2 checked: clicking a checked radio does not uncheck it.
        script.Click("r2");
        Assert.False(script.Find("r1").IsChecked);
        // GetChecked is called on the class with only the group name.
        Assert.Same(script.Find("r2"), HTMLElement.GetChecked("g"));
        script.Click("c");
        Assert.False(script.Find("c").IsChecked);
    }

    [Fact]
    public void SlidersTakeTheValueUnderThePointerBetweenMinAndMax()
    {
        var script = Script.Load("<body><input type=\"range\" id=\"h\" min=\"10\" max=\"20\" value=\"10\" onvaluechanged=\"Changed\"/><input type=\"range\" id=\"v\" orientation=\"vertical\" min=\"0\" max=\"100\" onvaluechanged=\"Changed\"/></body>");
        var h = script.Find("h").Rect;
        EngineHost.MoveMouse(h.x + h.width / 2, h.y + 1);
        EngineHost.MouseDown();
        EngineHost.RunFrame(script);
        EngineHost.Drag(h.xMax + 50, h.y + 1);
        EngineHost.MouseUp();
        EngineHost.RunFrame(script);
        // Dragging 50 past the right edge stops at max 20 rather than going beyond it.
        Assert.Equal(20, script.Find("h").SlideValue);
        // a vertical slider has its max at the top
        var v = script.Find("v").Rect;
        // A quarter of the height down from the top gives 100 - 0.25 * (100 - 0) = 75; v has no
        // value attribute and starts at 0.
        EngineHost.MoveMouse(v.x + 1, v.y + v.height / 4);
        EngineHost.MouseDown();
        EngineHost.MouseUp();
        EngineHost.RunFrame(script);
        // Pressing at the middle of h gives 10 + 0.5 * (20 - 10) = 15, and the drag then gives 20,
        // each reported as old -> new.
        Assert.Equal(new[] { "Changed h 10 -> 15", "Changed h 15 -> 20", "Changed v 0 -> 75" }, script.Calls);
    }

    [Fact]
    public void DraggingTheBarScrollsTheContent()
    {
        var script = Script.Load("<body><div style=\"height: 100px;\"><scroll id=\"s\" style=\"overflow-y: scroll;\"><div id=\"long\" style=\"height: 400px;\">Long</div></scroll></div></body>");
        EngineHost.RunFrame(script);
        var view = EngineHost.Record.Single(n => n.Kind == "ScrollView").Rect;
        // xMax - 2 puts the pointer on the vertical bar at the view's right edge.
        EngineHost.MoveMouse(view.xMax - 2, view.y);
        EngineHost.MouseDown();
        EngineHost.Drag(view.xMax - 2, view.y + view.height / 2);
        EngineHost.MouseUp();
        EngineHost.RunFrame(script);
        EngineHost.RunFrame(script);
        Assert.Equal(150, ((HTMLElementScrollView)script.Find("s")).scrollPosition.y);
        // The content is drawn 150 above the view's top, matching scrollPosition.y.
        Assert.Equal(view.y - 150, EngineHost.Record.Single(n => n.Text == "Long").Rect.y);
    }

    [Fact]
    public void DraggableElementsAreWindowsThatThePointerDrags()
    {
        var script = Script.Load("<body><div id=\"w\" draggable=\"true\" style=\"left: 100px; top: 100px; width: 200px; height: 80px;\"><input type=\"button\" id=\"in\" value=\"In\" onclick=\"Clicked\"/></div>"
            + "<div id=\"w2\" draggable=\"true\" style=\"left: 500px; top: 100px; width: 50px; height: 50px;\"/></body>");
        var w = script.Find("w");
        EngineHost.MoveMouse(250, 150);
        EngineHost.MouseDown();
        EngineHost.RunFrame(script);
        EngineHost.Drag(300, 250);
        EngineHost.MouseUp();
        EngineHost.RunFrame(script);
        EngineHost.RunFrame(script);
        // The pointer moves (+50, +100) from (250, 150) to (300, 250), so the window moves from
        // (100, 100) to (150, 200) and keeps its 200x80 size.
        Assert.Equal(new Rect(150, 200, 200, 80), w.Rect);
        script.Click("in");
        Assert.Equal(new[] { "Clicked in" }, script.Calls);
        // The button inside is drawn at the window's new top left, (150, 200).
        Assert.Equal(new Rect(150, 200, 120, 24), EngineHost.Record.Single(n => n.Text == "In").Rect);

        w.BringWindowToBack();
        script.Find("w2").FocusWindow();
        EngineHost.RunFrame(script);
        // After one frame w is first in the window order and w2 last; the order ends with the
        // front window.
        Assert.Equal(new[] { w.Index, script.Find("w2").Index }, EngineHost.WindowOrder);
        Assert.Equal(script.Find("w2").Index, EngineHost.FocusedWindow);
        w.BringWindowToFront();
        w.UnfocusWindow();
        EngineHost.RunFrame(script);
        Assert.Equal(w.Index, EngineHost.WindowOrder.Last());
        // UnfocusWindow leaves no window focused, reported as -1.
        Assert.Equal(-1, EngineHost.FocusedWindow);

        w.EnableDrag = false;
        EngineHost.MoveMouse(340, 270);
        EngineHost.MouseDown();
        EngineHost.Drag(390, 270);
        EngineHost.MouseUp();
        EngineHost.RunFrame(script);
        EngineHost.RunFrame(script);
        // With EnableDrag off, a 50 px drag from (340, 270), inside the window, leaves x at 150.
        Assert.Equal(150, w.Rect.x);
    }
}

public class InputRuleTests
{
    [Fact]
    public void MouseRulesTopmostOwnerPressTargetAndMouseKey()
    {
        var script = Script.Load("<body><div id=\"d\" onclick=\"Clicked\" onmousedown=\"Pressed\" onmouseup=\"Released\"><p id=\"child\">Child</p></div>"
            + "<input type=\"button\" id=\"other\" value=\"Other\" onmouseup=\"Released\"/><input type=\"button\" id=\"right\" value=\"R\" mouse-key=\"1\" onclick=\"Clicked\"/>"
            + "<p id=\"cover\" style=\"position: absolute; left: 0px; top: 100px; width: 800px; height: 40px;\" onclick=\"Clicked\">Cover</p><p id=\"under\" style=\"height: 200px;\" onclick=\"Clicked\">Under</p></body>");
        // an inherited handler is called with the ancestor that owns it; the release goes to the pressed element
        script.Point("child");
        EngineHost.MouseDown();
        EngineHost.RunFrame(script);
        // The pointer moves onto other before the release, yet other's own onmouseup is not
        // called.
        script.Point("other");
        EngineHost.MouseUp();
        EngineHost.RunFrame(script);
        Assert.Equal(new[] { "Pressed d", "Clicked d", "Released d" }, script.Calls);
        // Calls is cleared so the next assertion lists only the clicks below.
        script.Calls.Clear();

        // mouse-key picks the button
        script.Click("right");
        // The left click on right logs nothing because mouse-key 1 binds it to button 1; only this
        // button-1 click is logged.
        script.Click("right", 1);
        // the absolute element over another takes the click
        script.Click("cover");
        // Cover spans the full 800 width from y 100, over under; only cover's handler runs.
        Assert.Equal(new[] { "Clicked right", "Clicked cover" }, script.Calls);
    }

    [Fact]
    public void RelLabelsFlipTheirCheckboxAndCheckTheirRadio()
    {
        var script = Script.Load("<body><table><tr><td><input type=\"checkbox\" id=\"c\" onclick=\"Clicked\"/></td><td><p id=\"cl\" rel=\"c\">Check</p></td></tr>"
            + "<tr><td><input type=\"radio\" id=\"r1\" group=\"g\" checked=\"true\"/></td><td><input type=\"radio\" id=\"r2\" group=\"g\"/></td><td><p id=\"rl\" rel=\"r2\">Radio</p></td></tr></table></body>");
        script.Click("cl");
        Assert.True(script.Find("c").IsChecked);
        // Clicking the label calls the check box's onclick with c, not with cl.
        Assert.Equal(new[] { "Clicked c" }, script.Calls);
        script.Click("cl");
        Assert.False(script.Find("c").IsChecked);
        script.Click("rl");
        script.Click("rl");
        // Two clicks on rl leave r2 checked, as two direct clicks on a radio do.
        Assert.True(script.Find("r2").IsChecked);
        Assert.False(script.Find("r1").IsChecked);
    }

    [Fact]
    public void AutoInputOnAPhoneChoosesTouch()
    {
        var script = new Script { htmlFile = new TextAsset("<body><input type=\"button\" id=\"b\" value=\"B\" onclick=\"Clicked\"/></body>") };
        // Pages.Load runs first for its host reset, which would otherwise undo the platform set
        // after it; the script itself is built by hand so its Start sees Android.
        Pages.Load("<body/>");
        EngineHost.Platform = RuntimePlatform.Android;
        script.Start();
        Assert.Equal(EInputType.Touch, script.html.inputMode);
        EngineHost.RunFrame(script);
        EngineHost.Touch(10, 10, TouchPhase.Began);
        EngineHost.RunFrame(script);
        // A Began touch alone, with no Ended, already gives the click here.
        Assert.Equal(new[] { "Clicked b" }, script.Calls);
    }

    [Fact]
    public void WindowRequestsAreMadeOnce()
    {
        var script = Script.Load("<body><div id=\"a\" draggable=\"true\" style=\"width: 50px; height: 50px;\"/><div id=\"b\" draggable=\"true\" style=\"left: 100px; width: 50px; height: 50px;\"/></body>");
        var a = script.Find("a");
        a.BringWindowToFront();
        EngineHost.RunFrame(script);
        // The frame that serves the request clears bringToFront.
        Assert.False(a.bringToFront);
        script.Find("b").BringWindowToFront();
        EngineHost.RunFrame(script);
        EngineHost.RunFrame(script);
        // After b's request b ends up last, that is in front; a's spent request does not bring a
        // forward again.
        Assert.Equal(script.Find("b").Index, EngineHost.WindowOrder.Last());
    }
}
