/*
 * Base task fields: type, priority, ids, tag, a success flag, and next, the chained task that
 * finish states hand their runner to.
 */
using System;

namespace ObdaZa
{
    public class TaskBase
    {
        public TaskType type
        {
            get;
            protected set;
        }
        public UInt16 Priority
        {
            get;
            set;
        }

        public TaskBase next; //如果有下一个task
        public string tag; //用于指定文件释放时的处理逻辑的

        public long id;
        public long runnerid;
        public string CreatorID;
        public bool successful;
    }
}
