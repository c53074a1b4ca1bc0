/*
 * Holds a zone's ID, eve_id, name and list of gates, and converts zones to and from JSON. ToJSON
 * nests CheckInGate.ToJSON(List) for the "gates" member. The parsers rebuild that member by
 * re-serializing the parsed value with fastJSON and passing it to CheckInGate.ToCheckInGates.
 * Parse failures are caught and yield an empty list, or a zone with empty fields.
 */
using System;
using System.Collections.Generic;
using syvelin;

public class CheckInZone
{
    #region Atributos
    private string _id = string.Empty;
    private string _eve_id = string.Empty;
    private string _name = string.Empty;
    private List<CheckInGate> _gates;
    #endregion
    #region Propiedades
    public string ID { get { return _id; } set { _id = value; } }
    public string eve_id { get { return _eve_id; } set { _eve_id = value; } }
    public string name { get { return _name; } set { _name = value; } }
    public List<CheckInGate> gates { get { return _gates; } set { _gates = value; } }
    #endregion
    #region Constructor
    public CheckInZone(string eve_id, string name, List<CheckInGate> gates)
    {
        _eve_id = eve_id;
        _name = name;
        // A null gates argument becomes an empty list, so the gates property is non-null after
        // construction; both ToJSON overloads pass it directly to CheckInGate.ToJSON(List).
        _gates = gates ?? new List<CheckInGate>();
    }
    public CheckInZone()
    {
        _gates = new List<CheckInGate>();
    }
    #endregion
    #region Funciones
    public static string ToJSON(List<CheckInZone> zones)
    {
        string json_result = "[";
        foreach (var json_zone in zones)
        {
            // gates is emitted as a raw nested array, not a quoted string, so a zone with no gates
            // produces "gates":[].
            json_result += "{\"id\":\"" + json_zone.ID + "\",\"eve_id\":\"" + json_zone.eve_id + "\",\"name\":\"" + json_zone.name + "\",\"gates\":" + CheckInGate.ToJSON(json_zone.gates) + "},";
        }
        // Removes the trailing comma after the last zone; with no zones the result is "[]".
        if (zones.Count > 0)
        {
            json_result = json_result.Substring(0, json_result.Length - 1);
        }
        json_result += "]";
        return json_result;
    }
    public static string ToJSON(CheckInZone zone)
    {
        string json_result = "{";
        json_result += "\"id\":\"" + zone.ID + "\",\"eve_id\":\"" + zone.eve_id + "\",\"name\":\"" + zone.name + "\",\"gates\":" + CheckInGate.ToJSON(zone.gates);
        json_result += "}";
        return json_result;
    }
    public static List<CheckInZone> ToCheckInZones(string json)
    {
        List<CheckInZone> zones = new List<CheckInZone>();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                // The foreach casts each element to a dictionary; a non-object element throws, and
                // the catch keeps the zones already added.
                List<object> listParsed = syvelinJson.ParseAsArray(json);

                if (listParsed != null)
                {
                    foreach (Dictionary<string, object> list_item in listParsed)
                    {
                    string id = string.Empty;
                    string eve_id = string.Empty;
                    string name = string.Empty;
                    // Left null when "gates" is missing, and the constructor then substitutes an
                    // empty list.
                    List<CheckInGate> gates = null;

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
                        if (list_item.ContainsKey("gates"))
                        {
                            gates = CheckInGate.ToCheckInGates(fastJSON.JSON.ToJSON(list_item["gates"]));
                        }

                        zones.Add(new CheckInZone(eve_id, name, gates) { ID = id });
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        return zones;
    }
    public static CheckInZone ToCheckInZone(string json)
    {
        // This zone is returned when the text is null or empty, or when parsing throws, so the
        // caller always gets a zone with a non-null gate list.
        CheckInZone zone = new CheckInZone();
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
                    List<CheckInGate> gates = null;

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
                    if (listParsed.ContainsKey("gates"))
                    {
                        gates = CheckInGate.ToCheckInGates(fastJSON.JSON.ToJSON(listParsed["gates"]));
                    }

                    // Fields whose keys were absent stay empty, and ID is set through the
                    // initializer because the constructor does not take it.
                    zone = new CheckInZone(eve_id, name, gates) { ID = id };
                }
            }
            catch (Exception)
            {

            }
        }
        return zone;
    }
    #endregion
}
