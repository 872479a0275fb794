// Stand-in for the app store behind Unity5Purchase: no store is reachable, so it offers no gem pack and no
// purchase ever completes (always unpaid). Only a test's own call may put a pack on offer.
using System.Collections.Generic;

public static class Unity5Purchase {
	/// <summary>A gem pack as the store offers it.</summary>
	public class GemPack {
		public string ProductId;
		public string Name;
		public string StringPrice;

		/// <summary>Asks the store to buy the pack: the store answers that nothing was bought.</summary>
		public void OnBuy() {
			throw new System.InvalidOperationException("the store is not available: nothing was bought");
		}
	}

	static readonly List<GemPack> gems = new List<GemPack>();

	/// <summary>The gem packs that the store offers.</summary>
	public static List<GemPack> ListGems {
		get { return gems; }
	}

	/// <summary>For tests only: puts a pack on offer (buying it still fails).</summary>
	public static void OfferForTest(GemPack pack) {
		gems.Add(pack);
	}
}
