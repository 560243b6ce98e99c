/*
 * Read-only outfit record that copies the id, type, item, camouflage and upgrades list from
 * OutfitsBalanceDataDeserialize.
 */
using System.Collections.Generic;

public class OutfitsBalanceData
{
	public OutfitsBalanceData(OutfitsBalanceDataDeserialize outfitData)
	{
		id = outfitData.id;
		type = outfitData.type;
		item = outfitData.item;
		// Keeps the source's list reference rather than copying its entries.
		upgrades = outfitData.upgrades;
		camouflage = outfitData.camouflage;
	}

	public string id { get; private set; }
	public string type { get; private set; }
	public string item { get; private set; }
	public List<string> upgrades { get; private set; }
	public string camouflage { get; private set; }
}
