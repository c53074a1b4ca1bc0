/*
 * Holds a set of application settings as plain strings, with each property reading and writing its
 * own backing field and doing no parsing, validation or change notification. Every field starts as
 * the empty string, so a fresh instance returns "" rather than null until a caller assigns null.
 * Numeric and on/off values such as the port or the screen and background flags stay as text, and
 * turning them into numbers or booleans is left to whoever reads them.
 */
using UnityEngine;


class customAppSettings
{
	private string _name = string.Empty;
	private string _ip = string.Empty;
	private string _port = string.Empty;
	private string _user = string.Empty;
	private string _password = string.Empty;
	private string _forcescreenalwayson = string.Empty;
	private string _logoutwheninbackground = string.Empty;
	private string _useeffect = string.Empty;
	private string _powerconsumption = string.Empty;
	private string _displaysize = string.Empty;
	private string _arabic = string.Empty;
	private string _useAutoResolveIP = string.Empty;
	private string _screenOrientation = string.Empty;

	public customAppSettings()
	{

	}

	public string name
	{
		get { return _name; }
		set { _name = value; }
	}

	public string ip
	{
		get { return _ip; }
		set { _ip = value; }
	}

	public string port
	{
		get { return _port; }
		set { _port = value; }
	}

	public string user
	{
		get { return _user; }
		set { _user = value; }
	}

	public string password
	{
		get { return _password; }
		set { _password = value; }
	}


	public string forceScreenAlwayson
	{
		get { return _forcescreenalwayson; }
		set { _forcescreenalwayson = value; }
	}

	public string logoutWhenInBackground
	{
		get { return _logoutwheninbackground; }
		set { _logoutwheninbackground = value; }
	}

	public string useEffect
	{
		get { return _useeffect; }
		set { _useeffect = value; }
	}

	public string powerConsumption
	{
		get { return _powerconsumption; }
		set { _powerconsumption = value; }
	}

	public string displaySize
	{
		get { return _displaysize; }
		set { _displaysize = value; }
	}

	public string arabic
	{
		get { return _arabic; }
		set { _arabic = value; }
	}

	public string useAutoResolveIP
	{
		get { return _useAutoResolveIP; }
		set { _useAutoResolveIP = value; }
	}

	/// <summary>
	/// The public name differs from the backing field: displayOrientation reads and writes
	/// _screenOrientation.
	/// </summary>
	public string displayOrientation
	{
		get { return _screenOrientation; }
		set { _screenOrientation = value; }
	}
}
