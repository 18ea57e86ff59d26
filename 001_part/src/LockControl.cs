/// <summary>
/// Set by GameGUI once the rider has reached x = 0 or the timer has passed 30 seconds.
/// </summary>
public class LockControl
{
	public static bool check;
}
