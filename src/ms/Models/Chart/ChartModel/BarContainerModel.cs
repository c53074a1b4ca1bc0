using System.Collections.Generic;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Container Bar!
    /// </summary>
    public class BarContainerModel
    {
        #region.. Variabili

        //..Variabili
        ILogicPlugin.libs.Charts.Bar _bar;
        List<BarItemModel> _items = new List<BarItemModel>();
        double _x = -1;
        double _width = -1;
        string _textColor = "FFFFFFFF";
        #endregion

        #region.. Costruttori

        /// <summary>
        /// Crea un nuovo container per le bar!
        /// </summary>
        public BarContainerModel(List<BarItemModel> barItems, double x, double width, string textColor)
        {
            // The caller's list is kept by reference, so the container and the caller share it.
            _items = barItems;
            // The Bar takes x, width and textColor from here. Items are then added in list order,
            // matching _items.
            _bar = new ILogicPlugin.libs.Charts.Bar(x, width, textColor);

            _x = x;
            _width = width;
            _textColor = textColor;

            foreach (var item in barItems)
            {
                _bar.Add(item.BarItem);
            }
        }

        #endregion

        #region.. Proprietà

        /// <summary>
        /// Ottiene gli items bar!
        /// </summary>
        public List<BarItemModel> BarItems
        {
            get { return _items; }
        }
        /// <summary>
        /// Ottiene la posizione dell'item
        /// </summary>
        public double x
        {
            get { return _x; }
        }
        /// <summary>
        /// Ottiene la larghezza del container
        /// </summary>
        public double width
        {
            get { return _width; }
        }
        /// <summary>
        /// Ottiene il colore del txt
        /// </summary>
        public string textColor
        {
            get { return _textColor; }
        }

        #endregion

        #region.. Metodi
        /// <summary>
        /// Aggiunge un item alla list del container
        /// </summary>
        public void AddBarItem(BarItemModel item)
        {
            // Adds to both the model list and the underlying Bar, so the two stay in step.
            if (_items != null)
            {
                _items.Add(item);
                _bar.Add(item.BarItem);
            }
        }
        #endregion
    }
}
