// Stand-in for the UniWebView plugin's UniWebViewMessage and UniWebViewEdgeInsets: a message is
// an address of a scheme the web view was told to catch (scheme://path?key=value&...).
using System;
using System.Collections.Generic;

public struct UniWebViewMessage
{
	public string rawMessage;
	public string scheme;
	public string path;
	public Dictionary<string, string> args;

	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		int colon = rawMessage.IndexOf("://", StringComparison.Ordinal);
		scheme = colon < 0 ? string.Empty : rawMessage.Substring(0, colon);
		string rest = colon < 0 ? rawMessage : rawMessage.Substring(colon + 3);
		int query = rest.IndexOf('?');
		path = Uri.UnescapeDataString(query < 0 ? rest : rest.Substring(0, query)).TrimEnd('/');
		args = new Dictionary<string, string>();
		if (query >= 0)
			foreach (string pair in rest.Substring(query + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
				args[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
	}
}

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}
