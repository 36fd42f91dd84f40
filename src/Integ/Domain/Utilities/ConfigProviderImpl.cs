/*
 * Implements IMivolinConfigurationProvider by reading appSettings on every access, so nothing is
 * cached. A missing MerchantID or TerminalID setting comes back as null.
 */
using System.Collections.Generic;
using System.Configuration;
using Mivolin.Common.Settings;

namespace Mivolin.Integ.Domain.Utilities
{
    /// <summary>
    /// Reads this terminal's identity from appSettings: MerchantID, TerminalID, and each entry whose name
    /// starts with SharedMidTid, holding "mid,tid".
    /// </summary>
    public class ConfigProviderImpl : IMivolinConfigurationProvider
    {
        public string MerchantID
        {
            get { return ConfigurationManager.AppSettings["MerchantID"]; }
        }

        public string TerminalID
        {
            get { return ConfigurationManager.AppSettings["TerminalID"]; }
        }

        public IDictionary<string, string> SharedMidTids
        {
            get
            {
                // A new dictionary is built on every read, so callers may change it without
                // affecting later reads.
                var sharedMidTids = new Dictionary<string, string>();
                // The prefix match is case-sensitive, and each match keeps its full setting name
                // as the key. For example, SharedMidTid1 and SharedMidTidB both go in, with their
                // values left unparsed.
                foreach (var name in ConfigurationManager.AppSettings.AllKeys)
                    if (name.StartsWith("SharedMidTid"))
                        sharedMidTids[name] = ConfigurationManager.AppSettings[name];
                return sharedMidTids;
            }
        }
    }
}
