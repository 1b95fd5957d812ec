/*
 * With two arguments, prints the first encrypted under the second as key; otherwise prints the
 * "Main" connection string and "Greeting" app setting.
 */
using System;
using EncDecLib;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                Console.WriteLine(Global.EncryptString(args[0], args[1]));
                return;
            }
            Console.WriteLine(DBConfigHelp.GetConnectionStrings("Main"));
            Console.WriteLine(DBConfigHelp.GetAppSettings("Greeting"));
        }
    }
}
