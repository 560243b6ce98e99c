/*
 * Base for battle state view contexts: Load shows and UnLoad hides the view through the bindable
 * IsShow flag, while each subclass supplies its own State.
 */
using Slash.Unity.DataBind.Core.Data;


public abstract class BattleStateContext : Context
{
    public abstract BattleStateType State { get; set; }

    #region Main parameters

    private readonly Property<bool> isShowProperty = new Property<bool>();
    #endregion

    public bool IsShow
    {
        get { return isShowProperty.Value; }
        set { isShowProperty.Value = value; }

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
