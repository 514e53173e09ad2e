/*
 * Checks that Start builds the element tree with a skin set and tags, ids, text and values
 * readable through lookups.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadTests
{
    [Fact]
    public void StartBuildsTheTreeWithTheDefaultSkin()
    {
        var design = Pages.Load("<body><div id=\"menu\"><p>Hello</p><input type=\"button\" id=\"go\" value=\"Go\"/></div></body>");
        Assert.NotNull(design.guiSkin);
        Assert.Equal("body", design.html.Body.Tag);
        var menu = design.Find("menu");
        Assert.Equal("div", menu.Tag);
        // An innertext child follows the elements even with no loose text in the div.
        Assert.Equal(new[] { "p", "input", "innertext" }, menu.GetChilds().Select(n => n.Tag));
        Assert.Equal("Hello", menu.FindChildByTag("p").Text);
        Assert.Equal("Go", design.html.FindHTMLElement("go").Value);
    }
}
