using System.Collections.Generic;
using System;
using syvelin;

/// <summary>
/// Media server service model.
/// </summary>
public class msServiceModel
{
    #region Private members
    private string _serviceName = string.Empty;

    private string _iconURL = string.Empty;

    private msEServiceType _serviceType = msEServiceType.Unknown;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="msServiceModel"/> class.
    /// </summary>
    /// <param name="serviceName">Service name.</param>
    /// <param name="serviceType">Service type.</param>
    /// <param name="iconURL">Icon URL.</param>
    public msServiceModel(string serviceName, msEServiceType serviceType, string iconURL = "")
    {
        //Set members
        _serviceName = serviceName;
        _serviceType = serviceType;
        // iconURL is empty when the constructor is called without it.
        _iconURL = iconURL;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the service name.
    /// </summary>
    /// <value>The name of the service.</value>
    public string serviceName
    {
        get { return _serviceName; }
    }

    /// <summary>
    /// Gets the icon URL.
    /// </summary>
    /// <value>The icon URL.</value>
    public string iconURL
    {
        get
        {
            return _iconURL;
        }
    }

    /// <summary>
    /// Gets the type of the service.
    /// </summary>
    /// <value>The type of the service.</value>
    public msEServiceType serviceType
    {
        get { return _serviceType; }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// String representing the service model.
    /// </summary>
    public override string ToString()
    {
        // The type is lower-cased, e.g. OneDrive becomes "onedrive". This matches the case labels
        // in GetServiceModel, so every type parses back to itself.
        return "{\"name\":\"" + _serviceName + "\",\"type\":\"" + _serviceType.ToString().ToLower() + "\",\"iconURL\":\"" + _iconURL + "\"}";
    }

    /// <summary>
    /// Gets the service model by using service.
    /// </summary>
    /// <returns>The service model.</returns>
    /// <param name="json">Json.</param>
    public static List<msServiceModel> GetServiceModel(string json)
    {
        List<msServiceModel> returnResult = new List<msServiceModel>();
        // If parsing yields null, the method returns an empty list, never null.
        List<object> json_objects = syvelinJson.ParseAsArray(json);
        if (json_objects != null)
        {
            // Null elements pass the cast and are skipped below. An element that is not an object
            // makes the cast throw, and nothing here catches it.
            foreach (Dictionary<string, object> service in json_objects)
            {
                // Entries lacking name, type or iconURL are dropped, while an unrecognised type is
                // still kept.
                if (service != null && service.ContainsKey("name") && service.ContainsKey("type") && service.ContainsKey("iconURL"))
                {
                    //Find type
                    msEServiceType tmpType = msEServiceType.Unknown;

                    // Lower-casing first makes matching case-insensitive, so "DropBox" and
                    // "dropbox" both map to DropBox. Any other value becomes Unknown.
                    switch (service["type"].ToString().ToLower())
                    {
                        case "dropbox": { tmpType = msEServiceType.DropBox; break; }
                        case "drive": { tmpType = msEServiceType.Drive; break; }
                        case "onedrive": { tmpType = msEServiceType.OneDrive; break; }
                        case "soundcloud": { tmpType = msEServiceType.SoundCloud; break; }
                        case "radio": { tmpType = msEServiceType.Radio; break; }
                        default: { tmpType = msEServiceType.Unknown; break; }
                    }

                    returnResult.Add(new msServiceModel(service["name"].ToString(), tmpType, service["iconURL"].ToString()));
                }
            }
        }

        return returnResult;
    }
    #endregion
}
