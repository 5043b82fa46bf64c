/// <summary>
/// The three story maps. The values follow the last digit of a boss id, which GameScene casts to
/// this type: 0 easy, 1 normal, 2 hard.
/// </summary>
public enum StageDifficulty
{
	EASY = 0,
	NORMAL,
	HARD
}
