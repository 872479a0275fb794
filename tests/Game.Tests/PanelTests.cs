// Panels as AbstractRoot opens them on the engine stand-in (each prefab synthesised from its script's fields).
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelTests {
	[Fact]
	public void ItemBag_OpenedThroughAreaRoot_ShowsThePlayersItems() {
		using Session s = Session.Bare();
		s.LoadMasters();
		WorldData.InitialCleanupWorldData();
		// the first adult is the player, who starts with the new character's items (the glasses)
		HumanData player = WorldData.CreateAdult("Anna", "Smith", ProfileData.SexCode.Female);
		player.AddMoney(120);
		player.AddItem(100, 3);
		player.AddItem(101, 1);

		var ui = new GameObject("UI Root");
		ui.SetActive(false);
		AreaRoot root = ui.AddComponent<AreaRoot>();
		ui.SetActive(true);
		GameObject bag = root.AddItemBagPanel();
		FrameLoop.Step(1f / 30);

		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
		Assert.Equal(new[] { "Round Glasses 1", "Turnip Seed 1", "Wheat Seed 3" },
			bag.GetComponentsInChildren<ItemListCell>().Select(c => c.ItemInfo.NameLabel.text + " " + c.ItemInfo.NumLabel.text).OrderBy(t => t));
		Assert.Contains("120", bag.GetComponent<ItemBagPanel>().MoneyLabel.text);
	}
}
