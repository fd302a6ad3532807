// A contest goal for a range of player levels (the contest's "goals" entry).
public class ContestLevelGoal
{
	public int fromLevel;
	public int toLevel;
	public int levelAdditionFactor;
	public int levelStars;
	public int splAtckMultiplicationFactor;
	public float opponentPercentileFactor;
}
