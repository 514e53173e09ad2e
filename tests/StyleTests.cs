/*
 * These tests check how Pages.Load applies a stylesheet and inline styles to a parsed page.
 * Cascade results are read back from Style, StyleHover and styleAux, and sizes from Width. They
 * also check moves in the element tree that styles cause, such as overlays for absolute elements.
 * StyleRuleTests covers rule order, inheritance, vertical-align, handler inheritance, startup
 * errors and code blocks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StyleTests
{
    /// <summary>
    /// Every id here is looked up by the first test, and "pick" by the second.
    /// </summary>
    const string Page = @"<body>
  <div id=""panel"" class=""box"">
    <p id=""title"">Title</p>
    <input type=""text"" id=""name""/>
    <img id=""logo"" src=""logo.png""/>
  </div>
  <ul id=""list""><li id=""item"">One</li></ul>
  <table id=""grid""><tr id=""row""><td id=""cell"">Cell</td></tr></table>
  <scroll id=""scroller""><div id=""inner"">x</div></scroll>
  <a id=""link"" href=""Level2"" style=""color: red; top: 5px;"">Go</a>
  <select id=""pick""><option value=""a"">A</option><option value=""b"">B</option></select>
</body>";

    const string Css = @"
body { color: #336699; font-size: 14px; }
div { width: 400px; height: 300px; background-color: red; opacity: 0.5; padding: 4px 8px; }
.box { margin: 1px 2px 3px 4px; margin-left: 9px; min-height: 320px; max-width: 350px; }
#title { color: blue; font-weight: bold; font-style: italic; text-align: center; font-family: 'Serif'; }
#title:hover { color: green; width: 50%; }
input[type=""text""] { width: 150px; cursor: url('hand.png'); }
ul { width: 200px; }
ul > li { height: 30px; background-image: url(""logo.png""); }
table td { background-color: #00ff00; }
table > td { height: 99px; }
#grid, #row { width: 100%; }
scroll { overflow-x: scroll; overflow-y: auto; }
a { position: absolute; left: 40px; top: 20px; }
";

    [Fact]
    public void StylesheetRulesLandInStyleAndStyleHover()
    {
        var design = Pages.Load(Page, Css);
        var panel = design.Find("panel");
        // width and height in pixels, with the min and max limits applied afterwards
        Assert.Equal(350, panel.Style.fixedWidth);
        Assert.Equal(350, panel.Width);
        Assert.Equal(320, panel.Style.fixedHeight);
        // background colour with its opacity; padding and margin shorthands and sides
        Assert.Equal(new Color(1, 0, 0, 0.5f), panel.BackgroundColor);
        // "4px 8px" gives 4 to top and bottom and 8 to right and left; margin-left then overrides
        // the shorthand's 4 with 9.
        Assert.Equal(new[] { 4, 8, 4, 8 }, new[] { panel.Style.padding.top, panel.Style.padding.right, panel.Style.padding.bottom, panel.Style.padding.left });
        Assert.Equal(new[] { 1, 2, 3, 9 }, new[] { panel.Style.margin.top, panel.Style.margin.right, panel.Style.margin.bottom, panel.Style.margin.left });

        // id rules beat inherited ones; hover rules change StyleHover only; a percentage of the parent
        var title = design.Find("title");
        // The id rule's blue wins over the body colour #336699.
        Assert.Equal(Color.blue, title.Style.normal.textColor);
        Assert.Equal(Color.green, title.StyleHover.normal.textColor);
        Assert.Equal(Color.green, title.hoverColor);
        // Bold weight plus italic style combine into BoldAndItalic, and "center" maps to
        // MiddleCenter.
        Assert.Equal(FontStyle.BoldAndItalic, title.Style.fontStyle);
        Assert.Equal(TextAnchor.MiddleCenter, title.Style.alignment);
        Assert.Equal("Serif", title.Style.font.name);
        // 14 comes from the body rule, since no rule gives title a font size.
        Assert.Equal(14, title.Style.fontSize);
        // The hover width of 50% is taken from the panel's 350, giving 175; without a width rule
        // the normal width equals the panel's 350.
        Assert.Equal(175, title.StyleHover.fixedWidth);
        Assert.Equal(350, title.Style.fixedWidth);

        // input[type] selector and a cursor texture
        var name = design.Find("name");
        Assert.Equal(150, name.Style.fixedWidth);
        Assert.Equal(8, name.Cursor.width);

        // the image keeps its texture size; a background image from Resources
        Assert.Equal(32, design.Find("logo").Width);
        var item = design.Find("item");
        Assert.Equal(30, item.Style.fixedHeight);
        // li has no width rule and takes 200 from its ul.
        Assert.Equal(200, item.Style.fixedWidth);
        Assert.Same(item.BackgroundImage, item.Style.normal.background);

        // descendant combinator matches, child combinator needs a direct child; 100% stretches
        var cell = design.Find("cell");
        Assert.Equal(Color.green, cell.BackgroundColor);
        // td sits under tr, so "table > td" never matches and 99 is not applied.
        Assert.NotEqual(99, cell.Style.fixedHeight);
        Assert.True(design.Find("row").Style.stretchWidth);
        // 100% sets stretchWidth and still resolves to a fixed width of 800.
        Assert.Equal(800, design.Find("row").Style.fixedWidth);
        // The cell's text becomes its single child, whose Value is "Cell".
        Assert.Equal("Cell", cell.GetChilds().Single().Value);

        // overflow on a scroll element
        var scroller = (HTMLElementScrollView)design.Find("scroller");
        Assert.Equal(EScrollType.Scroll, scroller.scrollTypeX);
        // overflow-x scroll enables horizontal scrolling, while overflow-y auto leaves vertical
        // scrolling off for this small content.
        Assert.True(scroller.enableScrollX);
        Assert.Equal(EScrollType.Auto, scroller.scrollTypeY);
        Assert.False(scroller.enableScrollY);

        // inline style beats the stylesheet; absolute position goes into an overlay at top and left
        var link = design.Find("link");
        Assert.Equal(Color.red, link.Style.normal.textColor);
        // Inline top 5 replaces the rule's 20, while left 40 comes from the stylesheet.
        Assert.Equal(5, link.Top);
        Assert.Equal(40, link.Left);
        var overlay = design.html.AllElements.Single(n => n.tagByte == 28);
        Assert.Same(overlay, link.Parent);
        // The overlay takes the link's left and top and is registered as draggable.
        Assert.Equal(new[] { 40, 5 }, new[] { overlay.Left, overlay.Top });
        Assert.Contains(overlay, design.html.draggableElements);
    }

    [Fact]
    public void EachOptionRegistersItsValueWithItsSelect()
    {
        var design = Pages.Load(Page, Css);
        var select = (HTMLElementSelect)design.Find("pick");
        // Keys come out in option order: "a", then "b".
        Assert.Equal(new[] { "a", "b" }, select.options.Keys);
    }
}

public class StyleRuleTests
{
    [Fact]
    public void LaterKindsOfRuleWinAndInheritanceOnlyFillsGaps()
    {
        var design = Pages.Load("<body><div id=\"a\" class=\"c\"><p id=\"p\">t</p><p id=\"q\" class=\"plain\">u</p></div></body>",
            "body { font-size: 20px; color: yellow; } div { color: red; font-size: 10px; width: 100px; } .c { color: green; width: 120px; } #a { color: blue; } .plain { font-size: 12px; }");
        var div = design.Find("a");
        // For div, element, class and id rules all set color and the id's blue wins; for width,
        // the class's 120 beats the element's 100.
        Assert.Equal(Color.blue, div.Style.normal.textColor);
        Assert.Equal(120, div.Style.fixedWidth);
        // nearest ancestor first; an own rule beats what is inherited
        Assert.Equal(Color.blue, design.Find("p").Style.normal.textColor);
        Assert.Equal(10, design.Find("p").Style.fontSize);
        // q's own .plain 12 beats the 10 it would inherit from div.
        Assert.Equal(12, design.Find("q").Style.fontSize);
    }

    [Fact]
    public void VerticalAlignMovesAFlowElementAndSkipsTheBody()
    {
        var design = Pages.Load("<body style=\"vertical-align: middle;\"><div style=\"height: 300px;\"><p id=\"p\" style=\"height: 100px; vertical-align: bottom;\">t</p></div></body>");
        // Body's middle alignment has no effect; p aligned bottom in a 300 high div gets a top
        // margin of 300 − 100 = 200.
        Assert.Equal(200, design.Find("p").styleAux.margin.top);
    }

    [Fact]
    public void HandlersPassDownToChildrenWithTheirOwner()
    {
        var design = Pages.Load("<body><div id=\"d\" onclick=\"A\" onmouseup=\"U\"><ul id=\"u\" onmouseup=\"V\"><li id=\"l\">x</li></ul><input type=\"button\" id=\"b\" onclick=\"C\"/></div></body>");
        var div = design.Find("d");
        var li = design.Find("l");
        // li has no handler of its own, so it gets div's onclick as OnClickChild with div as
        // owner; for mouseup the nearer ul's "V" wins over div's "U".
        Assert.Equal("A", li.OnClickChild);
        Assert.Same(div, li.OnClickOwner);
        Assert.Equal("V", li.OnMouseUpChild);
        Assert.Same(design.Find("u"), li.OnMouseUpOwner);
        // An element's own onclick stays in OnClick and does not take div's inherited handler, so
        // OnClickChild stays "".
        Assert.Equal("C", design.Find("b").OnClick);
        Assert.Equal("", design.Find("b").OnClickChild);
    }

    [Fact]
    public void StartFailsWithoutHtmlOnMalformedHtmlAndWithoutDefaultSkin()
    {
        Assert.Contains("HTML file", Assert.Throws<Exception>(() => Pages.Load(null)).Message);
        // An unclosed div fails with exactly this message.
        Assert.Equal("Error: Check your HTML file", Assert.Throws<Exception>(() => Pages.Load("<body><div></body>")).Message);
        // With the resource folders cleared, Start fails because no default skin can be loaded.
        EngineHost.ResourceFolders.Clear();
        var design = new GUIDesign { htmlFile = new TextAsset("<body/>") };
        Assert.Contains("defaultSkin", Assert.Throws<Exception>(() => design.Start()).Message);
    }

    [Fact]
    public void CodeKeepsItsInnerMarkupForDisplay()
    {
        var design = Pages.Load("<body><code id=\"c\">&lt;b&gt; <i>x</i></code></body>");
        // The entities are decoded to "<b>" and the nested i tag is kept as literal markup.
        Assert.Equal("<b> <i>x</i>", design.Find("c").Value);
    }
}
