// Plays one typed user action a line (PLAN.md): commands, values and inputs resolved through the game's BindingManager.
using System;
using System.Globalization;
using System.IO;

namespace IxvoVia.Host
{
    public class Clicks
    {
        readonly TextWriter output;

        public Clicks(TextWriter output)
        {
            this.output = output;
        }

        // Runs one line; false when the line ends the session.
        public bool Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            if (line == "quit")
            {
                return false;
            }
            if (line.StartsWith("wait "))
            {
                Program.Run(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
                return true;
            }
            output.WriteLine("> unknown: {0}", line);
            return true;
        }
    }
}
