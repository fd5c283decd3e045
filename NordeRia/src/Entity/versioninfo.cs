using System;

namespace NordeRia.Entity
{
    /// <summary>
    /// 版本更新实体
    /// </summary>
    [Serializable]
    public class versioninfo : NewClass
    {
        /// <summary>
        /// Members are public fields, not properties. They raise no notification and cannot serve
        /// as WPF binding sources.
        /// </summary>
        public versioninfo()
        {
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public int versioncode = 0;

        /// <summary>
        /// 版本名称
        /// </summary>
        public  string versionname;

        /// <summary>
        /// 版本更新备注
        /// </summary>
        public  string remark;
        
        /// <summary>
        /// 下载路径
        /// </summary>
        public  string downloadaddress;
        
        /// <summary>
        /// 是否强制升级标记
        /// </summary>
        public  int forcerenew = 0;
    }
}
