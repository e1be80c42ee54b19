/*
 * Base class for strategies that inspect a resource before it loads. Subclasses do their work in
 * Prepare and report through Finish, which invokes every handler added to Prepared.
 */
namespace BraraRo.IV.ResourceTree
{
    using System;
    using Common;
    using UnityEngine;

    // 资源准备策略基类
    public class PrepareStrategy
    {
        // 准备完成回调
        public Action<Result> Prepared = (o) => { };

        public void Prepare(ResourceNode resource, Uri uri, Action<Result> callback = null)
        {
            resource.Uri = uri;
            Prepare(resource, callback);
        }

        public virtual void Prepare(ResourceNode resource, Action<Result> callback = null)
        {
            
        }
        protected void Finish(Result result)
        {
            Prepared(result);
        }
    }
}
