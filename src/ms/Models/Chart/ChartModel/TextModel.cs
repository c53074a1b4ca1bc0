namespace Assets.ms.Models.Chart.ChartModel
{
    using ILogicPlugin.libs.Charts;
    using UnityEngine;

    /// <summary>
    /// Modello con le info per disegnare un testo nel chart!
    /// </summary>
    public class TextModel
    {
        //..Variabili
        string _textValue;
        /// <summary>
        /// Anchor and style are kept as strings, exactly as AxisProperty copies them from Text.
        /// </summary>
        string _textAnchor;
        string _textStyle;
        string _textColor;
        /// <summary>
        /// These defaults never reach callers, because the constructor sets both flags.
        /// </summary>
        bool _isGTitle = false;
        ChartTransform _chartTransform;
        bool _isYText = true;
        //..Costruttori
        /// <summary>
        /// Crea un model di testo da disegnare!
        /// </summary>
        public TextModel(string textValue, string textAnchor, string textStyle, string textColor, ChartTransform chartTransform, bool isYText , bool isGTitle)
        {
            _textValue = textValue;
            _textAnchor = textAnchor;
            _textStyle = textStyle;
            _textColor = textColor;
            // The transform carries the position, rotation and font size of this text.
            _chartTransform = chartTransform;
            _isYText = isYText;
            _isGTitle = isGTitle;
        }
        //..Proprietà        
        /// <summary>
        /// Ottiene il txt
        /// </summary>
        public string TextValue
        {
            get { return _textValue; }
        }
        /// <summary>
        /// Ottiene la posizione del txt
        /// </summary>
        public string TextAnchor
        {
            get { return _textAnchor; }
        }
        /// <summary>
        /// Ottiene lo stile del txt
        /// </summary>
        public string TextStyle
        {
            get { return _textStyle; }
        }
        /// <summary>
        /// Ottiene il colore del testo
        /// </summary>
        public string TextColor
        {
            get { return _textColor; }
        }
        /// <summary>
        /// Ottiene la trasformazione
        /// </summary>
        public ChartTransform Transform
        {
            get { return _chartTransform; }
        }
        /// <summary>
        /// Ottiene se si tratta di un txt dell'asse y
        /// </summary>
        public bool IsYText { get { return _isYText; } }
        /// <summary>
        /// Ottiene se si tratta del TitoloG
        /// </summary>
        public bool IsGTitle { get { return _isGTitle; } }
    }
}
