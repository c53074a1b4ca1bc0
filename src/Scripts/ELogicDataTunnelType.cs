// The logic plugin a tunnel message is for, and whether it asks or answers. Each name in lower
// case is the message's "plugin" and "command" (LogicDataTunnelProtocol.ToString).
public enum ELogicDataTunnelPluginType
{
	Unknown,
	UPnP,
	GoTo,
	Message,
	Form,
	Alexa,
	Onvif,
	Bot,
	PowerMeter,
	RGBLight,
	ForceTimer,
	Timer,
	CheckIn,
	TimerCalendar
}

public enum ELogicDataTunnelCommandType
{
	Unknown,
	Request,
	Response
}
