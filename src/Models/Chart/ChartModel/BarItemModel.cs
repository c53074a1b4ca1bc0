using ILogicPlugin.libs.Charts;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Item Bar!
    /// </summary>
    public class BarItemModel
    {
        #region.. Variabili
        //..Variabili
        BarItem _barItem;
        /// <summary>
        /// These defaults never reach callers, because the only constructor always sets both
        /// fields.
        /// </summary>
        double _value = -1;
        string _color = "FFFFFFFF";
        #endregion

        #region.. Costruttori
        /// <summary>
        /// Crea un nuovo item del chart
        /// </summary>
        /// <param name="value"></param>
        /// <param name="color"></param>
        public BarItemModel(double value, string color)
        {
            // The wrapped BarItem and the value and color getters all come from the same two
            // arguments, so they describe one item.
            _barItem = new BarItem(value, color);
            _value = value;
            _color = color;
        }
        #endregion

        #region.. Proprietà
        /// <summary>
        /// Ottiene il barItem
        /// </summary>
        public BarItem BarItem
        {
            get { return _barItem; }
        }
        /// <summary>
        /// Ottiene il valore
        /// </summary>
        public double value
        {
            get { return _value; }
        }
        /// <summary>
        /// Ottiene il colore
        /// </summary>
        public string color
        {
            get { return _color; }
        }
        #endregion
    }
}
