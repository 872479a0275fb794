/*
 * Holds one visual-effect master row: its name, play duration, sound effect with its delay, and a
 * bit-flag word. The row is loaded from string-valued JSON or from binary serialization, with 0,
 * 0f or null for absent keys, and GetObjectData writes it back under the same keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

[Serializable]
public class MasterEffect : ISerializable {
	// ID
	private uint id;
	// 名前
	private string name;
	// 再生時間
	private float duration;
	// SE
	private string se;
	// SE再生遅延時間
	private float seDelay;
	// フラグ
	private uint flag;
	// 最終更新日
	private string date;


	/// <summary>
	/// Every key is optional. A present value must be a string for the (string) cast, and
	/// non-numeric text makes the parse throw.
	/// </summary>
	public MasterEffect(Dictionary<string, object> json)
	{
		id = json.ContainsKey("id")  ? uint.Parse((string)json["id"]) : 0u ;	// ID
		name = json.ContainsKey("name")  ? (string)json["name"] : null ;	// 名前
		// float.Parse uses the invariant culture, so a value like "1.5" reads the same on every
		// device locale.
		duration = json.ContainsKey("duration")  ? float.Parse((string)json["duration"], System.Globalization.CultureInfo.InvariantCulture) : 0f ;	// 再生時間
		se = json.ContainsKey("se")  ? (string)json["se"] : null ;	// SE
		// se_delay uses the same invariant-culture float parse as duration, so "0.25" reads as
		// 0.25 on any locale.
		seDelay = json.ContainsKey("se_delay")  ? float.Parse((string)json["se_delay"], System.Globalization.CultureInfo.InvariantCulture) : 0f ;	// SE再生遅延時間
		// flag is a bit set decoded by the IsChild (bit 0x1) and IsFadeOut (bit 0x2) properties.
		// For example, "3" sets both, "2" sets only fade-out, and higher bits are kept but not
		// read by any property here.
		flag = json.ContainsKey("flag")  ? uint.Parse((string)json["flag"]) : 0u ;	// フラグ
		date = json.ContainsKey("date")  ? (string)json["date"] : null ;	// 最終更新日
	}

	// シリアライズ用に必要
    public MasterEffect(SerializationInfo info, StreamingContext context) {
        // ID
		try { id = (uint)info.GetValue("id", typeof(uint)); }
		catch(SerializationException) { id = 0u; }
		// 名前
		try { name = (string)info.GetValue("name", typeof(string)); }
		catch(SerializationException) { name = null; }
		// 再生時間
		try { duration = (float)info.GetValue("duration", typeof(float)); }
		catch(SerializationException) { duration = 0f; }
		// SE
		try { se = (string)info.GetValue("se", typeof(string)); }
		catch(SerializationException) { se = null; }
		// SE再生遅延時間
		try { seDelay = (float)info.GetValue("se_delay", typeof(float)); }
		catch(SerializationException) { seDelay = 0f; }
		// フラグ
		try { flag = (uint)info.GetValue("flag", typeof(uint)); }
		catch(SerializationException) { flag = 0u; }
		// 最終更新日
		try { date = (string)info.GetValue("date", typeof(string)); }
		catch(SerializationException) { date = null; }
    }

	// 外部プロパティ
	// ID
	public uint Id { get {return id;} }
	// 名前
	public string Name { get {return name;} }
	// 再生時間
	public float Duration { get {return duration;} }
	// SE
	public string SE { get {return se;} }
	// SE再生遅延時間
	public float SeDelay { get {return seDelay;} }
	// 子要素はSord再生
	public bool IsChild { get {return ((flag & 0x1) != 0);} }
	// フェードアウト再生
	public bool IsFadeOut { get {return ((flag & 0x2) != 0);} }
	// 最終更新日
	public string Date { get {return date;} }
    
	// シリアライズ時に呼ばれるメソッド
    public void GetObjectData(SerializationInfo info, StreamingContext context){
        // Keys must match those read in the deserialization constructor. The raw flag word is
        // stored rather than the two booleans, so unread bits survive a round trip.
        info.AddValue("id", (object)id, typeof(uint));
		info.AddValue("name", (object)name, typeof(string));
		info.AddValue("duration", (object)duration, typeof(float));
		info.AddValue("se", (object)se, typeof(string));
		info.AddValue("se_delay", (object)seDelay, typeof(float));
		info.AddValue("flag", (object)flag, typeof(uint));
		info.AddValue("date", (object)date, typeof(string));

	}
}
