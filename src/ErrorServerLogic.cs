/// <summary>
/// Holds an error's ID, key and type, set only in the constructor.
/// </summary>
public class ErrorServerLogic
{
	public int ID { get; private set; }

	public string Key { get; private set; }

	public ErrorServerType EType { get; private set; }

	public ErrorServerLogic(int id, string key, ErrorServerType etype)
	{
		ID = id;
		Key = key;
		EType = etype;
	}
}
