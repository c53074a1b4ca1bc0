/*
 * Keeps textures in a dictionary by string id: GetTexture2D builds a missing one with the
 * constructor's loader, GetOrCreateTexture2D builds it from bytes the caller passes, and
 * DestoryTexture2D removes and destroys an entry so a later request builds it anew. Only
 * successful builds are cached, and GetTexture2DKey maps a texture back to its id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace syvelin.Unity
{
	// The textures of a house: built once from the image bytes of their id and shared.
	public class ResourcesManager
	{
		Dictionary<string, Texture2D> _textures = new Dictionary<string, Texture2D>();
		Func<string, byte[]> _loader;

		// loader gives the image bytes of an id (the house's images)
		public ResourcesManager(Func<string, byte[]> loader = null)
		{
			_loader = loader;
		}

		public Texture2D GetTexture2D(string id)
		{
			Texture2D texture;
			if (id == null)
				return null;
			// A null build is not cached, so the next request for that id calls the loader again.
			// Without a loader, an uncached id yields null.
			if (!_textures.TryGetValue(id, out texture) && _loader != null)
			{
				texture = syvelinResourcesBuilder.BuildTexture2D(_loader(id));
				if (texture != null)
					_textures[id] = texture;
			}
			return texture;
		}

		public Texture2D GetOrCreateTexture2D(string id, byte[] data)
		{
			Texture2D texture;
			if (!_textures.TryGetValue(id, out texture))
			{
				texture = syvelinResourcesBuilder.BuildTexture2D(data);
				if (texture != null)
					_textures[id] = texture;
			}
			return texture;
		}

		public string GetTexture2DKey(Texture texture)
		{
			foreach (KeyValuePair<string, Texture2D> pair in _textures)
				if (pair.Value == texture)
					return pair.Key;
			return null;
		}

		public void DestoryTexture2D(string id)
		{
			Texture2D texture;
			if (id != null && _textures.TryGetValue(id, out texture))
			{
				_textures.Remove(id);
				UnityEngine.Object.Destroy(texture);
			}
		}
	}
}
