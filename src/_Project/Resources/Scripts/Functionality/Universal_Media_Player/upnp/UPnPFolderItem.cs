/*
 * Turns a JSON array of UPnP browse entries into a list of UPnPFolderItem sorted by name.
 * GetFolderItems reads each array element that has all five required keys and maps item_type to
 * EUPnPItemType. It then parses the element's folder_data string as a second, nested JSON object
 * to build a UPnPItemModel with the media metadata. Elements missing a required key are skipped.
 * Elements whose folder_data is empty or lacks a metadata key are still added, but with a null
 * FoldersInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

//Used for Universal Plug 'N' Play  folder item

/// <summary>
/// UPnP folder item.
/// </summary>
public class UPnPFolderItem
{
    #region Private members
    private string _name = string.Empty;
    private string _id = string.Empty;
    private string _parent_id = string.Empty;
    /// <summary>
    /// Null when the entry's folder_data was empty, did not parse to an object, or lacked one of
    /// the seven required metadata keys.
    /// </summary>
    private UPnPItemModel _foldersInfo;
    /// <summary>
    /// Fixed at construction: Type has no setter, unlike the other properties.
    /// </summary>
    private EUPnPItemType _itemType = EUPnPItemType.Unknown;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="UPnPFolderItem"/> class.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="id">Identifier.</param>
    /// <param name="parent_id">Parent_id.</param>
    /// <param name="foldersInfo">Folders info.</param>
    public UPnPFolderItem(string name, string id, string parent_id, EUPnPItemType itemType, UPnPItemModel foldersInfo)
    {
        //Set members
        _name = name;
        _id = id;
        _foldersInfo = foldersInfo;
        _parent_id = parent_id;
        _itemType = itemType;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
        get
        {
            return _name;
        }

        set
        {
            _name = value;
        }
    }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public string Id
    {
        get
        {
            return _id;
        }

        set
        {
            _id = value;
        }
    }

    /// <summary>
    /// Gets or sets the parent identifier.
    /// </summary>
    /// <value>The parent identifier.</value>
    public string Parent_id
    {
        get
        {
            return _parent_id;
        }

        set
        {
            _parent_id = value;
        }
    }

    /// <summary>
    /// Gets or sets the folders info.
    /// </summary>
    /// <value>The folders info.</value>
    public UPnPItemModel FoldersInfo
    {
        get
        {
            return _foldersInfo;
        }

        set
        {
            _foldersInfo = value;
        }
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public EUPnPItemType Type
    {
        get { return _itemType; }
    }
    #endregion

    /// <summary>
    /// Gets the folder items.
    /// </summary>
    /// <returns>The folder items.</returns>
    /// <param name="json">Json.</param>
    public static List<UPnPFolderItem> GetFolderItems(string json)
    {
        // The list starts empty, so null or empty JSON, a top level that is not an array, or an
        // array with no usable elements all return an empty list, never null.
        List<UPnPFolderItem> returnResult = new List<UPnPFolderItem>();
        if (!string.IsNullOrEmpty(json))
        {
            // The `as` cast gives null when the top level is not an array (for example a single
            // object), which skips all parsing.
            List<object> json_objects = fastJSON.JSON.Parse(json) as List<object>;
            if (json_objects != null)
            {
                // The foreach casts every element to Dictionary<string, object>, so each element
                // must be a JSON object; any other element type throws InvalidCastException out of
                // this method.
                foreach (Dictionary<string, object> item in json_objects)
                {
                    // All five keys must be present or the element is dropped without notice;
                    // extra keys are ignored.
                    if (item.ContainsKey("name") && item.ContainsKey("id") && item.ContainsKey("parent_id") && item.ContainsKey("folder_data") && item.ContainsKey("item_type"))
                    {
                        //Folder data
                        UPnPItemModel itemData = null;

                        //Find Item type
                        EUPnPItemType tmpItemType = EUPnPItemType.Unknown;

                        // The match is case-insensitive through ToLower: "Folder" gives Folder,
                        // "ITEM" gives Item, and anything else, such as "container", gives
                        // Unknown.
                        switch (item["item_type"].ToString().ToLower())
                        {
                            case "folder": { tmpItemType = EUPnPItemType.Folder; break; }
                            case "item": { tmpItemType = EUPnPItemType.Item; break; }
                            default: { tmpItemType = EUPnPItemType.Unknown; break; }
                        }

                        //Nested Item
                        if (!string.IsNullOrEmpty(item["folder_data"].ToString()))
                        {
                            // folder_data holds JSON encoded as a string, so it is parsed a second
                            // time; if the result is not an object, the cast gives null and
                            // itemData stays null.
                            var nested_json_object = fastJSON.JSON.Parse(item["folder_data"].ToString()) as Dictionary<string, object>;

                            // All seven metadata keys are required to build the model;
                            // uri_metadata is the only optional one.
                            if (nested_json_object != null && nested_json_object.ContainsKey("item_folder_type") && nested_json_object.ContainsKey("artist")
                                && nested_json_object.ContainsKey("genre") && nested_json_object.ContainsKey("album") && nested_json_object.ContainsKey("duration")
                                && nested_json_object.ContainsKey("item_uri") && nested_json_object.ContainsKey("album_art_uri"))
                            {
                                // The title comes from the outer entry's name, and the creator is
                                // always empty because no key supplies it.
                                string tmpName = item["name"].ToString();
                                string tmpCreator = string.Empty;
                                string tmpArtist = nested_json_object["artist"].ToString();
                                string tmpGenre = nested_json_object["genre"].ToString();
                                string tmpAlbum = nested_json_object["album"].ToString();
                                string tmpDuration = nested_json_object["duration"].ToString();
                                string tmpItemURL = nested_json_object["item_uri"].ToString();
                                string tmpImageUrl = nested_json_object["album_art_uri"].ToString();
                                string tmpUriMetadata = string.Empty;
                                if (nested_json_object.ContainsKey("uri_metadata"))
                                {
                                    // When uri_metadata is present, it is Base64-decoded before
                                    // being stored; when it is absent, the metadata stays an empty
                                    // string.
                                    tmpUriMetadata = LogicDataTunnelProtocol.DecodeBase64(nested_json_object["uri_metadata"].ToString());
                                }


                                //Find Folder Item type
                                EUPnPItemFolderType tmpFolderItemType = EUPnPItemFolderType.Other;

                                // Case-insensitive as above; any value other than audio, image or
                                // video maps to Other.
                                switch (nested_json_object["item_folder_type"].ToString().ToLower())
                                {
                                    case "audio": { tmpFolderItemType = EUPnPItemFolderType.Audio; break; }
                                    case "image": { tmpFolderItemType = EUPnPItemFolderType.Image; break; }
                                    case "video": { tmpFolderItemType = EUPnPItemFolderType.Video; break; }
                                    default: { tmpFolderItemType = EUPnPItemFolderType.Other; break; }
                                }


                                // The arguments are positional and must follow the constructor's
                                // order: title, creator, artist, genre, album, duration, item URL,
                                // image URL, folder type and URI metadata.
                                itemData = new UPnPItemModel(tmpName, tmpCreator, tmpArtist, tmpGenre, tmpAlbum, tmpDuration, tmpItemURL, tmpImageUrl, tmpFolderItemType, tmpUriMetadata);
                            }
                        }

                        // The entry is added whether or not itemData was built, so callers must
                        // handle a null FoldersInfo.
                        returnResult.Add(new UPnPFolderItem(item["name"].ToString(), item["id"].ToString(), item["parent_id"].ToString(), tmpItemType, itemData));
                    }
                }
            }
        }

        // OrderBy is a stable sort using the default culture-aware string comparison, so
        // "Beta","Alpha" becomes "Alpha","Beta", and entries with equal names keep their JSON
        // order.
        returnResult = returnResult.OrderBy(x => x.Name).ToList();

        return returnResult;
    }
}
