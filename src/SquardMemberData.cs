/*
 * Holds one row of a squad member list for data-bound views: list position, player name, rank text
 * in the squad, points for the week and total points. Each value is kept in a Property, so setting
 * the public property updates bound views.
 */
using Slash.Unity.DataBind.Core.Data;

public class SquardMemberData : Context
{
    private readonly Property<int> numberOfListMemberProperty = new Property<int>(); //Порядковый номер в списке
    private readonly Property<string> nameMemberProperty = new Property<string>(); //Имя игрока
    /// <summary>
    /// Rank is kept as text, while the position and both point totals are integers.
    /// </summary>
    private readonly Property<string> rangInSquardOfListMemberProperty = new Property<string>(); //Его ранг в отряде
    private readonly Property<int> weekPointskMemberProperty = new Property<int>(); //Заработано очков за неделю 
    private readonly Property<int> allPointsMemberProperty = new Property<int>(); //Всего очков

    public int NumberOfListMember
    {
        get { return this.numberOfListMemberProperty.Value; }
        set { this.numberOfListMemberProperty.Value = value; }
    }

    public string NameMember
    {
        get { return this.nameMemberProperty.Value; }
        set { this.nameMemberProperty.Value = value; }
    }

    public string RangInSquardOfListMember
    {
        get { return this.rangInSquardOfListMemberProperty.Value; }
        set { this.rangInSquardOfListMemberProperty.Value = value; }
    }

    public int WeekPointskMember
    {
        get { return this.weekPointskMemberProperty.Value; }
        set { this.weekPointskMemberProperty.Value = value; }
    }

    public int AllPointsMember
    {
        get { return this.allPointsMemberProperty.Value; }
        set { this.allPointsMemberProperty.Value = value; }
    }
}
