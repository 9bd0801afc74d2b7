/*
 * Rating levels 1 to 3 with English aliases, so no member equals 0.
 */
namespace IxroVo.CoreLibrary.Models
{
    /// <summary>
    /// 评分等级
    /// </summary>
    public enum E_Level
    {

        加油 = 1,
        良好 = 2,
        很棒 = 3,
        Low = 加油,
        High = 良好,
        Highest = 很棒
    }
}
