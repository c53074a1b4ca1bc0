/*
 * Holds one check-in user's contact fields and access codes, and converts them to and from JSON
 * text. ToJSON writes the object by hand and passes every string through EscapeJson. Both parsing
 * entry points let syvelinJson read the text, then fill fresh instances through the private
 * dictionary overload. Parsing never throws to the caller: empty text or any exception gives an
 * empty list or a default user.
 */
using syvelin;
using System;
using System.Collections.Generic;

public class CheckInUser
{
    #region Atributos
    private string _id = string.Empty;
    private string _name = string.Empty;
    private string _surname = string.Empty;
    private string _phone = string.Empty;
    private string _email = string.Empty;
    /// <summary>
    /// Null only if a constructor argument or the setter supplies null. The parameterless
    /// constructor starts it empty, and the dictionary parser relies on that when it appends codes.
    /// </summary>
    private List<string> _accessCodes;
    #endregion
    #region Propiedades
    public string ID { get { return _id; } set { _id = value; } }
    public string name { get { return _name; } set { _name = value; } }
    public string surname { get { return _surname; } set { _surname = value; } }
    public string phone { get { return _phone; } set { _phone = value; } }
    public string email { get { return _email; } set { _email = value; } }
    public List<string> accessCodes { get { return _accessCodes; } set { _accessCodes = value; } }
    #endregion
    #region Constructor
    /// <summary>
    /// ID is not a parameter and stays empty. The list reference is kept as given, so later changes
    /// the caller makes to that list show here.
    /// </summary>
    public CheckInUser(string name, string surname, string phone, string email, List<string> accessCodes)
    {
        _name = name;
        _surname = surname;
        _phone = phone;
        _email = email;
        _accessCodes = accessCodes;
    }
    public CheckInUser()
    {
        _accessCodes = new List<string>();
    }
    #endregion
    #region Funciones
    /// <summary>
    /// Example: ID "7", name "Ann", other strings empty and codes x and y give
    /// {"id":"7","name":"Ann","surname":"","phone":"","email":"","accessCodes":["x","y"]}. A null
    /// code list gives an empty array, and a comma precedes every code after the first. The user
    /// itself must not be null.
    /// </summary>
    public static string ToJSON(CheckInUser user)
    {
        string json_result = "{";
        json_result += "\"id\":\"" + EscapeJson(user.ID) + "\",\"name\":\"" + EscapeJson(user.name) + "\",\"surname\":\"" + EscapeJson(user.surname) +
                        "\",\"phone\":\"" + EscapeJson(user.phone) + "\",\"email\":\"" + EscapeJson(user.email) + "\",\"accessCodes\":[";
        if (user.accessCodes != null)
        {
            for (int i = 0; i < user.accessCodes.Count; i++)
            {
                json_result += (i > 0 ? "," : "") + "\"" + EscapeJson(user.accessCodes[i]) + "\"";
            }
        }
        json_result += "]}";
        return json_result;
    }
    private static string EscapeJson(string value)
    {
        if (value == null) return string.Empty;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in value)
        {
            if (c == '"') sb.Append("\\\"");
            else if (c == '\\') sb.Append("\\\\");
            else if (c < ' ') sb.Append("\\u" + ((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.ToString();
    }
    /// <summary>
    /// The foreach casts each array element to a dictionary. An element that is not an object
    /// throws; the catch then returns the users already read and drops the rest. Null or empty text
    /// returns an empty list.
    /// </summary>
    public static List<CheckInUser> ToCheckInUsers(string json)
    {
        List<CheckInUser> users = new List<CheckInUser>();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                List<object> listParsed = syvelinJson.ParseAsArray(json);

                if (listParsed != null)
                {
                    foreach (Dictionary<string, object> list_item in listParsed)
                    {
                        users.Add(ToCheckInUser(list_item));
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        return users;
    }
    /// <summary>
    /// Failure returns a default user with empty strings and an empty code list, which looks the
    /// same as the result of parsing an empty object.
    /// </summary>
    public static CheckInUser ToCheckInUser(string json)
    {
        CheckInUser user = new CheckInUser();
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                Dictionary<string, object> listParsed = syvelinJson.Parse(json);

                if (listParsed != null)
                {
                    user = ToCheckInUser(listParsed);
                }
            }
            catch (Exception)
            {

            }
        }
        return user;
    }
    /// <summary>
    /// Missing keys keep their defaults. A key whose value is null makes ToString throw, and both
    /// public callers catch that.
    /// </summary>
    private static CheckInUser ToCheckInUser(Dictionary<string, object> item)
    {
        CheckInUser user = new CheckInUser();
        if (item.ContainsKey("id"))
        {
            user.ID = item["id"].ToString();
        }
        if (item.ContainsKey("name"))
        {
            user.name = item["name"].ToString();
        }
        if (item.ContainsKey("surname"))
        {
            user.surname = item["surname"].ToString();
        }
        if (item.ContainsKey("phone"))
        {
            user.phone = item["phone"].ToString();
        }
        if (item.ContainsKey("email"))
        {
            user.email = item["email"].ToString();
        }
        if (item.ContainsKey("accessCodes"))
        {
            foreach (object code in syvelinJson.GetArray(item["accessCodes"]))
            {
                user.accessCodes.Add(code.ToString());
            }
        }
        return user;
    }
    #endregion
}
