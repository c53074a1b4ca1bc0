/*
 * Converts an AxisChart into renderer-side models. The constructor refreshes the axis, copies its
 * lines into LineModel objects with Unity vectors and colors, and copies its texts into TextModel
 * objects. A null axis leaves both lists empty. The lists are built once in the constructor, so
 * later changes to the axis are not reflected.
 */
using ILogicPlugin.libs.Charts;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.ms.Models.Chart.ChartModel
{
    /// <summary>
    /// Rappresenta i txt e le linee dell'asse
    /// </summary>
    public class AxisProperty
    {
        #region..Variabili

        AxisChart _axis;
        List<TextModel> _texts = new List<TextModel>();
        List<LineModel> _lines = new List<LineModel>();

        #endregion

        #region.. Costruttori

        /// <summary>
        /// Oggetto che rappresenta i txt e le linee dell'asse!
        /// </summary>
        public AxisProperty(AxisChart axis)
        {
            _axis = axis;
            if (_axis != null)
            {
                // Refresh has to run first, since it rebuilds the axis texts that GetTexts reads.
                _axis.Refresh();
                _texts = GetTexts();
                _lines = GetLines();
            }
        }

        #endregion

        #region.. Proprietà

        /// <summary>
        /// Ottiene i txt dell'asse
        /// </summary>
        public List<TextModel> Texts { get { return _texts; } }
        /// <summary>
        /// Ottiene le linee dell'asse
        /// </summary>
        public List<LineModel> Lines { get { return _lines; } }
        /// <summary>
        /// Ottiene le linee dall'oggetto axis!
        /// </summary>
        /// <returns></returns>
        List<LineModel> GetLines()
        {
            List<LineModel> lines = new List<LineModel>();
            if (_axis != null)
            {
                foreach (var item in _axis.lines)
                {
                    // Normalized double coordinates are narrowed to float for Vector2.
                    Vector2 pStart = new Vector2((float)item.pStart.x, (float)item.pStart.y);
                    Vector2 pEnd = new Vector2((float)item.pEnd.x, (float)item.pEnd.y);
                    // Color and alpha hex are joined into one eight-digit string. Start and end
                    // use the same value, so every line has a single color.
                    string colorHexStart = item._color + item._alpha;
                    string colorHexEnd = item._color + item._alpha;
                    Color colorStart = syvelinMathUtility.ColorFromHex(colorHexStart);
                    Color colorEnd = syvelinMathUtility.ColorFromHex(colorHexEnd);
                    LineModel line = new LineModel(pStart, pEnd, colorStart, colorEnd, item._isAxis);
                    lines.Add(line);
                }
            }
            return lines;
        }

        /// <summary>
        /// Ottiene i txt dall'oggetto axis!
        /// </summary>
        /// <returns></returns>
        List<TextModel> GetTexts()
        {
            List<TextModel> texts = new List<TextModel>();
            if (_axis != null)
            {
                foreach (var item in _axis.texts.Texts)
                {
                    // Copies each text's fields one for one, including the y-text and title flags.
                    TextModel textModel = new TextModel(item.TextValue, item.TextAnchor, item.TextStyle, item.TextColor, item.Transform, item.isYText, item.isGTitle);
                    texts.Add(textModel);
                }
            }
            return texts;
        }

        #endregion
    }
}
