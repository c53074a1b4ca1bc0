// The shutter row's values, as the Shutter node's EShutterValue.
public enum ShutterValue
{
    SHUTTER_VALUE_CLOSE = 1,
    SHUTTER_VALUE_STOP,
    SHUTTER_VALUE_OPEN
}
