/// <summary>
/// Runs a basket-and-fruit event that is open only when today's day value is 21 and the hour is
/// Afternoon. A person in farmer costume who holds neither basket gets an empty basket in hand. An
/// empty basket is swapped for a full one. A delivery of the apple stock succeeds only while the
/// event is open. Each Get method runs its Test check before changing items.
/// </summary>
public static class FruitData {
	private const uint FruitBasketEmpty = 940;		//空の籠
	private const uint FruitBasketFull = 941;		//果物入りの籠

	public static bool IsEnable {
		get {
			GameDate today = WorldData.SaveData.Today;
			return today.ValueDay == 21 && today.ValueHour == GameDate.Hour.Afternoon;
		}
	}

	//アイテム使用の時と同じ
	private static void getHandItem(HumanData man, uint what) {
		man.AddItem(what, 1, false);
		man.SetHandItem(what, true);
	}

	//籠もらえる
	public static bool TestGetBasket(HumanData man) {
		if (IsEnable && man.IsFarmerCostume && !man.IsHaveItem(FruitBasketEmpty) && !man.IsHaveItem(FruitBasketFull)) {
			return true;
		}
		return false;
	}
	//籠もらう
	public static bool GetBasket(HumanData man) {
		if (TestGetBasket(man)) {
			getHandItem(man, FruitBasketEmpty);
			return true;
		}
		return false;
	}

	//果物をもらえる
	public static bool TestGetFruit(HumanData man) {
		if (IsEnable && man.IsHaveItem(FruitBasketEmpty)) {
			return true;
		}
		return false;
	}
	//果物をもらう
	public static bool GetFruit(HumanData man) {
		if (TestGetFruit(man)) {
			man.AddItem(FruitBasketEmpty, -1, false);
			getHandItem(man, FruitBasketFull);
			return true;
		}
		return false;
	}

	//幻の果物の配達をする
	public static bool DeliveryFruit(HumanData man) {
		if (IsEnable && 
			man.ItemDelivery(WorldData.Tag.StockApple) != null) {
			return true;
		}
		return false;
	}
}
