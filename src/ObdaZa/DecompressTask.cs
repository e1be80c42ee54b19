/*
 * Describes one archive extraction job. The constructor copies the source path, destination, async
 * flag, archive type and once flag from a Zipinfo. It also tags the task as a decompress task and
 * gives it a fresh id from IdWorker.
 */
using System;

namespace ObdaZa
{
    public class DecompressTask : ResTask
    {
        public string inpath
        {
            get;
            set;
        }

        public string outpath
        {
            get;
            set;
        }
        public bool isAsync
        {
            get;
            set;
        }
        public ZipType ziptype
        {
            get;
            set;
        }
        public bool once
        {
            get;
            set;
        }
        public Action<string> onFinish;
        /// <summary>
        /// One-element array; index 0 is its only slot.
        /// </summary>
        public int[] zipprogress = new int[1];
        public DecompressTask(Zipinfo info)
            : base()
        {
            type = TaskType.DecompressTask;
            id = new IdWorker().nextId();
            resid = info.id;
            inpath = info.path;
            outpath = info.savepath;
            isAsync = info.isAsync;
            ziptype = info.ziptype;
            once = info.once;

        }

    };
}
