// Example host: does Windows Installer's part for 002's custom actions and no more.
// Usage: mono CustomActionsHost.exe ACTION [NAME=VALUE ...]
using System;
using Microsoft.Deployment.WindowsInstaller;
using Synergy.TrialKit.AI.CA;

static class Program
{
    static void Main(string[] args)
    {
        Session session = new Session();
        for (int i = 1; i < args.Length; i++)
        {
            int eq = args[i].IndexOf('=');
            session[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
        }

        Func<Session, ActionResult> action = (Func<Session, ActionResult>)Delegate.CreateDelegate(
            typeof(Func<Session, ActionResult>), typeof(CustomActions), args[0]);
        Console.WriteLine(args[0] + " returned " + action(session));

        foreach (string name in new string[] { "VALID_CONNECTION", "LOGIN", "LOGINTYPE", "VALID_LICENSE" })
            Console.WriteLine(name + "=" + session[name]);
    }
}
