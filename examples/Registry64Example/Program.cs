using System;
using OrcaCustomActions.Win32;

namespace Registry64Example
{
    /// <summary>
    /// Opens or creates a key under CURRENT_USER, writes a string and a DWORD value and reads the string back
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            using (Registry64Key key = Registry64Key.CreateKey(Registry64Key.RootKeys.CURRENT_USER, @"Software\Registry64Example", RegSAM.Read | RegSAM.Write))
            {
                if (key == null)
                {
                    Console.WriteLine("Could not open or create the key");
                    return 1;
                }
                Console.WriteLine("SetValue(Greeting) -> " + key.SetValue("Greeting", "Hello from Registry64Key"));
                Console.WriteLine("SetDWORDValue(Count) -> " + key.SetDWORDValue("Count", 42));
                Console.WriteLine("Greeting = " + key.GetStringValue("Greeting"));
            }
            return 0;
        }
    }
}
