/*
 * Defines the fields shared by download tasks, plus an HTTP task that prepares resuming. Its
 * constructor copies the URL, tag, ids, save path, name and size from a ResInfo. When a file
 * already exists at the save path, it either deletes the file or records its length as the resume
 * offset, depending on the resource state.
 */
namespace ObdaZa
{
    public class DownResTask : ResTask
    { 
        public string url;
        public bool IsCookiesEnabled;
        public string savepath = "";
        public DownloaderErrorID errorid;
        public bool isvalidate = true;
        public DownResTask()
            : base()
        {
        }

    }

    public class HttpDownTask : DownResTask
    {

        public ErrorPriority errorpriority;
        public int rangeStartindex;
        public bool isSupportRange
        {
            get { return this.size > WebConfig.STREAM_RES_MINSIZE; }
            set { }
        }

        public HttpDownTask(ResInfo resinfo)
            : base()
        {

            type = TaskType.HttpDownTask;
            url = resinfo.url;
            tag = resinfo.dataid;
            id = new IdWorker().nextId();
            resid = resinfo.id;
            savepath = resinfo.savepath;
            // Example: state InDown with a 1024-byte file gives rangeStartindex 1024. UseRemote
            // deletes the file and leaves 0, and any other state keeps the file and leaves 0.
            if (System.IO.File.Exists(resinfo.savepath))
            {
                switch (resinfo.state)
                {
                    case ResState.ResState_UseRemote:
                        System.IO.File.Delete(this.savepath);
                        break;
                    case ResState.ResState_InDown:
                    case ResState.ResState_InUpdate:
                        System.IO.FileInfo fileinfo = new System.IO.FileInfo(resinfo.savepath);
                        this.rangeStartindex = (int)fileinfo.Length;
                        UnityEngine.Debug.LogWarning("rangeStartindex" + this.rangeStartindex);
                        break;
                    default:
                        break;
                }
            }
            this.resinfoname = resinfo.path;
            this.size = resinfo.size;
        }
    }
}
