/*
 * Looks up strings in the SR resource table embedded in this assembly and formats them with any
 * arguments given.
 */
using System;
using System.Globalization;
using System.Resources;

namespace ZaltaVex.Licensing.v3.CommandLineManager
{
    /// <summary>
    /// The command-line manager's string table (SR.resx).
    /// </summary>
    internal sealed class SR
    {
        static readonly ResourceManager _resources = new ResourceManager("ZaltaVex.Licensing.v3.CommandLineManager.SR", typeof(SR).Assembly);

        private SR() { }

        internal static string GetString(string name, params object[] args)
        {
            string format = _resources.GetString(name, CultureInfo.CurrentUICulture);
            // Gives back the name itself when the resource is missing.
            if (format == null)
                return name;
            // Without arguments the text is returned as stored, so braces in it are not parsed as
            // placeholders.
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
