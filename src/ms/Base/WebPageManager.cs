using UnityEngine;

public delegate void WebPageManagerEvent();
public delegate void WebPageManagerMessageEvent(UniWebViewMessage message);

// The app's web page: a UniWebView on the child "webView" that loads an address, shows and hides
// the page and hands on the messages of the schemes added; it tells when the screen changed and
// each frame (onUpdate).
public class WebPageManager : MonoBehaviour
{
	UniWebView _webView;
	int _screenWidth;
	int _screenHeight;

	public event WebPageManagerMessageEvent onMessageFromWeb;
	public event WebPageManagerEvent onScreenChange;
	public event WebPageManagerEvent onUpdate;

	void Awake()
	{
		GameObject view = new GameObject("webView");
		view.transform.parent = transform;
		_webView = view.AddComponent<UniWebView>();
		_webView.OnReceivedMessage += (UniWebView sender, UniWebViewMessage message) =>
		{
			if (onMessageFromWeb != null)
				onMessageFromWeb(message);
		};
		_screenWidth = Screen.width;
		_screenHeight = Screen.height;
	}

	public void AddScheme(string scheme)
	{
		_webView.AddUrlScheme(scheme);
	}

	public void SetInsets(UniWebViewEdgeInsets insets)
	{
		_webView.insets = insets;
	}

	public void Load(string url, Color backgroundColor, bool show)
	{
		_webView.backgroundColor = backgroundColor;
		_webView.Load(url);
		if (show)
			_webView.Show();
	}

	public void Hide()
	{
		_webView.Hide();
	}

	void Update()
	{
		if (Screen.width != _screenWidth || Screen.height != _screenHeight)
		{
			_screenWidth = Screen.width;
			_screenHeight = Screen.height;
			if (onScreenChange != null)
				onScreenChange();
		}
		if (onUpdate != null)
			onUpdate();
	}
}
