/*
 * Holds the bindable visibility flags for the lobby's story screen: fifteen numbered flags in five
 * groups of three, one end flag per group, a story-wide end flag and a skip-button flag. Each
 * public property reads and writes the Value of a private data-bind Property field, so assigning
 * it updates whatever view is bound to that field. Nothing in the class sets these flags itself;
 * outside code writes them while the state is active. On unload it runs the base teardown and then
 * tells the lobby scene manager that story content is being unloaded.
 */
using Slash.Unity.DataBind.Core.Data;

public class StoryContextLobby : BaseStateContextLobby
{
    /// <summary>
    /// The fields are readonly, so each Property object lasts as long as the context and only its
    /// Value changes, which keeps bindings attached to the same instance.
    /// </summary>
    private readonly Property<bool> isShowMilitary_1Property = new Property<bool>();
    private readonly Property<bool> isShowMilitary_2Property = new Property<bool>();
    private readonly Property<bool> isShowMilitary_3Property = new Property<bool>();

    private readonly Property<bool> isShowEast_1Property = new Property<bool>();
    private readonly Property<bool> isShowEast_2Property = new Property<bool>();
    private readonly Property<bool> isShowEast_3Property = new Property<bool>();

    private readonly Property<bool> isShowPort_1Property = new Property<bool>();
    private readonly Property<bool> isShowPort_2Property = new Property<bool>();
    private readonly Property<bool> isShowPort_3Property = new Property<bool>();

    private readonly Property<bool> isShowFactory_1Property = new Property<bool>();
    private readonly Property<bool> isShowFactory_2Property = new Property<bool>();
    private readonly Property<bool> isShowFactory_3Property = new Property<bool>();

    private readonly Property<bool> isShowTorgo_1Property = new Property<bool>();
    private readonly Property<bool> isShowTorgo_2Property = new Property<bool>();
    private readonly Property<bool> isShowTorgo_3Property = new Property<bool>();

    /// <summary>
    /// One end flag per group, kept apart from that group's three numbered flags; the class does
    /// not derive an end flag from the state of its group.
    /// </summary>
    private readonly Property<bool> isShowMilitary_EndProperty = new Property<bool>();
    private readonly Property<bool> isShowEast_EndProperty = new Property<bool>();
    private readonly Property<bool> isShowPort_EndProperty = new Property<bool>();
    private readonly Property<bool> isShowFactory_EndProperty = new Property<bool>();
    private readonly Property<bool> isShowTorgo_EndProperty = new Property<bool>();
    /// <summary>
    /// Story-wide end flag, set independently of the five per-group end flags.
    /// </summary>
    private readonly Property<bool> isShowStoryEndProperty = new Property<bool>();

    private readonly Property<bool> IsShowSkipButtonProperty = new Property<bool>();

    /// <summary>
    /// No setup happens here; every flag keeps the starting value of its Property object until
    /// outside code assigns it.
    /// </summary>
    public StoryContextLobby()
    {
    }

    /// <summary>
    /// Fixed state tag returned by every instance; the other context classes return their own
    /// StateTypeLobby value.
    /// </summary>
    public override StateTypeLobby State
    {
        get { return StateTypeLobby.StoryContextLobby; }
    }

    /// <summary>
    /// Adds nothing to the base load, and this override resets no flags.
    /// </summary>
    public override void Load()
    {
        base.Load();
    }

    /// <summary>
    /// The base teardown runs first, so the story-unload action fires only after the base unload
    /// has finished.
    /// </summary>
    public override void UnLoad()
    {
        base.UnLoad();
        // The HasInstance check keeps UnLoad from touching LobbySceneManager.Instance when no
        // manager exists; in that case the action is skipped.
        if (LobbySceneManager.HasInstance)
        {
            LobbySceneManager.Instance.ActionStoryContentUload.Invoke();
        }
    }

    /// <summary>
    /// Every flag property follows this pattern: the getter returns the backing Property's Value
    /// and the setter assigns it, with no checks or side effects beyond the binding update.
    /// </summary>
    public bool isShowMilitary_1
    {
        get { return isShowMilitary_1Property.Value; }
        set { isShowMilitary_1Property.Value = value; }
    }

    public bool isShowMilitary_2
    {
        get { return isShowMilitary_2Property.Value; }
        set { isShowMilitary_2Property.Value = value; }
    }

    public bool isShowMilitary_3
    {
        get { return isShowMilitary_3Property.Value; }
        set { isShowMilitary_3Property.Value = value; }
    }

    public bool isShowEast_1
    {
        get { return isShowEast_1Property.Value; }
        set { isShowEast_1Property.Value = value; }
    }

    public bool isShowEast_2
    {
        get { return isShowEast_2Property.Value; }
        set { isShowEast_2Property.Value = value; }
    }

    public bool isShowEast_3
    {
        get { return isShowEast_3Property.Value; }
        set { isShowEast_3Property.Value = value; }
    }

    public bool isShowPort_1
    {
        get { return isShowPort_1Property.Value; }
        set { isShowPort_1Property.Value = value; }
    }

    public bool isShowPort_2
    {
        get { return isShowPort_2Property.Value; }
        set { isShowPort_2Property.Value = value; }
    }

    public bool isShowPort_3
    {
        get { return isShowPort_3Property.Value; }
        set { isShowPort_3Property.Value = value; }
    }

    public bool isShowFactory_1
    {
        get { return isShowFactory_1Property.Value; }
        set { isShowFactory_1Property.Value = value; }
    }

    public bool isShowFactory_2
    {
        get { return isShowFactory_2Property.Value; }
        set { isShowFactory_2Property.Value = value; }
    }

    public bool isShowFactory_3
    {
        get { return isShowFactory_3Property.Value; }
        set { isShowFactory_3Property.Value = value; }
    }

    public bool isShowTorgo_1
    {
        get { return isShowTorgo_1Property.Value; }
        set { isShowTorgo_1Property.Value = value; }
    }

    public bool isShowTorgo_2
    {
        get { return isShowTorgo_2Property.Value; }
        set { isShowTorgo_2Property.Value = value; }
    }

    public bool isShowTorgo_3
    {
        get { return isShowTorgo_3Property.Value; }
        set { isShowTorgo_3Property.Value = value; }
    }

    public bool isShowMilitary_End
    {
        get { return isShowMilitary_EndProperty.Value; }
        set { isShowMilitary_EndProperty.Value = value; }
    }

    public bool isShowEast_End
    {
        get { return isShowEast_EndProperty.Value; }
        set { isShowEast_EndProperty.Value = value; }
    }

    public bool isShowPort_End
    {
        get { return isShowPort_EndProperty.Value; }
        set { isShowPort_EndProperty.Value = value; }
    }

    public bool isShowFactory_End
    {
        get { return isShowFactory_EndProperty.Value; }
        set { isShowFactory_EndProperty.Value = value; }
    }

    public bool isShowTorgo_End
    {
        get { return isShowTorgo_EndProperty.Value; }
        set { isShowTorgo_EndProperty.Value = value; }
    }

    public bool IsShowStoryEnd
    {
        get { return isShowStoryEndProperty.Value; }
        set { isShowStoryEndProperty.Value = value; }
    }

    /// <summary>
    /// No code in this class shows or hides the skip button in response to the other flags.
    /// </summary>
    public bool IsShowSkipButton
    {
        get { return IsShowSkipButtonProperty.Value; }
        set { IsShowSkipButtonProperty.Value = value; }
    }
}
