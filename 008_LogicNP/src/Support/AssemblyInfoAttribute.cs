/*
 * Attribute taking one string argument, which its constructor discards and never stores.
 */
using System;

namespace Support
{
    public class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
