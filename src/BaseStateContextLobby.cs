/*
 * Base for lobby state contexts: each subclass names its StateTypeLobby, and Load and UnLoad
 * switch the bound IsShow flag on and off.
 */
using Slash.Unity.DataBind.Core.Data;

public abstract class BaseStateContextLobby : Context
{
	public abstract StateTypeLobby State { get; }

	readonly Property<bool> isShowProperty = new Property<bool>();

	public bool IsShow
	{
		get { return this.isShowProperty.Value; }
		set { this.isShowProperty.Value = value; }
	}

	public virtual void Load()
	{
		IsShow = true;
	}	

	public virtual void UnLoad()
	{
		IsShow = false;
	}
}
