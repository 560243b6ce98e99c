/*
 * Serves as the root data-bound context of the battle scene. It holds child contexts as public
 * fields and flags for battle mode, mobile input and a tutorial dialog with its text. The
 * constructor reads the mobile-input setting from BattleSceneManager.Instance, so that singleton
 * must exist first. It creates five of the seven child contexts and leaves ClanBattleContext and
 * BattleResultContext null.
 */
using DG.Tweening;
using JetBrains.Annotations;
using Slash.Unity.DataBind.Core.Data;
using SmartLocalization;
using UnityEngine;

public class BattleSceneMainContext : Context {  
	/// <summary>
	/// UsedImplicitly tells JetBrains analysis these fields count as used even though no shown code
	/// reads them.
	/// </summary>
	[UsedImplicitly] public PlayerMobNameContext PlayerMobNameContext;
	[UsedImplicitly] public PlayerContext PlayerContext;
	[UsedImplicitly] public PlayerControlsContext PlayerControlsContext;
	[UsedImplicitly] public ClanBattleContext ClanBattleContext;
	[UsedImplicitly] public TimeLeftContext TimeLeftContext;
	[UsedImplicitly] public BattleResultContext BattleResultContext;
	[UsedImplicitly] public BattleHistoryContext BattleHistoryContext;

    private readonly Property<bool> isOneModeBattleProperty =
        new Property<bool>();

		private readonly Property<bool> isMobileProperty =
		new Property<bool>();

	private readonly Property<bool> isShowTutorialDialogProperty =
   new Property<bool>();
    
	private readonly Property<string> TutorialDialogTextProperty =
   new Property<string>();

	public BattleSceneMainContext()
	{
		// Requires BattleSceneManager.Instance to be set when this context is constructed.
		IsMobile = BattleSceneManager.Instance.MobileInput;
		PlayerMobNameContext = new PlayerMobNameContext();
		TimeLeftContext = new TimeLeftContext();
		BattleHistoryContext = new BattleHistoryContext();
		PlayerContext = new PlayerContext();
		PlayerControlsContext = new PlayerControlsContext();

	}

	public bool IsOneModeBattle
	{
		get { return isOneModeBattleProperty.Value; }
		set { isOneModeBattleProperty.Value = value; }
	}

	public bool IsMobile
	{
		get { return isMobileProperty.Value; }
		set { isMobileProperty.Value = value; }
	}


	public bool IsShowTutorialDialog
	{
		get { return isShowTutorialDialogProperty.Value; }
		set { isShowTutorialDialogProperty.Value = value; }
	}

	public string TutorialDialogText
	{
		get { return TutorialDialogTextProperty.Value; }
		set { TutorialDialogTextProperty.Value = value; }
	}
}
