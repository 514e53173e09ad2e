/*
 * Checks what a frame of a loaded page draws: the kind and text of each drawn item in order, the
 * rect each element keeps, and how hidden, disabled and absolutely placed elements are handled.
 * Each test loads a page with Pages.Load, runs frames with EngineHost.RunFrame, then reads
 * EngineHost.Record or the elements' rects.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class DrawTests
{
    /// <summary>
    /// Escaped entities in this page are expected back decoded, as "Two &amp; more" and
    /// "&lt;b&gt;".
    /// </summary>
    internal const string EveryTag = @"<body>
  <table id=""grid""><tr><td id=""cell"">Cell</td><td id=""two"">Two &amp; more</td></tr></table>
  <div id=""box""><p id=""para"">Text</p><br/><img id=""logo"" src=""logo.png""/></div>
  <ul><li>One</li></ul>
  <ol><li>First</li></ol>
  <a id=""link"" href=""Next"">Link</a>
  <input type=""button"" id=""button"" value=""Press""/>
  <input type=""text"" id=""field"" value=""abc""/>
  <input type=""textarea"" id=""area"" value=""long""/>
  <input type=""radio"" id=""radio"" group=""g"" checked=""true""/>
  <input type=""checkbox"" id=""check"" value=""Check""/>
  <input type=""range"" id=""hslider"" value=""3""/>
  <input type=""range"" id=""vslider"" orientation=""vertical""/>
  <scroll id=""scroll""><div id=""scrolled"">in</div></scroll>
  <code id=""code"">&lt;b&gt;</code>
  <modal id=""modal""/>
  <p id=""abs"" style=""position: absolute; left: 500px; top: 400px; width: 60px; height: 20px;"">Abs</p>
</body>";

    [Fact]
    public void EveryTagIsDrawnWithItsKindAndRect()
    {
        var design = Pages.Load(EveryTag);
        EngineHost.RunFrame(design);
        // The 800x600 texture matches the screen size Pages.Load sets, and the absolutely placed
        // paragraph is the last item drawn, after everything in the flow.
        Assert.Equal(new[]
        {
            "Label Cell", "Label Two & more", "Label Text", "Image 32x16", "Label ", "Label One", "Label First",
            "Button Link", "Button Press", "TextField abc", "TextArea long", "Toggle checked ", "Toggle unchecked Check",
            "HorizontalSlider 3", "VerticalSlider 0", "ScrollView 0,0", "Label in", "Label <b>",
            "Texture 800x600", "Label Abs"
        }, EngineHost.Record.Select(n => n.Kind + " " + n.Text));

        // cells side by side in their row, the paragraph below the table, the image below the br
        Assert.Equal(new Rect(0, 0, 24, 18), design.Find("cell").Rect);
        // Two starts at x 24, the right edge of cell (0 + 24), so the row's cells sit side by
        // side.
        Assert.Equal(24, design.Find("two").Rect.x);
        // The paragraph's y of 18 is the bottom of the table's single 18-high row.
        Assert.Equal(new Rect(0, 18, 24, 18), design.Find("para").Rect);
        Assert.Equal(new Rect(0, 56, 32, 16), design.Find("logo").Rect);
        Assert.Equal(new Rect(0, 234, 180, 12), design.Find("hslider").Rect);
        // the absolute element is drawn once, in its own overlay at its left and top
        Assert.Equal(new Rect(500, 400, 60, 20), design.Find("abs").Rect);
        Assert.Equal(new Rect(500, 400, 60, 20), EngineHost.Record.Last().Rect);
    }

    [Fact]
    public void HiddenElementsDrawNothingAndDisabledOnesDrawDisabled()
    {
        var design = Pages.Load("<body><p id=\"gone\" visible=\"false\">Gone</p><input type=\"button\" id=\"off\" value=\"Off\" enable=\"false\"/><input type=\"button\" value=\"On\"/></body>");
        EngineHost.RunFrame(design);
        // After one frame the record holds only the two buttons, so the hidden paragraph adds
        // nothing to it.
        Assert.Equal(new[] { "Off False", "On True" }, EngineHost.Record.Select(n => n.Text + " " + n.Enabled));

        design.Find("gone").Visible = true;
        EngineHost.RunFrame(design);
        // The check follows a second frame, so it does not depend on the paragraph drawing in the
        // very frame Visible turned true.
        EngineHost.RunFrame(design);
        Assert.Equal("Gone", EngineHost.Record.First().Text);
    }

    [Fact]
    public void RectsAreMeasuredInTheFirstFramesAndTheBodyLast()
    {
        var design = Pages.Load("<body><p id=\"a\">Hi</p><p id=\"abs\" style=\"position: absolute; left: 5px; top: 7px;\">Abs</p></body>");
        var body = design.html.Body;
        EngineHost.RunFrame(design);
        // A block paragraph takes the full 800 screen width with an 18-high line.
        Assert.Equal(new Rect(0, 0, 800, 18), design.Find("a").Rect);
        Assert.Equal(800, design.Find("a").Width);
        // the overlay is drawn after the body, so the body waits a frame for its rect
        Assert.Equal(0, body.Rect.width);
        EngineHost.RunFrame(design);
        Assert.Equal(new Rect(0, 0, 800, 600), body.Rect);
    }
}
