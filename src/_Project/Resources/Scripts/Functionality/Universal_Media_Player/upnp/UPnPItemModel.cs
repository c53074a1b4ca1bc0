using System;

//Used for Universal Plug 'N' Play  item model

/// <summary>
/// UPnP item model.
/// </summary>
public class UPnPItemModel
{
    #region Private members
    /// <summary>
    /// Fields are set only by the constructor and have no setters, so an instance never changes
    /// after creation. Every constructor parameter has a default, so new UPnPItemModel() is an
    /// empty model of type Other.
    /// </summary>
    private string _title = string.Empty;
    private string _creator = string.Empty;
    private string _artist = string.Empty;
    private string _genre = string.Empty;
    private string _albumName = string.Empty;
    /// <summary>
    /// Duration is kept as the raw text, not parsed into a TimeSpan.
    /// </summary>
    private string _duration = string.Empty;
    private string _itemURL = string.Empty;
    private string _imageUrl = string.Empty;
    /// <summary>
    /// When built by GetFolderItems, this holds the already decoded uri_metadata text.
    /// </summary>
    private string _uriMetadata = string.Empty;
    private EUPnPItemFolderType _type = EUPnPItemFolderType.Other;
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="UPnPItemModel"/> class.
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="creator">Creator.</param>
    /// <param name="artist">Artist.</param>
    /// <param name="genre">Genre.</param>
    /// <param name="albumName">Album name.</param>
    /// <param name="duration">Duration.</param>
    /// <param name="itemURL">Item URL.</param>
    /// <param name="imageUrl">Image URL.</param>
    /// <param name="type">Type.</param>
    /// <param name="uriMetadata">URI metadata.</param>
    public UPnPItemModel(string title = "", string creator = "", string artist = "", string genre = "", string albumName = "", string duration = "", string itemURL = "", string imageUrl = "", EUPnPItemFolderType type = EUPnPItemFolderType.Other, string uriMetadata = "")
    {
        //Set members
        _title = title;
        _creator = creator;
        _artist = artist;
        _genre = genre;
        _albumName = albumName;
        _duration = duration;
        _itemURL = itemURL;
        _imageUrl = imageUrl;
        // type comes before uriMetadata in the parameter list. Positional callers such as
        // GetFolderItems must keep that order.
        _type = type;
        _uriMetadata = uriMetadata;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
        get { return _title; }
    }

    /// <summary>
    /// Gets the creator.
    /// </summary>
    /// <value>The creator.</value>
    public string Creator
    {
        get { return _creator; }
    }

    /// <summary>
    /// Gets the artist.
    /// </summary>
    /// <value>The artist.</value>
    public string Artist
    {
        get { return _artist; }
    }

    /// <summary>
    /// Gets the genre.
    /// </summary>
    /// <value>The genre.</value>
    public string Genre
    {
        get { return _genre; }
    }

    /// <summary>
    /// Gets the name of the album.
    /// </summary>
    /// <value>The name of the album.</value>
    public string AlbumName
    {
        get { return _albumName; }
    }

    /// <summary>
    /// Gets the duration.
    /// </summary>
    /// <value>The duration.</value>
    public string Duration
    {
        get { return _duration; }
    }

    /// <summary>
    /// Gets the item URL.
    /// </summary>
    /// <value>The item URL.</value>
    public string ItemURL
    {
        get { return _itemURL; }
    }

    /// <summary>
    /// Gets the image URL.
    /// </summary>
    /// <value>The image URL.</value>
    public string ImageUrl
    {
        get { return _imageUrl; }
    }

    /// <summary>
    /// Gets the URI metadata.
    /// </summary>
    /// <value>The URI metadata.</value>
    public string UriMetadata
    {
        get { return _uriMetadata; }
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>The type.</value>
    public EUPnPItemFolderType Type
    {
        get { return _type; }
    }

    #endregion

    /// <summary>
    /// String representing a folder.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
