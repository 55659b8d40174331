/*
 * Checks RenoirExt through its hooks on in-memory documents. Doc builds a document for a model
 * with one channel row per flag, counts for three private entries, two private groups and two
 * publics, and two group scan lists over A, B and C. Pool reads the ContactPool stored under
 * KEY_CNT, Cnt fills the shared fields and Show flattens a contact for comparison. Each test runs
 * the hooks in save, open or pack order and then inspects AppendData, the pool or the channel
 * rows.
 */
using System.Collections.Generic;
using BL.Renoir;
using BL.Renoir.Extension;
using Motorola.CommonTool.CPService;
using Motorola.CommonTool.DL.Interface;
using Xunit;

public class RenoirExtTests
{
    ICpServiceExt ext = new RenoirExt();
    /// <summary>
    /// xUnit builds a new class instance for each test and each theory case, so the rows Doc adds
    /// here start from an empty list every time.
    /// </summary>
    RecSet channels = new RecSet();

    static RenoirExtTests()
    {
        CPServiceFactory.CpModelInfor.Add(new CpModelInfo { Model = "IPRENOIR", Product = "IPRENOIR" });
        CPServiceFactory.CpModelInfor.Add(new CpModelInfo { Model = "OTHER", Product = "OTHER" });
    }

    DLDocument Doc(string model, Dictionary<string, object> appendData, params bool[] disabled)
    {
        DLDocument doc = new DLDocument(new RadioInfo { Model = model }, appendData);
        foreach (bool value in disabled)
        {
            channels.Add(new Dictionary<string, object> { { "disableChan", new BoolField { Value = value } } });
        }
        RecSet groups = new RecSet();
        // Group 0 selects positions 0 and 2 (A and C), and group 1 selects position 1 (B).
        groups.Add(new Dictionary<string, object> { { "members", new ScanListField { Value = new[] { 0, 2 }, Choices = new[] { "A", "B", "C" } } } });
        groups.Add(new Dictionary<string, object> { { "members", new ScanListField { Value = new[] { 1 }, Choices = new[] { "A", "B", "C" } } } });
        doc.Root["/root/DY/Section2/numOfChannels"] = new RangeField { Value = disabled.Length };
        doc.Root["/root/DY/Channels/Channel"] = channels;
        doc.Root["/root/CT/numOfPrivate"] = new RangeField { Value = 3 };
        doc.Root["/root/CT/numOfPrivateGrp"] = new RangeField { Value = 2 };
        doc.Root["/root/CT/numOfPublic"] = new RangeField { Value = 2 };
        doc.Root["/root/CT/PrivateGroups"] = groups;
        return doc;
    }

    static ContactPool Pool(IDLDocument doc)
    {
        object pool = null;
        doc.IOCodePlugData("KEY_CNT", ref pool, false);
        return pool as ContactPool;
    }

    static T Cnt<T>(T cnt, string name, long pid, int hopset) where T : Contact
    {
        cnt.Name = name;
        cnt.Pid = pid;
        cnt.Hopset = hopset;
        return cnt;
    }

    static string Show(Contact cnt)
    {
        PrivateCnt pc = cnt as PrivateCnt;
        PrivateGrpCnt pg = cnt as PrivateGrpCnt;
        // Name and Hopset run together, as in "B1". A private entry adds a space and its group
        // Pids; a group adds a space, btDefHomeGrp and its member names with no separator, as in
        // "G0 4B,A".
        return cnt.Name + cnt.Hopset + (pc != null ? " " + string.Join(",", pc.AllPrivateGrps) : "")
            + (pg != null ? " " + pg.btDefHomeGrp + string.Join(",", pg.members.Keys) : "");
    }

    [Fact]
    public void SaveWritesPublicsPrivatesThenGroups()
    {
        // CNT150 is a CNT key beyond the seven contacts and KEEP is not a CNT key. The expected
        // keys show the first removed and the second kept.
        Dictionary<string, object> data = new Dictionary<string, object> { { "CNT150", new byte[1] }, { "KEEP", 1 } };
        DLDocument doc = Doc("IPRENOIR", data);
        ext.OnPreTransformGUI2CP(doc);
        ContactPool pool = Pool(doc);
        Cnt(pool.AllPrivates[0], "A", 11, 3);
        Cnt(pool.AllPrivates[1], "B", 12, 1);
        Cnt(pool.AllPrivates[2], "C", 13, 2);
        Cnt(pool.AllPrivateGrps[0], "G", 900, 0);
        Cnt(pool.AllPrivateGrps[1], "H", 901, 0);
        Cnt(pool.AllPublicGrps[0], "P", 1, 5);
        Cnt(pool.AllPublicGrps[1], "Q", 2, 4);
        ext.OnTransformGUI2CP(doc);

        Assert.Equal(new[] { "CNT001", "CNT002", "CNT003", "CNT004", "CNT005", "CNT006", "CNT007", "KEEP" }, new SortedSet<string>(data.Keys));
        List<string> saved = new List<string>();
        for (int i = 1; i <= 7; i++)
        {
            saved.Add(Show(Contact.Parse((byte[])data["CNT00" + i])));
        }
        // The expected order is publics by Hopset (Q4, P5), then privates by Hopset (B1, C2, A3),
        // then groups. B falls in H (901) and A and C in G (900), as the scan lists give. Each
        // group's btDefHomeGrp equals its position, 0 or 1.
        Assert.Equal(new[] { "Q4", "P5", "B1 901", "C2 900", "A3 900", "G0 0", "H0 1" }, saved);
    }

    [Fact]
    public void OpenSortsAndFillsGroupMembers()
    {
        PrivateCnt a = Cnt(new PrivateCnt(), "A", 11, 2);
        a.AddGrp(900);
        PrivateCnt b = Cnt(new PrivateCnt(), "B", 12, 1);
        b.AddGrp(999);
        b.AddGrp(900);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["CNT001"] = Contact.DeParse(a);
        data["CNT002"] = Contact.DeParse(Cnt(new PublicCnt(), "P", 1, 3));
        data["CNT003"] = Contact.DeParse(Cnt(new PrivateGrpCnt { btDefHomeGrp = 4 }, "G", 900, 0));
        data["CNT004"] = Contact.DeParse(b);
        data["CNT200"] = Contact.DeParse(Cnt(new PublicCnt(), "Q", 2, 1));
        DLDocument doc = Doc("IPRENOIR", data);

        ext.OnPreTransformCP2GUI(doc);

        ContactPool pool = Pool(doc);
        Assert.Equal(new[] { "Q1", "P3" }, pool.AllPublicGrps.ConvertAll(Show));
        // B keeps pid 999 although no group has it, and its group Pids stay in insertion order. G
        // lists B before A, following the sorted private order.
        Assert.Equal(new[] { "B1 999,900", "A2 900" }, pool.AllPrivates.ConvertAll(Show));
        Assert.Equal(new[] { "G0 4B,A" }, pool.AllPrivateGrps.ConvertAll(Show));
    }

    /// <summary>
    /// Only a list in which every channel is disabled is changed, and then only its first row.
    /// </summary>
    [Theory]
    [InlineData(new[] { true, true, true }, new[] { false, true, true })]
    [InlineData(new[] { true, false, true }, new[] { true, false, true })]
    public void PrePackEnablesFirstChannelOnlyWhenAllDisabled(bool[] disabled, bool[] expected)
    {
        ext.OnPrePackData(Doc("IPRENOIR", null, disabled));
        Assert.Equal(expected, channels.ConvertAll(row => ((BoolField)row["disableChan"]).Value));
    }

    [Fact]
    public void OtherProductPassesThrough()
    {
        Dictionary<string, object> data = new Dictionary<string, object> { { "CNT001", new byte[1] } };
        DLDocument doc = Doc("OTHER", data, true);
        ext.OnCreatedDefaultData(doc);
        ext.OnUnpackedData(doc);
        ext.OnPreTransformCP2GUI(doc);
        ext.OnTransformCP2GUI(doc);
        ext.OnPreTransformGUI2CP(doc);
        ext.OnTransformGUI2CP(doc);
        ext.OnPrePackData(doc);

        // For another product no key is removed or added, no pool is stored, and a lone disabled
        // channel stays disabled.
        Assert.Equal(new[] { "CNT001" }, data.Keys);
        Assert.Null(Pool(doc));
        Assert.True(((BoolField)channels[0]["disableChan"]).Value);
    }
}
