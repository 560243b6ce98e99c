/*
 * Plain record of public fields with no behavior; the System import supplies Int64, the long type
 * used by lastLoginTime.
 */
using System;

public class SquadUserData
{
	public string id;
	public string uid;
	public string version;
	public string name;
	public string banner;
	public string avatar;
	public int points;
	public string rank;
	public int weekPoints;
	public int totalPoints;
	public int online;
	public int skillRating;
	public int level;
	public Int64 lastLoginTime;
}
