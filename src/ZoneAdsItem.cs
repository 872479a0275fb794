using System.Collections.Generic;
using UnityEngine;

//==========================================================================================
// 動画広告アイテムのゾーン. 広告を見られる間だけ、どこか一か所に置かれる
//==========================================================================================
public class ZoneAdsItem : Zone
{
    //======================================================================================
    // Values
    //======================================================================================

    private const string prefsKeySpot = "AdsItemSpot";

    private struct spot
    {
        public AreaName Area;
        public Vector3 Position;
    }

    private static List<spot> spots = null;     // 置ける場所
    private static int currentSpot = -1;        // 置いている場所


    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneAdsItem(){}

    /// <summary>
    /// Reads the places an ad item can lie (Resources "AdsItemPos": area and x, y, z per entry) and
    /// the place chosen last time.
    /// </summary>
    public static void Initialize()
    {
        if (spots == null) {
            spots = new List<spot>();
            Dictionary<string, object> json = ResourceLoad.Json("AdsItemPos");
            if (json != null) {
                foreach (object v in json.Values) {
                    Dictionary<string, object> d = (Dictionary<string, object>)v;
                    spot s = new spot();
                    s.Area = EnumUtility.Parse<AreaName>((string)d["area"]);
                    s.Position = new Vector3(UnityUtility.ParseFloat((string)d["x"]), UnityUtility.ParseFloat((string)d["y"]), UnityUtility.ParseFloat((string)d["z"]));
                    spots.Add(s);
                }
            }
        }
        currentSpot = PlayerPrefs.GetInt(prefsKeySpot, -1);
    }

    /// <summary>
    /// With no ad views left the item is taken away; when views come back it is placed again at a
    /// newly drawn place. The choice is kept in the preferences file.
    /// </summary>
    public static void CheckLeftCount()
    {
        int spot = currentSpot;
        if (AdManager.LeftCount <= 0 || spots.Count == 0) {
            spot = -1;
        } else if (spot < 0 || spot >= spots.Count) {
            spot = UnityUtility.RangeRandom(0, spots.Count);
        }
        if (spot != currentSpot) {
            currentSpot = spot;
            PlayerPrefs.SetInt(prefsKeySpot, currentSpot);
            PlayerPrefs.Save();
        }
    }

    /// 今のエリアに置く位置（置かないなら null）.
    public static Vector3? GetPosition()
    {
        if (currentSpot >= 0 && currentSpot < spots.Count) {
            spot s = spots[currentSpot];
            if (s.Area == WorldData.LoadCurrentAreaName) {
                return s.Position;
            }
        }
        return null;
    }
}
