/*
 * Random draws sharing one System.Random: lottery picks an index with chance proportional to its
 * weight, and IsGetByProbability returns true with the given probability.
 */
using System.Collections;
using System;

public class LotteryUtil
{
    private static Random mRandom = new Random();
    //给出items中每个元素的选中概率值，返回所选中的元素值的索引
    //比如输入{1, 2, 3},返回0，1，2中的任意一位，其中，返回1的概率是返回0的概率的2倍，返回2的概率是1的概率的1.5倍
    //返回-1说明没抽中
    public static int lottery(ArrayList orignalRates)
    {
        if (orignalRates == null || orignalRates.Count <= 0)
        {
            return -1;
        }

        //calc which area the random value is in 
        double sumRate = 0;
        // Each element must be a boxed double; other types throw on the cast.
        foreach (double d in orignalRates)
            sumRate += d;

        ArrayList newRates = new ArrayList();//归一化后的概率区间分布
        double tempSumRate = 0;
        foreach (double d in orignalRates)
        {
            tempSumRate += d;
            // Cumulative shares: weights {1, 2, 3} give 1/6, 1/2 and 1.
            newRates.Add(tempSumRate / sumRate);
        }

        double randomNumber = mRandom.NextDouble();
        // After sorting, the random number's position equals how many bounds lie below it; 0.4
        // lands between 1/6 and 1/2 at index 1.
        newRates.Add(randomNumber);
        newRates.Sort();

        int index = newRates.IndexOf(randomNumber);

        return index;
    }

    public static bool IsGetByProbability(double probability)
    {
        if (probability >= 1)
        {
            return true;
        }
        else if (probability <= 0)
        {
            return false;
        }

        double randomNumber = mRandom.NextDouble();
        if (randomNumber <= probability)
        {
            return true;
        }
        return false;
    }
}
