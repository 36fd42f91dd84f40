/*
 * Turns selective-update XML into Pos lists and decides from include and exclude lists whether a
 * merchant and terminal pair is selected.
 */
using System.Collections.Generic;
using System.Xml;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public interface ISelectiveUpdate
    {
        IList<PosDetail> ConvertXMLToPosDetailList(XmlDocument doc, string xpath);
        bool UpdateSelected(string mid, string tid, IList<PosDetail> includeValues, IList<PosDetail> excludeValues);
    }
}
