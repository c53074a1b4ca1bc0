/*
 * Holds a start and end time, a value string and a component id, and converts lists of them to and
 * from JSON. ToJSON writes both times with DateTime.ToString under the invariant culture, which
 * keeps seconds. FromJSON reads them back with TryParse under the same culture. FromJSON skips
 * entries it cannot use rather than failing the whole list.
 */
using syvelin;
using System;
using System.Collections.Generic;
using System.Globalization;

public class ForceTimerModel
{
    #region attributes
    private string _value = string.Empty;
    private string _componentID = string.Empty;
    private DateTime _startDate = DateTime.MinValue;
    private DateTime _endDate = DateTime.MinValue;

    #endregion
    #region get/set

    /**
    * @brief Fecha de inicio de evento.
    */
    public DateTime StartDate { get { return _startDate; } set { _startDate = value; } }

    /**
    * @brief Fecha de término de evento.
    */
    public DateTime EndDate { get { return _endDate; } set { _endDate = value; } }

    /**
    * @brief Zona Tiempo o Duración.
    */
    public string Value { get { return _value; } set { _value = value; } }

    /**
    * @brief Identificador de la componente.
    */
    public string ComponentID { get { return _componentID; } set { _componentID = value; } }
    #endregion
    #region constructors
    /**
    * @brief Constructor
    * @param startDate Fecha y hora de inicio de evento.
    * @param endDate Fecha y hora de termino de evento.
    * @param value Zona tiempo o duracion.
    * @param componentID Identificador de la componente.
    */
    public ForceTimerModel(DateTime startDate, DateTime endDate, string value, string componentID = "")
    {
        // componentID is an empty string when the caller omits it.
        _startDate = startDate;
        _endDate = endDate;
        _value = value;
        _componentID = componentID;
    }
    #endregion


    #region json
    /// <summary>
    /// Each object is written with a space after its opening brace and a trailing comma; the
    /// Substring below trims that comma once there is at least one item, giving "[]" for an empty
    /// list.
    /// </summary>
    public static string ToJSON(List<ForceTimerModel> data)
    {
        string json_result = "[";
        foreach (ForceTimerModel json_item in data)
        {
            json_result += "{ \"startDate\":\"" + json_item.StartDate.ToString(CultureInfo.InvariantCulture) +
                           "\",\"endDate\":\"" + json_item.EndDate.ToString(CultureInfo.InvariantCulture) +
                           "\",\"value\":\"" + json_item.Value +
                          "\",\"componentID\":\"" + json_item.ComponentID + "\"},";
        }
        if (data != null && data.Count > 0)
        {
            json_result = json_result.Substring(0, json_result.Length - 1);
        }
        json_result += "]";
        return json_result;
    }

    public static List<ForceTimerModel> FromJSON(string json)
    {
        List<ForceTimerModel> result = new List<ForceTimerModel>();
        try
        {
            if (!string.IsNullOrEmpty(json))
            {
                List<object> json_parser = syvelinJson.ParseAsArray(json);
                if (json_parser != null)
                {

                    foreach (Dictionary<string, object> json_item in json_parser)
                    {
                        // startDate, endDate and value are required; a null entry, or one missing
                        // any of them, is skipped. componentID is optional and defaults to empty.
                        if (json_item != null && json_item.ContainsKey("startDate") && json_item.ContainsKey("endDate") && json_item.ContainsKey("value"))
                        {
                            DateTime startDate = DateTime.MinValue;
                            DateTime endDate = DateTime.MinValue;
                            string value = string.Empty;
                            string compontentID = string.Empty;
                            // Both dates must parse; if either fails, the entry is dropped without
                            // an error, so an endDate of "soon" skips that timer.
                            if (DateTime.TryParse(json_item["startDate"].ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out startDate) &&
                                DateTime.TryParse(json_item["endDate"].ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out endDate))
                            {
                                value = json_item["value"].ToString();
                                compontentID = json_item.ContainsKey("componentID") ? json_item["componentID"].ToString() : string.Empty;
                                result.Add(new ForceTimerModel(startDate, endDate, value, compontentID));
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Logs the message and falls through to return the timers parsed before the failure,
            // such as when a non-object element fails the foreach cast.
            syvelin.Console.WriteLine("Error on parse ForceTimerModel from json: " + ex.Message);
        }
        return result;
    }

    #endregion
}
