/*
 * Load task polled through Update; the base version reports Finish at once.
 */
namespace ObdaZa
{
    public class FrameTask : ResLoadTask
    {
        public virtual FrameState Update()
        {
            return FrameState.Finish;
        }
    }

    public enum FrameState
    {
        Loop,
        Finish,
    }
}
