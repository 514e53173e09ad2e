/*
 * Select element holding its option map, item elements, open flag and the current selection by
 * index and reference.
 */
using System.Collections.Generic;
using UnityEngine;

class HTMLElementSelect:HTMLElement
{
    internal Dictionary<string, string> options = new Dictionary<string, string>();
    internal List<HTMLElement> items = new List<HTMLElement>();
    internal bool opend;
    internal int selectedElementIndex;
    internal HTMLElement selectedElement;

    public HTMLElementSelect()
    {
    }
}
