/// <summary>
/// Media service type (msServiceModel): the "type" of a service in the UPnP plugin's services list.
/// </summary>
public enum msEServiceType
{
    Unknown,
    DropBox,
    Drive,
    OneDrive,
    SoundCloud,
    Radio
}
