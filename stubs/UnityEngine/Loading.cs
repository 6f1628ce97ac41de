// Part of the stand-in for the Unity engine API used by the game's scripts (not the engine): Resources, asset bundles and WWW.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// The host's registrations stand in for the project's Assets/Resources folders.
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string name, Object asset) { assets[name] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (path == null || !assets.TryGetValue(path, out asset) || asset == null) return null;
			return systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static void UnloadUnusedAssets() { }

		// Also forgets the bundles registered with WWW.
		internal static void Reset() { assets.Clear(); WWW.Reset(); }
	}

	// A bundle holds the assets the host put in it by name.
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public void Register(string name, Object asset) { assets[name] = asset; }

		public bool Contains(string name) { return name != null && assets.ContainsKey(name); }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			Object asset;
			if (name == null || !assets.TryGetValue(name, out asset) || asset == null) return null;
			return type == null || type.IsInstanceOfType(asset) ? asset : null;
		}

		// Completes at once.
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			return new AssetBundleRequest(Load(name, type));
		}
	}

	public class AssetBundleRequest
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; }
		public Object asset { get; private set; }
		public bool isDone { get { return true; } }
	}

	// Done at once: a bundle the host registered under the URL, else a file:// URL read from disk; any other URL fails.
	public class WWW
	{
		static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

		public static void RegisterBundle(string url, AssetBundle bundle) { bundles[url] = bundle; }

		internal static void Reset() { bundles.Clear(); }

		public WWW(string url)
		{
			AssetBundle b;
			if (url != null && bundles.TryGetValue(url, out b)) { assetBundle = b; return; }
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = url.Substring(7);
				if (!File.Exists(path)) error = "Couldn't open file " + path;
				return;
			}
			error = "network unavailable in this stand-in: " + url;
		}

		public string error { get; private set; }
		public AssetBundle assetBundle { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
}
