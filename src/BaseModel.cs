/// <summary>
/// Empty base type shared by the keypad and list-view models, and the type of
/// MultimediaDeviceModel's More slot.
/// </summary>
public class BaseModel
{
    public BaseModel()
    {
    }
}
