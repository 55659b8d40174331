// CPS 主程序的替身 (stand-in for the Motorola CPS host): 码表文档及其字段, 由主程序填充
using System.Collections.Generic;

namespace Motorola.CommonTool.DL.Interface
{
    public interface IDLDocument
    {
        RadioInfo RadioInfor { get; }
        DLRoot Root { get; }
        Dictionary<string, object> AppendData { get; }
        void IOCodePlugData(string key, ref object data, bool save);
    }

    public interface IRecSet
    {
        object this[int row, string fieldName] { get; }
    }

    public interface IRangeField
    {
        object Value { get; }
    }

    public interface IBoolField
    {
        bool Value { get; set; }
    }

    public interface IScanListField
    {
        /// <summary>选中项在 Choices 中的位置</summary>
        int[] Value { get; }
        string[] Choices { get; }
    }

    public class RadioInfo
    {
        public string Model;
        public string Version;
    }

    /// <summary>
    /// 码表文档: 按路径存放字段和记录集
    /// </summary>
    public class DLDocument : IDLDocument
    {
        private Dictionary<string, object> codePlugData = new Dictionary<string, object>();

        public DLDocument(RadioInfo radioInfo, Dictionary<string, object> appendData)
        {
            RadioInfor = radioInfo;
            Root = new DLRoot();
            AppendData = appendData;
        }

        public RadioInfo RadioInfor { get; private set; }
        public DLRoot Root { get; private set; }
        public Dictionary<string, object> AppendData { get; private set; }

        /// <summary>
        /// save 为 true 时保存 data, 否则读出 (不清除)
        /// </summary>
        public void IOCodePlugData(string key, ref object data, bool save)
        {
            if (save)
                codePlugData[key] = data;
            else
                codePlugData.TryGetValue(key, out data);
        }
    }

    public class DLRoot : Dictionary<string, object>
    {
        public object GetSet(string path)
        {
            object set;
            TryGetValue(path, out set);
            return set;
        }

        public object GetField(string path)
        {
            return GetSet(path);
        }
    }

    /// <summary>
    /// 记录集: 每行为 字段名 -> 字段
    /// </summary>
    public class RecSet : List<Dictionary<string, object>>, IRecSet
    {
        public object this[int row, string fieldName]
        {
            get { return this[row][fieldName]; }
        }
    }

    public class RangeField : IRangeField
    {
        public object Value { get; set; }
    }

    public class BoolField : IBoolField
    {
        public bool Value { get; set; }
    }

    public class ScanListField : IScanListField
    {
        public int[] Value { get; set; }
        public string[] Choices { get; set; }
    }
}
