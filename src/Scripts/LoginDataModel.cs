/*
 * Holds one saved login entry, with display colours and an optional picture, behind plain get/set
 * properties with no validation. Its only logic is converting the entry into a syvelinAccount.
 */
using syvelin;
using UnityEngine;

public class LoginDataModel {
	#region PRIVATE VARIABLES

	private string _name = string.Empty;
	private string _host = string.Empty;
	private string _password = string.Empty;
	private string _username = string.Empty;
	/// <summary>
	/// Color.white is converted implicitly to Color32, giving (255,255,255,255).
	/// </summary>
	private Color32 _imageColor = Color.white;
	private Color32 _textColor = Color.white;
	private Texture2D _image;
	private bool _isFavorite;

	#endregion

	#region CONTRUCTORS

	public LoginDataModel(string name, string host, string password, string username, Color32 imageColor, Color32 textColor, Texture2D image, bool isFavorite) {
		_name = name;
		_host = host;
		_password = password;
		_username = username;
		_imageColor = imageColor;
		_textColor = textColor;
		_image = image;
		_isFavorite = isFavorite;
	}

	#endregion

	#region PUBLIC PROPERTIES

	public string name {
		get { return _name; }
		set { _name = value; }
	}

	public string host {
		get { return _host; }
		set { _host = value; }
	}

	public string password {
		get { return _password; }
		set { _password = value; }
	}

	public string username {
		get { return _username; }
		set { _username = value; }
	}

	public Color32 imageColor {
		get { return _imageColor; }
		set { _imageColor = value; }
	}

	public Color32 textColor {
		get { return _textColor; }
		set { _textColor = value; }
	}

	public Texture2D image {
		get { return _image; }
		set { _image = value; }
	}

	public bool isFavorite {
		get { return _isFavorite; }
		set { _isFavorite = value; }
	}
	#endregion

	#region CONVERT METHODS

	/// <summary>
	/// Builds a new account on each call. username goes to account.user, and imageColor and
	/// textColor go to account.color and account.colorName as hex strings from ColorToHex. The
	/// texture is encoded as PNG bytes, which Unity only allows for readable textures, and having
	/// no image gives a null byte array.
	/// </summary>
	public syvelinAccount ConvertTo_syvelinAccount() {
		syvelinAccount account = new syvelinAccount();

		account.name = _name;
		account.host = _host;
		account.password = _password;
		account.user = _username;
		account.color = syvelinMathUtility.ColorToHex(_imageColor);
		account.colorName = syvelinMathUtility.ColorToHex(_textColor);

		if (_image != null) {
			account.image = _image.EncodeToPNG();
		} else {
			account.image = null;
		}

		account.isFavorite = _isFavorite;
		return account;
	}

	#endregion
}
