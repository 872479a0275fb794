/*
 * Maps a hair group id and costume target to override data read from the HairOverride text lines,
 * which are parsed once on the first lookup and cached statically. Each non-empty line becomes a
 * HairData of comma-separated fields. GetData returns null when the group or the target is absent.
 * HairData turns a hair type into a per-style number that MasterCostume combines with the stored
 * model or texture name.
 */
using System;
using System.Collections.Generic;

public class HairModelOverride
{
	/// <summary>
	/// Null until the first GetData call, then kept for the rest of the run and never reloaded.
	/// </summary>
	private static Dictionary<uint, Dictionary<CostumeTarget, HairData>> hairDataDic;
	public static HairData GetData(uint groupId, CostumeTarget target)
	{
		setHairDataDictionary ();
		Dictionary<CostumeTarget, HairData> dic = ((hairDataDic != null) && hairDataDic.ContainsKey (groupId)) ? (hairDataDic [groupId]) : null;
		return ((dic != null) && dic.ContainsKey (target)) ? dic [target] : null;
	}

	private static void setHairDataDictionary()
	{
		if (hairDataDic == null) {
			// The dictionary is created before reading, so missing or empty text leaves an empty
			// cache that is not retried.
			hairDataDic = new Dictionary<uint, Dictionary<CostumeTarget, HairData>> ();
			string[] lines = ResourceLoad.Textlines ("HairOverride");
			if (lines != null && 0 < lines.Length) {
				for (int i = 0; i < lines.Length; i++) {
					string csv = lines [i];
					// Tabs and spaces are removed everywhere, so blank lines are skipped and no
					// field value can keep a space.
					csv = csv.Replace ("\t", string.Empty);
					csv = csv.Replace (" ", string.Empty);
					if (string.IsNullOrEmpty (csv)) {
						continue;
					}
					HairData data = new HairData (csv);
					// A line with too few fields leaves Id at 0, so it is skipped here along with
					// any line whose id is 0.
					if (0 < data.Id) {
						if (hairDataDic.ContainsKey (data.GroupId)) {
							Dictionary<CostumeTarget, HairData> dataDic = hairDataDic[data.GroupId];
							// For a duplicated group and target pair the first line wins and later
							// ones are dropped.
							if (! dataDic.ContainsKey (data.CostumeTarget)) {
								dataDic.Add (data.CostumeTarget, data);
							}
						} else {
							Dictionary<CostumeTarget, HairData> dataDic = new Dictionary<CostumeTarget, HairData>();
							dataDic.Add( data.CostumeTarget, data);
							hairDataDic.Add( data.GroupId, dataDic);
						}
					}
				}
			}
		}
	}

	public class HairData
	{
		public uint Id;
		public uint GroupId;
		public CostumeTarget CostumeTarget{ get; private set; }
		public string ModelName{ get; private set; }
		public string TextureName{ get; private set; }
		public byte[] HairStyle { get; private set; }

		public HairData (string csv)
		{
			string[] split = csv.Split (new char[]{ ',' });
			if (split != null) {
				HairStyle = new byte[Enum.GetNames (typeof(AppearanceData.HairType)).Length];
				// Five fixed fields, Id, GroupId, CostumeTarget, ModelName and TextureName, come
				// before one style number per HairType name; with 16 hair types a line needs at
				// least 21 fields.
				int length = HairStyle.Length + 5;
				if (length <= split.Length) {
					int j = 0;
					Id = UnityUtility.ParseUInt (split [j]);
					j++;
					GroupId = UnityUtility.ParseUInt (split [j]);
					j++;
					this.CostumeTarget = EnumUtility.Parse<CostumeTarget> (split [j]);
					j++;
					ModelName = split [j];
					j++;
					TextureName = split [j];
					j++;
					for (int i = 0; i < HairStyle.Length; i++) {
						// The cast keeps only the low 8 bits, so a value of 256 becomes 0.
						HairStyle [i] = (byte)UnityUtility.ParseUInt (split [j]);
						j++;
					}
				}
			}
		}

		private byte getHairNo(AppearanceData.HairType hairType)
		{
			switch (hairType) {
			// Any hair type without its own case falls to the first style entry.
			default:
			case AppearanceData.HairType.HairStyle01: return HairStyle [0];
			case AppearanceData.HairType.HairStyle02: return HairStyle [1];
			case AppearanceData.HairType.HairStyle03: return HairStyle [2];
			case AppearanceData.HairType.HairStyle04: return HairStyle [3];
			case AppearanceData.HairType.HairStyle05: return HairStyle [4];
			case AppearanceData.HairType.HairStyle06: return HairStyle [5];
			case AppearanceData.HairType.HairStyle07: return HairStyle [6];
			case AppearanceData.HairType.HairStyle08: return HairStyle [7];
			case AppearanceData.HairType.HairStyle09: return HairStyle [8];
			case AppearanceData.HairType.HairStyle10: return HairStyle [9];
			case AppearanceData.HairType.HairStyle11: return HairStyle [10];
			case AppearanceData.HairType.HairStyle12: return HairStyle [11];
			case AppearanceData.HairType.HairStyle13: return HairStyle [12];
			case AppearanceData.HairType.HairStyle14: return HairStyle [13];
			case AppearanceData.HairType.HairStyle15: return HairStyle [14];
			case AppearanceData.HairType.HairStyle16: return HairStyle [15];
			}
		}

		public string GetHairModelName(AppearanceData.HairType hairType)
		{
			return MasterCostume.GetHairModelName( ModelName, getHairNo (hairType));
		}
		public string GetHairTextureName(AppearanceData.HairType hairType)
		{
			return MasterCostume.GetHairTextureName( TextureName, getHairNo (hairType));
		}
	}
}
