/*
 * Splits the reward table into low, middle and VIP pools by group id and draws from them by
 * weight. One use is a direct draw of one or ten rewards. The other is a set of prizes that the
 * Cache methods then copy into lotteryList. Load fills each pool's reward list and weight list in
 * the same order, so an index drawn from the weights picks the matching reward.
 */
using System.Collections;

using CsvHelper;

public class LotteryContainer : DataLoder {

	/// <summary>
	/// The full reward table passed in at construction; Load sorts it into the pools.
	/// </summary>
	private ArrayList RewardList;

	private ArrayList lowRewards;
	private ArrayList lowWeights;

	private ArrayList midRewards;
	private ArrayList midWeights;

	private ArrayList vipRewards;
	private ArrayList vipWeights;

	private ArrayList lotteryList;
	private ArrayList midlotteryRewardResut;

	private RewardModel lowReward;
	private RewardModel vipReward;

	public LotteryContainer(ArrayList list){
		RewardList = list;
	}

	public ArrayList LotteryList {
		get {
			return lotteryList;
		}
		set {
			lotteryList = value;
		}
	}

	public ArrayList MidlotteryRewardResut {
		get {
			return midlotteryRewardResut;
		}
		set {
			midlotteryRewardResut = value;
		}
	}

	public RewardModel LowReward {
		get {
			return lowReward;
		}
		set {
			lowReward = value;
		}
	}

	public RewardModel VipReward {
		get {
			return vipReward;
		}
		set {
			vipReward = value;
		}
	}

	#region DataLoder implementation
	public void Load ()
	{
		if(lotteryList == null){
			lotteryList = new ArrayList();
		}
		if(lowRewards == null){
			lowRewards = new ArrayList ();
		}
		if(lowWeights == null){
			lowWeights = new ArrayList ();
		}
		if(midRewards == null){
			midRewards = new ArrayList ();
		}
		if(midWeights == null){
			midWeights = new ArrayList ();
		}
		if(vipRewards == null){
			vipRewards = new ArrayList ();
		}
		if(vipWeights == null){
			vipWeights = new ArrayList ();
		}

		for(int i = 0, iMax = RewardList.Count; i < iMax;i++){
			RewardModel r = RewardList[i] as RewardModel;
			// Rows with any other group id are left out of every pool.
			if(r.GroupId == 1001){
				lowRewards.Add(r);
				lowWeights.Add(r.Weight);
			}else if(r.GroupId == 2001){
				midRewards.Add(r);
				midWeights.Add(r.Weight);
			}else if(r.GroupId == 3001){
				vipRewards.Add(r);
				vipWeights.Add(r.Weight);
			}
		}
	}
	#endregion

	public ArrayList LuckDraw(int count){
		ArrayList list = new ArrayList ();
		// One draw takes a low reward, and ten draws take nine middle rewards and one VIP reward;
		// any other count logs an error and returns an empty list.
		if(count == 1){
			int lowIndex = LotteryUtil.lottery(lowWeights);
			// Draws from the low group.
			RewardModel lowR = lowRewards[lowIndex] as RewardModel;
			list.Add(lowR);
		}else if(count == 10){
			for(int i = 0; i < 9; i++){
				int midIndex = LotteryUtil.lottery (midWeights);
				RewardModel midR = midRewards[midIndex] as RewardModel;
				list.Add(midR);
			}
			int vipIndex = LotteryUtil.lottery(vipWeights);
			RewardModel vipR = vipRewards[vipIndex] as RewardModel;
			list.Add(vipR);
		}else{
			KXDebug.LogError("寻宝只有抽一次和抽十次");
		}
		return list;
	}

	public void Lottery(int Level,int Stage){
		// Both prize fields are reset and the middle list is cleared, so the new middle prizes are
		// not added after the last call's.
		lowReward = null;
		vipReward = null;
		if(midlotteryRewardResut == null){
			midlotteryRewardResut = new ArrayList ();
		}
		midlotteryRewardResut.Clear ();

		// Once the tutorial event is finished, one low, four middle and one VIP prize are drawn
		// and countQtyFormula is called on each with Level and Stage; before that, a fixed set of
		// prizes is used.
		if(KXTutorial.Singleton.IsEventFinished(HardcodeTutorialEventSelector.TUTORIAL_FANPAI, true)){
			//百分比轮盘
			int lowIndex = LotteryUtil.lottery (lowWeights);
			lowReward = lowRewards [lowIndex] as RewardModel;
			lowReward.countQtyFormula (Level, Stage);
			
			// Each middle draw is independent, so the same pooled reward object can fill more than
			// one of the four slots.
			for (int i = 0; i < 4; i++) {
				int midIndex = LotteryUtil.lottery (midWeights);
				RewardModel midReward = midRewards [midIndex] as RewardModel;
				midReward.countQtyFormula (Level, Stage);
				midlotteryRewardResut.Add (midReward);
			}
			
			int vipIndex = LotteryUtil.lottery (vipWeights);
			vipReward = vipRewards [vipIndex] as RewardModel;
			vipReward.countQtyFormula (Level, Stage);
		}else{
			//左右轮盘
			lowReward = new RewardModel(1001,10003,1,"金币",2000);

			midlotteryRewardResut.Add(new RewardModel(1001,10004,1,"护盾",1));
			midlotteryRewardResut.Add(new RewardModel(1001,10007,1,"钻石",5));
			midlotteryRewardResut.Add(new RewardModel(1001,10006,1,"必杀技",1));
			midlotteryRewardResut.Add(new RewardModel(1001,30301,1,"初级经验卡",1));
			
			vipReward = new RewardModel(3001,10003,1,"金币",5000);
		
		}

	}

	public string GetString(){
		string str = string.Empty;
		// Starts at index 1, so the entry at index 0 is left out. After CacheAll for a VIP player,
		// the text covers the four middle prizes and the VIP prize, separated by commas.
		for(int i = 1 , iMax = lotteryList.Count; i < iMax; i++){
			RewardModel reward = lotteryList[i] as RewardModel;
			str += "[ffffff]" + reward.Name + "x[ffff00]" + reward.Qty;
			if(i != iMax - 1){
				str += "[ffffff],";
			}
		}
		return str;
	}

	/// <summary>
	/// Caches all.
	/// </summary>
	public void CacheAll(){
		// The resulting order is the low prize, the four middle prizes, then the VIP prize only
		// for VIP players, which gives five or six entries.
		lotteryList.Clear();
		lotteryList.Add(lowReward);

		foreach(RewardModel r in midlotteryRewardResut){
			lotteryList.Add(r);
		}
		if(PlayerInfo.Singleton.IsVip()){
			lotteryList.Add(vipReward);
		}
	}

	public void CacheLow(){
		lotteryList.Clear();
		lotteryList.Add(lowReward);
	}

	public void CacheVip(){
		lotteryList.Clear();
		lotteryList.Add(vipReward);
	}

	public void CacheVipAndLow(){
		lotteryList.Clear();
		lotteryList.Add(lowReward);
		lotteryList.Add(vipReward);
	}

}
