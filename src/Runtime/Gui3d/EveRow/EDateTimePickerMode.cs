// What the date-time picker asks for: a date and a time (Date / Time pages), only one of them,
// or a time offset (hours and minutes, not a time of day).
public enum EDateTimePickerMode
{
    Date,
    Time,
    OnlyDate,
    OnlyTime,
    OnlyTimeOffset
}
