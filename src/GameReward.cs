/// <summary>
/// A reward earned in a race, queued for the menu to show.
/// </summary>
public class GameReward
{
    public string rewardType;
    public string message;

    public GameReward(string rewardType, string message)
    {
        this.rewardType = rewardType;
        this.message = message;
    }
}
