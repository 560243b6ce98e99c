/*
 * Team record with id, name and avatar; its member list starts empty, not null.
 */
using System.Collections.Generic;

public class TeamData
{
    public string id;
    public string name;
    public string avatar;
    public List<int> members = new List<int>();
}
