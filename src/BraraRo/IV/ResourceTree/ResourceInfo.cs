using System;

namespace BraraRo.IV.ResourceTree
{
    public class ResourceInfo
    {
        public ResourceState state;

        /// <summary>
        /// 对应的类名
        /// </summary>
        public string typeName;

        /// <summary>
        /// 版本号
        /// </summary>
        public short version;

        /// <summary>
        /// 文件名或网络链接
        /// </summary>
        public Uri localUri;
    }
}
