using System.Collections.Generic;
using System;
using syvelin;

/// <summary>
/// Ms radio model.
/// </summary>
public class msRadioModel
{
    #region Private members
    private bool _isStreamingURL = false;

    private string _name = string.Empty;
    private string _url = string.Empty;
    private string _iconURL = string.Empty;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="msRadioModel"/> class.
    /// </summary>
    /// <param name="name">Radio name.</param>
    /// <param name="url">Radio URL.</param>
    /// <param name="iconURL">Radio Icon URL.</param>
    /// <param name="isStreamingURL">If set to <c>true</c> is streaming URL. Default value is <c>false</c>.</param>
    public msRadioModel(string name, string url, string iconURL, bool isStreamingURL = false)
    {
        //Set members
        _name = name;
        _url = url;
        _iconURL = iconURL;
        _isStreamingURL = isStreamingURL;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string name
    {
        get { return _name; }
    }

    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <value>The URL.</value>
    public string url
    {
        get { return _url; }
    }

    /// <summary>
    /// Gets the icon URL.
    /// </summary>
    /// <value>The icon URL.</value>
    public string iconURL
    {
        get { return _iconURL; }
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="msRadioModel"/> is streaming URL.
    /// </summary>
    /// <value><c>true</c> if is streaming URL; otherwise, <c>false</c>.</value>
    public bool isStreamingURL
    {
        get { return _isStreamingURL; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// String representing the radio model.
    /// </summary>
    public override string ToString()
    {
        // bool.ToString renders the flag as a quoted True or False, and bool.TryParse in
        // GetRadioModel accepts either.
        return "{\"name\":\"" + _name + "\",\"url\":\"" + _url + "\",\"iconURL\":\"" + _iconURL + "\" , \"isStramingURL\" : \"" + _isStreamingURL + "\"}";
    }

    /// <summary>
    /// Gets the radio model by using service.
    /// </summary>
    /// <returns>The radio model.</returns>
    /// <param name="json">Json.</param>
    public static List<msRadioModel> GetRadioModel(string json)
    {
        List<msRadioModel> returnResult = new List<msRadioModel>();
        // If parsing yields null, the method returns an empty list, never null.
        List<object> json_objects = syvelinJson.ParseAsArray(json);
        if (json_objects != null)
        {
            // Null elements pass the cast and are skipped below. An element that is not an object
            // makes the cast throw, and nothing here catches it.
            foreach (Dictionary<string, object> service in json_objects)
            {
                // All four keys must be present. An entry missing any of them is dropped rather
                // than filled with defaults.
                if (service != null && service.ContainsKey("name") && service.ContainsKey("url") && service.ContainsKey("iconURL") && service.ContainsKey("isStreamingURL"))
                {
                    bool isStreamingURL = false;
                    // TryParse ignores case and sets false on failure, so "TRUE" gives true while
                    // "yes" or "1" gives false.
                    bool.TryParse(service["isStreamingURL"].ToString(), out isStreamingURL);
                    returnResult.Add(new msRadioModel(service["name"].ToString(), service["url"].ToString(), service["iconURL"].ToString(), isStreamingURL));
                }
            }
        }

        return returnResult;
    }
    #endregion
}
