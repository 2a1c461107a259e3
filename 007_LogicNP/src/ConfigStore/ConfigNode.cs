/*
 * Builds an in-memory tree of XML elements and their attributes from an XmlReader, then offers
 * typed lookups of attribute values. Parse keeps a stack whose bottom entry is a nameless root:
 * each start element is attached under the stack top and pushed unless it is self-closing, and
 * each end element pops. Child lists and attribute maps are created lazily by the Children and
 * Attributes properties, so the read-only members check the fields for null instead. The GetValue
 * overloads return the given default when the attribute is missing or fails to parse.
 */
namespace ConfigStore
{
    internal class ConfigNode
    {
        /// <summary>
        /// Holds the element's qualified name; it stays null for the root made by Parse.
        /// </summary>
        internal string ElementName;
        /// <summary>
        /// Stays null until Children is first read, so a node without children costs no list.
        /// </summary>
        internal System.Collections.Generic.List<ConfigNode> ChildList;
        internal System.Collections.Generic.Dictionary<string, string> AttributeMap;
        internal ConfigNode()
        {
        }
        /// <summary>
        /// Returns the element name, which is null for the root node.
        /// </summary>
        public override string ToString()
        {
            return ElementName;
        }
        /// <summary>
        /// Reads the field directly, so asking does not allocate a list the way Children would.
        /// </summary>
        internal bool HasChildren
        {
            get
            {
                if (ChildList != null)
                {
                    return ChildList.Count > 0;
                }
                return false;
            }
        }
        /// <summary>
        /// Creates the list on first access, so callers can Add to it without a null check.
        /// </summary>
        internal System.Collections.Generic.List<ConfigNode> Children
        {
            get
            {
                if (ChildList == null)
                {
                    ChildList = new System.Collections.Generic.List<ConfigNode>();
                }
                return ChildList;
            }
        }
        /// <summary>
        /// Returns null both when no list exists and when it is empty.
        /// </summary>
        internal ConfigNode FirstChild
        {
            get
            {
                if (ChildList == null || ChildList.Count < 1)
                {
                    return null;
                }
                return ChildList[0];
            }
        }
        internal ConfigNode LastChild
        {
            get
            {
                if (ChildList == null || ChildList.Count < 1)
                {
                    return null;
                }
                return ChildList[ChildList.Count - 1];
            }
        }
        internal System.Collections.Generic.Dictionary<string, string> Attributes
        {
            get
            {
                if (AttributeMap == null)
                {
                    AttributeMap = new System.Collections.Generic.Dictionary<string, string>();
                }
                return AttributeMap;
            }
        }
        /// <summary>
        /// Returns the synthetic root, whose children are the document's top-level elements; text,
        /// comments and other node kinds are skipped. For &lt;a&gt;&lt;b/&gt;&lt;c
        /// x="1"&gt;&lt;/c&gt;&lt;/a&gt;, a is added to the root and pushed, b is added under a but
        /// not pushed, and c is added under a, pushed, and then popped by its end tag.
        /// </summary>
        internal static ConfigNode Parse(
            System.Xml.XmlReader reader)
        {
            System.Collections.Generic.List<ConfigNode> stack = new System.Collections.Generic.List<ConfigNode>();
            // This nameless placeholder gives top-level elements a parent and is the stack[0]
            // returned at the end.
            stack.Add(new ConfigNode());
            while (reader.Read())
            {
                bool isEmpty;
                ConfigNode node, parent;
                switch (reader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        #region
                        isEmpty = reader.IsEmptyElement;
                        node = new ConfigNode();
                        node.ElementName = reader.Name;
                        if (reader.HasAttributes)
                        {
                            // Attributes are keyed by LocalName, so prefixes are dropped, and two
                            // attributes sharing a local name make Add throw.
                            reader.MoveToFirstAttribute();
                            node.Attributes.Add(reader.LocalName, reader.Value);
                            while (reader.MoveToNextAttribute())
                            {
                                node.Attributes.Add(reader.LocalName, reader.Value);
                            }
                        }
                        parent = stack[stack.Count - 1];
                        parent.Children.Add(node);
                        // A self-closing element produces no EndElement node, so pushing it would
                        // let the next end tag pop the wrong node.
                        if (isEmpty)
                        {
                            continue;
                        }
                        stack.Add(node);
                        #endregion
                        break;
                    case System.Xml.XmlNodeType.EndElement:
                        #region
                        // Pops the node pushed by the matching start tag.
                        stack.RemoveAt(stack.Count - 1);
                        #endregion
                        break;
                }
            }
            // The root stays at index 0 because the Element case pushes above it and only end tags
            // pop.
            return stack[0];
        }
        /// <summary>
        /// Matches only direct children by exact, case-sensitive name, and returns a new list that
        /// is empty when nothing matches.
        /// </summary>
        internal System.Collections.Generic.List<ConfigNode> SelectChildren(
            string name)
        {
            System.Collections.Generic.List<ConfigNode> result = new System.Collections.Generic.List<ConfigNode>();
            if (ChildList == null)
            {
                return result;
            }
            foreach (ConfigNode child in ChildList)
            {
                if (child.ElementName == name)
                {
                    result.Add(child);
                }
            }
            return result;
        }
        /// <summary>
        /// A missing key makes the dictionary indexer throw KeyNotFoundException, which the empty
        /// catch swallows, as it does parse errors. For example, "42" gives 42, while "4.2", "abc"
        /// or a value beyond int range leaves defaultValue.
        /// </summary>
        internal int GetValue(string name, int defaultValue)
        {
            int result = defaultValue;
            try
            {
                if (AttributeMap != null)
                {
                    object value = AttributeMap[name];
                    if (value != null)
                        result = int.Parse(
                                (string)value,
                                System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// NumberStyles.Integer allows surrounding whitespace and a leading sign but no decimal
        /// point or thousands separator.
        /// </summary>
        internal long GetValue(string name, long defaultValue)
        {
            long result = defaultValue;
            try
            {
                if (AttributeMap != null)
                {
                    object value = AttributeMap[name];
                    if (value != null)
                        result = long.Parse(
                                (string)value,
                                System.Globalization.NumberStyles.Integer,
                                System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// The invariant culture makes "1.5" read as one and a half whatever the current culture
        /// is.
        /// </summary>
        internal float GetValue(string name, float defaultValue)
        {
            float result = defaultValue;
            try
            {
                if (AttributeMap != null)
                {
                    object value = AttributeMap[name];
                    if (value != null)
                        result = float.Parse(
                                (string)value,
                                System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// The attribute holds a tick count rather than a date string. For example, "0" gives
        /// DateTime.MinValue with an unspecified Kind, and ticks outside DateTime's range throw
        /// inside the try, leaving defaultValue.
        /// </summary>
        internal System.DateTime GetValue(string name, System.DateTime defaultValue)
        {
            System.DateTime result = defaultValue;
            try
            {
                if (AttributeMap != null)
                {
                    object value = AttributeMap[name];
                    if (value != null)
                    {
                        long ticks = long.Parse(
                                    (string)value,
                                    System.Globalization.NumberStyles.Integer,
                                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        result = new System.DateTime(ticks);
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// bool.Parse accepts only "true" or "false" in any letter case, with surrounding
        /// whitespace; "1" or "yes" leaves defaultValue.
        /// </summary>
        internal bool GetValue(string name, bool defaultValue)
        {
            bool result = defaultValue;
            try
            {
                if (AttributeMap != null)
                {
                    object value = AttributeMap[name];
                    if (value != null)
                        result = bool.Parse((string)value);
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Returns the stored text unchanged; the try still matters because a missing key throws.
        /// </summary>
        internal string GetValue(string name, string defaultValue)
        {
            string result = defaultValue;
            try
            {
                if (AttributeMap != null)
                {
                    object value = AttributeMap[name];
                    if (value != null)
                        result = (string)value;
                }
            }
            catch
            {
            }
            return result;
        }
    }
}
