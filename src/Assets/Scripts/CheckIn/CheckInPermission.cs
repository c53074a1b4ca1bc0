/*
 * Holds a permission: a CheckInUser, a start and end time, an integer day mask, a daily-interval
 * flag and a list of gates, with JSON conversion in both directions. Serialization nests
 * CheckInUser.ToJSON and CheckInGate.ToJSON(List) inside hand-built text. Parsing reads the same
 * keys with syvelinJson, turns the nested "user" and "gates" values back into text with fastJSON,
 * and hands that text to the parsers of those types. Dates are written in the invariant "g" format
 * and read back with the invariant culture, so both sides agree on the layout whatever the device
 * locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using syvelin;

public class CheckInPermission
{
    #region Atributos
    private string _id = string.Empty;
    private CheckInUser _user;
    private DateTime _start = DateTime.MinValue;
    private DateTime _end = DateTime.MinValue;
    private int _dayMask;
    private List<CheckInGate> _gates;
    private Boolean _isDailyInterval;
    #endregion
    #region Propiedades
    public string ID { get { return _id; } set { _id = value; } }
    public CheckInUser User { get { return _user; } set { _user = value; } }
    public DateTime Start { get { return _start; } set { _start = value; } }
    public DateTime End { get { return _end; } set { _end = value; } }
    public int DayMask { get { return _dayMask; } set { _dayMask = value; } }
    public List<CheckInGate> Gates { get { return _gates; } set { _gates = value; } }
    public Boolean isDailyInterval { get { return _isDailyInterval; } set { _isDailyInterval = value; } }
    #endregion
    #region Constructor
    /// <summary>
    /// A null gates argument becomes a new list, so Gates is non-null after either constructor;
    /// ToJSON passes it straight to CheckInGate.ToJSON(List), which enumerates it.
    /// </summary>
    public CheckInPermission(CheckInUser user, DateTime start, DateTime end, int dayMask, bool isDailyInterval, List<CheckInGate> gates)
    {
        _user = user;
        _start = start;
        _end = end;
        _dayMask = dayMask;
        _isDailyInterval = isDailyInterval;
        _gates = gates ?? new List<CheckInGate>();
    }

    /// <summary>
    /// Start and End stay at DateTime.MinValue and DayMask at 0 unless set; the parsers return this
    /// shape when nothing can be read.
    /// </summary>
    public CheckInPermission()
    {
        _gates = new List<CheckInGate>();
    }
    #endregion
    #region Funciones
    #region JSON
    public static string ToJSON(List<CheckInPermission> permissions)
    {
        string json_result = "[";
        foreach (CheckInPermission json_permission in permissions)
        {
            // dayMask and isDailyInterval are written as quoted strings, for example "5" and
            // "True". The parsers call int.Parse and bool.Parse on that text, and bool.Parse
            // accepts "True" regardless of case, so the round trip holds.
            json_result += "{\"id\":\"" + json_permission.ID + "\"" + ",\"user\":" + CheckInUser.ToJSON(json_permission.User) +
                            ",\"start\":\"" + json_permission.Start.ToString("g", CultureInfo.InvariantCulture) +
                            "\",\"end\":\"" + json_permission.End.ToString("g", CultureInfo.InvariantCulture) +
                            "\",\"dayMask\":\"" + json_permission.DayMask + "\",\"isDailyInterval\":\"" + json_permission.isDailyInterval +
                            "\",\"gates\":" + CheckInGate.ToJSON(json_permission.Gates) +
                            "},";
        }
        // Trims the comma left after the last object; an empty list yields "[]".
        if (permissions.Count > 0)
        {
            json_result = json_result.Substring(0, json_result.Length - 1);
        }
        json_result += "]";
        return json_result;
    }
    public static string ToJSON(CheckInPermission permission)
    {
        string json_result = "{";
        json_result += "\"id\":\"" + permission.ID + "\"" + ",\"user\":" + CheckInUser.ToJSON(permission.User) +
                        ",\"start\":\"" + permission.Start.ToString("g", CultureInfo.InvariantCulture) +
                        "\",\"end\":\"" + permission.End.ToString("g", CultureInfo.InvariantCulture) +
                        "\",\"dayMask\":\"" + permission.DayMask + "\",\"isDailyInterval\":\"" + permission.isDailyInterval +
                        "\",\"gates\":" + CheckInGate.ToJSON(permission.Gates);
        json_result += "}";
        return json_result;
    }
    public static List<CheckInPermission> ToCheckInPermissions(string json)
    {
        List<CheckInPermission> permissions = new List<CheckInPermission>();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                // The foreach casts each element to a dictionary; any element that is not an
                // object throws and ends the loop through the catch, keeping the permissions
                // already added.
                List<object> listParsed = syvelinJson.ParseAsArray(json);

                if (listParsed != null)
                {
                    foreach (Dictionary<string, object> list_item in listParsed)
                    {
                    string id = string.Empty;
                    CheckInUser user = null;
                    DateTime start = DateTime.MinValue;
                    DateTime end = DateTime.MinValue;
                    int dayMask = 0;
                    bool daily = false;
                    // Left null when the key is absent, and the constructor then replaces it with
                    // an empty list.
                    List<CheckInGate> gates = null;

                        if (list_item.ContainsKey("id"))
                        {
                            id = list_item["id"].ToString();
                        }
                        if (list_item.ContainsKey("user"))
                        {
                            // The nested value arrives already parsed, so it is serialized back to
                            // text with fastJSON before CheckInUser.ToCheckInUser reads it.
                            user = CheckInUser.ToCheckInUser(fastJSON.JSON.ToJSON(list_item["user"]));
                        }
                        if (list_item.ContainsKey("start"))
                        {
                            // A start text that DateTime.Parse rejects throws, which abandons this
                            // item and every later one through the catch.
                            start = DateTime.Parse(list_item["start"].ToString(), CultureInfo.InvariantCulture);
                        }
                        if (list_item.ContainsKey("end"))
                        {
                            end = DateTime.Parse(list_item["end"].ToString(), CultureInfo.InvariantCulture);
                        }
                        if (list_item.ContainsKey("dayMask"))
                        {
                            dayMask = int.Parse(list_item["dayMask"].ToString());
                        }
                        if (list_item.ContainsKey("isDailyInterval"))
                        {
                            daily = bool.Parse(list_item["isDailyInterval"].ToString());
                        }
                        if (list_item.ContainsKey("gates"))
                        {
                            // The gates array is turned back into text and read by
                            // CheckInGate.ToCheckInGates, which catches its own parse failures and
                            // returns whatever gates it has read.
                            gates = CheckInGate.ToCheckInGates(fastJSON.JSON.ToJSON(list_item["gates"]));
                        }
                        permissions.Add(new CheckInPermission(user, start, end, dayMask, daily, gates) {  ID = id });
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        return permissions;
    }
    public static CheckInPermission ToCheckInPermission(string json)
    {
        // This permission is returned unchanged when the text is null or empty, or when any field
        // throws, because the replacement below is assigned only after every field has been read.
        CheckInPermission permission = new CheckInPermission();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                Dictionary<string, object> listParsed = syvelinJson.Parse(json);

                if (listParsed != null)
                {
                    string id = string.Empty;
                    CheckInUser user = null;
                    DateTime start = DateTime.MinValue;
                    DateTime end = DateTime.MinValue;
                    int dayMask = 0;
                    bool daily = false;
                    List<CheckInGate> gates = null;

                    if (listParsed.ContainsKey("id"))
                    {
                        id = listParsed["id"].ToString();
                    }
                    if (listParsed.ContainsKey("user"))
                    {
                        user = CheckInUser.ToCheckInUser(fastJSON.JSON.ToJSON(listParsed["user"]));
                    }
                    if (listParsed.ContainsKey("start"))
                    {
                        start = DateTime.Parse(listParsed["start"].ToString(), CultureInfo.InvariantCulture);
                    }
                    if (listParsed.ContainsKey("end"))
                    {
                        end = DateTime.Parse(listParsed["end"].ToString(), CultureInfo.InvariantCulture);
                    }
                    if (listParsed.ContainsKey("dayMask"))
                    {
                        dayMask = int.Parse(listParsed["dayMask"].ToString());
                    }
                    if (listParsed.ContainsKey("isDailyInterval"))
                    {
                        daily = bool.Parse(listParsed["isDailyInterval"].ToString());
                    }
                    if (listParsed.ContainsKey("gates"))
                    {
                        gates = CheckInGate.ToCheckInGates(fastJSON.JSON.ToJSON(listParsed["gates"]));
                    }
                    permission = new CheckInPermission(user, start, end, dayMask, daily, gates) { ID = id };
                }
            }
            catch (Exception)
            {

            }
        }
        return permission;
    }
    #endregion
    #endregion
}
