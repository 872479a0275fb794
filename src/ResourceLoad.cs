/*
 * A MonoBehaviour that registers itself in Awake as the shared instance and serves Resources
 * assets through static wrappers, each forwarding to an instance method or returning null before
 * any instance has awoken. Every asset request goes through load, which caches results by path.
 * Typed helpers prefix a folder, cast, and turn exceptions into null, while prefab-style helpers
 * return a new instantiated copy. Unload clears the cache and asks Unity to free unused assets.
 * Json can also read a file from disk when no instance exists, and InitialData picks its folder
 * from a randomly selected zone.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;
using System.IO;
using Object = UnityEngine.Object;

public class ResourceLoad : MonoBehaviour
{
	private const string pathTextfile = "Text/";
	private const string pathTexture = "Texture/";
	private const string pathPrefab = "Prefab/";
	private const string pathEffect = "Effects/";
	private const string pathBeardTexture = "Character/Images/Beard/";
	private const string pathFaceBaseTexture = "Character/Images/FaceBase/";
	private const string pathFacePartsTexture = "Character/Images/FaceParts/";
	private const string pathHandItem = "Character/HandItem/";
	private const string pathMonsterModel = "Character/monster/";
	/// <summary>
	/// Set by Awake; if several instances awaken, the last one wins.
	/// </summary>
	protected static ResourceLoad singleObj = null;

	/// <summary>
	/// Maps a Resources path to the loaded asset; created lazily by load and emptied by unload.
	/// </summary>
	private Dictionary<string,Object>	cache = null;

	enum initialZone {
		new1,
		new2,
		new3,
		new4,
		new5,
		new6,
		new7,
		new8,
	}
	/// <summary>
	/// Chooses the subfolder InitialData reads from; stays new1 until SelectRandomInitialData runs.
	/// </summary>
	static initialZone	iz = initialZone.new1;

	void Awake()
	{
		singleObj = this;
	}

	public static void Unload()
	{
		if (singleObj != null) {
			singleObj.unload();
		}
	}

	private void unload()
	{
		if (cache != null) {
			// Dropping the cached references first lets UnloadUnusedAssets release those assets.
			cache.Clear();
		}
		Resources.UnloadUnusedAssets();
	}

	public static Object Load(string path) {
		if (singleObj != null) {
			return singleObj.load(path);
		}
		return null;
	}

	protected Object load(string path) {
		if (cache == null) {
			cache = new Dictionary<string,Object>();
		}
		// The asset is reloaded when the path is missing or the cached entry compares equal to
		// null, which covers destroyed assets and earlier failed loads, so a path that once failed
		// is retried.
		if (!cache.ContainsKey(path) || (cache[path] == null)) {
			cache[path] = Resources.Load(path);
		}

		return cache[path];
	}

	public static string Textfile(string fname)
	{
		if (singleObj != null) {
			return singleObj.textfile(fname);
		}
		return null;
	}

	protected string textfile(string fname)
	{
		string	str = null;
		try {
			string	path = pathTextfile + fname;
			// A missing asset makes text.text throw, and another asset type fails the cast; both
			// end in the catch and return null.
			TextAsset	text = (TextAsset)load(path);
			str = text.text;

		}
		catch (Exception ) {
		}
		return str;
	}

	public static string[] Textlines(string fname)
	{
		if (singleObj != null) {
			return singleObj.textlines(fname);
		}
		return null;
	}
	protected string[] textlines(string fname)
	{
		// CRLF is normalized before lone CR so "a\r\nb\rc" becomes "a\nb\nc" and splits into three
		// lines; a trailing newline yields an empty last element.
		string str = textfile(fname);
		if (str != null) {
			str = str.Replace("\r\n", "\n");
			str = str.Replace("\r", "\n");
			return str.Split('\n');
		}
		return null;
	}

	public static Texture2D Texture(string fname)
	{
		if (singleObj != null) {
			return singleObj.texture(fname);
		}
		return null;
	}
	protected Texture2D texture(string fname)
	{
		Texture2D	t = null;
		try {
			string	path = pathTexture + fname;
			// The direct cast throws for a non-texture asset, which the catch turns into null; the
			// face and beard helpers use as and get null without an exception.
			t = (Texture2D)load(path);

		}
		catch (Exception ) {
		}
		return t;
	}

	public static GameObject Prefab(string fname)
	{
		if (singleObj != null) {
			return singleObj.prefab(fname);
		}
		return null;
	}
	protected GameObject prefab(string fname)
	{
		GameObject	obj = null;
		try {
			string	path = pathPrefab + fname;
			obj = (GameObject)load(path);

		}
		catch (Exception ) {
		}
		return obj;
	}

	public static Dictionary<string, System.Object> Json(string fname)
	{
		if (singleObj != null) {
			return singleObj.json(fname);
		}
		// Without an instance, the file is read straight from disk relative to the working
		// directory, as UTF-8 text; a missing file, read error or non-object JSON top level all
		// give null.
		Dictionary<string, System.Object> 	res = null;
		
		string path = "Assets/Resources/" + pathTextfile + fname + ".txt";

		try {
			using (FileStream f = new FileStream(path, FileMode.Open)) {
				try {
					byte[]	bytes = new byte[f.Length];
					f.Read(bytes, 0, bytes.Length);
					f.Close();
					
					string	json = System.Text.Encoding.UTF8.GetString(bytes);
					if (!string.IsNullOrEmpty(json)) {
						res = MiniJSON.Json.Deserialize(json) as Dictionary<string, System.Object>;
					}
				}
				catch {
					res = null;
				}
			}
		}
		catch (Exception) {
			res = null;
		}
		return res;
	}

	protected Dictionary<string, System.Object> json(string fname)
	{
		Dictionary<string, System.Object> 	res = null;
		try {
			string	path = pathTextfile + fname;
			TextAsset	text = (TextAsset)load(path);
			if (text != null) {
				// TextAsset.ToString returns the asset's text, which MiniJSON deserializes; only a
				// top-level JSON object survives the as cast.
				res = MiniJSON.Json.Deserialize(text.ToString()) as Dictionary<string, System.Object>;
			}
		}
		catch (Exception ) {
		}
		return res;
	}


	public static GameObject Effect(string fname)
	{
		if (singleObj != null) {
			return singleObj.effect(fname);
		}
		return null;
	}
	protected GameObject effect(string fname)
	{
		GameObject	obj = null;
		try {
			string	path = pathEffect + fname;
			Object	tgt = load(path);
			// Instantiation happens only when an asset was found; a non-GameObject result becomes
			// null.
			if (tgt != null) {
				obj = Instantiate(tgt) as GameObject;
			}
		}
		catch (Exception ) {
		}
		return obj;
	}

	public static Texture2D BeardTexture(string fname)
	{
		if (singleObj != null) {
			return singleObj.beardTexture(fname);
		}
		return null;
	}
	protected Texture2D beardTexture(string fname)
	{
		Texture2D t = null;
		try {
			string	path = pathBeardTexture + fname;
			t = load(path) as Texture2D;
		} catch (Exception) {
		}
		return t;
	}

	public static Texture2D FaceBaseTexture(ProfileData.FaceBaseType faceBaseType, AppearanceData.SkinColors skinColor)
	{
		if (singleObj != null) {
			return singleObj.faceBaseTexture(faceBaseType, skinColor);
		}
		return null;
	}
	protected Texture2D faceBaseTexture(ProfileData.FaceBaseType faceBaseType, AppearanceData.SkinColors skinColor)
	{
		Texture2D t = null;
		try {
			// The skin color's underlying value is shifted by one, so a value of 2 with a face
			// base type named X loads "facebase_X_3".
			string	path = pathFaceBaseTexture + string.Format("facebase_{0}_{1}", faceBaseType.ToString(), (int)(skinColor + 1));
			t = load(path) as Texture2D;
		} catch (Exception) {
		}
		return t;
	}

	public static Texture2D FacePartsTexture(string fname)
	{
		if (singleObj != null) {
			return singleObj.facePartsTexture(fname);
		}
		return null;
	}
	protected Texture2D facePartsTexture(string fname)
	{
		Texture2D t = null;
		try {
			string	path = pathFacePartsTexture + fname;
			t = load(path) as Texture2D;
		} catch (Exception) {
		}
		return t;
	}

	public static GameObject HandItem(string fname)
	{
		if (singleObj != null) {
			return singleObj.handItem(fname);
		}
		return null;
	}
	protected GameObject handItem(string fname)
	{
		GameObject 	t = null;
		try {
			string	path = pathHandItem + fname;
			// Instantiating a null asset throws, so a missing hand item or monster model ends in
			// the catch and returns null.
			t = Instantiate(load(path)) as GameObject;
		} catch (Exception) {
		}
		return t;
	}

	public static GameObject MonsterModel(string fname)
	{
		if (singleObj != null) {
			return singleObj.monsterModel(fname);
		}
		return null;
	}
	protected GameObject monsterModel(string fname)
	{
		GameObject 	t = null;
		try {
			string	path = pathMonsterModel + fname;
			t = Instantiate(load(path)) as GameObject;
		} catch (Exception) {
		}
		return t;
	}

	public static GameObject Widget(string fname)
	{
		if (singleObj != null) {
			return singleObj.widget(fname);
		}
		return null;
	}
	protected GameObject widget(string fname)
	{
		// These prefab helpers have no catch: when prefab returns null, the exception from
		// Instantiate reaches the caller.
		return Instantiate(prefab("Widget/" + fname)) as GameObject;
	}

	public static GameObject Panel(string fname)
	{
		if (singleObj != null) {
			return singleObj.panel(fname);
		}
		return null;
	}
	protected GameObject panel(string fname)
	{
		return Instantiate(prefab("Panel/" + fname)) as GameObject;
	}

	public static GameObject Camera(string fname)
	{
		if (singleObj != null) {
			return singleObj.localCamera(fname);
		}
		return null;
	}
	protected GameObject localCamera(string fname)
	{
		return Instantiate(prefab("Camera/" + fname)) as GameObject;
	}

	public static GameObject CharacterBase(string fname)
	{
		if (singleObj != null) {
			return singleObj.characterBase(fname);
		}
		return null;
	}
	protected GameObject characterBase(string fname)
	{
		return Instantiate(prefab("Character/Base/" + fname)) as GameObject;
	}

	public static GameObject CharacterShadow(string fname)
	{
		if (singleObj != null) {
			return singleObj.characterShadow(fname);
		}
		return null;
	}
	protected GameObject characterShadow(string fname)
	{
		return Instantiate(prefab("Character/Shadow/" + fname)) as GameObject;
	}

	public static GameObject Particle(string fname)
	{
		if (singleObj != null) {
			return singleObj.particle(fname);
		}
		return null;
	}
	protected GameObject particle(string fname)
	{
		return Instantiate(prefab("Particle/" + fname)) as GameObject;
	}

	public static GameObject Etc(string fname)
	{
		if (singleObj != null) {
			return singleObj.etc(fname);
		}
		return null;
	}
	protected GameObject etc(string fname)
	{
		return Instantiate(prefab("Etc/" + fname)) as GameObject;
	}

	public static GameObject Item(MasterItem.ItemSize size, Transform parent)
	{
		if (singleObj != null) {
			return singleObj.item(size, parent);
		}
		return null;
	}
	protected GameObject item(MasterItem.ItemSize size, Transform parent)
	{
		// The prefab name is built from the size's enum name, under "Item/Item".
		GameObject	obj = Instantiate(prefab("Item/Item" + size.ToString())) as GameObject;
		if (obj != null) {
			if (parent != null) {
				// Assigning parent keeps the world position, so localPosition is reset afterwards
				// to place the item at the parent's origin; without a parent the copy keeps its
				// prefab position.
				obj.transform.parent = parent;
				obj.transform.localPosition = Vector3.zero;
			}
			return obj;
		}
		return null;
	}

	public static GameObject Interior(Object obj, Transform parent)
	{
		if (singleObj != null) {
			return singleObj.interior(obj, parent);
		}
		return null;
	}
	protected GameObject interior(Object obj, Transform parent)
	{
		// Both arguments are required here; unlike item, rotation is also reset to the parent's
		// orientation.
		if (obj != null && parent != null) {
			GameObject	res = Instantiate(obj) as GameObject;
			if (res != null) {
				res.transform.parent = parent;
				res.transform.localPosition = Vector3.zero;
				res.transform.localRotation = Quaternion.identity;
				return res;
			}
		}
		return null;
	}

	public static void SelectRandomInitialData()
	{
		// Each of the eight zone values is equally likely.
		iz = EnumUtility.Random<initialZone>();
	}

	public static byte[] InitialData(string fname)
	{
		byte[] res = null;
		if (singleObj != null) {
			try {
				string	shopId = "sv1";
				string	izcode = iz.ToString();
				// With zone new3 and fname "x", the path is "InitialData/" + ResourceFolder +
				// "new3/sv1_x".
				string	path = "InitialData/" + LanguageSettings.ResourceFolder + izcode + "/" + shopId + "_" + fname;
				var		text = singleObj.load(path) as TextAsset;
				// A missing asset makes text null and this line throw; the catch leaves res null.
				res = text.bytes;
			}
			catch (Exception ) {
			}
		}
		return res;
	}
}
