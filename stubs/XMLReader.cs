// Stand-in for the small XML reader the game was written against, built on System.Xml: read(text)
// gives a document node whose children[0] is the root element.
using System.Collections.Generic;
using System.Xml;

public class XMLNode
{
	public string tagName = string.Empty;
	public string value = string.Empty;
	public Dictionary<string, string> attributes = new Dictionary<string, string>();
	public List<XMLNode> children = new List<XMLNode>();
}

public class XMLReader
{
	public XMLNode read(string text)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(text);
		XMLNode node = new XMLNode();
		node.children.Add(convert(document.DocumentElement));
		return node;
	}

	private XMLNode convert(XmlElement element)
	{
		XMLNode node = new XMLNode();
		node.tagName = element.Name;
		node.value = element.InnerText;
		foreach (XmlAttribute attribute in element.Attributes) {
			node.attributes[attribute.Name] = attribute.Value;
		}
		foreach (XmlNode child in element.ChildNodes) {
			if (child is XmlElement) {
				node.children.Add(convert((XmlElement)child));
			}
		}
		return node;
	}
}
