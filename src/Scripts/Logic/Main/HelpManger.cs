/*
 * A help page holds a name, a url and a list of question-and-answer pairs.
 */
using System.Collections.Generic;

public struct HelpInfo {
    public string name;
    public List<HelpItem> items;
    public string url;
}

public struct HelpItem {
    public string question;
    public string answer;
}
