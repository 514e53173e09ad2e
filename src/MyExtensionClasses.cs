/*
 * Extension methods that turn an XElement into strings: the element's own markup with or without
 * its start and end tags, or only the concatenated text found anywhere beneath it.
 */
using System.Text;
using System.Linq;
using System.Xml.Linq;

public static class MyExtensionClasses{
	public static string OuterXml(this XElement thiz)
	{
    	var reader = thiz.CreateReader();
    	reader.MoveToContent();
    	return reader.ReadOuterXml();
	}
	public static string InnerXml(this XElement thiz)
	{
    	var reader = thiz.CreateReader();
    	reader.MoveToContent();
    	return reader.ReadInnerXml();
	}
    
    public static string InnerText(this XElement el)
    {
       var sb = new StringBuilder();
       // Only descendant nodes of type Text are joined, in document order; CDATA sections report a
       // different node type and are left out.
       foreach (var x in el.DescendantNodes().Where(x => x.NodeType.ToString() == "Text"))
           sb.Append(((XText)x).Value);
       return sb.ToString();
    }
}
