// Part of the stand-in for the Unity engine: asset bundles (blank placeholders), their manifest, Caching and AsyncOperation.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; } = true;
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public class AssetBundleRequest : AsyncOperation {
		public Object asset { get; internal set; }
	}

	/// <summary>
	/// A placeholder for a downloaded bundle (the art is not part of the project): each asset asked of it is the
	/// recipe Resources/Bundle/&lt;asset&gt;.prefab where the scripts need one (a monster's model and its skinned mesh),
	/// else a synthesised prefab named after the asset (see Resources), and "AssetBundleManifest" is a manifest.
	/// </summary>
	public class AssetBundle : Object {
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static AssetBundle Placeholder(string url) {
			string file = url.Substring(url.LastIndexOf('/') + 1);
			int dot = file.IndexOf('.');
			return new AssetBundle { name = dot > 0 ? file.Substring(0, dot) : file };
		}

		public Object LoadAsset(string name) {
			if (destroyed) { return null; }
			if (!assets.TryGetValue(name, out Object asset)) {
				asset = name == "AssetBundleManifest" ? new AssetBundleManifest { name = name } : Resources.Load("Bundle/" + name);
				assets[name] = asset;
			}
			return asset;
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest { asset = LoadAsset(name) }; }
		/// <summary>Releases the bundle; with true, the assets loaded from it too.</summary>
		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects) {
				foreach (Object o in assets.Values) { FrameLoop.DestroyNow(o); }
			}
			assets.Clear();
			destroyed = true;
		}
	}

	public class AssetBundleManifest : Object {
		/// <summary>A hash made from the bundle's name: each bundle keeps one version.</summary>
		public Hash128 GetAssetBundleHash(string assetBundleName) {
			byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(assetBundleName));
			return new Hash128(BitConverter.ToUInt32(h, 0), BitConverter.ToUInt32(h, 4), BitConverter.ToUInt32(h, 8), BitConverter.ToUInt32(h, 12));
		}
	}

	[Serializable]
	public struct Hash128 {
		uint u0, u1, u2, u3;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { u0 = u32_0; u1 = u32_1; u2 = u32_2; u3 = u32_3; }
		public override string ToString() { return u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
	}

	/// <summary>The bundle cache: always ready; cleaning it has nothing to drop.</summary>
	public static class Caching {
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}
}
