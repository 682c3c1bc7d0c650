/*
 * Console front end: it applies each --platform origin, prints the usage line and the boot report,
 * then passes each non-blank line not starting with # from standard input to Execute and prints
 * its report, stopping at end of input, on quit, or once Application.isQuitting is set.
 */
using System;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>Reads commands from standard input (a file can be piped in); --platform URL points CloudPlatform at a lab platform.</summary>
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            // A trailing --platform with no value after it is ignored; when it is given twice, the
            // second call rebases the addresses again, so the last origin wins.
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--platform")
                {
                    DeviceInspectionHost.PointPlatformAt(args[i + 1]);
                }
            }
            Console.WriteLine("commands: " + DeviceInspectionHost.Commands);
            Console.Write(DeviceInspectionHost.Boot());
            string line;
            while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                if (line == "quit")
                {
                    break;
                }
                Console.Write(DeviceInspectionHost.Execute(line));
            }
            return 0;
        }
    }
}
