/// <summary>
/// Which way an Entrances trigger moves the player.
/// </summary>
public enum entraceType
{
	left,
	right,
	up,
	down
}
