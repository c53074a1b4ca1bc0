namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;

    /// <summary>
    /// The texts of a chart
    /// </summary>
    public class TextGroup
    {
        List<Text> _texts = new List<Text>();

        public List<Text> Texts { get { return _texts; } }

        public void Add(Text text)
        {
            _texts.Add(text);
        }

        public void Clear()
        {
            _texts.Clear();
        }

        /// <summary>
        /// The texts as JSON objects separated by commas
        /// </summary>
        public string toJSONText()
        {
            List<string> items = new List<string>();
            foreach (Text text in _texts)
                items.Add(text.toJSONString());
            return string.Join(",", items);
        }
    }
}
