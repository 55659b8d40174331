/*
 * Adds product-specific steps to a code-plug document's load, save and transform hooks, and only
 * the "IPRENOIR" product gets any of them. On the CP-to-GUI side, contact records stored in
 * AppendData under keys CNT001 to CNT200 are parsed into a ContactPool. The pool is sorted, its
 * private group member lists are rebuilt, and it is handed to the document under "KEY_CNT". Before
 * GUI-to-CP, an empty pool sized by the contact count fields is registered under the same key.
 * After GUI-to-CP, that pool is read back, group memberships are written into groups and contacts,
 * and every CNT entry is replaced with re-serialized contacts. Before packing, the hook makes sure
 * at least one channel is enabled.
 */
using System;
using System.Collections.Generic;
using Motorola.CommonTool.CPService;
using Motorola.CommonTool.DL.Interface;
using System.Collections;
using BL.Renoir.Constants;

namespace BL.Renoir.Extension
{
    /// <summary>
    /// 对应模型的扩展接口
    /// </summary>
    /// 
    public class RenoirExt : ICpServiceExt
    {
        #region ICpServiceExt 成员

        /// <summary>
        /// 当创建制定的抹单时进行特殊处理
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnCreatedDefaultData(IDLDocument doc)
        {

        }

        /// <summary>
        /// 当打开的数据解包完毕时会调用此方法
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnUnpackedData(IDLDocument doc)
        {
        }

        /// <summary>
        /// 在经过逻辑插件处理之后打包plus数据之前调用
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnPrePackData(IDLDocument doc)
        {
            // The model and version of the radio select the product, and any other product passes
            // through with no change.
            CpModelInfo info 
                = CPServiceFactory.CpModelInfor.GetCpModel(doc.RadioInfor.Model, doc.RadioInfor.Version);
            switch (info.Product)
            {
                case "IPRENOIR":
                    PrepackUpdateChSet(doc);
                    break;
                default:
                    break;
            }                     
        }

        /// <summary>
        /// 保存之前，将Channel集合中all channel 为disable的情况校正为enable
        /// </summary>
        /// <param name="doc"></param>
        private void PrepackUpdateChSet(IDLDocument doc)
        {
            // Only the first numOfChannels records are checked. For example, with a count of 3 and
            // all three disableChan values true, record 0 is switched back to enabled.
            IRecSet Ch_set = doc.Root.GetSet("/root/DY/Channels/Channel") as IRecSet;
            int count_num = Convert.ToInt32((doc.Root.GetField("/root/DY/Section2/numOfChannels") as IRangeField).Value);

            // The flag starts true, so a channel count of zero also leaves it true, and record 0
            // is then enabled.
            bool Alldisable = true;
            for (int i = 0; i < count_num; i++)
            {
                // The loop stops at the first enabled channel, because one is enough to keep the
                // set as it is.
                if (Alldisable && !(Ch_set[i, "disableChan"] as IBoolField).Value)
                {
                    Alldisable = false;
                    break;
                }
            }

            if (Alldisable)
            {
                (Ch_set[0,"disableChan"] as IBoolField).Value = false;
            }
        }

        /// <summary>
        /// 对CP转UI的一些特殊处理
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnPreTransformCP2GUI(IDLDocument doc)
        {
            CpModelInfo info
                = CPServiceFactory.CpModelInfor.GetCpModel(doc.RadioInfor.Model, doc.RadioInfor.Version);
            switch (info.Product)
            {
                case "IPRENOIR":

                    ContactPool pool = new ContactPool();

                    // D3 pads the index to three digits, so i = 7 gives "CNT007". Missing keys are
                    // skipped, which allows gaps, and no key beyond CNT200 is read.
                    for (int i = 1; i <= 200; i++)
                    {
                        string key = string.Format("CNT{0:D3}", i);
                        if (doc.AppendData.ContainsKey(key))
                        {
                            byte[] bytes = doc.AppendData[key] as byte[];
                            pool.AddContact(Contact.Parse(bytes));
                        }
                    }

                    // Sorting comes before the member lists are built, so group and contact order
                    // follow Hopset.
                    pool.SortPrivateByHopset();
                    pool.SortPublicsByHopset();

                    #region 根据PN，将MemberList赋值

                    // Groups are indexed by Pid. Hashtable.Add throws if two groups share a Pid.
                    Hashtable member_list_list = new Hashtable(pool.AllPrivateGrps.Count);
                    foreach (Contact grp in pool.AllPrivateGrps)
                    {
                        member_list_list.Add(grp.Pid, grp);
                    }

                    // Each private contact adds its Name, with a null value, to every group whose
                    // Pid it lists. Pids with no matching group are ignored.
                    foreach (Contact cnt in pool.AllPrivates)
                    {
                        PrivateCnt private_cnt = cnt as PrivateCnt;
                        foreach (long pid in private_cnt.AllPrivateGrps)
                        {
                            if (member_list_list.Contains(pid))
                            {
                                (member_list_list[pid] as PrivateGrpCnt).members
                                    .Add(private_cnt.Name, null);
                            }
                        }
                    }

                    #endregion

                    object tempObj = pool;

                    // The pool goes through an object variable because the parameter is passed by
                    // ref.
                    doc.IOCodePlugData("KEY_CNT", ref tempObj, true);

                    break;
                default:
                    break;
            }                     
        }

        /// <summary>
        /// 在转换CP之后进行特殊处理
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnTransformCP2GUI(IDLDocument doc)
        {
        }

        /// <summary>
        /// 修改值之前进行特殊处理
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnPreTransformGUI2CP(IDLDocument doc)
        {
            CpModelInfo info
                = CPServiceFactory.CpModelInfor.GetCpModel(doc.RadioInfor.Model, doc.RadioInfor.Version);
            switch (info.Product)
            {
                case "IPRENOIR":

                    ContactPool pool = new ContactPool();

                    object tempObj = pool;

                    // 为私密联系人创建空的私密条目
                    // 为私密组创建空的私密组
                    // 为公共组创建空的公共条目

                    doc.IOCodePlugData("KEY_CNT", ref tempObj, true);

                    // The three count fields decide how many blank private contacts, private
                    // groups and public contacts are added to the pool that was handed over under
                    // "KEY_CNT".
                    IRangeField range_num = doc.Root.GetField("/root/CT/numOfPrivate") as IRangeField;

                    for (int i = 0; i < (int)range_num.Value; i++)
                    {
                        pool.AddContact(new PrivateCnt());
                    }

                    range_num = doc.Root.GetField("/root/CT/numOfPrivateGrp") as IRangeField;

                    for (int i = 0; i < (int)range_num.Value; i++)
                    {
                        PrivateGrpCnt grp = new PrivateGrpCnt();
                        // Each private group's btDefHomeGrp is its zero-based index, so the third
                        // group gets 2.
                        grp.btDefHomeGrp = (byte)i;
                        pool.AddContact(grp);
                    }

                    range_num = doc.Root.GetField("/root/CT/numOfPublic") as IRangeField;

                    for (int i = 0; i < (int)range_num.Value; i++)
                    {
                        pool.AddContact(new PublicCnt());
                    }

                    break;
                default:
                    break;
            }                     
        }

        /// <summary>
        /// 在转换icf之后执行特殊处理
        /// </summary>
        /// <param name="doc"></param>
        void ICpServiceExt.OnTransformGUI2CP(IDLDocument doc)
        {
            CpModelInfo info
                = CPServiceFactory.CpModelInfor.GetCpModel(doc.RadioInfor.Model, doc.RadioInfor.Version);
            switch (info.Product)
            {
                case "IPRENOIR":

                    object tempObj = null;

                    // The pool registered under "KEY_CNT" is read back. The trailing comment says
                    // the data stays because ice export needs it.
                    doc.IOCodePlugData("KEY_CNT", ref tempObj, false);//不清除掉，导出ice时需要

                    ContactPool pool = tempObj as ContactPool;

                    // 对私密条目按Hopset排序
                    // 对公共条目按Hopset排序

                    pool.SortPrivateByHopset();
                    pool.SortPublicsByHopset();

                    // Group record i is paired with private_grps[i] by position, so the sorted
                    // pool order must match the record order.
                    IRecSet private_grp_set = doc.Root.GetSet("/root/CT/PrivateGroups") as IRecSet;
                    doc.Root.GetSet("/root/CT/PrivateContacts");

                    Contact[] private_cnts = pool.AllPrivates.ToArray();
                    Contact[] private_grps = pool.AllPrivateGrps.ToArray();

                    int grpcount = pool.AllPrivateGrps.Count;
                    int cntcount = pool.AllPrivates.Count;

                    // 更改私密组的成员列表
                    // 及私密条目的组列表

                    for (int i = 0; i < grpcount; i++)
                    {
                        IScanListField member_list_field = private_grp_set[i, "members"] as IScanListField;
                        // The helper turns the scan-list value and its choices into the selected
                        // member names, which replace the group's member list.
                        Dictionary<string, object> sel_member_list 
                            = RenoirCons.GetPrivateGroupMembers(member_list_field.Value, member_list_field.Choices);
                        (private_grps[i] as PrivateGrpCnt).members = sel_member_list;

                        // Every private contact whose Name is selected receives this group's Pid,
                        // so the work grows with groups times contacts.
                        for (int j = 0; j < cntcount; j++)
                        {
                            PrivateCnt cnt = private_cnts[j] as PrivateCnt;
                            if (sel_member_list.ContainsKey(cnt.Name))
                            {
                                cnt.AddGrp(private_grps[i].Pid);
                            }
                        }
                    }

                    // 沿用老数据库覆盖模式,清空之前存储的所有联系人

                    List<string> keys = new List<string>(doc.AppendData.Keys);

                    // The keys are copied into a list first, because removing entries while
                    // enumerating AppendData.Keys would break that enumeration. The prefix match
                    // ignores case, so "cnt…" keys are removed as well.
                    foreach (string tkey in keys)
                    {
                        if (tkey.StartsWith("CNT", StringComparison.OrdinalIgnoreCase))
                        {
                            doc.AppendData.Remove(tkey);
                        }
                    }

                    // Numbering restarts at 1 and runs on through public groups, private contacts
                    // and private groups. With 2 public and 3 private entries, groups start at
                    // CNT006. A null DeParse result still uses up a number, which leaves a gap
                    // that loading tolerates.
                    int curcount = 1;

                    foreach (Contact cnt in pool.AllPublicGrps)
                    {
                        string key = string.Format("CNT{0:D3}", curcount++);
                        byte[] _bytes = Contact.DeParse(cnt);

                        if (_bytes != null)
                        {
                            // Entries that fail to serialize are not written, so they disappear
                            // from the stored data.
                            doc.AppendData.Add(key, _bytes);
                        }
                    }
                    foreach (Contact cnt in pool.AllPrivates)
                    {
                        string key = string.Format("CNT{0:D3}", curcount++);
                        byte[] cnt_data = Contact.DeParse(cnt);
                        
                        if (cnt_data != null)
                            doc.AppendData.Add(key, cnt_data);
                    }
                    // Private groups are written last, after every contact they may list.
                    foreach (Contact cnt in pool.AllPrivateGrps)
                    {
                        string key = string.Format("CNT{0:D3}", curcount++);
                        byte[] pg_data = Contact.DeParse(cnt);
                        
                        if (pg_data != null)
                            doc.AppendData.Add(key, pg_data);
                    }

                    break;
                default:
                    break;
            }                     
        }
        #endregion
    }
}
