using System;
using System.Collections.Generic;
using System.Linq;
using syvelin;

public class GardenModel
{
    #region attributes
    private int _maskDays;
    /// <summary>
    /// -1 is the zone kept when none is given.
    /// </summary>
    private int _zoneSelected = -1;
    private bool _enabled = true;
    private TimeSpan _duration = TimeSpan.MinValue;
    #endregion
    #region get/set
    public int zone { get { return _zoneSelected; } set { _zoneSelected = value; } }
    public int maskDays { get { return _maskDays; } set { _maskDays = value; } }
    public bool enabled { get { return _enabled; } set { _enabled = value; } }
    public TimeSpan duration { get { return _duration; } set { _duration = value; } }
    #endregion
    #region constructors
    public GardenModel(int zoneSelected, int maskDays, bool enabled, TimeSpan duration)
    {
        _zoneSelected = zoneSelected;
        _maskDays = maskDays;
        _enabled = enabled;
        _duration = duration;
    }
    #endregion


    #region json
    public static string ToJSON(List<GardenModel> data)
    {
        string json_result = "[";
        foreach (GardenModel json_item in data)
        {
            // All four values are written as quoted strings. duration uses TimeSpan's constant
            // format, so 1 h 30 min becomes "01:30:00", which TimeSpan.TryParse reads back.
            json_result += "{ \"zoneSelected\":\"" + json_item.zone.ToString() +
                           "\",\"maskDays\":\"" + json_item.maskDays.ToString() +
                           "\",\"enabled\":\"" + json_item.enabled.ToString() +
                           "\",\"duration\":\"" + json_item.duration.ToString() + "\"},";
        }
        if (data != null && data.Count > 0)
        {
            json_result = json_result.Substring(0, json_result.Length - 1);
        }
        json_result += "]";
        return json_result;
    }

    /// <summary>
    /// An entry needs all four keys, and all four values must parse, or it is skipped. A non-object
    /// element throws; the error is logged, and the entries read before it are kept.
    /// </summary>
    public static List<GardenModel> FromJSON(string json)
    {
        List<GardenModel> result = new List<GardenModel>();
        try
        {
            if (!string.IsNullOrEmpty(json))
            {
                List<object> json_parser = syvelinJson.ParseAsArray(json);
                if (json_parser != null)
                {

                    foreach (Dictionary<string, object> json_item in json_parser)
                    {
                        if (json_item != null && json_item.ContainsKey("zoneSelected") && json_item.ContainsKey("maskDays") && json_item.ContainsKey("enabled") && json_item.ContainsKey("duration"))
                        {
                            int zone = -1;
                            int maskDays = 0;
                            bool enabled = true;
                            TimeSpan duration = TimeSpan.MinValue;
                            if (int.TryParse(json_item["zoneSelected"].ToString(), out zone) &&
                                int.TryParse(json_item["maskDays"].ToString(), out maskDays) && 
                                bool.TryParse(json_item["enabled"].ToString(), out enabled) &&
                                TimeSpan.TryParse(json_item["duration"].ToString(), out duration))
                            {

                                result.Add(new GardenModel(zone, maskDays, enabled, duration));
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            syvelin.Console.WriteLine("Error on parse GardenModel from json: " + ex.Message);
        }
        return result;
    }

    #endregion
}
