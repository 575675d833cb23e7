using System.Collections.Generic;

public struct HelpInfo {
    public string name;
    public List<HelpItem> items;
}

public struct HelpItem {
    public string question;
    public string answer;
}
