/*
 * Describes one boss challenge row built from a CSV row, together with the best score and time
 * kept in a database table. onLoadCsvToObject splits BossId into a difficulty digit and a group
 * key. GetColumnsValues produces quoted values that match Columns for database writes. The same
 * type also serves as a group record whose DiffList holds the per-difficulty rows.
 */
using CsvHelper;
using LitJson;
using System.Collections.Generic;

public class BossConfig : IResolver
{
    public BossConfig() { }

    /// <summary>
    /// BOSS-孙悟空,BOSS-猪八戒
    /// </summary>
	private int bossId;

    /// <summary>
    /// 简单,普通,困难
    /// </summary>
    private int diff;

    /// <summary>
    /// Column names in the order GetColumnsValues emits them; BossConfigContainer passes both
    /// together to UpdateInto.
    /// </summary>
    public static string[] Columns = new string[]{"BossId","BestScore","BestTime"};

    /// <summary>
    /// 大圣,天蓬元帅
    /// </summary>
    private string spriteNameEnd;

	/// <summary>
	/// 关卡难度等级
	/// </summary>
	private int stageDiffLv;

	/// <summary>
	/// 建议战机
	/// </summary>
	private int suggestCF;

	/// <summary>
	/// 背景
	/// </summary>
	private string background;

	/// <summary>
	/// 挑战消耗(金币-1 钻石-2)
	/// </summary>
	private int expenseType;

	/// <summary>
	/// 挑战消耗数值
	/// </summary>
	private int expenseCost;

	/// <summary>
	/// 奖励材料
	/// </summary>
	private int rewardItem;

	/// <summary>
	/// 奖励材料数量
	/// </summary>
	private int rewardQty;

    private int bestScore;

    private double bestTime;

    /// <summary>
    /// 挑战状态
    /// </summary>
    private bool challengeState;

    /// <summary>
    /// Empty on rows parsed from CSV; BossConfigContainer fills it only on the group records it
    /// creates.
    /// </summary>
    private List<BossConfig> diffList = new List<BossConfig>();
	
	public int BossId {
		get {
			return bossId;
		}

		set {
			bossId = value;
		}
	}

    public int Diff 
    {
        get
        {
            return diff;
        }
        set
        {
            diff = value;
        }
    }

    public string SpriteNameEnd
    {
        get
        {
            return spriteNameEnd;
        }
        set
        {
            spriteNameEnd = value;
        }
    }

    public int StageDiffLv {
		get {
			return stageDiffLv;
		}

		set {
			stageDiffLv = value;
		}
	}

	public string Background {
		get {
			return background;
		}

		set {
			background = value;
		}
	}

	public int ExpenseType {
		get {
			return expenseType;
		}

		set {
			expenseType = value;
		}
	}

	public int ExpenseCost {
		get {
			return expenseCost;
		}

		set {
			expenseCost = value;
		}
	}

	public int RewardItem {
		get {
			return rewardItem;
		}

		set {
			rewardItem = value;
		}
	}
		
	public int RewardQty {
		get {
			return rewardQty;
		}

		set {
			rewardQty = value;
		}
	}

	public int SuggestCF {
		get {
			return suggestCF;
		}

		set {
			suggestCF = value;
		}
	}

    public int BestScore 
    {
        get 
        {
            return bestScore;
        }
        set 
        {
            bestScore = value;
        }
    }

    public double BestTime 
    {
        get 
        {
            return bestTime;
        }
        set 
        {
            bestTime = value;
        }
    }

    public bool ChallengeState {
		get {
			return challengeState;
		}

		set {
			challengeState = value;
		}
	}

    public List<BossConfig> DiffList
    {
        get
        {
            return diffList;
        }
    }

    /// <summary>
    /// Expects at least eight fields in this order: BossId, StageDiffLv, SuggestCF, Background,
    /// ExpenseType, ExpenseCost, RewardItem, RewardQty. int.Parse throws on a non-numeric field. A
    /// new instance is returned and the receiver is left untouched; BestScore, BestTime and
    /// ChallengeState keep their defaults.
    /// </summary>
    public IResolver onLoadCsvToObject(string[] values)
    {
        int startIndex = 0;
        BossConfig b = new BossConfig();
        b.BossId = int.Parse(values[startIndex++]);
        // The last decimal digit is the difficulty and the rest forms the group key: BossId 1023
        // gives Diff 3 and SpriteNameEnd "1020".
        b.Diff = b.BossId % 10;
        b.SpriteNameEnd = System.Convert.ToString(b.BossId - b.Diff);

        b.StageDiffLv = int.Parse(values[startIndex++]);
        b.SuggestCF = int.Parse(values[startIndex++]);
        b.Background = values[startIndex++];
        b.ExpenseType = int.Parse(values[startIndex++]);
        b.ExpenseCost = int.Parse(values[startIndex++]);
        b.RewardItem = int.Parse(values[startIndex++]);
        b.RewardQty = int.Parse(values[startIndex++]);

        return b;
    }


    public string[] GetColumnsValues()
    {
        // Each value is wrapped in single quotes; BossId 1023 with score 500 becomes "'1023'" and
        // "'500'", followed by the quoted time.
        string[] o = new string[] { BossId.ToString(),BestScore.ToString(),BestTime.ToString()};
        for (int i = 0; i < o.Length; i++)
        {
            o[i] = "'" + o[i] + "'";
        }
        return o;
    }

    
}
