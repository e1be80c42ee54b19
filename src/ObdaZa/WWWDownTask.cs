/*
 * Defines a WWW download task, whose constructor copies the URL, tag, ids, save path, name and
 * size from a ResInfo, and a WWW load task for a path. Each WWWLoadTask constructor subscribes a
 * handler to onupdate that copies the WWW's progress into the task's progress. Whatever invokes
 * onupdate therefore keeps progress current.
 */
using System;
using UnityEngine;

namespace ObdaZa
{
    public class WWWDownTask : DownResTask
    {
        public WWWDownTask(ResInfo resinfo)
            : base()
        {

            type = TaskType.WWWDownTask;
            url = resinfo.url;
            tag = resinfo.dataid;
            id = new IdWorker().nextId();
            resid = resinfo.id;
            savepath = resinfo.savepath;
            resinfoname = resinfo.path;
            // A size of 0 turns off the byte-length check made after the download completes.
            size = resinfo.size;
        }
    }

    public class WWWLoadTask : ResLoadTask
    {

        public System.Action<WWW, String> onupdate;
        public System.Action<WWW, String> onfinish;
        public WWWLoadTask(String path, String tag, System.Action<WWW, String> onfinish)
            : base()
        {
            type = TaskType.WWWLoadTask;
            this.path = path;
            this.tag = tag;
            this.onfinish = onfinish;
            id = new IdWorker().nextId();

            System.Action<WWW, String> callback = (www, str) =>
            {
                progress = www.progress;
            };
            onupdate += callback;
            if (onupdate != null)
            {
                onupdate += onupdate;
            }
        }
        /// <summary>
        /// Same as the first constructor but with no completion callback, so onfinish stays null.
        /// </summary>
        public WWWLoadTask(String path, String tag)
            : base()
        {
            type = TaskType.WWWLoadTask;
            this.path = path;
            this.tag = tag;
            
            id = new IdWorker().nextId();
            System.Action<WWW, String> callback = (www, str) =>
            {
                progress = www.progress;
            };
            onupdate += callback;
            if (onupdate != null)
            {
                onupdate += onupdate;
            }
        }

        /// <summary>
        /// This overload sets only path and resid; tag and onfinish stay null, unlike in the other
        /// constructors.
        /// </summary>
        public WWWLoadTask(ResInfo resinfo)
        {
            type = TaskType.WWWLoadTask;
            this.path = resinfo.path;
            resid = resinfo.id;
            id = new IdWorker().nextId();

            System.Action<WWW, String> callback = (www, str) =>
            {
                progress = www.progress;
            };
            onupdate += callback;
            if (onupdate != null)
            {
                onupdate += onupdate;
            }
        }
    }
}
