namespace syvelin
{
	// An Eve account of the login page: the server's host, the user, its password and how its row looks.
	public interface syvelinIAccount
	{
		string name { get; }
		string host { get; }
		string user { get; }
		string password { get; }
		string color { get; }
		string colorName { get; }
		byte[] image { get; }
		bool isFavorite { get; }
		string license { get; }
	}

	public class syvelinAccount : syvelinIAccount
	{
		// the colours of a new account's picture and title (hex RRGGBBAA)
		public const string COLOR = "2E7DB2FF";
		public const string COLORNAME = "FFFFFFFF";

		public string name { get; set; }
		public string host { get; set; }
		public string user { get; set; }
		public string password { get; set; }
		public string color { get; set; }
		public string colorName { get; set; }
		public byte[] image { get; set; }
		public bool isFavorite { get; set; }
		public string license { get; set; }
	}
}
