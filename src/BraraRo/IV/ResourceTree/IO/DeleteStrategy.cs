/*
 * Deletes a resource's file and then raises onDeleted. DeleteStrategy holds the URI and the event.
 * Its DeleteFile does nothing, so subclasses provide the deletion and call Deleted to notify
 * listeners. DefaultDeleteStrategy turns the URI into a local path in one of two ways and removes
 * the file if it exists.
 */
namespace BraraRo.IV.ResourceTree.IO {
    using System;
    using BraraRo.IV.Common;

    /// <summary>
    /// 删除策略
    /// </summary>
    public class DeleteStrategy : IDeleteStrategy {
        /// <summary>
        /// 资源统一资源标识符
        /// </summary>
        protected Uri uri;
        /// <summary>
        /// 资源统一资源标识符
        /// </summary>
        public Uri Uri {
            get { return uri; }
        }

        /// <summary>
        /// 删除完成的回调事件
        /// </summary>
        public event Action onDeleted = () => { };

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uri">资源统一资源标识符</param>
        public DeleteStrategy(Uri uri) {
            this.uri = uri;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public virtual void DeleteFile() {
        }

        /// <summary>
        /// 删除文件完成
        /// </summary>
        protected void Deleted() {
            onDeleted();
        }

    }

    /// <summary>
    /// 默认删除策略
    /// </summary>
    public class DefaultDeleteStrategy : DeleteStrategy {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uri">资源统一资源标识符</param>
        public DefaultDeleteStrategy(Uri uri) : base(uri) {
        }
        /// <summary>
        /// 删除文件
        /// </summary>
        public override void DeleteFile() {
            // When the URI's Params include a "type" key, the unescaped AbsolutePath is used as
            // the file path.
            if(uri.Params().ContainsKey("type")) {
                string url = Uri.UnescapeDataString(uri.AbsolutePath);
                // A missing file is not an error; Deleted is raised either way.
                if(System.IO.File.Exists(url)) {
                    System.IO.File.Delete(url);
                }
            } else {
                string url = uri.LocalPath;
                if(System.IO.File.Exists(url)) {
                    System.IO.File.Delete(url);
                }
            }
            Deleted();
        }
    }
}
