// CPS 主程序的替身 (stand-in for the Motorola CPS host): 只有 RenoirExt 调用的成员
using System.Collections.Generic;
using Motorola.CommonTool.DL.Interface;

namespace Motorola.CommonTool.CPService
{
    /// <summary>
    /// 模型扩展接口, 主程序在打开和保存码表时调用
    /// </summary>
    public interface ICpServiceExt
    {
        void OnCreatedDefaultData(IDLDocument doc);
        void OnUnpackedData(IDLDocument doc);
        void OnPrePackData(IDLDocument doc);
        void OnPreTransformCP2GUI(IDLDocument doc);
        void OnTransformCP2GUI(IDLDocument doc);
        void OnPreTransformGUI2CP(IDLDocument doc);
        void OnTransformGUI2CP(IDLDocument doc);
    }

    /// <summary>
    /// 主程序注册的模型
    /// </summary>
    public class CpModelInfo
    {
        public string Model;
        public string Version;
        public string Product;
    }

    /// <summary>
    /// 已注册模型的列表
    /// </summary>
    public class CpModelList : List<CpModelInfo>
    {
        public CpModelInfo GetCpModel(string model, string version)
        {
            return Find(delegate(CpModelInfo m) { return m.Model == model && m.Version == version; });
        }
    }

    public static class CPServiceFactory
    {
        public static readonly CpModelList CpModelInfor = new CpModelList();
    }
}
