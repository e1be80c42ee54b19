/*
 * Runs 7z extraction jobs through one shared list that acts both as the queue and as the record of
 * running jobs. Decompress and BatchDecompress measure each archive and add a ZIPParam. Unless the
 * list is over maxtask, the job is then extracted at once or on a ThreadsHelper thread.
 * DecompressFile stores the plugin's result code in state and hands the job back to the main
 * thread. There decompressFinish calls onFinish, drops the entry, deletes the used archive when
 * asked and starts the first waiting job. The progress and file-count queries,
 * isExtracting, Resume and Stop all find jobs in that list by id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ObdaZa
{
    /// <summary>
    /// 压缩与解压缩管理工具
    /// </summary>
    public class ZIPManager
    {
        /// <summary>
        /// Archives whose get7zSize result is at or above this many bytes are flagged as big files
        /// in DecompressFile.
        /// </summary>
        private const int LARGE_FILE_SIZE = 30 * 1024 * 1024; //30MB

        /// <summary>
        /// Holds waiting and running jobs alike. Entries are added by Decompress and Compress and
        /// removed only by decompressFinish, CompressFile and Stop, and every query below scans this list.
        /// </summary>
        private List<ZIPParam> ziparams = new List<ZIPParam>();

        private static ZIPManager instance = null;
        /// <summary>
        /// Lock object guarding the first creation of instance.
        /// </summary>
        private static readonly object instanceLock = new object();
        /// <summary>
        /// 获取ZIP管理工具
        /// </summary>
        public static ZIPManager Instance {
            get
            {
                // Checked once without the lock so later calls skip locking, and again inside it
                // so two threads racing on the first call create only one manager.
                if (instance == null)
                {
                    lock (instanceLock)
                    {
                        if (instance == null)
                        {
                            instance = new ZIPManager();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// 最大异步任务数量
        /// </summary>
        public static int maxtask = 1;

        /// <summary>
        /// 一次压缩文件(仅供参考)
        /// </summary>
        public class ZIPParam
        {
            /// <summary>
            /// 待解压文件路径
            /// </summary>
            public string inpath { get; set; }
            /// <summary>
            /// 解压类型
            /// </summary>
            public ZipType type { get; set; }
            /// <summary>
            /// 解压输出路径
            /// </summary>
            public string outpath { get; set; }
            /// <summary>
            /// 任务标识
            /// </summary>
            public string id { get; set; }
            /// <summary>
            /// 文件数量
            /// </summary>
            public int filecount { get; set; }
            /// <summary>
            /// 解压文件大小
            /// </summary>
            public long size { get; set; }
            /// <summary>
            /// 任务是否异步
            /// </summary>
            public bool isAsync { get; set; }
            /// <summary>
            /// 解压最终状态
            /// </summary>
            public int state { get; set; }
            /// <summary>
            /// 是否解压完毕后删除资源
            /// </summary>
            public bool once { get; set; }

            /// <summary>
            /// 当前解压进度
            /// </summary>
            public int[] progess = new int[1];
            /// <summary>
            /// 解压完成后回调(Utility.DecompressFinishCode)
            /// </summary>
            public Action<int> onFinish;

            /// <summary>
            /// Leaves every property at its default: state 0, isAsync and once false, size and
            /// filecount 0, and no callback.
            /// </summary>
            public ZIPParam()
            {

            }

            /// <summary>
            /// Sets once to true, so a job built this way deletes its archive after a state 1
            /// result; isAsync stays false and size and filecount stay 0.
            /// </summary>
            public ZIPParam(ZipType type, string inpath, string outpath, string name, Action<int> onFinish)
            {
                this.type = type;
                this.id = name;
                this.outpath = outpath;
                this.inpath = inpath;
                this.onFinish = onFinish;
                this.once = true;
            }

        }

        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="inpath">输入</param>
        /// <param name="outpath">输出</param>
        /// <param name="name">任务标识</param>
        /// <param name="onFinish">完成回调</param>
        /// <param name="isAsync">是否异步</param>
        /// <param name="once">是否删除压缩文件</param>
        public void Decompress(ZipType type, string inpath, string outpath, string name, Action<int> onFinish, bool isAsync, bool once)
        {
            // The archive is inspected here on the caller's thread, before any queueing decision.
            ZIPParam zip = new ZIPParam();
            zip.id = name;
            zip.outpath = outpath;
            zip.inpath = inpath;
            zip.type = type;
            zip.onFinish = onFinish;
            zip.isAsync = isAsync;
            // size comes from get7zInfo and filecount from lzma.trueTotalFiles read right after it
            // on the same path, so keep these two lines together and in this order.
            zip.size = lzma.get7zInfo(inpath, null, null);
            zip.filecount = lzma.trueTotalFiles;
            zip.once = once;
            //记录任务
            ziparams.Add(zip);

            //如果已满，则排队等待
            if (this.isFullCapacity())
            {
                // The job is already in ziparams, so returning here leaves it queued until
                // decompressFinish starts the head of the list.
                return;
            }

            if (zip.isAsync)//异步处理
            {
                // The thread is registered under name, which is the id that Stop later passes to
                // DestroyThread.
                ThreadsHelper.StartThread(name, AsyncDecompressFile, zip);
            }
            else //同步处理
            {
                // Runs the whole extraction on the calling thread; the finish callback still
                // arrives through the main-thread queue.
                this.DecompressFile(zip);
            }

        }

        /// <summary>
        /// 压缩
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="inpath">输入</param>
        /// <param name="outpath">输出</param>
        /// <param name="name">任务标识</param>
        /// <param name="onFinish">完成回调</param>
        /// <param name="isAsync">是否异步</param>
        public void Compress(ZipType type, string inpath, string outpath, string name, Action<int> onFinish, bool isAsync)
        {
            // Records the job like Decompress but without size or file count and without the
            // isFullCapacity check, so it is dispatched at once however many jobs are listed.
            ZIPParam zip = new ZIPParam();
            zip.id = name;
            zip.outpath = outpath;
            zip.type = type;
            zip.inpath = inpath;
            zip.onFinish = onFinish;
            zip.isAsync = isAsync;
            //记录任务
            ziparams.Add(zip);
            if (isAsync)//异步处理
            {
                // On this path the worker runs CompressFile, which neither sets state nor queues
                // decompressFinish; it drops the entry from ziparams itself.
                ThreadsHelper.StartThread(name, AsyncCompressFile, zip);
            }
            else //同步处理
            {
                this.DecompressFile(zip);
            }

        }

        //异步处理
        public void AsyncDecompressFile(object param)
        {
            // The cast throws InvalidCastException if the thread was started with anything other
            // than a ZIPParam.
            ZIPParam zipparam = (ZIPParam)param;
            this.DecompressFile(zipparam);
        }

        /// <summary>
        /// Queues one Decompress call per .7z file lying directly in inpath, without searching
        /// subfolders; all of them share outpath, onfinish and once.
        /// </summary>
        public void BatchDecompress(string inpath, string outpath, Action<int> onfinish, bool isAsync, bool once)
        {
            if (Directory.Exists(inpath))
            {
                string[] files = Directory.GetFiles(inpath, "*.7z");
                for (int i = 0; i < files.Length; i++)
                {
                    Debug.Log("file.FileName = " + files[i]);
                    Debug.Log("需要解压缩" + files[i]);
                    // The full file path becomes the task id, so getProgress called with the
                    // folder path sums all of these files through its substring match.
                    Decompress(ZipType.lzma, files[i], outpath, files[i], onfinish, isAsync, once);
                }
            }
            else
            {
                Debug.Log("not found directory");
                // A missing folder reports 404 through the callback once, while an existing folder
                // with no .7z files calls nothing at all.
                onfinish(404);
            }
        }

        //异步处理
        public void AsyncCompressFile(object param)
        {
            ZIPParam zipparam = (ZIPParam)param;
            this.CompressFile(zipparam);
        }

        private void DecompressFile(ZIPParam p)
        {
            // The output folder is created first so that extraction into a fresh path has a
            // target.
            if (!Directory.Exists(p.outpath))
                Directory.CreateDirectory(p.outpath);

            switch (p.type)
            {
                case ZipType.lzma:

                    Debug.Log(p.outpath);
                    Debug.Log(p.inpath);

                    // The packed archive size decides the flag: a 40 MB archive passes isBigFile
                    // true, a 10 MB one passes false.
                    long size = lzma.get7zSize(p.inpath, null, null, null);
                    bool isBigFile = false;
                    if (size >= LARGE_FILE_SIZE)
                    {
                        isBigFile = true;
                    }

                    // progess is handed to the decompressor, and getProgress and getProgressInfo
                    // read its first element; the returned code is kept in state for
                    // decompressFinish.
                    p.state = lzma.doDecompress7zip(p.inpath, p.outpath, p.progess, isBigFile, true, null, null);
                    Debug.Log(p.state);

                    break;
                // Any other type leaves state at its previous value, 0 for a new job, which makes
                // decompressFinish return without calling back.
                default:
                    break;
            }

            // The finish step is posted to the main thread, so onFinish, the list removal and the
            // start of the next job do not run on the worker.
            ThreadsHelper.QueueOnMainThread(()=> {
                decompressFinish(p);
            });
        }

        private void CompressFile(ZIPParam p)
        {
            // Any exception is logged and swallowed; inpath is deleted only when the call before
            // it returned normally, and no callback happens here. The entry is dropped on the main
            // thread afterwards.
            try
            {
                switch (p.type)
                {
                    case ZipType.lzma:
                        lzma.doDecompress7zip(p.inpath, p.outpath, p.progess, true, true, null, null);
                        break;
                    default:
                        break;
                }
                //删除待压缩文件
                File.Delete(p.inpath);
            }
            catch (Exception e)
            {
                Debug.Log("EXCEPTION = " + e.Message);
            }

            ThreadsHelper.QueueOnMainThread(()=> removeJob(p));


        }


        /// <summary>
        /// 获取当前解压的总进度[资源路径]
        /// </summary>
        public int getProgress(string id)
        {
            // Sums element 0 of progess for every job whose id contains the given text, so a
            // folder path covers all archives queued from it by BatchDecompress; no match returns
            // 0.
            int progress = 0;
            for (int i = ziparams.Count - 1; i >= 0; i--)
            {
                if (ziparams[i].id.Contains(id))
                {
                    progress += ziparams[i].progess[0];
                }
            }
            return progress;
        }


        /// <summary>
        /// 获取当前解压的总进度与总文件数量[资源路径]
        /// </summary>
        public int[] getProgressInfo(string id)
        {
            // Element 0 holds the summed progress and element 1 the summed file count, over the
            // same substring matches as getProgress.
            int[] progressinfo = new int[2];
            for (int i = ziparams.Count - 1; i >= 0; i--)
            {
                if (ziparams[i].id.Contains(id))
                {
                    progressinfo[0] += ziparams[i].progess[0];
                    progressinfo[1] += ziparams[i].filecount;
                }
            }
            return progressinfo;
        }

        /// <summary>
        /// 获取当前解压资源的总问价数量
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int getTotalFiles(string id)
        {
            // Sums filecount over substring matches; jobs built by Compress or by the bare
            // ZIPParam constructor contribute 0.
            int filecount = 0;
            for (int i = ziparams.Count - 1; i >= 0; i--)
            {
                if (ziparams[i].id.Contains(id))
                {
                    filecount += ziparams[i].filecount;
                }
            }
            return filecount;
        }

        /// <summary>
        /// 正在解压
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool isExtracting(string path)
        {
            // Uses an exact id match, unlike the progress queries, and returns true for queued
            // jobs as well as running ones.
            for (int i = ziparams.Count - 1; i >= 0; i--)
            {
                if (ziparams[i].id.Equals(path))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 继续解压
        /// </summary>
        /// <param name="id"></param>
        public void Resume(string id)
        {
            // Restarts the first exact match found from the end of the list, with no capacity
            // check. Entries before index maxtask are already running and are left alone; an
            // asynchronous job is started on a ThreadsHelper thread.
            for (int i = ziparams.Count - 1; i >= 0; i--)
            {
                if (ziparams[i].id.Equals(id))
                {
                    if (i < maxtask)
                    {
                        return;
                    }
                    if (ziparams[i].isAsync)
                    {
                        ThreadsHelper.StartThread(ziparams[i].id, AsyncDecompressFile, ziparams[i]);
                    }
                    else
                    {
                        DecompressFile(ziparams[i]);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// 停止解压
        /// </summary>
        /// <param name="id"></param>
        public void Stop(string id)
        {
            // Ends the thread registered under id, then deletes the whole outpath tree, including
            // files put there by other jobs sharing that folder, and drops the entry.
            for (int i = ziparams.Count - 1; i >= 0; i--)
            {
                if (ziparams[i].id.Equals(id))
                {
                    //强行删除
                    ThreadsHelper.DestroyThread(id);
                    string outpath = ziparams[i].outpath;
                    if (Directory.Exists(outpath))
                    {
                        Directory.Delete(outpath, true);
                    }
                    removeJob(ziparams[i]);
                    return;
                }
            }
        }

        private void decompressFinish(ZIPParam zipparam)
        {
            // A state of 0 returns before the callback and before removal, so the entry stays in
            // ziparams and keeps counting toward isFullCapacity.
            if (zipparam.state == 0)
                return;
            // The callback runs before the entry is removed, so queries made inside onFinish still
            // see this job.
            zipparam.onFinish(zipparam.state);
            //额外的压缩包待解压处理
            removeJob(zipparam);

            // Deleting the archive is posted as a further main-thread action rather than run inline.
            ThreadsHelper.QueueOnMainThread(()=> {

                //删除
                if (zipparam.state == 1)
                {
                    // The archive is removed only for state 1 with once set; any other code keeps
                    // it so it can be extracted again.
                    if (zipparam.once)
                    {
                        if (File.Exists(zipparam.inpath))
                        {
                            File.Delete(zipparam.inpath);
                        }
                        if (Directory.Exists(zipparam.inpath))
                        {
                            Directory.Delete(zipparam.inpath, true);
                        }
                    }
                }

            });


        }

        /// <summary>
        /// Drops the job; when it held a running slot, starts the first waiting job, behind the
        /// maxtask - 1 entries that are still running.
        /// </summary>
        private void removeJob(ZIPParam p)
        {
            int index = ziparams.IndexOf(p);
            ziparams.Remove(p);
            int next = Math.Max(maxtask, 1) - 1;
            if (index >= 0 && index <= next && ziparams.Count > next)
            {
                ZIPParam waiting = ziparams[next];
                if (waiting.isAsync)
                {
                    ThreadsHelper.StartThread(waiting.id, AsyncDecompressFile, waiting);
                }
                else
                {
                    DecompressFile(waiting);
                }
            }
        }

        /// <summary>
        /// True when more than maxtask jobs are listed. Because Decompress adds before checking,
        /// maxtask 1 gives Count 1 for the first job, which runs, and Count 2 for a second, which
        /// waits.
        /// </summary>
        public bool isFullCapacity()
        {
            return ziparams.Count > maxtask;
        }

    }
}
