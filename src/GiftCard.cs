/*
 * Parses a gift-card row into a card number, a comment and a reward list. After the first two
 * cells, the row is read as id/count pairs. The pair count is (length - 2) / 2, so a trailing odd
 * cell is ignored; for example, 7 cells give 2 pairs taken from cells 2 to 5.
 */
using System;
using System.Collections.Generic;


public class GiftCard : IResolver
{
    #region 字段
    private int giftCardNo;
    private String comment;
    private List<RewardModel> rewardList = new List<RewardModel>();
    #endregion

    #region 属性
    public int GiftCardNo
    {
        get { return giftCardNo; }
        set { giftCardNo = value; }
    }

    public string Comment
    {
        get { return comment; }
        set { comment = value; }
    }

    public List<RewardModel> RewardList
    {
        get { return rewardList; }
    }
    #endregion

    #region 接口IRsolver方法
    public IResolver onLoadCsvToObject(string[] values)
    {
        GiftCard giftCard = new GiftCard();
        int index = 0;
        giftCard.GiftCardNo = int.Parse(values[index++]);
        giftCard.Comment = values[index++];
        int rewardIndex = index;
        int step = 2;
        int rewardListCount = (values.Length - rewardIndex) / step;
        for (int i = 0; i < rewardListCount; i++)
        {
            int compIndex = rewardIndex + i * step;
            string rewardIdStr = values[compIndex];
            string rewardCountStr = values[compIndex + 1];
            // The first pair whose id or count StringUtil.IsNull flags ends the list, and later
            // pairs are dropped even if they are filled.
            if (StringUtil.IsNull(rewardIdStr) || StringUtil.IsNull(rewardCountStr))
            {
                break;
            }
            int rewardId = int.Parse(rewardIdStr);
            int rewardCount = int.Parse(rewardCountStr);
            giftCard.RewardList.Add(new RewardModel(rewardId, rewardCount));
        }
        return giftCard;
    }
    #endregion
}
