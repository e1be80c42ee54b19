/*
 * Builds a stream-data download from a ResInfo. It autostarts, is tagged with the resource id plus
 * "config", receives a fresh id and defaults errorpriority to ignore.
 */
namespace ObdaZa
{
    public class StreamDataTask : DownResTask
    {
        public ErrorPriority errorpriority;
        public byte[] data;
        public StreamDataTask(ResInfo info)
            : base()
        {
            autostart = true;
            type = TaskType.StreamDataTask;
            resid = info.id;
            resinfoname = info.resname;
            url = info.url;
            tag = info.id + "config";
            id = new IdWorker().nextId();
            errorpriority = ErrorPriority.ignore;
        }
    }
}
