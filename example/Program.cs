/*
 * Runs one save and one reopen of an IPRENOIR code plug through RenoirExt in place of the host. It
 * registers the model, builds a document with two disabled channels, contact counts and one
 * private group, then calls the save hooks in order and fills the contacts in the pool they leave
 * under KEY_CNT. A second document built on the same AppendData goes through the open hooks, and
 * the rebuilt pool is printed by type.
 */
using System;
using System.Collections.Generic;
using BL.Renoir;
using BL.Renoir.Extension;
using Motorola.CommonTool.CPService;
using Motorola.CommonTool.DL.Interface;

/// <summary>
/// 示例: 代替 CPS 主程序, 保存 IPRENOIR 码表的联系人后再打开
/// </summary>
class Program
{
    static void Main()
    {
        CPServiceFactory.CpModelInfor.Add(new CpModelInfo { Model = "IPRENOIR", Version = "R01", Product = "IPRENOIR" });
        RadioInfo radio = new RadioInfo { Model = "IPRENOIR", Version = "R01" };
        ICpServiceExt ext = new RenoirExt();

        string[] names = { "Alice", "Bob", "Carol" };
        DLDocument doc = new DLDocument(radio, new Dictionary<string, object>());
        RecSet channels = new RecSet();
        channels.Add(new Dictionary<string, object> { { "disableChan", new BoolField { Value = true } } });
        channels.Add(new Dictionary<string, object> { { "disableChan", new BoolField { Value = true } } });
        RecSet groups = new RecSet();
        // Value holds positions in Choices, so {0, 2} picks Alice and Carol, the way
        // RenoirCons.GetPrivateGroupMembers maps them.
        groups.Add(new Dictionary<string, object> { { "members", new ScanListField { Value = new int[] { 0, 2 }, Choices = names } } });
        doc.Root["/root/DY/Section2/numOfChannels"] = new RangeField { Value = 2 };
        doc.Root["/root/DY/Channels/Channel"] = channels;
        doc.Root["/root/CT/numOfPrivate"] = new RangeField { Value = 3 };
        doc.Root["/root/CT/numOfPrivateGrp"] = new RangeField { Value = 1 };
        doc.Root["/root/CT/numOfPublic"] = new RangeField { Value = 2 };
        doc.Root["/root/CT/PrivateGroups"] = groups;
        doc.Root["/root/CT/PrivateContacts"] = new RecSet();

        // 保存
        ext.OnPreTransformGUI2CP(doc);
        // If no hook has stored a pool under KEY_CNT, Pool gives null and the indexing below
        // throws NullReferenceException.
        ContactPool pool = Pool(doc);
        for (int i = 0; i < 3; i++)
        {
            // i = 0 gives Alice, pid 1001, hopset 3, and i = 2 gives Carol, pid 1003, hopset 1, so
            // the hopsets run opposite to the entry order.
            Fill(pool.AllPrivates[i], names[i], 1001 + i, 3 - i);
        }
        Fill(pool.AllPrivateGrps[0], "Team", 900, 0);
        Fill(pool.AllPublicGrps[0], "Fleet", 1, 2);
        Fill(pool.AllPublicGrps[1], "All", 2, 1);
        ext.OnTransformGUI2CP(doc);
        ext.OnPrePackData(doc);
        Console.WriteLine("saved: " + string.Join(" ", doc.AppendData.Keys));
        // channels is the same RecSet stored in Root, so this shows any change OnPrePackData made;
        // with both channels disabled, the tests expect the first to be enabled.
        Console.WriteLine("channel 1 disableChan: " + ((BoolField)channels[0]["disableChan"]).Value);

        // 打开
        doc = new DLDocument(radio, doc.AppendData);
        ext.OnUnpackedData(doc);
        ext.OnPreTransformCP2GUI(doc);
        ext.OnTransformCP2GUI(doc);
        pool = Pool(doc);
        foreach (Contact cnt in pool.AllPublicGrps)
        {
            Print("public", cnt, "");
        }
        foreach (PrivateCnt cnt in pool.AllPrivates)
        {
            Print("private", cnt, "groups " + string.Join(",", cnt.AllPrivateGrps));
        }
        foreach (PrivateGrpCnt cnt in pool.AllPrivateGrps)
        {
            Print("group", cnt, "members " + string.Join(",", cnt.members.Keys));
        }
    }

    static ContactPool Pool(IDLDocument doc)
    {
        object pool = null;
        doc.IOCodePlugData("KEY_CNT", ref pool, false);
        return (ContactPool)pool;
    }

    static void Fill(Contact cnt, string name, long pid, int hopset)
    {
        cnt.Name = name;
        cnt.Pid = pid;
        cnt.Hopset = hopset;
    }

    static void Print(string kind, Contact cnt, string more)
    {
        Console.WriteLine("{0} {1} id {2} hopset {3} {4}", kind, cnt.Name, cnt.Pid, cnt.Hopset, more);
    }
}
