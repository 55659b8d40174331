using System.Collections.Generic;

namespace BL.Renoir.Constants
{
    /// <summary>
    /// Renoir 模型的公用方法
    /// </summary>
    public class RenoirCons
    {
        /// <summary>
        /// 私密组扫描列表选中的成员名 (值为 null)
        /// </summary>
        /// <param name="value">选中项在 choices 中的位置</param>
        /// <param name="choices">私密条目的名称</param>
        public static Dictionary<string, object> GetPrivateGroupMembers(int[] value, string[] choices)
        {
            Dictionary<string, object> members = new Dictionary<string, object>();
            // Duplicate positions or names give one key; a position outside choices throws, as
            // does a null value.
            foreach (int i in value)
            {
                members[choices[i]] = null;
            }
            return members;
        }
    }
}
