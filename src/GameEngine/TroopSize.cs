// A number of troops of one kind, as a report, a camp or a march shows it.
public class TroopSize
{
    public int id;
    public int num;
    public int score;
    public int rank;
    public string icon;
    public string name;
    public int m_tr_idx { get { return id; } set { id = value; } }
    public int m_num { get { return num; } set { num = value; } }
    public string m_tr_name { get { return name; } set { name = value; } }
}
