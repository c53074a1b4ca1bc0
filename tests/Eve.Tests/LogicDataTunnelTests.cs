using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using syvelin.Eden;
using Xunit;

namespace Eve.Tests
{
    // The logic data tunnel, joined as the app joins it (msUtility.JoinLogicDataTunnel on the scene's
    // tunnel node), against the home-server stand-in; answers are read as the MVControllers read them.
    [Collection("EveServer")]
    public class LogicDataTunnelTests : ServerTests
    {
        private readonly EveClient m_client;
        private readonly LogicDataTunnelManager m_manager;
        /// <summary>
        /// A lock guards this list both where the node's callback adds to it and where answer reads
        /// it.
        /// </summary>
        private readonly List<LogicDataTunnelProtocol> m_answers = new List<LogicDataTunnelProtocol>();

        public LogicDataTunnelTests()
        {
            m_client = connect("map", "map");

            m_manager = msUtility.JoinLogicDataTunnel(m_client.scene.logicDataTunnel, m_client);
            m_client.scene.logicDataTunnel.onValueChangeCallback += (sender, eChanger) =>
            {
                // Changes whose changer is not EChanger.Eve are ignored.
                if (eChanger != SceneGraph.EChanger.Eve) return;
                // The node's JSON is parsed with this instance's id; a null result is dropped.
                LogicDataTunnelProtocol answer = LogicDataTunnelProtocol.ToLogicDataTunnelProtocol(sender.scene.logicDataTunnel.json, msUtility.InstanceID());
                if (answer != null) lock (m_answers) m_answers.Add(answer);
            };
        }

        public override void Dispose()
        {
            m_client.Stop();
            base.Dispose();
        }

        private void request(ELogicDataTunnelPluginType plugin, string component, string key, string value)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>() { { key, value } };
            // Sent from this instance to EVELogicID, with the single key and value as its
            // parameters and the component string naming the target.
            m_manager.SendMessage(new LogicDataTunnelProtocol(plugin, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, component, parameters));
        }

        // the decoded value of the count-th answer under key (a set is answered too, under the get's key)
        private string answer(ELogicDataTunnelPluginType plugin, string component, string key, int count)
        {
            List<LogicDataTunnelProtocol> found = null;
            wait_for(() =>
            {
                // A match needs the plugin, the component, a Response command and the key. count
                // is 1-based, so a count of 2 reads found[1].
                lock (m_answers) found = m_answers.FindAll(x => x.plugin == plugin && x.componentReference == component && x.command == ELogicDataTunnelCommandType.Response && x.parameters.ContainsKey(key));
                return found.Count >= count;
            }, plugin + " " + key);
            // Parameter values arrive Base64-encoded and are decoded here.
            return LogicDataTunnelProtocol.DecodeBase64(found[count - 1].parameters[key]);
        }

        [Fact]
        public void AForceTimerSetIsReadBackWithGet()
        {
            DateTime start = new DateTime(2026, 3, 1, 8, 0, 0), end = new DateTime(2026, 3, 2, 20, 30, 0);
            // A list of one force timer for component 103 goes out as JSON, followed by a get; the
            // second answer carries the stored list.
            request(ELogicDataTunnelPluginType.ForceTimer, "103", "set", ForceTimerModel.ToJSON(new List<ForceTimerModel>() { new ForceTimerModel(start, end, "2", "103") }));
            request(ELogicDataTunnelPluginType.ForceTimer, "103", "get", string.Empty);

            List<ForceTimerModel> timers = ForceTimerModel.FromJSON(answer(ELogicDataTunnelPluginType.ForceTimer, "103", "get", 2));
            Assert.Single(timers);
            Assert.Equal(start, timers[0].StartDate);
            Assert.Equal(end, timers[0].EndDate);
            Assert.Equal("2", timers[0].Value);
        }

        [Fact]
        public void ACheckInUserAddedIsInTheNextUsers()
        {
            CheckInUser user = new CheckInUser("Bea", "Neri", "555-0101", "bea@example.com", new List<string>() { "4321" });
            request(ELogicDataTunnelPluginType.CheckIn, "133", "add_user", CheckInUser.ToJSON(user));
            request(ELogicDataTunnelPluginType.CheckIn, "133", "get_users", string.Empty);

            List<CheckInUser> users = CheckInUser.ToCheckInUsers(answer(ELogicDataTunnelPluginType.CheckIn, "133", "get_users", 2));
            Assert.Equal(new[] { "Ada", "Bea" }, users.ConvertAll(x => x.name));
            Assert.NotEqual(string.Empty, users[1].ID);
            Assert.NotEqual(users[0].ID, users[1].ID);
            Assert.Equal("4321", users[1].accessCodes[0]);
        }

        [Fact]
        public void TheUPnPGraphArrivesAndBrowsingItsServerRootGivesTheItems()
        {
            bool refreshed = false;
            List<UPnPFolderItem> items = null;
            m_manager.onUPnPGraphRefresh += () => refreshed = true;
            m_manager.onUPnPBrowseResponse += data => items = data as List<UPnPFolderItem>;
            // RefreshUPnPGraph leads to onUPnPGraphRefresh, and the wait holds until that has
            // fired.
            m_manager.RefreshUPnPGraph();
            wait_for(() => refreshed, "the UPnP graph");

            Assert.Equal("uuid:eve-standin-renderer", m_manager.UpnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Player)[0].udn);
            UPnPGraph.UPnPDevice server = m_manager.UpnpGraph.GetDevicesByType(UPnPGraph.EUPnPDeviceType.Server)[0];
            Dictionary<string, string> root = new Dictionary<string, string>() { { "id", "0" } };
            // The server's Browse method, run with id 0, yields the request's parameters; sent to
            // component 137, its answer arrives through onUPnPBrowseResponse.
            m_manager.SendMessage(new LogicDataTunnelProtocol(ELogicDataTunnelPluginType.UPnP, ELogicDataTunnelCommandType.Request, msUtility.InstanceID(), LogicDataTunnelProtocol.EVELogicID, "137", server.GetMethodByType(EUPnPType.Browse).Execute(root)));
            wait_for(() => items != null, "the server's root");

            Assert.Equal(new[] { "Music", "Pictures" }, items.ConvertAll(x => x.Name));
            Assert.All(items, x => Assert.Equal(EUPnPItemType.Folder, x.Type));
        }

        [Fact]
        public void TheWeekTimerDaysSetAreReadBack()
        {
            DateTime[] days = { new DateTime(2026, 5, 4), new DateTime(2026, 12, 25) };
            // The days go out as a JSON array of invariant-culture strings and are parsed back
            // with the same culture, so the format and the parse agree.
            request(ELogicDataTunnelPluginType.Timer, "103", "days_set", "[\"" + string.Join("\",\"", Array.ConvertAll(days, x => x.ToString(CultureInfo.InvariantCulture))) + "\"]");
            request(ELogicDataTunnelPluginType.Timer, "103", "days_get", string.Empty);

            List<object> read = syvelin.syvelinJson.ParseAsArray(answer(ELogicDataTunnelPluginType.Timer, "103", "days_get", 2));
            Assert.Equal(days, read.ConvertAll(x => DateTime.Parse((string)x, CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
