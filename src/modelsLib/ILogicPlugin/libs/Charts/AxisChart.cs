/*
 * Builds a chart's value axis in normalized 0..1 space. Refresh derives a round step from _min and
 * _max, adds the two axis lines and the horizontal grid lines, and fills texts with numeric labels
 * above and below zero, then the X labels from AddText, then the title. Colors are stored as a
 * six-digit hex plus a two-digit alpha, which the set*RGBAColor methods split. toJSONText
 * serializes texts under a dot decimal separator. Clear empties lines and Xlabels, while Refresh
 * empties only texts.
 */
namespace ILogicPlugin.libs.Charts
{
    using syvelin;    
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;

    public class AxisChart : MixedLineChart
    {
        public double _base = 0.0f;
        public double _XOffset = 0.0f;

        public string yText = string.Empty;
        public string xText = string.Empty;

        public double _step = 0.20;
        public bool _longLines = true;

        /// <summary>
        /// Normalized y of the value 0. Refresh recomputes it.
        /// </summary>
        public double _zero = 0.5;

        public List<Text> Xlabels = new List<Text>();

        public double _stepValue = 1000;
        public string _colorText = "FFFFFF";
        public string _alphaText = "FF";
        public double _textSize = 15.0;
        public double _titleTextSize = 17.0;

        public string _colorGrid = "FFFFFF";
        public string _alphaGrid = "FF";

        public string _colorAxis = "FFFFFF";
        public string _alphaAxis = "FF";

        public string _valueFormat = "{N2}";

        public TextGroup texts = new TextGroup();

        public AxisChart() : base()
        {
        }

        public override void Clear()
        {
            Xlabels.Clear();
            lines.Clear();
        }

        public void setTextRGBAColor(string rgba = "FF0000FF")
        {
            // Expects at least eight characters: the first six are the color and the next two the
            // alpha. Shorter input makes Substring throw.
            _colorText = rgba.Substring(0, 6);
            _alphaText = rgba.Substring(6, 2);

        }

        public void setGridRGBAColor(string rgba = "FF0000FF")
        {
            _colorGrid = rgba.Substring(0, 6);
            _alphaGrid = rgba.Substring(6, 2);
        }
        public void setAxisRGBAColor(string rgba = "FF0000FF")
        {
            _colorAxis = rgba.Substring(0, 6);
            _alphaAxis = rgba.Substring(6, 2);
        }

        public void AddText(double x, double y, string text, double rotation, textAnchor textAnchor, textStyle textType, double size, string color = "FFFFFFFF", bool isYText = true)
        {
            Xlabels.Add(new Text(x, y, text, rotation, textAnchor, textType, size, color, isYText));
        }

        public void Refresh()
        {
            texts.Clear();

            // The position of 0 is |_min| / (_max - _min). With _min -50 and _max 150 it is 50 /
            // 200 = 0.25. This needs _max > _min.
            _zero = 1.0 / (_max - _min) * Math.Abs(_min);

            AddLine(_XOffset, _base, _XOffset, 1.0,
           _colorAxis + _alphaAxis, true);
            AddLine(_XOffset, 0, 1.0, 0,
           _colorAxis + _alphaAxis, true);

            int i = 0;
            _stepValue = _max - _min;

            int precision = 0;
            // Number of label decimals: one when _max is below 3, two when it is below 0.5.
            if (_max < 3) precision = 1;
            if (_max < 0.5) precision = 2;

            // The digit count of the rounded range picks a power of ten. A range of 200 formats as
            // "200", length 3, so _stepValue becomes 10^2 = 100.
            int intPart = string.Format("{0:0}", _stepValue).Length;
            _stepValue = Math.Pow(10, intPart - 1);

            double step = 1;
            // A small maximum gets a finer step. With _max 150 < 250, _stepValue drops to 20 and
            // step = 1 / (200 / 20) = 0.1 in normalized units.
            if (_max < _stepValue * 2.5)
            {
                _stepValue = _stepValue / 5;
            }
             step = 1.0 / ((_max - _min)  / _stepValue);
            string textValue = string.Empty;
            string textPrevious = string.Empty;

            // -> Y grid
            for (double y = _zero; y < 1.0; y += step)
            {
                if (y != 0)
                {
                    AddLine(_XOffset, y, 1.0, y,
                    _colorGrid + _alphaGrid);

                }
                // Labels above zero count up from the zero line. In the example that gives 0, 20,
                // 40, ... at y 0.25, 0.35, ... while y < 1.
                textValue = (_stepValue * (float) i ).ToString("N" + precision);

                texts.Add(new Text(
                   -0.05, y, textValue,
                   0, textAnchor.MiddleRight, textStyle.Normal,
                   _textSize, _colorText + _alphaText
                   ));

                textPrevious = textValue;
                i++;
            }
            int j = 0;
            // Walks down from _zero while y > 0. Because j decrements, the labels read 0, -20, -40
            // at y 0.25, 0.15, 0.05.
            for (double y = _zero; y > 0; y -= step)
            {
                if (y != 0)
                {
                    AddLine(_XOffset, y, 1.0, y,
                    _colorGrid + _alphaGrid);

                }
                textValue = (_stepValue * j ).ToString("N" + precision);
                texts.Add(new Text(
                   -0.05, y, textValue,
                   0, textAnchor.MiddleRight, textStyle.Normal,
                   _textSize, _colorText + _alphaText));
                j--;
            }

            // Caller-supplied labels are added after the grid labels. The title goes last, just
            // above the top edge at y 1.05.
            foreach (var item in Xlabels)
            {
                texts.Add(item);
            }
            texts.Add(new Text(0.0, 1.05, yText,
                   0, textAnchor.MiddleLeft, textStyle.Normal,
                   _titleTextSize, _colorText + _alphaText, false, true));
        }

        public override string toJSONText()
        {
            CultureInfo newCX = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            newCX.NumberFormat.NumberDecimalSeparator = ".";
            CultureInfo oldCX = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = newCX;
            // The previous culture is restored in finally, even if serialization throws.
            try
            {
                return texts.toJSONText();
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = oldCX;
            }
        }

    }
}
