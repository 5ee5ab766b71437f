/// <summary>
/// One unit of the boss lineup, as the server sends it.
/// </summary>
public class CurrentBoss
{
    public string bosssysname;
    public string bossicon;
    public int bosshealth;
    public int bosstime;
    public int bossxp;
    public bool mainboss;
}
