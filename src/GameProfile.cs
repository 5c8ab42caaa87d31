/// <summary>
/// Keeps one shared profile whose player stats hold a saved environment set, 0 by default.
/// </summary>
public class PlayerStats
{
    public int savedEnvSet = 0;
}

public class GameProfile
{
    public static GameProfile SharedInstance = new GameProfile();
    public PlayerStats Player = new PlayerStats();
}
