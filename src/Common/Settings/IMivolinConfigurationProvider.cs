/*
 * Gives the terminal's merchant and terminal IDs and its shared mid,tid pairs.
 */
using System.Collections.Generic;

namespace Mivolin.Common.Settings
{
    public interface IMivolinConfigurationProvider
    {
        string MerchantID { get; }
        string TerminalID { get; }
        IDictionary<string, string> SharedMidTids { get; }
    }
}
