/*
 * Turns an XML stream into a tree of ConfigNode objects holding element names, child elements and
 * string attributes, then reads attributes back as typed values. ReadXml builds the tree,
 * FindByName selects direct children, and the GetAttribute overloads parse with the invariant
 * culture, returning the caller's fallback when a key is absent or fails to parse. NamedSemaphore
 * wraps a semaphore handle in a WaitHandle so it can be waited on and released by count.
 */
namespace App
{
    using System;
    using System.Globalization;
    using System.Collections;
    using System.Xml;
    using System.Threading;

    #region Utility
    /// <summary>
    /// The child list and attribute table are created lazily; HasChildren, FirstChild, LastChild,
    /// FindByName and GetAttribute read the raw fields, so querying never allocates them.
    /// </summary>
    internal class ConfigNode
    {
        internal string Name;
        internal ArrayList ChildList;
        internal Hashtable AttributeTable;

        internal ConfigNode()
        {
        }

        public override string ToString()
        {
            return Name;
        }

        internal bool HasChildren
        {
            get
            {
                if (ChildList != null)
                    return ChildList.Count > 0;

                return false;
            }
        }

        /// <summary>
        /// Allocates the list on first access, so use HasChildren when only checking.
        /// </summary>
        internal ArrayList ChildNodes
        {
            get
            {
                if (ChildList == null)
                    ChildList = new ArrayList();

                return ChildList;
            }
        }

        internal ConfigNode FirstChild
        {
            get
            {
                if (ChildList == null || ChildList.Count < 1)
                    return null;

                return ChildList[0] as ConfigNode;
            }
        }

        internal ConfigNode LastChild
        {
            get
            {
                if (ChildList == null || ChildList.Count < 1)
                    return null;

                return ChildList[ChildList.Count - 1] as ConfigNode;
            }
        }


        internal Hashtable Attribs
        {
            get
            {
                if (AttributeTable == null)
                    AttributeTable = new Hashtable();

                return AttributeTable;
            }
        }

        /// <summary>
        /// Uses an explicit stack whose bottom entry is a synthetic root with a null Name; that
        /// root is returned, so top-level elements are its children. Only element starts and ends
        /// are handled, so text and comments are dropped.
        /// </summary>
        internal static ConfigNode ReadXml(XmlReader xr)
        {
            ArrayList stackNodes = new ArrayList();
            stackNodes.Add(new ConfigNode());

            while (xr.Read())
            {
                switch(xr.NodeType)
                {

                case XmlNodeType.Element:

                    // Read before the reader moves onto attributes, since IsEmptyElement describes
                    // the element node itself.
                    bool bEmptyTag = xr.IsEmptyElement;

                    ConfigNode node = new ConfigNode();
                    node.Name = xr.Name;

                    if (xr.HasAttributes)
                    {
                        xr.MoveToFirstAttribute();
                        // Keyed by LocalName, so a prefix is dropped: "x:id" is stored as "id".
                        node.Attribs.Add(xr.LocalName, xr.Value);

                        while (xr.MoveToNextAttribute())
                            node.Attribs.Add(xr.LocalName, xr.Value);
                    }

                    ConfigNode parent = stackNodes[stackNodes.Count-1] as ConfigNode;
                    int n = parent.ChildNodes.Add(node);

                    // A self-closing element such as <a/> yields no EndElement, so pushing it
                    // would make the next end tag pop the wrong node.
                    if (bEmptyTag == false)
                        stackNodes.Add(node);

                    break;

                case XmlNodeType.EndElement:

                    // Pops the element just closed, making its parent the insertion point again.
                    stackNodes.RemoveAt(stackNodes.Count-1);
                    break;
                }
            }

            return stackNodes[0] as ConfigNode;
        }

        /// <summary>
        /// Searches direct children only, by exact ordinal name; returns an empty list, not null,
        /// when nothing matches.
        /// </summary>
        internal ArrayList FindByName(string s)
        {
            ArrayList al = new ArrayList();

            if (ChildList == null) return al;

            foreach (ConfigNode node in ChildList)
                if (node.Name == s)
                    al.Add(node);

            return al;
        }

        /// <summary>
        /// Each overload returns defVal when there is no table, the key is missing or parsing
        /// throws. With invariant formatting "42" gives 42, while "1,000" gives defVal because
        /// Integer style allows no group separators.
        /// </summary>
        internal int GetAttribute(string key, int defVal)
        {
            int r = defVal;

            try
            {
                if (AttributeTable != null)
                {
                    object o = AttributeTable[key];

                    if (o != null)
                        r = Int32.Parse((string)o, CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            catch
            {
            }

            return r;
        }

        internal long GetAttribute(string key, long defVal)
        {
            long r = defVal;

            try
            {
                if (AttributeTable != null)
                {
                    object o = AttributeTable[key];

                    if (o != null)
                        r = long.Parse((string)o, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            catch
            {
            }

            return r;
        }

        internal float GetAttribute(string key, float defVal)
        {
            float r = defVal;

            try
            {
                if (AttributeTable != null)
                {
                    object o = AttributeTable[key];

                    if (o != null)
                        r = Single.Parse((string)o, CultureInfo.InvariantCulture.NumberFormat);
                }
            }
            catch
            {
            }

            return r;
        }

        /// <summary>
        /// The attribute holds a tick count, not date text: "0" gives DateTime.MinValue, and a
        /// negative count throws and falls back to defVal.
        /// </summary>
        internal DateTime GetAttribute(string key, DateTime defVal)
        {
            DateTime r = defVal;

            try
            {
                if (AttributeTable != null)
                {
                    object o = AttributeTable[key];

                    if (o != null)
                    {
                        long l = long.Parse((string)o, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat);
                        r = new DateTime(l);
                    }
                }
            }
            catch
            {
            }

            return r;
        }

        /// <summary>
        /// Boolean.Parse accepts "true" or "False" in any case, but "1" or "yes" yields defVal.
        /// </summary>
        internal bool GetAttribute(string key, bool defVal)
        {
            bool r = defVal;

            try
            {
                if (AttributeTable != null)
                {
                    object o = AttributeTable[key];

                    if (o != null)
                        r = Boolean.Parse((string)o);
                }
            }
            catch
            {
            }

            return r;
        }

        internal string GetAttribute(string key, string defVal)
        {
            string r = defVal;

            try
            {
                if (AttributeTable != null)
                {
                    object o = AttributeTable[key];

                    if (o != null)
                        r = (string)o;
                }
            }
            catch
            {
            }

            return r;
        }

    }

    /// <summary>
    /// Assigning the created handle to WaitHandle.Handle lets WaitOne and the static wait methods
    /// operate on the semaphore.
    /// </summary>
    internal class NamedSemaphore : WaitHandle
    {
        internal NamedSemaphore(int initialCount, int maximumCount, string name)
        {
            IntPtr h = NativeMethods.CreateSemaphore(IntPtr.Zero, initialCount, maximumCount, name);
            Handle = h;
        }

        internal int Release()
        {
            return Release(1);
        }

        /// <summary>
        /// Returns the count before the release, taken from the out parameter; a false result
        /// becomes a plain Exception.
        /// </summary>
        internal int Release(int n)
        {
            int r = 0;
            if (NativeMethods.ReleaseSemaphore(Handle, n, out r) == false) throw new Exception();
            return r;
        }
    }
    #endregion

}
