/// <summary>
/// UPnP browse entry type ("item_type" of a UPnPFolderItem): a folder to browse or an item to play.
/// </summary>
public enum EUPnPItemType
{
    Unknown,
    Folder,
    Item
}

/// <summary>
/// UPnP item media type ("item_folder_type" of a UPnPItemModel).
/// </summary>
public enum EUPnPItemFolderType
{
    Other,
    Audio,
    Image,
    Video
}
