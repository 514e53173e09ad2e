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
        design.htmlFile = html == null ? null : new TextAsset(html);
        design.cssFiles = css.Select(n => new TextAsset(n)).ToList();
        design.Start();
        return design;
    }
}
