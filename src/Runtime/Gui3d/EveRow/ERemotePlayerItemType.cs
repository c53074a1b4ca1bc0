// What a row of the remote player's browse list is: a UPnP server, a folder, a file, a service or radio.
public enum ERemotePlayerItemType
{
    Device,
    Folder,
    File,
    Service,
    Unknown
}
