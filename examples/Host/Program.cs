// Plays the part of the suite's native host (outside this tree): it calls the COM-visible
// classes directly, as the host would after CoCreateInstance, and prints what comes back.
using System;
using System.Linq;
using System.Reflection;

namespace Host
{
    public static partial class Verbs { }

    public static class Program
    {
        public static int Main(string[] args)
        {
            MethodInfo verb = args.Length == 0 ? null : typeof(Verbs).GetMethod(args[0].Replace('-', '_'), BindingFlags.Public | BindingFlags.Static);
            if (verb == null)
            {
                Console.WriteLine("verbs: " + string.Join(" ", typeof(Verbs).GetMethods(BindingFlags.Public | BindingFlags.Static).Select(m => m.Name.Replace('_', '-'))));
                return 2;
            }
            return (int)verb.Invoke(null, new object[] { args.Skip(1).ToArray() });
        }
    }
}
