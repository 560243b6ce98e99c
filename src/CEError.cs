/// <summary>
/// Custom event reporting an error by id, type, title and text; isShowWindow defaults to true.
/// </summary>
public class CEError : CustomEvent
{
public int IDErrorServ;
public TypeErrors Type;
public string Title;
public string Desc;
public string ServerResponseEvent;
public bool isShowWindow = true;
}
