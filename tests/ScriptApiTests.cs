/*
 * These tests load small HTML pages into scripts and check what one EngineHost frame draws after
 * script-side changes. Each test follows the same pattern: build a Script from markup, change
 * elements through Find, call EngineHost.RunFrame, then read EngineHost.Record through Drawn().
 * Edits only show up in the record after a frame has run. Tree assertions use GetChilds,
 * AllElements and Parent.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptApiTests
{
    const string Page = @"<body>
  <p id=""title"">Title</p>
  <input type=""button"" id=""go"" value=""Go""/>
  <div id=""list""><p id=""first"">First</p><p id=""second"">Second</p></div>
  <input type=""text"" id=""name"" value=""""/>
  <input type=""radio"" id=""r"" group=""g"" checked=""true""/>
</body>";

    /// <summary>
    /// Turns each recorded draw into "Kind Text"; an element with empty text gives a trailing
    /// space, as in "Label ".
    /// </summary>
    static string[] Drawn()
    {
        return EngineHost.Record.Select(n => n.Kind + " " + n.Text).ToArray();
    }

    [Fact]
    public void AScriptChangesThePageAndTheNextFrameShowsIt()
    {
        // Only "title", "go", "list", "first", "second", "name" and "r" from Page are looked up by
        // id below.
        var script = Script.Load(Page);
        Assert.Same(script.Find("title"), script.html.FindHTMLElement("title"));

        script.Find("title").Text = "New title";
        script.Find("go").Value = "Run";
        script.Find("go").Color = Color.red;
        script.Find("go").Enable = false;
        script.Find("second").Visible = false;
        var list = script.Find("list");
        // Without an index the child goes first (Front is drawn before Middle), index 1 goes after
        // it, and int.MaxValue appends.
        list.AddChild(new HTMLElement("p") { Id = "front", Text = "Front" });
        list.AddChild(new HTMLElement("p") { Id = "middle", Text = "Middle" }, 1);
        list.AddChild(new HTMLElement("p") { Id = "end", Text = "End" }, int.MaxValue);
        var built = new HTMLElement("div") { Id = "built" };
        built.AddChild(new HTMLElement("p") { Id = "c1", Text = "Child one" });
        built.AddChild(new HTMLElement("div") { Id = "c2", Text = "Child two" }, int.MaxValue);
        list.AddChild(built, int.MaxValue);
        EngineHost.RunFrame(script);
        Assert.Equal(new[] { "Label New title", "Button Run", "Label Front", "Label Middle", "Label First", "Label ", "Label End", "Label Child one", "Label Child two", "Label ", "TextField ", "Toggle checked " }, Drawn());
        Assert.Equal(new[] { "c1", "c2", null }, built.GetChilds().Select(n => n.Id));
        Assert.Single(script.html.AllElements, n => n.Id == "c1");
        // Removes built's trailing null-Id child by its Index; built itself stays registered.
        built.RemoveChild(built.GetChilds().Last().Index);
        Assert.Contains(built, script.html.AllElements);
        // Record[1] is the "Button Run" entry, so Enable = false reaches the drawn button.
        Assert.False(EngineHost.Record[1].Enabled);
        // Setting Color writes styleAux.normal.textColor rather than Style.
        Assert.Equal(Color.red, script.Find("go").styleAux.normal.textColor);

        Assert.Equal("middle", list.FindChild("middle").Id);
        // FindChildByTag returns the first matching child, so "front" and not "first".
        Assert.Equal("front", list.FindChildByTag("p").Id);
        // RemoveChild accepts either the element or its Index, as on the next line.
        list.RemoveChild(list.FindChild("middle"));
        list.RemoveChild(list.FindChild("end").Index);
        Assert.Equal(new[] { "front", "first", "second", null, "built" }, list.GetChilds().Select(n => n.Id));
        // After ClearChild and a fresh frame, nothing from the list is drawn.
        list.ClearChild();
        EngineHost.RunFrame(script);
        Assert.DoesNotContain("Label Front", Drawn());

        // The radio with checked="true" is the one GetChecked returns for group "g".
        Assert.Same(script.Find("r"), HTMLElement.GetChecked("g"));

        // Focus needs a frame before typing so that the typed "Ann" reaches the field during the
        // next frame.
        script.Find("name").FocusControl();
        EngineHost.RunFrame(script);
        EngineHost.Type("Ann");
        EngineHost.RunFrame(script);
        Assert.Equal("Ann", script.Find("name").Value);
        // focusedControl only reads "name" once the frame after this call has run.
        HTMLElement.GetIDOfFocusedControl();
        EngineHost.RunFrame(script);
        Assert.Equal("name", HTMLElement.focusedControl);
    }

    [Fact]
    public void HoverColorIsDrawnWhileHovered()
    {
        var script = Script.Load("<body><p id=\"a\">A</p></body>");
        script.Find("a").HoverColor = Color.green;
        // While the element is pointed at, the hover colour replaces its drawn text colour.
        script.Point("a");
        Assert.Equal(Color.green, script.Find("a").styleAux.normal.textColor);
    }

    [Fact]
    public void AddingUnderAScrollHolderGoesIntoTheScroll()
    {
        var script = Script.Load("<body><div id=\"holder\" style=\"height: 100px;\"><p>P</p><scroll id=\"s\"><div id=\"content\">c</div></scroll></div></body>");
        // Holder's children are a p and a scroll, and the new child is parented to the scroll.
        script.Find("holder").AddChild(new HTMLElement("p") { Id = "added", Text = "Added" });
        Assert.Same(script.Find("s"), script.Find("added").Parent);
        EngineHost.RunFrame(script);
        // Inside the scroll, Added is drawn before the existing content div ("Label c").
        Assert.Equal(new[] { "Label P", "ScrollView 0,0", "Label Added", "Label c", "Label " }, Drawn());
    }

    [Fact]
    public void AParagraphAddedToAnEmptyRowIsDrawn()
    {
        var script = Script.Load("<body><table><tr id=\"row\"></tr></table></body>");
        script.Find("row").AddChild(new HTMLElement("p") { Text = "In row" });
        EngineHost.RunFrame(script);
        Assert.Contains("Label In row", Drawn());
    }

    [Fact]
    public void AnAbsoluteElementAddedAtRunTimeGetsItsOverlay()
    {
        var script = Script.Load("<body><div id=\"d\"><p>In flow</p></div></body>");
        var added = new HTMLElement("p") { Id = "abs", Text = "Abs", StyleInline = "position: absolute; left: 300px; top: 200px; width: 50px; height: 20px;" };
        // The inline absolute position takes effect once the frame runs, not at AddChild.
        script.Find("d").AddChild(added);
        EngineHost.RunFrame(script);
        // Its new parent has tagByte 28, the same value StyleTests uses to find the overlay
        // element.
        Assert.Equal(28, added.Parent.tagByte);
        Assert.DoesNotContain(added, script.Find("d").GetChilds());
        // The rect comes straight from the inline style: left 300, top 200, width 50, height 20.
        Assert.Equal(new Rect(300, 200, 50, 20), EngineHost.Record.Single(n => n.Text == "Abs").Rect);
    }

    [Fact]
    public void VisibleAndEnablePassDownToChildren()
    {
        var script = Script.Load("<body><div id=\"d\"><table><tr><td><input type=\"button\" id=\"b\" value=\"B\"/></td></tr></table></div><input type=\"button\" value=\"After\"/></body>");
        var div = script.Find("d");
        // Enable reaches b through div, table, tr and td, while "After", outside the div, stays
        // enabled.
        div.Enable = false;
        Assert.False(script.Find("b").Enable);
        EngineHost.RunFrame(script);
        Assert.Equal(new[] { "B False", "After True" }, EngineHost.Record.Where(n => n.Kind == "Button").Select(n => n.Text + " " + n.Enabled));
        // Hiding div hides its children, and the frame then draws only the button outside it.
        div.Visible = false;
        Assert.All(div.GetChilds(), n => Assert.False(n.Visible));
        EngineHost.RunFrame(script);
        Assert.Equal(new[] { "Button After" }, Drawn());
    }
}
