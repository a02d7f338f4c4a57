using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Forms of one test at a time, as the program has them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WindowsFormsApp1.Tests
{
    // Reaches the forms' private members and pumps their messages, as the running program would.
    static class Forms
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Get<T>(object target, string name)
        {
            var field = target.GetType().GetField(name, All);
            return (T)(field != null ? field.GetValue(target) : target.GetType().GetProperty(name, All).GetValue(target));
        }

        public static void Call(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, All).Invoke(target, args);
        }

        public static void PumpUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
