// Stand-in for the UniWebView plugin's UniWebView component: it draws nothing. Load fetches the
// page over HTTP and writes its title and text to standard output as a person reads them; the
// view's GameObject reads the title, and each link of the page is a child GameObject named by
// the link's text, which a tap follows. An address of a scheme added by AddUrlScheme raises
// OnReceivedMessage instead of loading. Show and Hide make the view's GameObject (in)active.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

	static readonly HttpClient _http = new HttpClient();
	readonly List<string> _schemes = new List<string>();
	readonly Dictionary<GameObject, string> _links = new Dictionary<GameObject, string>();
	int _loads;

	public event ReceivedMessageDelegate OnReceivedMessage;
	public string url;
	public UniWebViewEdgeInsets insets;
	public Color backgroundColor = Color.white;

	public void AddUrlScheme(string scheme)
	{
		if (!_schemes.Contains(scheme.ToLower()))
			_schemes.Add(scheme.ToLower());
	}

	public void Show() { gameObject.SetActive(true); }
	public void Hide() { gameObject.SetActive(false); }

	// the page comes on the frame after it is fetched; an older page still on its way is dropped
	public void Load(string address)
	{
		UniWebViewMessage message = new UniWebViewMessage(address);
		if (_schemes.Contains(message.scheme.ToLower()))
		{
			if (OnReceivedMessage != null)
				OnReceivedMessage(this, message);
			return;
		}
		url = address;
		int load = ++_loads;
		SynchronizationContext context = SynchronizationContext.Current;
		Task<string> page;
		try { page = _http.GetStringAsync(address); }
		catch (Exception e) { page = Task.FromException<string>(e); }
		page.ContinueWith(t =>
		{
			SendOrPostCallback done = s => { if (load == _loads && this != null) show(address, t); };
			if (context != null) context.Post(done, null);
			else done(null);
		});
	}

	void show(string address, Task<string> page)
	{
		foreach (GameObject link in _links.Keys)
		{
			link.SetActive(false);
			Destroy(link);
		}
		_links.Clear();
		TextMesh title = gameObject.GetComponent<TextMesh>() ?? gameObject.AddComponent<TextMesh>();
		if (page.IsFaulted)
		{
			title.text = string.Empty;
			Debug.Log("UniWebView: " + address + " cannot be loaded: " + page.Exception.GetBaseException().Message);
			return;
		}
		string html = Regex.Replace(page.Result, "<(script|style)[^>]*>.*?</\\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
		Match m = Regex.Match(html, "<title[^>]*>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		title.text = m.Success ? text(m.Groups[1].Value) : string.Empty;
		html = Regex.Replace(html, "<head[^>]*>.*?</head>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
		Debug.Log("UniWebView: " + address + "\n" + title.text + "\n" + text(Regex.Replace(html, "<(br|p|div|h\\d|li|tr)\\b", "\n$0", RegexOptions.IgnoreCase)));
		foreach (Match a in Regex.Matches(html, "<a\\b[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
		{
			string href = WebUtility.HtmlDecode(a.Groups[1].Value);
			if (!href.Contains("://"))
				href = new Uri(new Uri(address), href).ToString();
			string name = text(a.Groups[2].Value);
			GameObject link = new GameObject(name.Length > 0 ? name : href);
			link.transform.parent = transform;
			link.AddComponent<BoxCollider>();
			_links[link] = href;
		}
	}

	// what a person reads of some HTML: no tags, entities decoded, one space between words
	static string text(string html)
	{
		List<string> lines = new List<string>();
		foreach (string line in WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", string.Empty)).Split('\n'))
		{
			string words = Regex.Replace(line, "\\s+", " ").Trim();
			if (words.Length > 0)
				lines.Add(words);
		}
		return string.Join("\n", lines);
	}

	// a tap on a link follows it
	void Update()
	{
		RaycastHit hit;
		if (Input.GetMouseButtonUp(0) && Physics.Raycast(new Ray(Vector3.zero, Vector3.forward), out hit) && _links.TryGetValue(hit.collider.gameObject, out string href))
			Load(href);
	}
}
