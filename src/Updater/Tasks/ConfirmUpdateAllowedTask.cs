/*
 * Decides whether this terminal may take the update. It downloads the selective-update XML, reads
 * its Include and Exclude Pos lists, and asks ISelectiveUpdate whether the configured merchant and
 * terminal IDs are selected. A selected terminal gives Success and an unselected one gives Stop.
 * Any download, XML or lookup exception gives Error.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using Mivolin.Common.Network;
using Mivolin.Common.Settings;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Utilities;

namespace Mivolin.Terminal.Adapter.Updater.Tasks
{
    public class ConfirmUpdateAllowedTask : Task
    {
        private readonly ITextDownloader _textDownloader;
        private readonly ISelectiveUpdate _selectiveUpdate;
        private readonly IMivolinConfigurationProvider _config;

        public ConfirmUpdateAllowedTask(ITextDownloader textDownloader, ISelectiveUpdate selectiveUpdate, IMivolinConfigurationProvider config)
        {
            _textDownloader = textDownloader;
            _selectiveUpdate = selectiveUpdate;
            _config = config;
        }

        public override TaskResult Execute()
        {
            try
            {
                var doc = new XmlDocument();
                // LoadXml throws on empty or malformed text, which the catch turns into an Error.
                // An empty header collection means no extra headers are sent.
                doc.LoadXml(_textDownloader.DownloadText(IntegrationServers.SELECTIVE_UPDATE, new NameValueCollection()));
                var includeValues = _selectiveUpdate.ConvertXMLToPosDetailList(doc, "/SelectiveUpdate/Include/Pos");
                var excludeValues = _selectiveUpdate.ConvertXMLToPosDetailList(doc, "/SelectiveUpdate/Exclude/Pos");

                // How the include and exclude lists combine is up to UpdateSelected; this task
                // only maps its answer to Success or Stop.
                if (_selectiveUpdate.UpdateSelected(_config.MerchantID, _config.TerminalID, includeValues, excludeValues))
                {
                    Log(string.Format("The update is allowed for MID [{0}] TID [{1}].", _config.MerchantID, _config.TerminalID));
                    return Success();
                }

                var message = string.Format("This terminal (MID [{0}] TID [{1}]) is not selected for the update.", _config.MerchantID, _config.TerminalID);
                Log(message);
                // This returns Stop, not Error. FrameworkTests shows that a Stop ends the run with
                // exit code 0, so an unselected terminal does not count as a failure.
                return new TaskResult(TaskResultType.Stop, message);
            }
            catch (Exception e)
            {
                return HandleTaskException("An error occurred while checking whether the update is allowed.", e);
            }
        }
    }
}
