/*
 * Does arithmetic on large numbers stored as a float mantissa plus an int index, where each index
 * step is a factor of 1000, so (1.5, 2) means 1,500,000. ADD, CheckNum and AsForFloat return only
 * the mantissa and report the result's index through the static fields ADDIndex, MathfSUBIndex and
 * MathfForIndex. Each call overwrites its field, so callers must read it right after the call.
 * Operands more than three indexes apart are handled as if the smaller were zero, since BackMathf
 * scales across at most three steps.
 */
using UnityEngine;

/// <summary>
/// Mathf 的扩展类
/// </summary>
public struct MathfExpand  {

    /// <summary>
    /// 相加
    /// </summary>
    /// <param name="numA"></param>
    /// <param name="numAIndex"></param>
    /// <param name="numB"></param>
    /// <param name="numBIndex"></param>
    public static float ADD(float numA, int numAIndex, float numB, int numBIndex)
    {
        // Equal indexes are added directly, with one carry when the sum reaches 1000: (800, 2) +
        // (500, 2) gives 1300, returned as 1.3 with ADDIndex 3.
        float numADD = 0;
        if(numAIndex == numBIndex)
        {
            ADDIndex = numAIndex;
            numADD = numA + numB;
            if(numADD >= 1000)
            {
                ADDIndex++;
                numADD *= 0.001f;
            }
        }
        else
        {
            // The smaller operand is scaled into the larger one's units: (2, 3) + (500, 2) gives 2
            // + 0.5 = 2.5 at index 3. When the indexes are more than three apart, the smaller
            // operand is dropped.
            int compareTemp = (numAIndex > numBIndex ? numAIndex : numBIndex) - (numAIndex > numBIndex ? numBIndex : numAIndex);
            if (compareTemp <= 3)
            {
             
                if (numAIndex > numBIndex)
                {
                    ADDIndex = numAIndex;
                    numB *= BackMathf[numAIndex - numBIndex];
                    numADD = numA + numB;
                    if (numADD >= 1000)
                    {
                        ADDIndex++;
                        numADD *= 0.001f;
                    }
                }
                else if (numBIndex > numAIndex)
                {
                    ADDIndex = numBIndex;
                    numA *= BackMathf[numBIndex - numAIndex];
                    numADD = numA + numB;
                    if (numADD >= 1000)
                    {
                        ADDIndex++;
                        numADD *= 0.001f;
                    }
                }
            }
            // 如果索引相差大于3 那么会算为0
            else if (compareTemp > 3)
            {
                if (numAIndex > numBIndex)
                {
                    ADDIndex = numAIndex;
                    numADD = numA;
                }
                else if(numAIndex < numBIndex)
                {
                    ADDIndex = numBIndex;
                    numADD = numB;
                }
            }
        }
       
        return numADD;
    }

    /// <summary>
    /// 相减
    /// </summary>
    /// <param name="numA"></param>
    /// <param name="numAIndex"></param>
    /// <param name="numB"></param>
    /// <param name="numBIndex"></param>
    public static float SUB(float numA, int numAIndex, float numB, int numBIndex)
    {
        // The result keeps numA's index, and callers pass it with the mantissa to CheckNum. At
        // equal indexes the result may fall below 1 or below 0. A subtrahend with the higher index
        // gives 0, and a minuend more than three indexes higher is returned unchanged.
        float numADD = 0;
        int minIndex = numAIndex <= numBIndex ? numAIndex : numBIndex;
        int maxIndex = numAIndex <= numBIndex ? numBIndex : numAIndex;
        if (numAIndex == numBIndex || numAIndex-numBIndex == 0)
        {
            numADD = numA - numB;
        }
        else
        {
            if (maxIndex - minIndex <= 3)
            {
                if (maxIndex == numAIndex)
                {
                    // For example, (1.2, 2) − (500, 1) scales 500 to 0.5 and leaves 0.7 at index
                    // 2.
                    numB *= BackMathf[maxIndex - minIndex];
                    numADD = numA - numB;
                }
                // 如果减数的索引较大 结果为0
                else if (maxIndex == numBIndex)
                {
                    return 0;
                }
            }
            // 如果索引相差大于3 那么会算为0
            else
            {
                if(maxIndex == numAIndex)
                {
                    return numA;
                }
                else if(maxIndex == numBIndex)
                {
                    return 0;
                }
               
            }
        }
        
        return numADD;
    }

    /// <summary>
    /// 检查相减之后的数值
    /// </summary>
    /// <param name="num"></param>
    /// <param name="currentindex"></param>
    /// <returns></returns>
    public static float CheckNum(float num,int currentindex)
    {
        // Borrows at most once: 0.7 at index 2 becomes 700 at index 1, while any value below 1 at
        // index 0 becomes 0.
        MathfSUBIndex = currentindex;
        // 如果 num 小于 1 且索引大于0  那么乘以1000 索引减一
        if (num < 1 && MathfSUBIndex > 0)
        {
            num *= 1000;
            MathfSUBIndex--;
        }
        // 否则为0
        else if (num < 1 && MathfSUBIndex == 0)
        {
            num = 0;
            MathfSUBIndex = 0;
        }

        return num;
    }

    /// <summary>
    /// 小于1000 返回Float
    /// </summary>
    /// <param name="num"></param>
    public static float AsFloat(float num)
    {
        // Pair this with GetIndex called on the unscaled value first, since both test the same
        // 1000 threshold.
        if(num >= 1000)
        {
            num *= 0.001f;
        }
        return num;
    }

    /// <summary>
    /// 小于1000 返回Float
    /// </summary>
    /// <param name="num"></param>
    public static float AsForFloat(float num,int currentindex)
    {
        MathfForIndex = currentindex;
        // Divides by 1000 until the value is below 1000, taking at most CompanyData.Count minus
        // the start index steps: (2,500,000, 0) becomes 2.5 with MathfForIndex 2.
        for (int i = MathfForIndex; i < GameResInfo.instance.CompanyData.Count; i++)
        {
            if (num >= 1000)
            {
                MathfForIndex++;
                num *= 0.001f;
            }
            else
            {
                break;
            }
        }
        return num;
    }


    /// <summary>
    /// 返回最大值 09xx  11xx  12xx
    /// </summary>
    /// <returns></returns>
    public static float CompareMax(float num,int currentIndex,int maxIndex)
    {
        // 如果当前索引大于最大索引 那么直接返回
        if ((maxIndex - currentIndex)< 0)
        {
            return num;
        }
        // 否则
        else if ((maxIndex-currentIndex) <= 3)
        {
            num *= BackMathf[maxIndex -currentIndex]; 
        }
        else
        {
            // A gap of more than three steps scales by 10^-9, however large the gap is.
            return num *= 0.000000001f;
        }
        return num;
    }

    /// <summary>
    /// Get索引
    /// </summary>
    /// <param name="num"></param>
    /// <param name="currentIndex"></param>
    /// <returns></returns>
    public static int GetIndex(float num,int currentIndex)
    {
        // Adds one step only when num has reached 1000; call it before AsFloat, which divides by
        // 1000 under the same test.
        int tempIndex = currentIndex;
        if(num >= 1000)
        {
            tempIndex++;
        }
        return tempIndex;
    }

    /// <summary>
    /// 返回比较bool
    /// </summary>
    /// <param name="numA"></param>
    /// <param name="numAIndex"></param>
    /// <param name="numB"></param>
    /// <param name="numBIndex"></param>
    /// <returns></returns>
    public static bool Compare(float numA,int numAIndex, float numB, int numBIndex)
    {
        // Returns true when A >= B: a higher index wins outright, and at equal indexes the
        // mantissas are compared.
        if (numAIndex > numBIndex)
        {
            return true;
        }
        else if(numAIndex == numBIndex)
        {
            if(numA >= numB)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if(numAIndex < numBIndex)
        {
            return false;
        }
        return false;
    }

    /// <summary>
    /// BackMathf[i] is 1000^-i, used for a gap of i indexes where i runs from 0 to 3.
    /// </summary>
    static float[] BackMathf = { 1, 0.001f, 0.000001f, 0.000000001f };
    public static int ADDIndex;
    public static int MathfSUBIndex = 0;
    public static int MathfForIndex = 0;

}
