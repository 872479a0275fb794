/*
 * Keeps the game's local files in one folder under persistent data: save files, raw cache bytes,
 * and objects serialized to JSON. Between CreateSaveTemp and FinalyzeSaveTemp, the static
 * isSaveTemp flag sends WriteSaveFile into tmp and makes ReadSaveFile look there first, so the
 * committed files stay whole until the final move. Objects become a JSON tree through toNode and
 * are rebuilt by fromNode, then stored encrypted with Cipher or gzip-compressed, always through
 * writeAll's write-then-replace step. The world-swap methods first clear any unfinished save, then
 * replace or delete each WorldData save name, and finally call OnChangedSaveFolder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// 端末のファイル（Application.persistentDataPath/files/ の下）
///   ws_* / pc_autosave_d : 世界のセーブ（SaveManager の 5792 形式、ws_version はバージョンの文字列）
///   ws_account, pl_mbox, maintenance, c_* : 暗号化したオブジェクトファイル
///   f_* : 顔の画像などのキャッシュ（そのままのバイト列）
///   tmp/ : セーブ中の一時置き場（CreateSaveTemp で作り、FinalyzeSaveTemp で本来の場所に移す）
/// オブジェクトファイルは型名付きの JSON：ISerializable はその GetObjectData と復元用コンストラクタで、
/// [Serializable] はフィールドで、動物（AnimalData）はゲームの Save5792 で書く。
/// </summary>
public class FileSystem
{
	private const string folderFiles = "files";
	private const string folderTemp = "tmp";

	/// <summary>サーバーにも保存済み（セーブの一時置き場を片付けると戻す）</summary>
	private const string keySafeSave = "SafeSave";

	/// <summary>
	/// Static, so all instances share it. Only CreateSaveTemp sets it, and clearTemp resets it, so
	/// it is false before a save starts and after the save is finalized or cleaned.
	/// </summary>
	private static bool isSaveTemp = false;

	private static string filesDir { get { return Path.Combine(Application.persistentDataPath, folderFiles); } }
	private static string tempDir { get { return Path.Combine(filesDir, folderTemp); } }

	/// <summary>
	/// Creates the files folder on every call, including reads and existence checks, so callers can
	/// always write to the returned path.
	/// </summary>
	private static string filePath(string name)
	{
		Directory.CreateDirectory(filesDir);
		return Path.Combine(filesDir, name);
	}

	private static void writeAll(string path, byte[] data)
	{
		// 途中で止まっても元のファイルが壊れないように、書き終えてから置き換える
		string work = path + ".part";
		File.WriteAllBytes(work, data);
		// The overwrite flag lets this move replace an existing file. If WriteAllBytes throws,
		// this line is never reached and the old file keeps its content.
		File.Move(work, path, true);
	}

	private static void deleteFile(string path)
	{
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	#region セーブファイル（SaveManager）
	/// <summary>セーブファイルを読む（セーブ中なら一時置き場のものを優先）</summary>
	internal static byte[] ReadSaveFile(string name)
	{
		// When tmp lacks the name, the committed file is read instead, so a file not yet rewritten
		// during this save gives its last committed bytes. If neither file exists, null is
		// returned.
		if (isSaveTemp)
		{
			string temp = Path.Combine(tempDir, name);
			if (File.Exists(temp))
			{
				return File.ReadAllBytes(temp);
			}
		}
		string path = filePath(name);
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}

	/// <summary>セーブファイルを書く（セーブ中なら一時置き場へ）</summary>
	internal static void WriteSaveFile(string name, byte[] data)
	{
		if (isSaveTemp)
		{
			// Recreated here in case the folder is gone, so the write below has a directory to
			// land in.
			Directory.CreateDirectory(tempDir);
			writeAll(Path.Combine(tempDir, name), data);
		}
		else
		{
			writeAll(filePath(name), data);
		}
	}

	/// <summary>セーブを始める：以後のセーブファイルは一時置き場に書く</summary>
	public void CreateSaveTemp()
	{
		// clearTemp removes leftovers from an earlier unfinished save and resets the flag, so the
		// flag is raised only over a fresh, empty tmp.
		clearTemp();
		Directory.CreateDirectory(tempDir);
		isSaveTemp = true;
	}

	/// <summary>セーブを確定する：一時置き場のファイルを本来の場所に移す</summary>
	public void FinalyzeSaveTemp(bool isServerSaved)
	{
		// Without a started save nothing is moved, but tmp is still removed and the SafeSave key
		// is still written.
		if (isSaveTemp && Directory.Exists(tempDir))
		{
			foreach (string temp in Directory.GetFiles(tempDir))
			{
				// Each tmp file overwrites its counterpart. Save files not written during this
				// save keep their previous content.
				File.Move(temp, filePath(Path.GetFileName(temp)), true);
			}
		}
		clearTemp();
		// Stored as 1 or 0. CleanSafeSave deletes the key instead, so a missing key is a state
		// distinct from 0.
		PlayerPrefs.SetInt(keySafeSave, isServerSaved ? 1 : 0);
		PlayerPrefs.Save();
	}

	private static void clearTemp()
	{
		isSaveTemp = false;
		if (Directory.Exists(tempDir))
		{
			Directory.Delete(tempDir, true);
		}
	}

	/// <summary>途中で終わったセーブの一時置き場と、サーバー保存済みの印を片付ける</summary>
	public static void CleanSafeSave()
	{
		clearTemp();
		// Deleting the key, rather than writing 0, leaves no SafeSave record at all.
		PlayerPrefs.DeleteKey(keySafeSave);
		PlayerPrefs.Save();
	}

	/// <summary>バージョンファイル（文字列）</summary>
	public object ReadVersionText(string name)
	{
		byte[] data = ReadSaveFile(name);
		// Yields a SaveVersion built from the UTF-8 text, or null when no file exists in tmp or
		// the files folder.
		return (data != null) ? new SaveVersion(Encoding.UTF8.GetString(data)) : null;
	}

	public bool WriteVersionText(string name, string version)
	{
		try
		{
			WriteSaveFile(name, Encoding.UTF8.GetBytes(version));
			return true;
		}
		catch (IOException e)
		{
			DebugUtils.LogError("WriteVersionText " + name + ": " + e.Message);
			return false;
		}
	}
	#endregion

	#region 消す
	/// <summary>名前のパターン（"*", "f_*" など）に合うファイルを消す</summary>
	public void DeleteFiles(string pattern)
	{
		// GetFiles is not recursive here, so the tmp subfolder is never matched. "*" removes every
		// top-level file, including object and cache files.
		if (Directory.Exists(filesDir))
		{
			foreach (string path in Directory.GetFiles(filesDir, pattern))
			{
				File.Delete(path);
			}
		}
	}

	/// <summary>世界のセーブを消す。delInstance なら読み込んでいる世界も空にする</summary>
	public void DeleteLocalSaveData(bool delInstance)
	{
		// With the flag reset and tmp gone, a later FinalyzeSaveTemp has nothing to move back over
		// the deleted files.
		CleanSafeSave();
		foreach (string name in WorldData.GetSaveFileNames(false))
		{
			deleteFile(filePath(name));
		}
		DeleteLocalSavePC();
		WorldData.OnChangedSaveFolder();
		if (delInstance)
		{
			WorldData.InitialCleanupWorldData();
		}
	}

	/// <summary>プレイヤーの簡易セーブを消す</summary>
	public void DeleteLocalSavePC()
	{
		string name = WorldData.localPcSaveFileName;
		deleteFile(filePath(name));
		// Also removes a copy written into tmp during a running save, so FinalyzeSaveTemp cannot
		// bring it back.
		deleteFile(Path.Combine(tempDir, name));
	}
	#endregion

	#region そのままのファイル
	public bool IsFileExists(string name)
	{
		return File.Exists(filePath(name));
	}

	public byte[] ReadFile(string name)
	{
		string path = filePath(name);
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}

	public void WriteFile(string name, byte[] data)
	{
		writeAll(filePath(name), data);
	}
	#endregion

	#region オブジェクトファイル
	/// <summary>暗号化したオブジェクト（なければ null。isOptional でなければ無いことを記録する）</summary>
	public object ReadCryptoObj(string name, bool isOptional)
	{
		string path = filePath(name);
		if (!File.Exists(path))
		{
			if (!isOptional)
			{
				DebugUtils.LogError("ReadCryptoObj: no " + name);
			}
			return null;
		}
		// The file is read as UTF-8 text and decrypted. readObject then reports null or empty
		// decrypted text as a broken file.
		return readObject(name, Cipher.DecryptRJ256(File.ReadAllText(path, Encoding.UTF8)));
	}

	public bool WriteCryptoObj(string name, object obj)
	{
		// writeObject returns null only when serialization throws. In that case nothing is written
		// and the old file stays.
		string text = writeObject(name, obj);
		if (text == null)
		{
			return false;
		}
		writeAll(filePath(name), Encoding.UTF8.GetBytes(Cipher.EncryptRJ256(text)));
		return true;
	}

	/// <summary>圧縮したオブジェクト（なければ null。isOptional でなければ無いことを記録する）</summary>
	public object ReadCompressObj(string name, bool isOptional = false)
	{
		string path = filePath(name);
		if (!File.Exists(path))
		{
			if (!isOptional)
			{
				DebugUtils.LogError("ReadCompressObj: no " + name);
			}
			return null;
		}
		string text;
		try
		{
			// Corrupt gzip data leaves text null, so readObject logs a broken file. Other
			// exceptions, such as I/O errors, are not caught here.
			using (var gzip = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
			using (var reader = new StreamReader(gzip, Encoding.UTF8))
			{
				text = reader.ReadToEnd();
			}
		}
		catch (InvalidDataException)
		{
			text = null;
		}
		return readObject(name, text);
	}

	public bool WriteCompressObj(string name, object obj)
	{
		string text = writeObject(name, obj);
		if (text == null)
		{
			return false;
		}
		using (var memory = new MemoryStream())
		{
			// The gzip stream must be disposed before memory.ToArray, because disposing flushes
			// the final compressed block; reading the buffer earlier would give a truncated file.
			using (var gzip = new GZipStream(memory, CompressionLevel.Optimal))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				gzip.Write(bytes, 0, bytes.Length);
			}
			writeAll(filePath(name), memory.ToArray());
		}
		return true;
	}

	private static object readObject(string name, string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			DebugUtils.LogError("broken object file: " + name);
			return null;
		}
		try
		{
			// Any exception from parsing or rebuilding ends here as a logged error with a null
			// result, for example an unknown type name or a missing restore constructor.
			return fromNode(JsonNode.Parse(text));
		}
		catch (Exception e)
		{
			DebugUtils.LogError("broken object file: " + name + ": " + e.Message);
			return null;
		}
	}

	private static string writeObject(string name, object obj)
	{
		try
		{
			JsonNode node = toNode(obj);
			// A null tree, from a null object or a delegate, is written as the JSON text "null".
			// JsonNode.Parse reads that back as null, and fromNode returns null for it.
			return (node != null) ? node.ToJsonString() : "null";
		}
		catch (Exception e)
		{
			DebugUtils.LogError("cannot write object file: " + name + ": " + e.Message);
			return null;
		}
	}

	/// <summary>
	/// The same File context is passed both to GetObjectData when writing and to the restore
	/// constructor when reading.
	/// </summary>
	private static readonly StreamingContext context = new StreamingContext(StreamingContextStates.File);

	/// <summary>
	/// 値 → { "t": 型, 中身 }
	/// 中身は "v"（文字列・数値・列挙）、"a"（配列・リスト）、"k"/"e"（辞書のキーと値）、
	/// "s"（ISerializable の項目）、"f"（フィールド）、"b"（Save5792 のバイト列）のどれか。
	/// </summary>
	private static JsonNode toNode(object obj)
	{
		// Delegates map to null, so a delegate field is dropped and comes back as null.
		if (obj == null || obj is Delegate)
		{
			return null;
		}
		Type type = obj.GetType();
		var node = new JsonObject();
		// The assembly-qualified name lets Type.GetType in fromNode resolve types from any loaded
		// assembly.
		node["t"] = type.AssemblyQualifiedName;
		// The order of the checks decides the format. For example, AnimalData is tested before
		// IDictionary, IList and ISerializable, so an animal always goes through Save5792 even if
		// it also implements one of those.
		if (obj is string || type.IsPrimitive || obj is decimal)
		{
			// Invariant culture keeps the text independent of the device locale; for example, 1.5
			// is always written as "1.5".
			node["v"] = Convert.ToString(obj, CultureInfo.InvariantCulture);
		}
		else if (type.IsEnum)
		{
			// Enums are stored as their underlying number: a member whose value is 2 becomes "2",
			// and fromNode rebuilds it with Enum.ToObject.
			node["v"] = Convert.ToString(Convert.ChangeType(obj, Enum.GetUnderlyingType(type)), CultureInfo.InvariantCulture);
		}
		else if (obj is DateTime)
		{
			// ToBinary keeps the DateTime Kind together with the ticks, and FromBinary restores
			// both.
			node["v"] = ((DateTime)obj).ToBinary().ToString(CultureInfo.InvariantCulture);
		}
		else if (obj is AnimalData)
		{
			// OpenBuffer and CloseBuffer bracket Save5792 so its writes are collected as bytes.
			// Those bytes must begin with the tribe code, because loadAnimal5792 reads that byte
			// first.
			SaveManager.OpenBuffer();
			((AnimalData)obj).Save5792();
			node["b"] = Convert.ToBase64String(SaveManager.CloseBuffer());
		}
		else if (obj is IDictionary)
		{
			var keys = new JsonArray();
			var values = new JsonArray();
			// Keys and values go into two parallel arrays, where index i of "k" pairs with index i
			// of "e".
			foreach (DictionaryEntry entry in (IDictionary)obj)
			{
				keys.Add(toNode(entry.Key));
				values.Add(toNode(entry.Value));
			}
			node["k"] = keys;
			node["e"] = values;
		}
		else if (obj is IList)
		{
			// Arrays implement IList too, so they are stored under "a" as well. fromNode tells
			// them apart by Type.IsArray.
			var items = new JsonArray();
			foreach (object item in (IList)obj)
			{
				items.Add(toNode(item));
			}
			node["a"] = items;
		}
		else if (obj is ISerializable)
		{
			var info = new SerializationInfo(type, new FormatterConverter());
			((ISerializable)obj).GetObjectData(info, context);
			var entries = new JsonObject();
			foreach (SerializationEntry entry in info)
			{
				entries[entry.Name] = toNode(entry.Value);
			}
			node["s"] = entries;
		}
		else if ((type.Attributes & TypeAttributes.Serializable) != 0)
		{
			var fields = new JsonObject();
			foreach (FieldInfo field in serialFields(type))
			{
				fields[fieldKey(field)] = toNode(field.GetValue(obj));
			}
			node["f"] = fields;
		}
		else
		{
			// This exception is caught in writeObject, so the whole object file is left unwritten.
			throw new NotSupportedException("not serializable: " + type.FullName);
		}
		return node;
	}

	private static object fromNode(JsonNode json)
	{
		// Any non-object node, such as JSON null, maps back to null, which mirrors toNode.
		JsonObject node = json as JsonObject;
		if (node == null)
		{
			return null;
		}
		// throwOnError is true, so an unresolvable type name throws. readObject catches it.
		Type type = Type.GetType((string)node["t"], true);
		if (node.ContainsKey("v"))
		{
			string val = (string)node["v"];
			if (type == typeof(string)) return val;
			if (type.IsEnum) return Enum.ToObject(type, Convert.ChangeType(val, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
			if (type == typeof(DateTime)) return DateTime.FromBinary(long.Parse(val, CultureInfo.InvariantCulture));
			// The remaining primitives and decimal are parsed with invariant culture; for example,
			// "42" with type Int32 gives 42.
			return Convert.ChangeType(val, type, CultureInfo.InvariantCulture);
		}
		if (node.ContainsKey("b"))
		{
			// The decoded bytes are opened as SaveManager's read source, one animal is loaded from
			// them, and the source is disposed.
			SaveManager.OpenBytes(Convert.FromBase64String((string)node["b"]));
			AnimalData animal = loadAnimal5792();
			SaveManager.Dispose();
			return animal;
		}
		if (node.ContainsKey("k"))
		{
			// Activator needs a public parameterless constructor. If two keys come back equal, the
			// later value overwrites the earlier one.
			var dic = (IDictionary)Activator.CreateInstance(type);
			JsonArray keys = (JsonArray)node["k"];
			JsonArray values = (JsonArray)node["e"];
			for (int i = 0; i < keys.Count; ++i)
			{
				dic[fromNode(keys[i])] = fromNode(values[i]);
			}
			return dic;
		}
		if (node.ContainsKey("a"))
		{
			JsonArray items = (JsonArray)node["a"];
			if (type.IsArray)
			{
				// Arrays cannot be made by Activator, so one is created from the element type and
				// item count, then filled by index.
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; ++i)
				{
					array.SetValue(fromNode(items[i]), i);
				}
				return array;
			}
			var list = (IList)Activator.CreateInstance(type);
			foreach (JsonNode item in items)
			{
				list.Add(fromNode(item));
			}
			return list;
		}
		if (node.ContainsKey("s"))
		{
			var info = new SerializationInfo(type, new FormatterConverter());
			foreach (var entry in (JsonObject)node["s"])
			{
				object val = fromNode(entry.Value);
				// Each value is added with its runtime type. Null values are typed as object.
				info.AddValue(entry.Key, val, (val != null) ? val.GetType() : typeof(object));
			}
			// Looks up the (SerializationInfo, StreamingContext) constructor, public or not. If
			// the type has none, the invoke fails and readObject reports the file as broken.
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, new Type[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
			return ctor.Invoke(new object[] { info, context });
		}
		// No constructor or field initializer runs, so a field with no entry in the file stays at
		// its default zero or null.
		object obj = RuntimeHelpers.GetUninitializedObject(type);
		JsonObject fields = (JsonObject)node["f"];
		foreach (FieldInfo field in serialFields(type))
		{
			JsonNode value;
			if (fields.TryGetPropertyValue(fieldKey(field), out value))
			{
				field.SetValue(obj, fromNode(value));
			}
		}
		return obj;
	}

	private static IEnumerable<FieldInfo> serialFields(Type type)
	{
		// Walks from the type up through each base class and takes only each level's own fields.
		// This way, private fields of base classes are included, and each field is included once.
		// Fields marked NonSerialized are skipped.
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsNotSerialized)
				{
					yield return field;
				}
			}
		}
	}

	private static string fieldKey(FieldInfo field)
	{
		// The declaring class name keeps same-named fields in a base and a derived class apart;
		// for example, the weight field of FishInfo is keyed "FishInfo.weight".
		return field.DeclaringType.Name + "." + field.Name;
	}

	/// <summary>Save5792 で書いた動物を一体読む（先頭は種族）</summary>
	private static AnimalData loadAnimal5792()
	{
		// The first byte selects the tribe loader. A byte that matches no listed tribe returns
		// null after only that byte has been read.
		switch ((AnimalData.TribeCode)SaveManager.ReadByte())
		{
		case AnimalData.TribeCode.Human:		return HumanData.LoadHuman5792();
		case AnimalData.TribeCode.Dragon:		return DragonData.LoadDragon5792();
		case AnimalData.TribeCode.Imu:			return ImuData.LoadImu5792();
		case AnimalData.TribeCode.SacredBeast:	return BeastData.LoadBeast5792();
		case AnimalData.TribeCode.Mofu:			return MofuData.LoadMofu5792();
		case AnimalData.TribeCode.Lada:			return LadaData.LoadLada5792();
		case AnimalData.TribeCode.Monster:		return MonsterData.LoadMonster5792();
		case AnimalData.TribeCode.Steward:		return StewardData.LoadSteward5792();
		}
		return null;
	}
	#endregion

	#region 世界の入れ替え
	/// <summary>新しい世界：初期データ（ResourceLoad.InitialData）をセーブの場所に写して読み込む</summary>
	public bool LoadInitialData()
	{
		// The random pick happens before any copy, so every file below comes from the same initial
		// set.
		ResourceLoad.SelectRandomInitialData();
		CleanSafeSave();
		bool exists = false;
		// A name without initial data has its file deleted, so no file from the previous world
		// mixes with the new one.
		foreach (string name in WorldData.GetSaveFileNames(false))
		{
			byte[] data = ResourceLoad.InitialData(name);
			if (data != null)
			{
				writeAll(filePath(name), data);
				exists = true;
			}
			else
			{
				deleteFile(filePath(name));
			}
		}
		DeleteLocalSavePC();
		WorldData.OnChangedSaveFolder();
		// Load runs only when at least one file was copied; with none copied, false is returned
		// without loading.
		return exists && WorldData.Load(true);
	}

	/// <summary>
	/// サーバーの世界（recov2.php の応答：ファイル名 → 中身の Base64）をセーブの場所に写す
	/// サーバーに送らないファイルは消して、読み込み時に作り直させる。
	/// </summary>
	public bool RecoverWorldFromServer(Dictionary<string, object> response)
	{
		if (response == null)
		{
			return false;
		}
		// Every value is decoded before anything touches the disk, so bad Base64 returns false
		// with the local files unchanged.
		var files = new Dictionary<string, byte[]>();
		foreach (string name in WorldData.GetSaveFileNames(true))
		{
			object val;
			if (response.TryGetValue(name, out val))
			{
				try
				{
					files[name] = Convert.FromBase64String((string)val);
				}
				catch (FormatException)
				{
					return false;
				}
			}
		}
		string nameInfo = WorldData.GetSaveFileName(WorldData.SaveFileName.Info);
		string nameVersion = WorldData.GetSaveFileName(WorldData.SaveFileName.Version);
		// Without both the Info and the Version file, the response is rejected before anything is
		// written.
		if (!files.ContainsKey(nameInfo) || !files.ContainsKey(nameVersion))
		{
			return false;
		}

		CleanSafeSave();
		// Any name in this list that did not come back in the response has its file deleted.
		foreach (string name in WorldData.GetSaveFileNames(false))
		{
			byte[] data;
			if (files.TryGetValue(name, out data))
			{
				writeAll(filePath(name), data);
			}
			else
			{
				deleteFile(filePath(name));
			}
		}
		DeleteLocalSavePC();
		WorldData.OnChangedSaveFolder();
		return true;
	}
	#endregion

	#region 初回・ギフト
	/// <summary>初めての起動（アカウントをまだ持っていない）</summary>
	public static bool IsFirstPlay()
	{
		// Uses filesDir directly rather than filePath, so the check does not create the folder.
		return !File.Exists(Path.Combine(filesDir, WorldData.FileNameAccount));
	}

	private static BonusRequest giftRequest;

	/// <summary>エリアに入った：届いているギフトの確認が要るなら確かめる</summary>
	public static void AddReloadGift()
	{
		// A request that is still running is left alone, so only one gift check is in flight at a
		// time.
		if (giftRequest != null && !giftRequest.IsFinished)
		{
			return;
		}
		giftRequest = null;
		// Modes are checked in enum order, and the first mode that needs a check gets the request.
		// If none needs one, giftRequest stays null.
		foreach (BonusRequest.GiftMode mode in Enum.GetValues(typeof(BonusRequest.GiftMode)))
		{
			if (WorldData.TestNeedGiftCheck(mode))
			{
				giftRequest = new BonusRequest(mode, null, null);
				break;
			}
		}
	}

	/// <summary>タイトルに戻った：次にエリアに入ったら、改めてギフトを確かめる</summary>
	public static void ClearReloadGift()
	{
		// Dropping the reference lets the next AddReloadGift start a new request even if the old
		// one has not finished.
		giftRequest = null;
		WorldData.ResetDateGiftCheck();
	}
	#endregion
}
