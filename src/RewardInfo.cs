// A rewarded video's reward: what it gives and how much.
public class RewardInfo
{
	public RewardType mRewardType = RewardType.eNone;
	public int mRewardAmount;
}
