// Stand-in for the Loom helper (not the helper itself): work on worker threads, and actions queued back to the main thread that the player loop (Host.OnFrame) runs after their delay.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public static class Loom
{
    private class Item { public float left; public Action action; }
    private static readonly List<Item> queue = new List<Item>();
    private static int lastFrame; // the frame count going back means Host.Reset: the old queue goes

    public static void RunAsync(Action a)
    {
        new Thread(() => a()) { IsBackground = true }.Start();
    }

    public static void QueueOnMainThread(Action action) { QueueOnMainThread(action, 0f); }

    public static void QueueOnMainThread(Action action, float time)
    {
        lock (queue)
        {
            if (Host.FrameCount < lastFrame) queue.Clear();
            lastFrame = Host.FrameCount;
            queue.Add(new Item { left = time, action = action });
            Host.OnFrame -= Tick;
            Host.OnFrame += Tick;
        }
    }

    private static void Tick()
    {
        var due = new List<Action>();
        float dt = Time.deltaTime;
        lock (queue)
        {
            lastFrame = Host.FrameCount;
            foreach (var it in queue) it.left -= dt;
            foreach (var it in queue) if (it.left <= 0) due.Add(it.action);
            queue.RemoveAll(it => it.left <= 0);
        }
        foreach (var a in due)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
