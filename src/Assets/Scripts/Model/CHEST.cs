/// <summary>
/// A chest's time to live (a0 of its entry in op_game_data chest), as ItemModel.GetUseChestReward compares it
/// </summary>
public enum CHEST
{
    INFINITE
}
