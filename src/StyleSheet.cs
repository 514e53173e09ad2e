/*
 * Parses CSS text assets into selector and property lists. The StyleSheet constructor passes each
 * non-null TextAsset to ParseCSS, which appends the raw text to TextCSS, strips comments and
 * control whitespace, splits the text into rule blocks, and adds one CSSClass per comma-separated
 * selector to AllClass. CSSClass breaks its selector into reversed tokens, and CSSProperty holds
 * one name/value pair. setAttrs and ParseProperties turn declaration strings such as inline styles
 * into properties. A malformed declaration is dropped silently by a catch and does not stop the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CSSProperty
{
    #region 属性
    public string Name
    {
        get { return name; }
        internal set { name = value; }
    }

    /// <summary>
    /// 样式属性值
    /// </summary>
    public string Value
    {
        get { return value; }
        internal set { this.value = value; }
    }
    /// <summary>
    /// 样式属性现值
    /// </summary>
    private string value;
    private string name;
    #endregion

    /// <summary>
    /// css样式属性构造函数，用于新添加样式属性
    /// </summary>
    /// <param name="name">属性名称</param>
    /// <param name="value">属性值</param>
    internal CSSProperty(string name, string value)
    {
        this.name = name;
        this.value = value;
    }
    internal CSSProperty()
    {
     
    }
}
/// <summary>
/// css样式类，用于存储与操作css样式类定义
/// </summary>
public class CSSClass
{
    #region 属性
    private string name;
    /// <summary>
    /// 样式名，用于匹配所有支持的css样式选择器
    /// </summary>
    public string Name
    {
        get { return name; }
        internal set { name = value; }
    }
    /// <summary>
    /// 所有样式属性集合
    /// </summary>
    public List<CSSProperty> Properties
    {
        get { return propertyList; }
        internal set { propertyList = value; }
    }
    /// <summary>
    /// 样式选择集合，例如【div#container .item】这种复选样式会拆分为 div #container .item对应的集合
    /// </summary>
    internal List<string> selectorTokens = new List<string>();
    #endregion

    /// <summary>
    /// Properties reads and replaces this same field, so changes made through either name affect
    /// one list.
    /// </summary>
    internal List<CSSProperty> propertyList = new List<CSSProperty>();
    /// <summary>
    /// css样式类构造函数，用于新添加样式
    /// </summary>
    /// <param name="name">样式名称</param>
    internal CSSClass(string name)
    {
        this.name = name;
        // Turns "div#container .item" into "div #container  .item", then splits, reverses and
        // removes empty tokens to get [".item", "#container", "div"], listing the rightmost
        // selector first. "div.item" also ends up as two tokens, [".item", "div"].
        string str = name.Replace("#", " #").Replace(".", " .") ;
        str = str.TrimStart().TrimEnd();
        selectorTokens = str.Split(new char[1] { ' ' }).ToList();
        selectorTokens.Reverse();
        selectorTokens.RemoveAll(n => n == "");
        // Attaches each ">" or "+" to the token after it in reversed order, which is the token to
        // its left in the source. For "ul > li", the reversed list ["li", ">", "ul"] becomes
        // ["li", "ul>"] once the bare combinators are filtered out below.
        for (int i = 0; i < selectorTokens.Count; i++)
        {
            if (selectorTokens[i] == ">" || selectorTokens[i] == "+")
            {
                if (selectorTokens.Count > i+1)
                {
                    selectorTokens[i + 1] = selectorTokens[i+1] + selectorTokens[i];
                }
            }
        }
        selectorTokens = selectorTokens.Where(n => n != ">" && n != "+").ToList();

    }
    /// <summary>
    /// 设置样式属性
    /// </summary>
    /// <param name="attrs">样式定义块内容，例如【color:red;width:20px;height:30px;】</param>
    internal void setAttrs(string attrs)
    {
        string[] allstr = attrs.Split(new char[] { ';' });
        if (allstr.Any())
        {
            // The piece after the final ';' is discarded, so "color:red;width:20px" yields only
            // color. Names and values are stored untrimmed here.
            allstr = allstr.Take(allstr.Count() - 1).ToArray();
            foreach (var i in allstr)
            {
                try
                {
                    if (!string.IsNullOrEmpty(i))
                    {
                        string[] property = i.Split(new char[] { ':' });
                        // A segment without ':' makes property[1] throw, and the empty catch skips
                        // that segment.
                        propertyList.Add(new CSSProperty(property[0], property[1]));
                    }
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// 解析原始css样式值为属性集合 例如 style=border:solid 1px #CCC;width:610px;height:350px
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    internal static List<CSSProperty> ParseProperties(string value)
    {
        string str = value;
        // "\r\n" is replaced before the single "\r" and "\n", so a Windows line break becomes one
        // space rather than two.
        str = value.Replace("\r\n", " ").TrimStart().TrimEnd();
        str = str.Replace("\n", " ");
        str = str.Replace("\r", " ");
        str = str.Replace("\t", " ");
        List<CSSProperty> properties = new List<CSSProperty>();
        string[] allstr = str.Split(new char[] { ';' });
        if (allstr.Any())
        {
            allstr = allstr.Take(allstr.Count() - 1).ToArray();
            foreach (var i in allstr)
            {
                try
                {
                    if (!string.IsNullOrEmpty(i))
                    {
                        string[] property = i.Split(new char[] { ':' });
                        // Unlike setAttrs, this trims both the name and the value.
                        properties.Add(new CSSProperty(property[0].Trim(), property[1].TrimStart().TrimEnd()));
                    }
                }
                catch { }
            }
        }
        return properties;
    }
}
/// <summary>
/// css样式库，包含所有css资源的类信息
/// </summary>
public class StyleSheet
{
    #region 属性

    public string TextCSS
    {
        get { return textCSS; }
        internal set { textCSS = value; }
    }
    /// <summary>
    /// 获取该css样式库包含的所的样式类资源列表
    /// </summary>
    public List<CSSClass> AllClass
    {
        get { return allClass; }
    }
    #endregion

    /// <summary>
    /// css控制块判定，{的数量和}的数量是否相等，如果相等，则说明有效，不然，则说明无效
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private bool IsCSSComplete(string str)
    {
        // "a{color:red;}" gives 1/1 braces and 1/1 colon/semicolon, so it returns true. "a{b:c}"
        // has one colon and no semicolon, so it returns false.
        bool complete = true;
        int lCount = str.Count(x => x == '{');
        int rCount = str.Count(x => x == '}');
        if (lCount != rCount)
        {
            complete = false;
        }
        int pCount = str.Count(x => x == ':');
        int sCount = str.Count(x => x == ';');
        if (pCount != sCount)
        {
            complete = false;
        }
        return complete;
    }

    private string textCSS = "";
    private List<CSSClass> allClass = new List<CSSClass>();
    /// <summary>
    /// css样式库构造函数
    /// </summary>
    /// <param name="csslist">css样式库源文件列表</param>
    internal StyleSheet(List<TextAsset> csslist)
    {
        foreach (var i in csslist)
        {
            try
            {
                // Null entries are skipped. An exception escaping ParseCSS ends parsing of that
                // file only, but the classes already added from it stay in AllClass.
                if (i != null)
                {
                    ParseCSS(i);
                }
            }
            catch { }
        }
    }


    /// <summary>
    /// 解析css文件
    /// </summary>
    /// <param name="ta"></param>
    private void ParseCSS(TextAsset ta)
    {
        if (ta == null) return;
        string str = ta.text;
        // Every file's raw text, comments included, is joined with '\n' before any parsing.
        textCSS += textCSS == "" ? str : '\n' + str;
        str = Util.RemoveComments(str);
        str = str.Replace("\n", " ");
        str = str.Replace("\r", " ");
        str = str.Replace("\t", " ");
        str = str.Trim();
        string[] allstr = str.Split(new char[] { '}' });
        if (!allstr.Any()) return;
        // Text after the last '}' is discarded as an unfinished block.
        allstr = allstr.Take(allstr.Count() - 1).ToArray();
        foreach (var i in allstr)
        {
            if (!string.IsNullOrEmpty(i) && i.Length > 0 && i.IndexOf('{') > -1)
            {
                string block = i;
                // The selector is the text before '{'. The declarations start at '{', and any
                // other braces in the block are removed.
                string selector = block.Substring(0, i.IndexOf('{'));
                block = block.Remove(0, selector.Length);
                block = block.Replace("{", "").Replace("}", "");
                string[] attrs = block.Split(new char[] { ';' });
                if (attrs.Any())
                {
                    attrs = attrs.Take(attrs.Count() - 1).ToArray();
                    // "h1, h2 {…}" creates two CSSClass objects with identical properties.
                    string[] selectors = selector.Split(new char[] { ',' });
                    foreach (var j in selectors)
                    {
                        CSSClass cssClass = new CSSClass(j.TrimEnd().TrimStart());
                        foreach (var k in attrs)
                        {
                            try
                            {
                                if (!string.IsNullOrEmpty(k))
                                {
                                    string[] property = k.Split(new char[] { ':' });
                                    // Within one block, a repeated property name keeps only its
                                    // last value, and that value moves to the end of the list.
                                    cssClass.Properties.RemoveAll(n=>n.Name == property[0].TrimStart().TrimEnd());
                                    cssClass.Properties.Add(new CSSProperty(property[0].TrimStart().TrimEnd(), property[1].TrimStart().TrimEnd()));
                                }
                            }
                            catch { }
                        }
                        // Classes are appended in file order with no merging, so a selector that
                        // appears in several blocks yields several entries.
                        allClass.Add(cssClass);
                    }
                }
            }
        }
    }
}
