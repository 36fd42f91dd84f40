/*
 * Lists the .NET Framework versions recorded under the NDP registry key, one entry per version
 * subkey.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Mivolin.Integ.Domain.Utilities.TelemetryFactory
{
    public interface ITelemetryUtils
    {
        List<string> GetAvailableDotNetFrameworkVersions();
    }

    public class TelemetryUtils : ITelemetryUtils
    {
        private const string NDP_KEY = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";

        /// <summary>
        /// The version of each .NET Framework the registry lists (of its Full profile where it has one).
        /// </summary>
        public List<string> GetAvailableDotNetFrameworkVersions()
        {
            var versions = new List<string>();
            using (var ndp = Registry.LocalMachine.OpenSubKey(NDP_KEY))
            {
                // A machine with no NDP key gives an empty list.
                if (ndp == null) return versions;
                foreach (var name in ndp.GetSubKeyNames())
                {
                    // Only subkeys whose names start with a lowercase v are treated as versions;
                    // any other subkey is skipped.
                    if (!name.StartsWith("v")) continue;
                    using (var framework = ndp.OpenSubKey(name))
                    using (var full = framework.OpenSubKey("Full"))
                        versions.Add(Convert.ToString((full ?? framework).GetValue("Version", name)));
                }
            }
            return versions;
        }
    }
}
