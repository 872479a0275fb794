/*
 * Turns game data into one binary stream held in memory, and reads it back, using static fields,
 * so only one save or load can be open at a time. Writing goes CreateOpen or OpenBuffer, then the
 * Write overloads, then CloseSave (checksum appended, file written) or CloseBuffer (bytes
 * returned). Reading goes LoadOpen or OpenBytes, then the Read methods in exactly the order the
 * values were written, then Dispose. Every open calls Dispose first, so starting a new operation
 * silently drops an unfinished one. The Write methods return false when nothing is open, and the
 * primitive Read methods return zero or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// セーブファイル（5792 形式）の読み書き
/// 各クラスの Save5792 / Load5792 が書いた順に読むだけの連続したバイナリ（リトルエンディアン）。
/// 一度に開けるのは一つ：CreateOpen → Write... → CloseSave、LoadOpen → Read... → Dispose。
/// 書き出しはメモリに溜め、CloseSave で末尾に検査値（FNV-1a 32bit）を付けて FileSystem の置き場所へ書く。
/// null を取りうる値（文字列・リスト・配列・参照型）は先頭に有無（bool）か件数 -1 を置く。
/// </summary>
public static class SaveManager
{
	/// <summary>
	/// Shared by reader and writer: a view over the file bytes when reading, a growing buffer when
	/// writing, and null when nothing is open.
	/// </summary>
	private static MemoryStream stream;
	/// <summary>
	/// At most one of reader and writer is non-null, because every open path runs Dispose first.
	/// </summary>
	private static BinaryReader reader;
	private static BinaryWriter writer;
	/// <summary>
	/// File name used by CloseSave. Only CreateOpen sets it, so a buffer opened with OpenBuffer is
	/// never written to disk.
	/// </summary>
	private static string createName;

	/// <summary>
	/// Byte length of the trailing checksum, matching the uint that makeCheck returns.
	/// </summary>
	private const int sizeCheck = 4;

	#region 開く・閉じる
	/// <summary>読み込み用に開く。isCheck なら検査値を確かめ、壊れていれば開かない</summary>
	public static bool LoadOpen(string fname, bool isCheck)
	{
		Dispose();
		byte[] data = FileSystem.ReadSaveFile(fname);
		if (data == null || data.Length < sizeCheck)
		{
			return false;
		}
		// The checksum takes the last four bytes. For example, a 104-byte file has a 100-byte
		// payload, and the check is read at offset 100.
		int length = data.Length - sizeCheck;
		// When isCheck is false the checksum is not verified, but it is still kept out of the
		// readable data.
		if (isCheck && BitConverter.ToUInt32(data, length) != makeCheck(data, length))
		{
			DebugUtils.LogError("broken save file: " + fname);
			return false;
		}
		openBytes(data, length);
		return true;
	}

	/// <summary>書き込み用に開く</summary>
	public static bool CreateOpen(string fname)
	{
		Dispose();
		if (string.IsNullOrEmpty(fname))
		{
			return false;
		}
		// createName must be set after OpenBuffer, because OpenBuffer calls Dispose, which clears
		// createName.
		OpenBuffer();
		createName = fname;
		return true;
	}

	/// <summary>書いた内容をファイルにする</summary>
	public static void CloseSave()
	{
		if (writer != null && createName != null)
		{
			// Taken first because CloseBuffer disposes and nulls createName.
			string fname = createName;
			byte[] data = CloseBuffer();
			byte[] file = new byte[data.Length + sizeCheck];
			Buffer.BlockCopy(data, 0, file, 0, data.Length);
			// BitConverter writes the checksum in the machine's byte order, and LoadOpen reads it
			// back with BitConverter as well.
			Buffer.BlockCopy(BitConverter.GetBytes(makeCheck(data, data.Length)), 0, file, data.Length, sizeCheck);
			FileSystem.WriteSaveFile(fname, file);
		}
		// Runs even when no file was written, so CloseSave after OpenBuffer just throws the buffer
		// away.
		Dispose();
	}

	/// <summary>開いているものを閉じる（書きかけは捨てる）</summary>
	public static void Dispose()
	{
		if (reader != null)
		{
			// Closing a BinaryReader or BinaryWriter also closes the MemoryStream under it.
			reader.Close();
			reader = null;
		}
		if (writer != null)
		{
			writer.Close();
			writer = null;
		}
		stream = null;
		createName = null;
	}

	/// <summary>メモリ上に書き始める（FileSystem のオブジェクトファイル用）</summary>
	internal static void OpenBuffer()
	{
		Dispose();
		stream = new MemoryStream();
		writer = new BinaryWriter(stream, Encoding.UTF8);
	}

	/// <summary>メモリ上に書いた内容を取り出して閉じる</summary>
	internal static byte[] CloseBuffer()
	{
		byte[] data = null;
		if (writer != null)
		{
			// Flush before ToArray so every buffered write is in the returned bytes. ToArray
			// copies only the written length.
			writer.Flush();
			data = stream.ToArray();
		}
		Dispose();
		return data;
	}

	/// <summary>メモリ上のデータを読み始める</summary>
	internal static void OpenBytes(byte[] data)
	{
		Dispose();
		// The whole array is readable here; unlike LoadOpen, no checksum is stripped.
		openBytes(data, data.Length);
	}

	private static void openBytes(byte[] data, int length)
	{
		// A read-only view of the first length bytes, so reads stop before the checksum and Length
		// covers the payload only.
		stream = new MemoryStream(data, 0, length, false);
		reader = new BinaryReader(stream, Encoding.UTF8);
	}

	private static uint makeCheck(byte[] data, int length)
	{
		// FNV-1a: XOR each byte into the hash, then multiply by the prime. uint multiplication
		// wraps modulo 2^32 in the default unchecked context.
		uint hash = 2166136261u;
		for (int i = 0; i < length; ++i)
		{
			hash = (hash ^ data[i]) * 16777619u;
		}
		return hash;
	}
	#endregion

	#region 書き込み
	/// <summary>
	/// Fixed-size values are written in BinaryWriter's little-endian layout with no prefix.
	/// </summary>
	public static bool Write(byte val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(sbyte val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(bool val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(short val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(ushort val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(int val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(uint val) { if (writer == null) return false; writer.Write(val); return true; }
	public static bool Write(ulong val) { if (writer == null) return false; writer.Write(val); return true; }

	public static bool Write(string val)
	{
		if (writer == null) return false;
		if (val == null)
		{
			// Null is stored as length -1, so it stays distinct from an empty string, which stores
			// length 0.
			writer.Write(-1);
		}
		else
		{
			// The prefix is a plain 4-byte count of UTF-8 bytes, not BinaryWriter's own 7-bit
			// prefix, and ReadString expects this same layout.
			byte[] bytes = Encoding.UTF8.GetBytes(val);
			writer.Write(bytes.Length);
			writer.Write(bytes);
		}
		return true;
	}

	public static bool Write(DateTime val)
	{
		if (writer == null) return false;
		// ToBinary packs the ticks and the Kind into one long, which FromBinary restores.
		writer.Write(val.ToBinary());
		return true;
	}

	public static bool Write(GameDate val)
	{
		// writePresence writes the bool flag. For null this still returns true when a writer
		// exists, so only a closed manager reports failure.
		if (!writePresence(val)) return writer != null;
		// Value comes first, then RunSec; ReadGameDate reads an int and then a float in that
		// order.
		writer.Write(val.Value);
		writer.Write(val.RunSec);
		return true;
	}

	public static bool Write(ManID val)
	{
		if (!writePresence(val)) return writer != null;
		// The object appends its own fields to the same writer.
		val.Save5792();
		return true;
	}

	public static bool Write(ItemData val)
	{
		// Two fields with no presence flag; ReadItemData always builds an ItemData.
		if (writer == null) return false;
		writer.Write(val.Id);
		writer.Write(val.Count);
		return true;
	}

	public static bool Write(CostumeData val) { if (!writePresence(val)) return writer != null; val.Save5792(); return true; }
	public static bool Write(AccessoryData val) { if (!writePresence(val)) return writer != null; val.Save5792(); return true; }
	public static bool Write(NativeAbility val) { if (!writePresence(val)) return writer != null; val.Save5792(); return true; }
	public static bool Write(PersonalityData val) { if (!writePresence(val)) return writer != null; val.Save5792(); return true; }
	public static bool Write(JobTitle val) { if (!writePresence(val)) return writer != null; val.Save5792(); return true; }
	public static bool Write(EnchantData val) { if (!writePresence(val)) return writer != null; val.Save5792(); return true; }

	public static bool Write(int[] val)
	{
		// Count -1 marks null and 0 marks an empty array. The elements follow with no separators.
		if (!writeCount(val == null ? -1 : val.Length)) return false;
		if (val != null) foreach (int v in val) writer.Write(v);
		return true;
	}

	public static bool Write(uint[] val)
	{
		if (!writeCount(val == null ? -1 : val.Length)) return false;
		if (val != null) foreach (uint v in val) writer.Write(v);
		return true;
	}

	public static bool Write(List<uint> val)
	{
		if (!writeCount(val == null ? -1 : val.Count)) return false;
		if (val != null) foreach (uint v in val) writer.Write(v);
		return true;
	}

	public static bool Write(List<ushort> val)
	{
		if (!writeCount(val == null ? -1 : val.Count)) return false;
		if (val != null) foreach (ushort v in val) writer.Write(v);
		return true;
	}

	public static bool Write(List<string> val)
	{
		if (!writeCount(val == null ? -1 : val.Count)) return false;
		// Each element carries its own length prefix, or -1 for null.
		if (val != null) foreach (string v in val) Write(v);
		return true;
	}

	public static bool Write(List<ManID> val)
	{
		if (!writeCount(val == null ? -1 : val.Count)) return false;
		if (val != null) foreach (ManID v in val) Write(v);
		return true;
	}

	public static bool Write(Dictionary<uint, int> val)
	{
		// Pairs go out in the dictionary's enumeration order; the reader does not depend on that
		// order.
		if (!writeCount(val == null ? -1 : val.Count)) return false;
		if (val != null)
		{
			foreach (var pair in val)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
		}
		return true;
	}

	private static bool writePresence(object val)
	{
		if (writer == null) return false;
		writer.Write(val != null);
		return val != null;
	}

	private static bool writeCount(int count)
	{
		if (writer == null) return false;
		writer.Write(count);
		return true;
	}
	#endregion

	#region 読み込み
	/// <summary>isThrow でなければ、末尾を越えた読み込みは 0 を返す</summary>
	public static byte ReadByte(bool isThrow = false)
	{
		if (reader == null) return 0;
		// Checks the stream bounds itself, so a short file can give zeros instead of an exception.
		// The other Read methods have no such check, and BinaryReader throws at the end.
		if (stream.Position >= stream.Length)
		{
			if (isThrow)
			{
				throw new EndOfStreamException();
			}
			return 0;
		}
		return reader.ReadByte();
	}

	public static sbyte ReadSByte() { return reader != null ? reader.ReadSByte() : (sbyte)0; }
	public static bool ReadBool() { return reader != null && reader.ReadBoolean(); }
	public static short ReadShort() { return reader != null ? reader.ReadInt16() : (short)0; }
	public static ushort ReadUShort() { return reader != null ? reader.ReadUInt16() : (ushort)0; }
	public static int ReadInt() { return reader != null ? reader.ReadInt32() : 0; }
	public static uint ReadUInt() { return reader != null ? reader.ReadUInt32() : 0u; }
	public static ulong ReadULong() { return reader != null ? reader.ReadUInt64() : 0ul; }

	public static string ReadString()
	{
		int length = ReadInt();
		// -1 from Write(string) gives null; 0 gives an empty string.
		if (length < 0) return null;
		return Encoding.UTF8.GetString(reader.ReadBytes(length));
	}

	public static DateTime ReadDateTime()
	{
		return reader != null ? DateTime.FromBinary(reader.ReadInt64()) : DateTime.MinValue;
	}

	public static GameDate ReadGameDate()
	{
		// The presence flag written by writePresence chooses between null and a new GameDate.
		if (!ReadBool()) return null;
		var date = new GameDate();
		// Value is read into a local before RunSec so the two fields keep the write order.
		int value = reader.ReadInt32();
		date.Set(value, reader.ReadSingle());
		return date;
	}

	public static ManID ReadManID() { return ReadBool() ? ManID.Load5792() : null; }

	public static ItemData ReadItemData()
	{
		// Id first, then Count, mirroring Write(ItemData).
		uint id = ReadUInt();
		return new ItemData(id, ReadInt());
	}

	public static CostumeData ReadCostumeData() { return ReadBool() ? CostumeData.Load5792() : null; }
	public static AccessoryData ReadAccessoryData() { return ReadBool() ? AccessoryData.Load5792() : null; }
	public static NativeAbility ReadNativeAbility() { return ReadBool() ? NativeAbility.Load5792() : null; }
	public static PersonalityData ReadPersonalityData() { return ReadBool() ? PersonalityData.Load5792() : null; }
	public static JobTitle ReadJobTitle() { return ReadBool() ? JobTitle.Load5792() : null; }
	public static EnchantData ReadEnchantData() { return ReadBool() ? EnchantData.Load5792() : null; }

	public static int[] ReadArrayInt()
	{
		int count = ReadInt();
		// A negative count is the null marker; otherwise exactly count elements are read.
		if (count < 0) return null;
		var res = new int[count];
		for (int i = 0; i < count; ++i) res[i] = ReadInt();
		return res;
	}

	public static uint[] ReadArrayUInt()
	{
		int count = ReadInt();
		if (count < 0) return null;
		var res = new uint[count];
		for (int i = 0; i < count; ++i) res[i] = ReadUInt();
		return res;
	}

	public static List<uint> ReadListUInt()
	{
		int count = ReadInt();
		if (count < 0) return null;
		var res = new List<uint>(count);
		for (int i = 0; i < count; ++i) res.Add(ReadUInt());
		return res;
	}

	public static List<ushort> ReadListUShort()
	{
		int count = ReadInt();
		if (count < 0) return null;
		var res = new List<ushort>(count);
		for (int i = 0; i < count; ++i) res.Add(ReadUShort());
		return res;
	}

	public static List<string> ReadListString()
	{
		int count = ReadInt();
		if (count < 0) return null;
		var res = new List<string>(count);
		for (int i = 0; i < count; ++i) res.Add(ReadString());
		return res;
	}

	public static List<ManID> ReadListManID()
	{
		int count = ReadInt();
		if (count < 0) return null;
		var res = new List<ManID>(count);
		for (int i = 0; i < count; ++i) res.Add(ReadManID());
		return res;
	}

	public static Dictionary<uint, int> ReadDictUintInt()
	{
		int count = ReadInt();
		if (count < 0) return null;
		var res = new Dictionary<uint, int>(count);
		for (int i = 0; i < count; ++i)
		{
			uint key = ReadUInt();
			// Uses the indexer rather than Add, so a repeated key in the data overwrites the
			// earlier value instead of throwing.
			res[key] = ReadInt();
		}
		return res;
	}
	#endregion
}
