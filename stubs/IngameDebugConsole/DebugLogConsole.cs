// Stand-in for In-game Debug Console (IngameDebugConsole), which cannot be had here: a typed command
// runs the static method that carries its [ConsoleMethod] name, its arguments parsed to the
// parameter types.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace IngameDebugConsole
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ConsoleMethodAttribute : Attribute
    {
        public readonly string Command;
        /// <summary>
        /// The description is dropped in this stub; the real attribute keeps it for the console's
        /// help listing.
        /// </summary>
        public ConsoleMethodAttribute(string command, string description) { Command = command; }
    }

    public static class DebugLogConsole
    {
        public static void ExecuteCommand(string command)
        {
            var parts = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            var method = typeof(DebugLogConsole).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttributes<ConsoleMethodAttribute>().Any(a => a.Command == parts[0]));
            if (method == null) { Debug.LogWarning("Can't find command: " + parts[0]); return; }
            var parameters = method.GetParameters();
            if (parameters.Length != parts.Length - 1) { Debug.LogWarning("Parameter count mismatch: " + command); return; }
            try
            {
                var args = parameters.Select((p, i) => Convert.ChangeType(parts[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                Engine.Guard(() => method.Invoke(null, args));
            }
            catch (FormatException) { Debug.LogWarning("Couldn't parse the arguments of: " + command); }
        }
    }
}
