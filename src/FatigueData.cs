/*
 * Gives a fatigue amount for each activity type. The values are read once from the FatigueData
 * JSON resource into a static dictionary keyed by the enum.
 */
using System.Collections.Generic;

public static class FatigueData
{
    public enum Type
    {
        Walk,	// 徒歩
        Run,	// 走る
        Brushing,	// 蹄磨き
        Milking,	// 搾乳
        LadaFeed,    // ラダーフード
    }

    //===================================================================
    //
    // Privateメソッド
    //
    //===================================================================
    // ファイル名
    private static string fileNameFatigue {
        get { return "FatigueData"; }
    }

    //===================================================================
    //
    // スタティックメソッド
    //
    //===================================================================
    public static int Value(Type fType)
    {
        if (dicFatigues == null) {
            // ファイル読み込み
            Dictionary<string, object> dic = ResourceLoad.Json(fileNameFatigue);
            dicFatigues = new Dictionary<Type, int>();

            // Each key is parsed as a Type name and each value as an integer string. Any pair that
            // fails either step is skipped silently.
            foreach (var pair in dic) {
                try {
                    dicFatigues[EnumUtility.Parse<Type>(pair.Key)] = int.Parse((string)pair.Value);
                }
                catch {
                }
            }
        }

        // A type with no loaded entry returns 0.
        if (dicFatigues != null && dicFatigues.ContainsKey(fType)) {
            return dicFatigues[fType];
        }

        return 0;
    }

    //===================================================================
    //
    // Privateメンバ変数
    //
    //===================================================================
    // 疲労
    private static Dictionary<Type, int> dicFatigues = null;
}
