/*
 * Turns each contact into one byte block and back. The block holds a type byte (1 private entry, 2
 * private group, anything else public group), then Pid as 8 bytes, Hopset as 4 and Name as a
 * length-prefixed string, then a tail that the subclass writes through Write and reads back
 * through Read. Parse picks the subclass from the type byte before it reads the shared fields, and
 * DeParse writes the same fields in the same order, so the two must change together. A private
 * entry's tail is a count followed by that many group Pids; a private group stores only
 * btDefHomeGrp, so its members are empty after Parse.
 */
using System.Collections.Generic;
using System.IO;

namespace BL.Renoir
{
    /// <summary>
    /// 联系人条目, 码表中每条存为一个 CNTnnn 数据块
    /// </summary>
    public abstract class Contact
    {
        public long Pid;
        public string Name;
        public int Hopset;

        /// <summary>
        /// 数据块: 类型(0 公共组, 1 私密条目, 2 私密组), Pid, Hopset, Name, 各类型自己的数据
        /// </summary>
        public static Contact Parse(byte[] bytes)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(bytes));
            Contact cnt;
            switch (reader.ReadByte())
            {
                case 1:
                    cnt = new PrivateCnt();
                    break;
                case 2:
                    cnt = new PrivateGrpCnt();
                    break;
                default:
                    cnt = new PublicCnt();
                    break;
            }
            cnt.Pid = reader.ReadInt64();
            cnt.Hopset = reader.ReadInt32();
            // ReadString expects the 7-bit length prefix that BinaryWriter.Write(string) puts
            // before the UTF-8 bytes.
            cnt.Name = reader.ReadString();
            cnt.Read(reader);
            return cnt;
        }

        public static byte[] DeParse(Contact cnt)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)(cnt is PrivateCnt ? 1 : cnt is PrivateGrpCnt ? 2 : 0));
            writer.Write(cnt.Pid);
            writer.Write(cnt.Hopset);
            // Name must not be null, because BinaryWriter.Write(string) throws
            // ArgumentNullException on null.
            writer.Write(cnt.Name);
            cnt.Write(writer);
            return stream.ToArray();
        }

        protected virtual void Read(BinaryReader reader)
        {
        }

        protected virtual void Write(BinaryWriter writer)
        {
        }
    }

    /// <summary>
    /// 私密条目
    /// </summary>
    public class PrivateCnt : Contact
    {
        /// <summary>
        /// 所属私密组的 Pid
        /// </summary>
        public List<long> AllPrivateGrps = new List<long>();

        public void AddGrp(long pid)
        {
            AllPrivateGrps.Add(pid);
        }

        protected override void Read(BinaryReader reader)
        {
            // For B with groups 999 and 900 the block is 1 + 8 + 4 + 2 + 4 + 16 = 35 bytes. A
            // count of zero or less reads nothing.
            for (int n = reader.ReadInt32(); n > 0; n--)
            {
                AddGrp(reader.ReadInt64());
            }
        }

        protected override void Write(BinaryWriter writer)
        {
            writer.Write(AllPrivateGrps.Count);
            foreach (long pid in AllPrivateGrps)
            {
                writer.Write(pid);
            }
        }
    }

    /// <summary>
    /// 私密组
    /// </summary>
    public class PrivateGrpCnt : Contact
    {
        public byte btDefHomeGrp;

        /// <summary>
        /// 成员名列表
        /// </summary>
        public Dictionary<string, object> members = new Dictionary<string, object>();

        protected override void Read(BinaryReader reader)
        {
            btDefHomeGrp = reader.ReadByte();
        }

        protected override void Write(BinaryWriter writer)
        {
            writer.Write(btDefHomeGrp);
        }
    }

    /// <summary>
    /// 公共组
    /// </summary>
    public class PublicCnt : Contact
    {
    }
}
