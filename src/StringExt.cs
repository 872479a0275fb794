namespace ExtensionMethods {
	/// <summary>
	/// 文字列の拡張メソッド
	/// </summary>
	public static class StringExt {
		/// <summary>
		/// 数値に変換する（変換できなければ0）
		/// </summary>
		public static int ParseInt(this string text) {
			return UnityUtility.ParseInt(text);
		}
	}
}
