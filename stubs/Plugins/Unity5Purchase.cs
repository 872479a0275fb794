// Stand-in for the app store behind Unity5Purchase: it offers the gem packs of the master table master_gem.json (the
// "master" folder beside the program: product id, name, price), but no purchase ever completes (always unpaid): asked
// to buy, the store answers on a later frame, through PurchaseFailed, that nothing was bought.
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;

public static class Unity5Purchase {
	/// <summary>A gem pack as the store offers it.</summary>
	public class GemPack {
		public string ProductId;
		public string Name;
		public string StringPrice;

		/// <summary>Asks the store to buy the pack: the store answers that nothing was bought.</summary>
		public void OnBuy() {
			new GameObject("Unity5Purchase").AddComponent<Answer>().Pack = this;
		}
	}

	/// <summary>Told of a purchase that the store did not complete (set by the game's purchase flow).</summary>
	public static Action<GemPack> PurchaseFailed;

	static List<GemPack> gems;

	/// <summary>The gem packs that the store offers.</summary>
	public static List<GemPack> ListGems {
		get {
			if (gems == null) {
				gems = new List<GemPack>();
				string path = Path.Combine(AppContext.BaseDirectory, "master", "master_gem.json");
				if (File.Exists(path)) {
					foreach (Dictionary<string, object> row in (List<object>)Json.Deserialize(File.ReadAllText(path))) {
						gems.Add(new GemPack { ProductId = (string)row["android_id"], Name = (string)row["name"], StringPrice = (string)row["price"] });
					}
				}
			}
			return gems;
		}
	}

	/// <summary>The store's answer to one purchase, given on the frame after it was asked.</summary>
	class Answer : MonoBehaviour {
		public GemPack Pack;

		void Update() {
			Destroy(gameObject);
			if (PurchaseFailed != null) {
				PurchaseFailed(Pack);
			}
		}
	}
}
