// A number of troops of one kind, as a report, a camp or a march shows it.
public class TroopSize
{
    public int id;
    public int num;
    public int score;
    public int rank;
    public string icon;
    public string name;
}
