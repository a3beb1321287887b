/*
 * Wraps a coroutine so it can be paused, stopped and observed. TaskX forwards each call to a
 * TaskXState, whose CallWrapper steps the enumerator by hand on a shared TaskManagerX host and
 * reports the end through Finished.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 可暂停/停止的协程任务
/// </summary>
public class TaskX : MonoBehaviour
{
    TaskManagerX.TaskXState task;

    public bool Running
    {
        get { return task.Running; }
    }

    public bool Paused
    {
        get { return task.Paused; }
    }

    public delegate void FinishedHandler(bool manual);
    public event FinishedHandler Finished;

    public TaskX(IEnumerator c, bool autoStart = true)
    {
        task = TaskManagerX.CreateTask(c);
        task.Finished += TaskFinished;
        if (autoStart)
            Start();
    }

    public void Start()
    {
        task.Start();
    }

    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

    void TaskFinished(bool manual)
    {
        FinishedHandler handler = Finished;
        if (handler != null)
            handler(manual);
    }
}

class TaskManagerX : MonoBehaviour
{
    static TaskManagerX singleton;

    public static TaskXState CreateTask(IEnumerator coroutine)
    {
        // The host GameObject is created on first use, and every later task reuses it.
        if (singleton == null)
        {
            GameObject go = new GameObject("TaskManagerX");
            singleton = go.AddComponent<TaskManagerX>();
        }
        return new TaskXState(coroutine);
    }

    public class TaskXState
    {
        IEnumerator coroutine;
        bool running;
        bool paused;
        bool stopped;

        public bool Running
        {
            get { return running; }
        }

        public bool Paused
        {
            get { return paused; }
        }

        public delegate void FinishedHandler(bool manual);
        public event FinishedHandler Finished;

        public TaskXState(IEnumerator c)
        {
            coroutine = c;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Unpause()
        {
            paused = false;
        }

        public void Start()
        {
            running = true;
            singleton.StartCoroutine(CallWrapper());
        }

        public void Stop()
        {
            stopped = true;
            running = false;
        }

        IEnumerator CallWrapper()
        {
            // The body first runs on the frame after Start, not inside the Start call.
            yield return null;
            IEnumerator e = coroutine;
            // Each Current is handed back to Unity, so yield instructions in the body still wait.
            // Pause is checked only between steps, and an IEnumerator yielded by the body runs as
            // a nested coroutine that a pause does not reach.
            while (running)
            {
                if (paused)
                {
                    yield return null;
                }
                else if (e != null && e.MoveNext())
                {
                    yield return e.Current;
                }
                else
                {
                    running = false;
                }
            }
            // manual is the stopped flag: Stop makes the loop exit at its next check and reports
            // true, while reaching the end of the body reports false.
            FinishedHandler handler = Finished;
            if (handler != null)
                handler(stopped);
        }
    }
}
