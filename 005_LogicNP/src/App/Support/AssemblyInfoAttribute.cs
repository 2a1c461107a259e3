/*
 * Declares an attribute whose constructor takes one string and keeps nothing from it.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace App.Support
{
    public class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
