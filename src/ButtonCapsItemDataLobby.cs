/*
 * Bindable state for one tournament button in the lobby: the view reads its colour, selection
 * flag, timer and label text, icon and icon colour. A click forwards the button's TypeTournament
 * to the profile controller, which makes the selection.
 */
using Slash.Unity.DataBind.Core.Data;
using UnityEngine;

public class ButtonCapsItemDataLobby : Context{
    /// <summary>
    /// Assigned by whoever sets up the button. ClickButton reads it at click time, so the most
    /// recent value is the one selected.
    /// </summary>
    private readonly Property<TournamentId> typeTournamentProperty = new Property<TournamentId>();

    private readonly Property<Color> colorButtonProperty = new Property<Color>();
    private readonly Property<bool> isChooseButtonProperty = new Property<bool>();
    private readonly Property<string> timerTextProperty = new Property<string>();
    private readonly Property<string> labelTextProperty = new Property<string>();
    private readonly Property<Sprite> iconProperty = new Property<Sprite>();
    private readonly Property<Color> iconColorProperty = new Property<Color>();

    public TournamentId TypeTournament { get { return this.typeTournamentProperty.Value; } set { this.typeTournamentProperty.Value = value; } }
    public Color ColorButton { get { return this.colorButtonProperty.Value; } set { this.colorButtonProperty.Value = value; } }
    public bool IsChooseButton { get { return this.isChooseButtonProperty.Value; } set { this.isChooseButtonProperty.Value = value; } }
    public string TimerText { get { return this.timerTextProperty.Value; } set { this.timerTextProperty.Value = value; } }
    public string LabelText { get { return this.labelTextProperty.Value; } set { this.labelTextProperty.Value = value; } }
    public Sprite Icon { get { return this.iconProperty.Value; } set { this.iconProperty.Value = value; } }
    public Color IconColor { get { return this.iconColorProperty.Value; } set { this.iconColorProperty.Value = value; } }

    /// <summary>
    /// Passes TypeTournament and true to SelectTournament on the lobby's profile controller. It
    /// does not change any of this object's own properties.
    /// </summary>
    public void ClickButton() {
        LobbySceneManager.Instance.MyProfileContextController.SelectTournament(TypeTournament, true);
    }
}
