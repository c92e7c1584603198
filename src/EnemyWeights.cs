/// <summary>
/// Named by WaveHandler's using static; the game uses none of its members yet.
/// </summary>
public static class EnemyWeights
{
}
