/*
 * Exception that carries only a message and is visible only inside this assembly.
 */
using System;
using System.Security.Cryptography;

namespace App
{
  		internal class PluginLoadException  : System.Exception {
  			internal PluginLoadException (string message)  : base (message) { }
  		}
}
