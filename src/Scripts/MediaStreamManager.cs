/*
 * Shares one VideoStreaming per URL among all camera controllers showing it, in a static
 * dictionary keyed by URL. AddStreaming creates the stream on the first request for a URL and
 * otherwise only adds the controller. The component's Update drives each stream once per frame and
 * destroys those whose item count has reached zero. OnHideRow and Clean destroy every stream and
 * null the dictionary, which the next AddStreaming recreates.
 */
using System;
using UnityEngine;
using System.Net.Sockets;
using System.Collections.Generic;
using syvelin;

public class MediaStreamManager : MonoBehaviour
{
	private static AddressFamily _addressFamily = AddressFamily.InterNetwork;
	private static Dictionary<string, VideoStreaming> streaming = new Dictionary<string, VideoStreaming>();
	/// <summary>
	/// Set in Awake and handed to each new VideoStreaming as its behaviour; a stream created before
	/// any instance has awoken receives null.
	/// </summary>
	private static MediaStreamManager _singleton = null;

	#region PUBLIC PROPERTIES

	public static AddressFamily AddressFamily
	{
		get { return _addressFamily; }
		set { _addressFamily = value; }
	}

	#endregion

	#region PUBLIC METHODS

	public static void AddStreaming(string url, syvelin.Eden.SceneGraph.EIPCameraFormat eFormat, syvelinIGui3dEveIPCameraProController item, bool useTCP = false, int buffer = 500)
	{
		if (url != string.Empty)
		{
			if (streaming == null)
			{
				streaming = new Dictionary<string, VideoStreaming>();
			}

			VideoStreaming videoStreaming = null;

			// When the URL already has a stream, eFormat, useTCP and buffer are ignored, so the
			// first caller's settings hold for everyone on that URL.
			if (streaming.TryGetValue(url, out videoStreaming))
			{
				videoStreaming.addItem(item);
			}
			else
			{
				videoStreaming = new VideoStreaming(eFormat, url, _addressFamily, _singleton, useTCP, buffer);
				streaming.Add(url, videoStreaming);
				videoStreaming.addItem(item);
			}
		}
	}

	public static void AddStreaming(string url, syvelinIGui3dEveIPCameraProController item)
	{
		if (url != string.Empty)
		{
			if (streaming == null)
			{
				streaming = new Dictionary<string, VideoStreaming>();
			}

			VideoStreaming videoStreaming = null;

			if (streaming.TryGetValue(url, out videoStreaming))
			{
				videoStreaming.addItem(item);
			}
			else
			{
				// Uses Jpeg and VideoStreaming's own defaults for the remaining options.
				videoStreaming = new VideoStreaming(eFormat : syvelin.Eden.SceneGraph.EIPCameraFormat.Jpeg, url : url, addressFamily: _addressFamily, behaviour : _singleton);
				streaming.Add(url, videoStreaming);
				videoStreaming.addItem(item);
			}
		}
	}
	#endregion

	#region Listener MonoBehaviour


	void Awake()
	{
		_singleton = this;
	}


	void Update()
	{
		if (streaming != null)
		{
			// The values are copied to an array first because removing from the dictionary while
			// enumerating its Values would throw.
			VideoStreaming[] videoStreamingArray = new VideoStreaming[streaming.Values.Count];
			streaming.Values.CopyTo(videoStreamingArray, 0);

			foreach (VideoStreaming videoStreaming in videoStreamingArray)
			{
				if (videoStreaming.itemsCount == 0)
				{
					streaming.Remove(videoStreaming.url);

					videoStreaming.Destroy();
				}
				else
				{
					videoStreaming.Update();
				}
			}
		}
	}

	public static void OnHideRow()
	{
		if (streaming != null)
		{
			foreach (VideoStreaming item in streaming.Values)
			{
				item.Destroy();
			}

			streaming.Clear();
			streaming = null;
		}
	}

	public static void Clean()
	{
		OnDestroy();
	}

	static void OnDestroy()
	{
		if (streaming != null)
		{
			foreach (VideoStreaming item in streaming.Values)
			{
				item.Destroy();
			}

			streaming.Clear();
			streaming = null;
		}
	}

	#endregion

}
