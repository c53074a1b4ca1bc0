using ILogicPlugin.libs.Charts;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Trasforma un txt!
    /// </summary>
    public class ChartTransform
    {
        //..Variabili
        Point _position;
        double _rotation;
        double _fontSize;

        //..Costruttori
        /// <summary>
        /// Crea una trasformazione da applicare ad un gTxt
        /// </summary>
        public ChartTransform(Point position, double rotation, double fontSize)
        {
            // Position, rotation and font size are stored as given, with no checks.
            _position = position;
            _rotation = rotation;
            _fontSize = fontSize;
        }

        //..Proprietà
        /// <summary>
        /// Ottiene la posizione del gTxt
        /// </summary>
        public Point Position
        {
            get { return _position; }
        }
        /// <summary>
        /// Ottiene la rotazione del gTxt
        /// </summary>
        public double Rotation
        {
            get { return _rotation; }
        }
        /// <summary>
        /// Ottiene la dimensione del carattere
        /// </summary>
        public double FontSize
        {
            get { return _fontSize; }
        }
    }
}
