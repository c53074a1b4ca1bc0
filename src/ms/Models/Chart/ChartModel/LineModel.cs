namespace Assets.ms.Models.Chart.ChartModel
{
    using UnityEngine;

    /// <summary>
    /// Model delle quadre!
    /// </summary>
    public class LineModel
    {
        //..Variabili
        bool _isAxis;
        /// <summary>
        /// Defaults never reach callers, since the constructor sets every field. AxisProperty
        /// passes the same color as start and end.
        /// </summary>
        Vector2 _pStart = Vector2.zero;
        Vector2 _pEnd = Vector2.zero;
        Color _colorStart = Color.white;
        Color _colorEnd = Color.white;

        /// <summary>
        /// Model che descrive una linea!
        /// </summary>
        public LineModel(Vector2 pStart, Vector2 pEnd, Color colorStart, Color colorEnd, bool isAxis)
        {
            _pStart = pStart;
            _pEnd = pEnd;
            _colorStart = colorStart;
            _colorEnd = colorEnd;
            // AxisChart.Refresh passes true for its two axis lines.
            _isAxis = isAxis;
        }

        /// <summary>
        /// Ottiene il punto di partenza
        /// </summary>
        public Vector2 Start
        {
            get { return _pStart; }
        }
        /// <summary>
        /// Ottiene il punto di arrivo
        /// </summary>
        public Vector2 End
        {
            get { return _pEnd; }
        }
        /// <summary>
        /// Ottiene il colore di inizio della linea
        /// </summary>
        public Color ColorStart
        {
            get { return _colorStart; }
        }
        /// <summary>
        /// Ottiene il colore di fine della linea
        /// </summary>
        public Color ColorEnd
        {
            get { return _colorEnd; }
        }
        /// <summary>
        /// Indica se si tratta di una linea dell'asse
        /// </summary>
        public bool IsAxis
        {
            get { return _isAxis; }
        }
    }
}
