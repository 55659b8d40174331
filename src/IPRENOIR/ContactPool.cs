/*
 * Holds contacts in three lists by runtime type and sorts two of them by Hopset. AddContact sends
 * PrivateCnt and PrivateGrpCnt to their own lists and any other Contact to AllPublicGrps. The
 * lists are typed List<Contact>, so callers cast to reach subclass members.
 */
using System.Collections.Generic;

namespace BL.Renoir
{
    /// <summary>
    /// 联系人池, 按类型存放条目
    /// </summary>
    public class ContactPool
    {
        public List<Contact> AllPrivates = new List<Contact>();
        public List<Contact> AllPrivateGrps = new List<Contact>();
        public List<Contact> AllPublicGrps = new List<Contact>();

        public void AddContact(Contact cnt)
        {
            if (cnt is PrivateCnt)
                AllPrivates.Add(cnt);
            else if (cnt is PrivateGrpCnt)
                AllPrivateGrps.Add(cnt);
            else
                AllPublicGrps.Add(cnt);
        }

        public void SortPrivateByHopset()
        {
            SortByHopset(AllPrivates);
        }

        public void SortPublicsByHopset()
        {
            SortByHopset(AllPublicGrps);
        }

        /// <summary>
        /// 插入排序, Hopset 相同的保持原顺序
        /// </summary>
        private static void SortByHopset(List<Contact> list)
        {
            for (int i = 1; i < list.Count; i++)
            {
                Contact cnt = list[i];
                int j = i;
                // The strict > stops at an equal Hopset, which keeps the sort stable: hopsets [3,
                // 1, 1] become [1, 1, 3], and the two 1s keep their old order.
                for (; j > 0 && list[j - 1].Hopset > cnt.Hopset; j--)
                {
                    list[j] = list[j - 1];
                }
                list[j] = cnt;
            }
        }
    }
}
