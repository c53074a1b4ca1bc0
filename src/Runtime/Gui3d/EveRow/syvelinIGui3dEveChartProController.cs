/*
 * Declares the chart panel's contract: a chart with a view selector, a date-picker button and a
 * current date, fed with JSON through SetData, and onDateChange to report a new DateTime with its
 * sender.
 */
using System;
using UnityEngine;

public delegate void syvelinGui3dEveChartProDateEvent(syvelinIGui3dEveChartProController sender, DateTime date);

public interface syvelinIGui3dEveChartProController : syvelinIGui3dBaseController
{
    bool IsMapStyle { get; set; }
    EmsChartViewType defaultView { get; set; }
    DateTime currentDate { get; set; }
    syvelinIGui3dDropDownProController viewSelector { get; }
    syvelinIGui3dChartProController chart { get; }
    syvelinGui3dEveChartProDateEvent onDateChange { get; set; }
    void SetColor(Color color);
    void SetDatePickerButton(Texture2D texture, Color32 color, Vector3 textureSize, Vector3 textureOffset, Vector2 pixelSize);
    void SetData(string json);
}
