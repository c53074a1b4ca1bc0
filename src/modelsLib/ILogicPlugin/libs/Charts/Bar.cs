namespace ILogicPlugin.libs.Charts
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Insieme di items con stessa larghezza e stessa posizione / x
    /// </summary>
    public class Bar
    {
        //..Variabili
        public double _width = 0.1f;
        /// <summary>
        /// left x
        /// </summary>
        public double _xpos = 0.01f;

        /// <summary>
        /// All items share one _xpos and _width, so any Add overload that takes x and width moves
        /// the whole bar.
        /// </summary>
        public List<BarItem> items = new List<BarItem>();

        public string _textColor = "FFFFFFFF";

        //..Costruttori
        /// <summary>
        /// Crea un nuova bar
        /// </summary>
        public Bar()
        {
            // This overrides the 0.01 field initializer, so a default bar starts at x 0.1.
            _xpos = 0.1f;
        }

        //..Costruttori
        /// <summary>
        /// Crea un nuova bar
        /// </summary>
        public Bar(double x, double width)
        {
            _xpos = x;
            _width = width;
        }

        /// <summary>
        /// Crea una nuova bar
        /// </summary>
        public Bar(double x, double width, string textColor)
        {
            _textColor = textColor;
            _xpos = x;
            _width = width;
        }
        /// <summary>
        /// Ottiene il valore aggregato della bar
        /// </summary>
        /// <returns></returns>
        public double Value()
        {
            // Sums the item values; an empty bar gives 0.
            double ret = 0.0f;
            foreach (var item in items)
            {
                ret += item._value;
            }
            return ret;
        }
        /// <summary>
        /// Aggiunge un item alla bar
        /// </summary>
        /// <param name="x"></param>
        /// <param name="width"></param>
        /// <param name="value"></param>
        /// <param name="color"></param>
        public void Add(double x, double width, double value, string color = "FFFFFF80")
        {
            // The last call decides position and width for every item already in the bar.
            _xpos = x;
            _width = width;
            BarItem item = new BarItem(value, color);
            items.Add(item);
        }

        /// <summary>
        /// Aggiunge un item alla bar
        /// </summary>
        /// <param name="b"></param>
        public void Add(BarItem b)
        {
            items.Add(b);
        }
        /// <summary>
        /// Aggiunge un item alla bar
        /// </summary>
        /// <param name="x"></param>
        /// <param name="width"></param>
        /// <param name="color"></param>
        public void Add(double x, double width, string color = "FFFFFF80")
        {
            _xpos = x;
            _width = width;
            BarItem item = new BarItem(_width, color);
            items.Add(item);
        }

        /// <summary>
        /// Ottiene la stringa json per la bar
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public string toJSONString(double scale = 1.0f)
        {
            // An empty bar serializes as an empty string rather than an object, which the caller
            // must handle when joining bars.
            if (items.Count == 0) return string.Empty;
            string text = "{\"w\":\"" + _width + "\", \"x\":\"" + _xpos + "\" ," +
                 "\"steps\": [";
            BarItem last = items.Last();
            foreach (var item in items)
            {
                // Each value is multiplied by scale and formatted with the thread's current
                // culture, which decides the decimal separator.
                text += "\"" + item._value * scale + "\"";
                if (item != last)
                    text += ",";
            }
            // Colors are listed in the same order as steps, so index i in both arrays describes
            // the same item.
            text += "], \"rgba\":[";
            foreach (var item in items)
            {
                text += "\"" + item._color + "\"";
                if (item != last)
                    text += ",";
            }
            text += "]";
            text += "}";
            return text;
        }
    }
}
