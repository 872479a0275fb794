/*
 * Reads ambient sound placements from the "AmbientData" JSON resource, keyed by area name or by
 * character model name, and creates Ambient objects from them. The JSON is loaded on the first
 * lookup and cached in a static field shared by both lookups. A lookup returns the numbered
 * entries for one key as Data values, or null if the key is absent. CreateAmbients takes that
 * list, null included, and builds one Ambient per entry.
 */
using System.Collections.Generic;
using UnityEngine;
using DataParam = System.Collections.Generic.Dictionary<string, object>;

/// <summary>
/// リソースにしているアンビエントを管理するクラス
/// </summary>
public static class AmbientData
{
	//! データ
	public struct Data
	{
		public Vector3	Position;			//!< 位置
		public string	FileName;			//!< アンビエント保存ファイル名
		public float	DelayVolumeTime;	//!< ディレイ開始に必要な音量
		public float	HoseiMin;			//!< 最小音量補正値	
		public float	HoseiMax;			//!< 最大音量補正値

		public Data(DataParam json)
		{
			// Each field is read as a string and parsed, so every key must be present with a
			// string value.
			float x = UnityUtility.ParseFloat((string)( json["x"] ));
			float y = UnityUtility.ParseFloat((string)( json["y"] ));
			float z = UnityUtility.ParseFloat((string)( json["z"] ));
			Position		= new Vector3( x, y, z );
			FileName		=		(string)	json["name"];
			DelayVolumeTime	=	UnityUtility.ParseFloat((string)json["delay"]);
			HoseiMin		=	UnityUtility.ParseFloat((string)json["min"]);
			HoseiMax		=	UnityUtility.ParseFloat((string)json["max"]);
		}
	}

	private static Dictionary<string, object>	ambientData;				//!< アンビエントデータ（JSON）


	#region javascript
	//! エリアのデータ取得
	public static List<Data> GetAreaData(AreaName areaName)
	{
		// If the load returns null, the next call tries again.
		if( ambientData == null )	ambientData = ResourceLoad.Json( "AmbientData" );

		const string AREA = "area";
		if (ambientData != null && ambientData.ContainsKey(AREA))
		{
			DataParam area = (DataParam)ambientData[AREA];
			// Area keys are the enum member names, so AreaName.area_yomi looks up "area_yomi".
			var name = areaName.ToString();
			if (area != null && area.ContainsKey(name))
			{
				return createDataList( (DataParam)area[name] );
			}
		}
		return null;
	}

	//! キャラクターのデータ取得
	public static List<Data> GetCharacterData(string modelName)
	{
		if( ambientData == null )	ambientData = ResourceLoad.Json( "AmbientData" );

		const string CHARACTER = "character";
		if (ambientData != null && ambientData.ContainsKey(CHARACTER))
		{
			DataParam character = (DataParam)ambientData[CHARACTER];
			if (character != null && character.ContainsKey(modelName))
			{
				return createDataList((DataParam)character[modelName]);
			}
		}
		return null;
	}

	private static List<Data> createDataList(DataParam data)
	{
		if (data != null)
		{
			var list = new List<Data>();

			// Entries are keyed "1", "2" and so on, and the scan stops at the first gap: with "1",
			// "2" and "4", only two Data are made.
			int n = 1;
			for(;;)
			{
				string num = n.ToString();
				var p = data.ContainsKey(num) ? (DataParam)data[num] : null;
				if (p == null)
					break;
				list.Add(new Data(p));
				++n;
			}
			return list;
		}
		return null;
	}
    #endregion

	/// <summary>
	/// データからアンビエント作る
	/// </summary>
	/// <param name="parent">親</param>
	public static void CreateAmbients(List<Data> datas, Transform parent = null)
	{
		if (datas != null)
		{
			foreach (var data in datas)
			{
				// An entry is skipped when its object or its Ambient component is missing.
				GameObject obj = ResourceLoad.Etc("Ambient");
				if( obj != null )
				{
					var ambi = obj.GetComponent<Ambient>();
					if( ambi != null )
					{
						// The position is set before parenting, and Unity keeps the world position
						// when the parent changes.
						obj.transform.position = data.Position;
						if( parent != null )
							obj.transform.parent = parent;
						ambi.Initialize		(	data.FileName,
												data.DelayVolumeTime,
												data.HoseiMin,
												data.HoseiMax );
					}
				}
			}
		}
	}
}
