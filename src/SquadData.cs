/*
 * Holds one squad's data and an avatars list of emblem ids, which are added without duplicates and
 * looked up by id.
 */
using System.Collections.Generic;

public class SquadData
{
	public string id;
	public string name;
	public string avatar;
	public int capacity;
	public int members;
	public string type;
	public string description;
	public int weekPoints;
	public int totalPoints;
	public int skillRating;
	public List<AvatarsDeserializeData> avatars = new List<AvatarsDeserializeData>();
	public bool closedTypeBought;

	public void AddEmblem(string emblemId)
	{
		// Needs a non-null avatars list. Find returns null only when no id matches, so adding "e1"
		// twice leaves one entry.
		if (avatars.Find(ava => ava.id == emblemId) == null)
			avatars.Add(new AvatarsDeserializeData() { id = emblemId });
	}

	public bool IsAvailableEmblem(string emblemId)
	{
		// Returns false, instead of throwing, when avatars is null.
		return (avatars != null && avatars.Exists(ava => ava.id == emblemId));
	}
}
