/*
 * Builds a temporary .eden zip from hand-written project JSON, loads it through
 * SceneGraph.ParseFromDb for one user, and checks the resulting tree, component lookup, images and
 * value-change behaviour. House declares each component once under Components. Each user's UI
 * refers to components by UId: the map user places them on a map, and the list user hangs a row
 * under a bar. The map user's Dimmer carries a disable link to the Lamp, which the last test
 * exercises through SetValue.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using syvelin;
using syvelin.Eden;
using Xunit;

namespace Eve.Tests
{
    public class SceneGraphTests
    {
        /// <summary>
        /// Its srcId pan1 names the icon pan in Application.iconsPans, and that pan's icons.png
        /// path is the image entry WriteEden puts in the zip.
        /// </summary>
        const string Icon = "{\"position\":{\"x\":-32,\"y\":0},\"color\":{\"R\":1,\"G\":2,\"B\":3},\"size\":{\"w\":32,\"h\":32},\"setSize\":{\"w\":64,\"h\":64},\"srcId\":\"pan1\"}";

        /// <summary>
        /// The links text is spliced in just before the closing brace, so it must be empty or start
        /// with a comma.
        /// </summary>
        static string MapComponent(string uid, string name, string links) =>
            "{\"reference\":\"" + uid + "\",\"name\":\"" + name + "\",\"icons\":[" + Icon + "],\"position\":{\"x\":10,\"y\":20}," +
            "\"scaleFactor\":\"1\",\"scaleFactorWidth\":\"1\",\"scaleFactorHeight\":\"1\",\"viewmode\":\"0\"" + links + "}";

        // A small house: a switch, a slider, an info with a text format, two week-timer calendars, a map user and a list user.
        public static string House =
            "{\"Application\":{\"iconsPans\":[{\"id\":\"pan1\",\"path\":\"icons.png\",\"pathSelected\":\"\"," +
            "\"Pan\":{\"params\":{\"imgWidth\":\"64\",\"imgHeight\":\"64\",\"iconsWidth\":\"32\",\"iconsHeight\":\"32\"}}}]}," +
            "\"Components\":[" +
            "{\"UId\":\"100\",\"type\":\"switch\",\"name\":\"Lamp\",\"reversed\":\"false\",\"icons\":[" + Icon + "]}," +
            "{\"UId\":\"101\",\"type\":\"slider\",\"name\":\"Dimmer\",\"min\":\"10\",\"max\":\"90\",\"step\":\"5\",\"icons\":[" + Icon + "]}," +
            "{\"UId\":\"102\",\"type\":\"info\",\"name\":\"Temp\",\"gateway\":\"knx\",\"textFormat\":{\"format\":[{\"decimals\":\"1\",\"digits\":\"3\",\"div\":\"10\",\"suffix\":\"C\"}]},\"icons\":[" + Icon + "]}," +
            "{\"UId\":\"300\",\"type\":\"weektimer\",\"name\":\"Week\",\"icons\":[" + Icon + "]}," +
            "{\"UId\":\"301\",\"type\":\"weektimercalendar\",\"name\":\"Cal1\",\"icons\":[" + Icon + "]}," +
            "{\"UId\":\"302\",\"type\":\"weektimercalendar\",\"name\":\"Cal2\",\"icons\":[" + Icon + "]}]," +
            "\"Users\":[" +
            "{\"name\":\"map\",\"description\":\"\",\"userInterfaceStyle\":\"map\",\"UI\":[{\"name\":\"Home\",\"icon\":" + Icon + ",\"accesspassword\":\"1234\"," +
            "\"maps\":[{\"name\":\"Ground\",\"icon\":" + Icon + ",\"color\":{\"R\":1,\"G\":2,\"B\":3},\"background\":\"\",\"trasparent\":\"false\",\"imageVisible\":\"true\",\"gesturable\":\"false\"," +
            "\"components\":[" + MapComponent("100", "Lamp", "") + "," + MapComponent("101", "Dimmer",
                ",\"disableIconComponent\":\"100\",\"disableIconComponentValue\":\"1\",\"hideIconComponent\":\"\",\"hideIconComponentValue\":\"\"") + "," +
            MapComponent("102", "Temp", "") + "]}]}]}," +
            "{\"name\":\"list\",\"description\":\"\",\"UI\":[{\"UId\":\"b1\",\"name\":\"Home\",\"icon\":" + Icon + "}," +
            "{\"UId\":\"r1\",\"parentUid\":\"b1\",\"referenceUId\":\"100\",\"name\":\"Lamp\",\"UILevel\":\"level-2\",\"icon\":" + Icon + "}]}]}";

        /// <summary>
        /// Writes a zip at a random temp path holding project.json and an images/icons.png entry of
        /// the three bytes 1, 2, 3. MapUserLoadsTreeComponentsAndValues reads those bytes back
        /// under scene.images["pan1"].
        /// </summary>
        public static string WriteEden(string projectJson)
        {
            string path = Path.Combine(Path.GetTempPath(), "eve-test-" + Path.GetRandomFileName() + ".eden");
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Disposing the writer flushes the text into the entry before the zip itself is
                // closed.
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("project.json").Open())) w.Write(projectJson);
                using (Stream s = zip.CreateEntry("images/icons.png").Open()) s.Write(new byte[] { 1, 2, 3 });
            }
            return path;
        }

        /// <summary>
        /// Each call writes a fresh zip of House, so tests never share a loaded graph.
        /// </summary>
        static SceneGraph Load(string user, string version = "3.2.0")
        {
            SceneGraph graph = new SceneGraph();
            graph.ParseFromDb(WriteEden(House), user, version);
            return graph;
        }

        [Fact]
        public void MapUserLoadsTreeComponentsAndValues()
        {
            // Version 4.0.1 is passed instead of the default 3.2.0, which decides the colour
            // preset reference checked below.
            SceneGraph.Scene scene = Load("map", "4.0.1").scene;
            Assert.True(scene.isGuiMapStyle);
            SceneGraph.Base bar = (SceneGraph.Base)scene.children[0];
            Assert.IsType<SceneGraph.MainBar>(bar);
            // The bar stores the MD5 of the UI's accesspassword "1234", not the plain text.
            Assert.Equal(Utility.GetMD5String("1234"), bar.accessPassword);
            SceneGraph.Base tab = (SceneGraph.Base)bar.children[0];
            // The three children are the map's components in order Lamp, Dimmer, Temp. Index 1 is
            // therefore the Dimmer, and it is the same object that the lookup by reference
            // returns.
            Assert.Equal(3, tab.children.Count);
            Assert.Same(tab.children[1], scene.GetComponentByReference("101"));

            var slider = (SceneGraph.Slider)scene.GetComponentByReference("101");
            // The JSON strings "10", "90" and "5" come back as floats.
            Assert.Equal(new[] { 10f, 90f, 5f }, new[] { slider.min, slider.max, slider.step });
            var format = ((SceneGraph.Info)scene.GetComponentByReference("102")).TextFormat[0];
            // The text format's div "10" becomes the divisor 10, with the suffix carried through.
            Assert.Equal(10, format.divisor);
            Assert.Equal("C", format.suffix);
            Assert.Equal(new byte[] { 1, 2, 3 }, scene.images["pan1"].data);
            Assert.Equal("900001", scene.colorPresets[0].reference); // 4.x is "3.2 or later"
            // Calendars 301 and 302 are placed by no user, yet they still appear in the component
            // table and in weekTimersCalendars.
            Assert.True(scene.components.ContainsKey("301") && scene.components.ContainsKey("302"));
            Assert.Equal(2, scene.weekTimersCalendars.Count);
        }

        [Fact]
        public void ListUserLoadsLevels()
        {
            SceneGraph.Scene scene = Load("list").scene;
            Assert.False(scene.isGuiMapStyle);
            SceneGraph.Base bar = (SceneGraph.Base)scene.children[0];
            // Row r1 has parentUid b1, so it nests under that bar. Its referenceUId 100 makes it
            // the Lamp, and UILevel "level-2" becomes uiLevel 2.
            SceneGraph.Base row = (SceneGraph.Base)bar.children[0];
            Assert.Same(row, scene.GetComponentByReference("100"));
            Assert.Equal(SceneGraph.EGfxStyle.Row, row.eGfxStyle);
            Assert.Equal(2, row.uiLevel);
        }

        [Fact]
        public void SetValueRaisesModelChangeAndDisableLinkFollows()
        {
            SceneGraph.Scene scene = Load("map").scene;
            var lamp = (SceneGraph.Switch)scene.GetComponentByReference("100");
            var dimmer = scene.GetComponentByReference("101");
            var changes = new List<SceneGraph.EChanger>();
            // Records the changer passed with every value change, so the test can check that
            // exactly one Model change fires.
            lamp.onValueChangeCallback += (sender, changer) => changes.Add(changer);

            // The Dimmer's disableIconComponent is 100 with value "1". Setting the Lamp to 1
            // therefore disables the Dimmer, and setting it back to 0 clears that.
            lamp.SetValue(1);
            Assert.Equal(new[] { SceneGraph.EChanger.Model }, changes);
            Assert.True(lamp.isWaitingResponse);
            Assert.True(dimmer.isDisable);
            lamp.SetValue(0);
            Assert.False(dimmer.isDisable);
        }
    }
}
