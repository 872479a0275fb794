/*
 * Holds one guide master record. It is built either from a parsed JSON dictionary whose numbers
 * arrive as strings, or restored through ISerializable from the keys GetObjectData writes. Both
 * constructors fall back to 0 or null for an absent key, so the two paths agree on defaults. The
 * character is kept as its raw name and turned into a GuideCharacter only when read, and that
 * value drives the texture-name and facing lookups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

// -----------------------------------
// Master data : Guide
// -----------------------------------
[Serializable]
public class MasterGuide : ISerializable
{
	private uint id;
	private uint nextId;
	private string character;
	private string message;		//!< 会話文
	private string image;
	private string date;		//!< 作成日時

	public MasterGuide( Dictionary<string,object> json )
	{
		// Only an absent key falls back to 0; a present value that is not a string throws on the
		// cast, and a string that is not numeric throws in uint.Parse.
		id = json.ContainsKey ("id") ? uint.Parse( (string)json [ "id" ] ) : 0;
		nextId = json.ContainsKey("next_id") ? uint.Parse((string)json["next_id"]) : 0;
		character = json.ContainsKey("character") ? (string)json["character"] : null;
		message = json.ContainsKey("message") ? (string)json["message"] : null;	
		image = json.ContainsKey("image") ? (string)json["image"] : null;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	public MasterGuide( SerializationInfo info, StreamingContext context )
	{
		// Each field is read in its own try, so a key missing from the stream resets only that
		// field and does not stop the rest of the restore.
		try { id = (uint)info.GetValue( "id", typeof(uint) ); }
		catch( SerializationException ) { id = 0; }
		try { nextId = (uint)info.GetValue("next_id", typeof(uint)); }
		catch (SerializationException) { nextId = 0; }
		try { character = (string)info.GetValue("character", typeof(string)); }
		catch (SerializationException) { character = null; }
		try { message = (string)info.GetValue("message", typeof(string)); }
		catch (SerializationException) { message = null; }		
		try { image = (string)info.GetValue("image", typeof(string)); }
		catch (SerializationException) { image = null; }
		try { date = (string)info.GetValue("date", typeof(string)); }
		catch (SerializationException) { date = null; }
	}

	public uint Id { get { return this.id; } }
	public uint NextId { get { return this.nextId; } }
	public GuideCharacter Character
	{
		// The name is parsed again on every access. A null name short-circuits to None, and None
		// takes the default branch in both switches below.
		get { return (character != null) ? EnumUtility.Parse<GuideCharacter>(character) : GuideCharacter.None; }
	}

	/// <summary> テクスチャブック名取得 </summary>
	public string CharacterTextureName
	{
		get
		{
			// Only Shop2 to Shop6 and the two tailors have texture names; every other character,
			// including Miala and None, yields null.
			switch (Character)
			{
			case GuideCharacter.Shop2:		return "tips_shop2";
			case GuideCharacter.Shop3:		return "tips_shop3";
			case GuideCharacter.Shop4:		return "tips_shop4";
			case GuideCharacter.Shop5:		return "tips_shop5";
			case GuideCharacter.Shop6:		return "tips_shop6";
			case GuideCharacter.Tailor1:	return "tips_tailor1";
			case GuideCharacter.Tailor2:	return "tips_tailor2";
			default:						return null;
			}
		}
	}

	/// <summary> 左向きのキャラクタが居るガイドならtrue </summary>
	public bool IsLeftCharacter
	{
		get
		{
			switch (Character)
			{
			case GuideCharacter.Miala:		return true;
			case GuideCharacter.Shop2:		return true;
			case GuideCharacter.Tailor2:	return true;
			default:						return false;
			}
		}
	}

	/// <summary>
	/// The raw text is stored and converted on each read, so GetObjectData serializes the
	/// unconverted form.
	/// </summary>
	public string Message { get { return UnityUtility.ReplaceLineCode(this.message); } }
	public string Image { get { return this.image; } }
	public string Date { get { return this.date; } }

	public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		// These keys must match the ones the serialization constructor reads. A renamed key makes
		// that field restore with its default.
		info.AddValue("id", id, typeof(uint));
		info.AddValue("next_id", nextId, typeof(uint));
		info.AddValue("character", character, typeof(string));
		info.AddValue("message", message, typeof(string));
		info.AddValue("image", image, typeof(string));
		info.AddValue("date", date, typeof(string));
	} 
}
