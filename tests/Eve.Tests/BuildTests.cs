/*
 * Checks that syvelinJson.Parse turns a JSON object into a keyed root and a mixed array into a
 * list.
 */
using Xunit;

namespace Eve.Tests
{
    public class BuildTests
    {
        [Fact]
        public void JsonParseGivesDictionariesAndLists()
        {
            var root = syvelin.syvelinJson.Parse("{\"a\":[1,\"x\"]}");
            Assert.Equal(2, syvelin.syvelinJson.GetArray(root["a"]).Count);
        }
    }
}
