// Stand-in for Prime31's Game Center plugin (GameCenterPlayer): a player's id and alias.
public class GameCenterPlayer
{
	public string playerId;
	public string alias;
}
