/*
 * Holds an invite-count threshold and the reward for reaching it; both are set only through the
 * constructor.
 */
using UnityEngine;

public class InviteData 
{
    private int inviteNum;
    private int rewardNum;

	public int InviteNum
	{
		get { return inviteNum; }
	}
	public int RewardNum
	{
		get { return rewardNum; }
	}
    public InviteData(int invites,int reward)
    {
        inviteNum=invites;
        rewardNum=reward;
    }
}
