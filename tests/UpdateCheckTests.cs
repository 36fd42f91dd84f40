using System.Collections.Generic;
using Mivolin.Common.Settings;
using Mivolin.Terminal.Adapter.Install.Framework;
using Mivolin.Terminal.Adapter.Updater.Tasks;
using Mivolin.Terminal.Adapter.Updater.Utilities;
using Xunit;

namespace Mivolin.Terminal.Adapter.Updater.Tests
{
    public class UpdateCheckTests
    {
        /// <summary>
        /// Server path of the selective-update XML, published twice with different exclusions in
        /// the same test.
        /// </summary>
        private const string SELECTIVE_UPDATE = "MivolinTerminalAdapter/SelectiveUpdate.xml";
        private readonly RegistryEditor _registry = new RegistryEditor();

        [Fact]
        public void AnUpdateIsNeededOnlyWhenTheServerPublishesANewerVersion()
        {
            using (var server = new StandInServer())
            {
                server.Publish("MivolinTerminalAdapter/LatestVersion.txt", "2.10.0\n");
                var task = ContainerBuilder.Build().Resolve<ConfirmUpdateNeededTask>();

                // 2.10.0 must count as newer than 2.9.0, so the versions are compared by number,
                // not as text; as strings, "2.9.0" would sort after "2.10.0".
                _registry.SetRegistryValue(RegistryKeys.INSTALLED_VERSION, "2.9.0");
                var result = task.Execute();
                Assert.Equal(TaskResultType.Success, result.Result);
                Assert.Equal("2.10.0", result.Values[ValueNames.VERSION_NUMBER]);

                // The same task instance is run again, so it has to read the installed version
                // afresh on each Execute.
                _registry.SetRegistryValue(RegistryKeys.INSTALLED_VERSION, "2.10.0");
                Assert.Equal(TaskResultType.Stop, task.Execute().Result);
            }
        }

        [Fact]
        public void OnlyATerminalThatThePublishedListsSelectIsAllowedTheUpdate()
        {
            using (var server = new StandInServer())
            {
                var task = ContainerBuilder.Build().Resolve<ConfirmUpdateAllowedTask>();
                server.Publish(SELECTIVE_UPDATE, "<SelectiveUpdate><Include><Pos mid='*' tid='*'/></Include>" +
                                                 "<Exclude><Pos mid='900000000000001' tid='90000002'/></Exclude></SelectiveUpdate>");
                // Excluding tid 90000002 under that mid leaves the terminal included, while
                // excluding 90000001 stops it, so the task sees this terminal as that mid with tid
                // 90000001.
                Assert.Equal(TaskResultType.Success, task.Execute().Result);

                server.Publish(SELECTIVE_UPDATE, "<SelectiveUpdate><Include><Pos mid='*' tid='*'/></Include>" +
                                                 "<Exclude><Pos mid='900000000000001' tid='90000001'/></Exclude></SelectiveUpdate>");
                Assert.Equal(TaskResultType.Stop, task.Execute().Result);
            }
        }

        /// <summary>
        /// Expected results from the rows: a specific include such as "M:T" outweighs a wildcard
        /// exclude "M:*", and an exclude wins over an include that is no more specific; an empty
        /// mid and tid with an empty include and a "*:*" exclude is still selected.
        /// </summary>
        [Theory]
        [InlineData("*:*", "", "M", "T", true)]
        [InlineData("*:*", "M:*", "M", "T", false)]
        [InlineData("*:*|M:T", "M:*", "M", "T", true)]
        [InlineData("*:*", "M:T", "M", "T", false)]
        [InlineData("*:*", "M:T", "M", "T2", true)]
        [InlineData("*:*", "M:T2|M:T", "M", "T", false)]
        [InlineData("*:*", "M:T2|M:*", "M", "T", false)]
        [InlineData("*:*|M:T2|M:T", "M:*", "M", "T", true)]
        [InlineData("", "*:*", "M", "T", false)]
        [InlineData("M:*", "*:*", "M", "T", true)]
        [InlineData("M:*", "*:*|M:T", "M", "T", false)]
        [InlineData("M:T", "*:*", "M", "T2", false)]
        [InlineData("M:T", "", "M", "T", false)]
        [InlineData("", "*:*", "", "", true)]
        public void TheListsSelectTerminalsByMidAndTid(string include, string exclude, string mid, string tid, bool selected)
        {
            Assert.Equal(selected, new SelectiveUpdate().UpdateSelected(mid, tid, Parse(include), Parse(exclude)));
        }

        private static IList<PosDetail> Parse(string posDetails)
        {
            var list = new List<PosDetail>();
            // Empty entries are dropped, so "" gives an empty list; each entry must contain ':',
            // with the mid before it and the tid after it.
            foreach (var midTid in posDetails.Split(new[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries))
                list.Add(new PosDetail(midTid.Split(':')[0], midTid.Split(':')[1]));
            return list;
        }
    }
}
