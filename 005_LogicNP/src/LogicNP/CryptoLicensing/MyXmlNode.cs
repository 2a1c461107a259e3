/*
 * Builds a small in-memory tree from an XmlReader that keeps only element names, attributes and
 * child elements; text, comments and other node kinds are skipped. FromReader reads the input
 * once, keeping a stack of open elements so each new element is attached to the innermost open
 * one. It returns a nameless root whose children are the top-level elements. Callers then navigate
 * with FindChildren or FirstChild and read typed values through the GetAttribute overloads, which
 * return the supplied default when an attribute is missing or fails to parse.
 */
using System;
using System.Xml;

namespace LogicNP.CryptoLicensing
{
	internal class MyXmlNode
	{
		internal string	name;
		internal System.Collections.ArrayList children;
		internal System.Collections.Hashtable attributes;

		internal MyXmlNode()
		{
		}

		public override string ToString()
		{
			return name;
		}
		
		internal bool HasChildren
		{
			get {
				// Reads the field rather than Children so that a query never allocates an empty
				// list.
				return children != null && children.Count > 0;
			}
		}

		internal System.Collections.ArrayList Children
		{
			get {
				if (children == null)
				{
					children = new System.Collections.ArrayList();
				}
				return children;
			}
		}
		
		internal MyXmlNode FirstChild
		{
			get {
				if (children == null || children.Count < 1)
				{
					return null;
				}
				return children[0] as MyXmlNode;
			}
		}
		
		internal MyXmlNode LastChild
		{
			get {
				if (children == null || children.Count < 1)
				{
					return null;
				}
				return children[children.Count - 1] as MyXmlNode;
			}
		}

		internal System.Collections.Hashtable Attributes
		{
			get {
				if (attributes == null)
				{
					attributes = new System.Collections.Hashtable();
				}
				return attributes;
			}
		}

		internal static MyXmlNode FromReader(System.Xml.XmlReader reader)
		{
			System.Collections.ArrayList parents = new System.Collections.ArrayList();
			// The nameless node stays at the bottom of the stack, so a root is returned even when
			// the input has no elements.
			parents.Add(new MyXmlNode());
			
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Must be read before moving onto the attributes, because IsEmptyElement
						// is false while the reader sits on an attribute.
						bool isEmpty = reader.IsEmptyElement;
						MyXmlNode child = new MyXmlNode();
						child.name = reader.Name;
						
						if (reader.HasAttributes)
						{
							reader.MoveToFirstAttribute();

							// Keys are local names with any prefix dropped, so two attributes
							// sharing a local name in different namespaces make Hashtable.Add
							// throw ArgumentException.
							child.Attributes.Add(reader.LocalName, reader.Value);
							while (reader.MoveToNextAttribute())
							{
								child.Attributes.Add(reader.LocalName, reader.Value);
							}
						}
						
						MyXmlNode parent = parents[parents.Count - 1] as MyXmlNode;
						parent.Children.Add(child);
						
						// A self-closing element such as <a/> produces no EndElement, so pushing
						// it would let the next EndElement pop the wrong node.
						if (!isEmpty)
						{
							parents.Add(child);
						}
						break;
					
					case XmlNodeType.EndElement:
						parents.RemoveAt(parents.Count - 1);
						break;
				}
			}
			
			// For <r><a/><b x='1'></b></r> this returns the nameless node, whose only child is r,
			// which in turn holds a and b.
			return parents[0] as MyXmlNode;
		}
		
		/// <summary>
		/// Matches direct children only, by exact case-sensitive name, and returns an empty list
		/// rather than null when nothing matches.
		/// </summary>
		internal System.Collections.ArrayList FindChildren(string name)
		{
			System.Collections.ArrayList ret = new System.Collections.ArrayList();
			if (children == null)
			{
				return ret;
			}

			foreach (MyXmlNode child in children)
			{
				if (child.name == name)
				{
					ret.Add(child);
				}
			}
			return ret;
		}
		
		internal int GetAttribute(string name, int defaultValue)
		{
			int ret = defaultValue;
			try {
				if (attributes != null)
				{
					object attribute = attributes[name];
					if (attribute != null)
					{
						// Any parse or overflow error is swallowed and the default is kept;
						// "1,000" fails under the invariant culture's integer style.
						ret = int.Parse((string) attribute, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			}
			catch {}
			return ret;
		}
		
		internal long GetAttribute(string name, long defaultValue)
		{
			long ret = defaultValue;
			try {
				if (attributes != null)
				{
					object attribute = attributes[name];
					if (attribute != null)
					{
						ret = long.Parse((string) attribute, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			}
			catch {}
			return ret;
		}

		internal float GetAttribute(string name, float defaultValue)
		{
			float ret = defaultValue;
			try {
				if (attributes != null)
				{
					object attribute = attributes[name];
					if (attribute != null)
					{
						ret = float.Parse((string) attribute, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
					}
				}
			}
			catch {}
			return ret;
		}

		internal DateTime GetAttribute(string name, DateTime defaultValue)
		{
			DateTime ret = defaultValue;
			try {
				if (attributes != null)
				{
					object attribute = attributes[name];
					if (attribute != null)
					{
						// The value is a tick count, so "0" gives DateTime.MinValue, and a
						// negative or too-large count throws inside the try and leaves the
						// default.
						long longValue = long.Parse((string) attribute, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
						ret = new DateTime(longValue);
					}
				}
			}
			catch {}
			return ret;
		}
		
		internal bool GetAttribute(string name, bool defaultValue)
		{
			bool ret = defaultValue;
			try {
				if (attributes != null)
				{
					object attribute = attributes[name];
					if (attribute != null)
					{
						// Accepts "true" or "false" in any letter case; "1" fails and yields the
						// default.
						ret = bool.Parse((string) attribute);
					}
				}
			}
			catch {}
			return ret;
		}
		
		internal string GetAttribute(string name, string defaultValue)
		{
			string ret = defaultValue;
			try {
				if (attributes != null)
				{
					object attribute = attributes[name];
					if (attribute != null)
					{
						// No parsing is done, so an empty attribute returns "" rather than the
						// default.
						ret = (string) attribute;
					}
				}
			}
			catch {}
			return ret;
		}
	}
}
