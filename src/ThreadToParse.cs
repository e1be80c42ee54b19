/*
 * Runs animation parsing on thread-pool threads and reports completion back on Unity's main thread
 * by polling in Update. A whole-file load sets a volatile flag when it is done. Clip parsing is
 * counted instead: Count holds the number of clips expected, and ParseFinish is called once per
 * finished clip, so OnAnimationLoaded fires when the two counts meet. Start wires the clip parse
 * delegate to PersistentAnimationFiles.AndroidAnimationParse, and ThreadAnimationClip relies on
 * that wiring.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SceneStudio;
using UnityEngine;
public class ThreadToParse : Singleton<ThreadToParse>
{
    // Copy from Unity3D ThreadPool and Singleton.cs
    //	Volatile is used as hint to the compiler that this data
    //	member will be accessed by multiple threads.
    private volatile int _isDone = 0;

    private int _count = 0;
    private int current = 0;
    public AndroidAnimationParse OnAndroidParseStart;

    public event Action OnAnimationLoaded;

    // Use this for initialization
    void Start()
    {
        isDone = false;
        OnAndroidParseStart += PersistentAnimationFiles.AndroidAnimationParse;
    }

    // Update is called once per frame
    void Update()
    {
        // Checked every frame on the main thread, so OnAnimationLoaded runs there even though the
        // load finished on a worker thread. Clearing the flag afterwards makes the event fire once
        // per load.
        if (isDone)
        {
            print("animation load finish");
            OnAnimationLoaded();
            isDone = false;
        }
        // Resetting Count and current to zero makes ClipFinish false again, so the event fires
        // once per batch of clips.
        if (ClipFinish)
        {
            print("animationClip load finish");
            Count = 0;
            current = 0;
            OnAnimationLoaded();
        }

    }

    //	Property safetly wraps access to the _isDone member.
    public bool isDone
    {
        get
        {
            // flag starts at 1, and CompareExchange sets it to 0 only when it equals _isDone. With
            // _isDone 1, flag becomes 0 and the getter returns true; with _isDone 0, flag stays 1
            // and it returns false.
            int flag = 1;
            //	CompareExchange performs an atomic operation
            //	that is guaranteed not to be interrupted by th
            //	operating system or hardware
            Interlocked.CompareExchange(ref flag, 0, _isDone);
            if (flag == 0)
                return true;
            return false;
        }
        set { _isDone = value == true ? 1 : 0; }
    }


    public void ThreadAnimationParse(string filename)
    {
        ThreadPool.QueueUserWorkItem(LoadAnimation, filename);
    }

    /// <summary>
    /// Runs on a thread-pool thread, and isDone is set only after Load has returned.
    /// </summary>
    private void LoadAnimation(object animatorFile)
    {
        //Load Animation File
        PersistentAnimationFiles.Load(animatorFile.ToString());
        isDone = true;
    }

    public int Count
    {
        get { return _count; }
        set { _count = value; }
    }

    /// <summary>
    /// True once as many ParseFinish calls as Count have arrived, e.g. Count 3 needs three calls.
    /// Count 0 never counts as finished.
    /// </summary>
    public bool ClipFinish => _count == current && _count != 0;

    public void ParseFinish()
    {
        // Clips finish on several worker threads at once, so the count must not lose an increment.
        Interlocked.Increment(ref current);
    }
    public void ThreadAnimationClip(ClipParseData data)
    {
        ThreadPool.QueueUserWorkItem(LoadAnimationClip, data);
    }



    public delegate void AndroidAnimationParse(ClipParseData clipdata);

    async void ParseAsync(ClipParseData data)
    {
        await LoadAnimationClipAsync(data);
    }

    async Task<int> LoadAnimationClipAsync(ClipParseData data)
    {
        await Task.Run(() => OnAndroidParseStart(data));
        return 1;
    }
 
    /// <summary>
    /// Worker-thread entry for ThreadAnimationClip, so the parse delegate runs off the main thread.
    /// </summary>
    private void LoadAnimationClip(object clipdata)
    {
        OnAndroidParseStart(clipdata as ClipParseData);
    }

    public class ClipParseData
    {
        public string file;
        public byte[] bytes;
        public ClipParseData(string str, byte[] bt)
        {
            file = str;
            bytes = bt;
        }
    }

}
