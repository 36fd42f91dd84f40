/*
 * Decides whether a point-of-sale device, identified by a mid and tid pair, is selected for
 * update, using include and exclude lists read from XML. A "*" mid entry marks the broad rule. A
 * star in the include list means update everything except exclusions. A star in the exclude list
 * means update nothing except inclusions.
 */
using System.Collections.Generic;
using System.Xml;

namespace Mivolin.Terminal.Adapter.Updater.Utilities
{
    public class SelectiveUpdate : ISelectiveUpdate
    {
        public IList<PosDetail> ConvertXMLToPosDetailList(XmlDocument doc, string xpath)
        {
            IList<PosDetail> posList = new List<PosDetail>();
            
            XmlNodeList nodeList = doc.SelectNodes(xpath);
            if (nodeList != null)
                foreach (XmlNode fieldNode in nodeList)
                {
                    // Each selected node must carry mid and tid attributes; a missing one gives a
                    // null attribute and throws.
                    posList.Add(new PosDetail(fieldNode.Attributes["mid"].Value, fieldNode.Attributes["tid"].Value));
                }
            return posList;
        }

        public bool UpdateSelected(string mid, string tid, IList<PosDetail> includeValues, IList<PosDetail> excludeValues)
        {
            // With neither identifier set there is nothing to match, so the device counts as
            // selected.
            if (string.IsNullOrEmpty(mid) && string.IsNullOrEmpty(tid))
                return true;

            bool updateValue;

            if (ContainsMid(includeValues, "*"))
            {
                updateValue = UpdateAlgorithmn(mid, tid, includeValues, excludeValues);
            }
            else if (ContainsMid(excludeValues, "*"))
            {
                // Example: exclude [*], include [M1/T1]. For M1/T1 the algorithm finds the exact
                // pair and returns false, which is negated to true. For M2 it returns true, which
                // is negated to false.
                updateValue = !UpdateAlgorithmn(mid, tid, excludeValues, includeValues);
            }
            else
                updateValue = false;

            return updateValue;
        }

        bool ContainsMid(IEnumerable<PosDetail> values, string mid)
        {
            foreach (var posDetail in values)
            {
                if (posDetail.Mid == mid)
                    return true;
            }
            return false;
        }

        bool ContainsTid(IEnumerable<PosDetail> values, string mid, string tid)
        {
            foreach (var posDetail in values)
            {
                if (posDetail.Mid == mid && posDetail.Tid == tid)
                    return true;
            }
            return false;
        }

        bool UpdateAlgorithmn(string mid, string tid, IEnumerable<PosDetail> staredList, IEnumerable<PosDetail> nonStaredList)
        {
            bool updateValue = true;    //default.
            if (ContainsMid(nonStaredList, mid))
                if (ContainsTid(nonStaredList, mid, tid))
                    updateValue = false;
                else if (ContainsTid(nonStaredList, mid, "*"))
                {
                    updateValue = false;
                    if (ContainsMid(staredList, mid) && ContainsTid(staredList, mid, tid))
                        updateValue = true;
                }
            return updateValue;
        }
    }

    public class PosDetail
    {
        readonly string _mid;
        readonly string _tid;

        public PosDetail(string mid, string tid)
        {
            _mid = mid;
            _tid = tid;
        }

        public string Mid { get { return _mid; } }
        public string Tid { get { return _tid; } }
    }
}
