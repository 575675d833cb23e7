using System.Collections.Generic;
using Debuger;

public struct HelpInfo {
    public string name;
    public List<HelpItem> items;
}

public struct HelpItem {
    public string question;
    public string answer;
}
