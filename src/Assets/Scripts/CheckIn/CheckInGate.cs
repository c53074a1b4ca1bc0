/*
 * Holds three string values (ID, eve_id, name) and converts them to and from JSON text. The ToJSON
 * overloads build strings by concatenation and emit every value as a JSON string. The
 * ToCheckInGate(s) parsers read the same keys back through syvelinJson, so output from one side
 * can be fed to the other. CheckInZone and CheckInPermission reuse ToJSON(List) and ToCheckInGates
 * for their nested "gates" arrays.
 */
using syvelin;
using System;
using System.Collections.Generic;

public class CheckInGate
{
    #region Atributos
    private string _id = string.Empty;
    private string _eve_id = string.Empty;
    private string _name = string.Empty;
    #endregion
    #region Propiedades
    public string ID { get { return _id; } set { _id = value; } }
    public string eve_id { get { return _eve_id; } set { _eve_id = value; } }
    public string name { get { return _name; } set { _name = value; } }
    #endregion
    #region Constructor
    /// <summary>
    /// ID is not a parameter; the parsers set it afterwards through an object initializer, so it
    /// stays empty unless assigned.
    /// </summary>
    public CheckInGate(string eve_id, string name)
    {
        _eve_id = eve_id;
        _name = name;
    }
    public CheckInGate()
    {
        _name = string.Empty;
    }
    #endregion
    #region Funciones
    public static string ToJSON(List<CheckInGate> gates)
    {
        string json_result = "[";
        // Every object is followed by a comma, which the Substring below trims. With two gates the
        // text "[{...},{...}," becomes "[{...},{...}]"; with none the loop adds nothing and the
        // result is "[]".
        foreach (var json_gate in gates)
        {
            json_result += "{\"id\":\"" + json_gate.ID + "\",\"eve_id\":\"" + json_gate.eve_id + "\",\"name\":\"" + json_gate.name + "\"}" + ",";
        }
        // The Count check keeps the opening bracket from being cut off when the list is empty.
        if (gates.Count > 0)
        {
            json_result = json_result.Substring(0, json_result.Length - 1);
        }
        json_result += "]";
        return json_result;
    }
    public static string ToJSON(CheckInGate gate)
    {
        string json_result = "{";
        json_result += "\"id\":\"" + gate.ID + "\",\"eve_id\":\"" + gate.eve_id + "\",\"name\":\"" + gate.name + "\"";
        json_result += "}";
        return json_result;
    }
    public static List<CheckInGate> ToCheckInGates(string json)
    {
        List<CheckInGate> gates = new List<CheckInGate>();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                // The foreach casts each array element to a dictionary; an element of another type
                // throws, and the catch keeps the gates added before it.
                List<object> listParsed = syvelinJson.ParseAsArray(json);

                if (listParsed != null)
                {
                    foreach (Dictionary<string, object> list_item in listParsed)
                    {
                    string id = string.Empty;
                    string eve_id = string.Empty;
                    string name = string.Empty;

                        // A missing key leaves its field empty rather than failing, so a partial
                        // object still yields a gate.
                        if (list_item.ContainsKey("id"))
                        {
                            id = list_item["id"].ToString();
                        }
                        if (list_item.ContainsKey("eve_id"))
                        {
                            eve_id = list_item["eve_id"].ToString();
                        }
                        if (list_item.ContainsKey("name"))
                        {
                            name = list_item["name"].ToString();
                        }

                        gates.Add(new CheckInGate(eve_id, name) { ID = id });
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        return gates;
    }
    public static CheckInGate ToCheckInGate(string json)
    {
        // This gate is returned unchanged when the text is null, empty or fails to parse, so
        // callers get a gate with empty fields instead of null.
        CheckInGate gate = new CheckInGate();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                Dictionary<string, object> listParsed = syvelinJson.Parse(json);

                if (listParsed != null)
                {
                    string id = string.Empty;
                    string eve_id = string.Empty;
                    string name = string.Empty;

                    if (listParsed.ContainsKey("id"))
                    {
                        id = listParsed["id"].ToString();
                    }
                    if (listParsed.ContainsKey("eve_id"))
                    {
                        eve_id = listParsed["eve_id"].ToString();
                    }
                    if (listParsed.ContainsKey("name"))
                    {
                        name = listParsed["name"].ToString();
                    }

                    gate = new CheckInGate(eve_id, name) { ID = id };
                }
            }
            catch (Exception)
            {

            }
        }
        return gate;
    }
    #endregion
}
