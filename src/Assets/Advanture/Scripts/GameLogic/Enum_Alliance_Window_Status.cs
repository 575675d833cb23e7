/// <summary>
/// What the alliance window opens on ("status" of Alliance:action_open): 0 the alliance's functions, 1 its help list;
/// a new user (the guide) sees the recommended alliances without the advantage window
/// </summary>
public enum Enum_Alliance_Window_Status
{
    E_NEW_USER = 2,
}
