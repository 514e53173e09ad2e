/*
 * Helpers the tests share: Pages.Load starts a page as the engine would, and Script adds handlers
 * that log their calls plus pointer helpers that run frames. Load resets the host, points it at
 * the Resources folder beside the test binaries and sets an 800x600 screen before Start, so each
 * test begins from the same state. Tests run one at a time because that host state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads page text through GUIDesign.Start as the engine would, with the shipped Resources folder.
/// </summary>
static class Pages
{
    internal static GUIDesign Load(string html, params string[] css)
    {
        return Load<GUIDesign>(html, css);
    }

    internal static T Load<T>(string html, params string[] css) where T : GUIDesign, new()
    {
        EngineHost.Reset();
        EngineHost.ResourceFolders.Clear();
        EngineHost.ResourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
        EngineHost.SetScreen(800, 600);
        var design = new T();
        // A null html leaves htmlFile null instead of wrapping it.
        design.htmlFile = html == null ? null : new TextAsset(html);
        design.cssFiles = css.Select(n => new TextAsset(n)).ToList();
        // Start comes last so it sees the page, the style sheets and the freshly reset host.
        design.Start();
        return design;
    }
}

/// <summary>
/// A game's script: its handlers note what they were called with.
/// </summary>
class Script : GUIDesign
{
    internal readonly List<string> Calls = new List<string>();

    static string Name(object element)
    {
        var htmlElement = (HTMLElement)element;
        // Handlers log the id, or the tag when the element has none.
        return string.IsNullOrEmpty(htmlElement.Id) ? htmlElement.Tag : htmlElement.Id;
    }

    void Clicked(object[] args) { Calls.Add("Clicked " + Name(args[0])); }
    void Pressed(object[] args) { Calls.Add("Pressed " + Name(args[0])); }
    void Released(object[] args) { Calls.Add("Released " + Name(args[0])); }
    /// <summary>
    /// Changed gets the element, then the old and new values, as in "Changed t ab -&gt; abcd".
    /// </summary>
    void Changed(object[] args) { Calls.Add("Changed " + Name(args[0]) + " " + args[1] + " -> " + args[2]); }

    internal static Script Load(string html, params string[] css)
    {
        var script = Pages.Load<Script>(html, css);
        // One frame runs after loading so elements have rects before Point or Click reads them.
        EngineHost.RunFrame(script);
        return script;
    }

    /// <summary>
    /// Moves the pointer to the middle of the element and lets hover find it.
    /// </summary>
    internal void Point(string id, float dx = 0, float dy = 0)
    {
        var rect = Find(id).Rect;
        // For a 24x18 rect at (0, 0) the middle is (0 + 24 / 2, 0 + 18 / 2) = (12, 9), before the
        // dx and dy shift.
        EngineHost.MoveMouse(rect.x + rect.width / 2 + dx, rect.y + rect.height / 2 + dy);
        EngineHost.RunFrame(this);
        EngineHost.RunFrame(this);
    }

    internal void Click(string id, int button = 0)
    {
        Point(id);
        // Press and release each get their own frame, so the element sees the press before the
        // release.
        EngineHost.MouseDown(button);
        EngineHost.RunFrame(this);
        EngineHost.MouseUp(button);
        EngineHost.RunFrame(this);
    }
}
