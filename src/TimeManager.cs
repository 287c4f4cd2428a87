/// <summary>
/// Time left in the round.
/// </summary>
public class TimeManager : ALRORIOSingleton<TimeManager>
{
    public float timeLeft;

    public void AddTimeByAIDeath(int seconds)
    {
        timeLeft += seconds;
    }
}
