/*
 * Common resource task fields: progress, size, ids, an autostart flag, and autoresettime, the
 * retry count consumed by WWW error handling. ResLoadTask adds a byte buffer.
 */
using System;

namespace ObdaZa
{
    public class ResTask : TaskBase
    {
        public const int OneOrderMaxDownCount = 1;
        public string path;
        public float progress
        {
            get;
            set;
        }

        public bool autostart;
        public ushort autoresettime;
        public long size;
        public long resid;

        public String resinfoname = "resinfo";
    }

    public class ResLoadTask : ResTask
    {
        public byte[] data;

        public ResLoadTask()
            : base()
        {

        }
    }
}
