// Stand-in for the Unity engine's frame loop (messages, coroutines, Time, Input) and, for the host alone, EngineHost that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the engine stand-in: runs frames, holds keys, sends OnApplicationPause
    /// and unloads the scene. A frame runs Start, Update, coroutines, end-of-frame coroutines,
    /// destroys, then Start of the behaviours activated during the frame.
    /// </summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static int frame;
        internal static bool endOfFrame;
        internal static double time;

        public static bool QuitRequested;

        public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        static IEnumerable<MonoBehaviour> live()
        {
            return objects.ToList().Where(o => !o.destroyed && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);
        }

        public static void Frame()
        {
            frame++;
            time += FrameTime;
            // Fixed at 1/30 s every frame, unlike Unity, where deltaTime is the measured length of
            // the last frame.
            Time.deltaTime = FrameTime;
            Time.time = (float)time;
            Input.beginFrame();

            start();
            foreach (MonoBehaviour b in live().Where(b => b.started).ToList())
            {
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) b.send("Update");
            }

            foreach (Coroutine c in coroutines.Where(c => c.ready()).ToList())
            {
                if (coroutines.Contains(c)) c.step();
            }
            endOfFrame = true;
            foreach (Coroutine c in coroutines.Where(c => c.ready()).ToList())
            {
                if (coroutines.Contains(c)) c.step();
            }
            endOfFrame = false;

            foreach (Object o in destroyQueue.ToList())
            {
                destroyNow(o);
            }
            destroyQueue.Clear();
            start();
            Input.endFrame();
        }

        /// <summary>Runs Start of each live behaviour that has not started, as Unity does before any input reaches it.</summary>
        static void start()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    b.send("Start");
                }
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        public static void Wait(float seconds)
        {
            Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        public static void HoldKey(KeyCode key)
        {
            Input.pending.Add(key);
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in live().ToList()) b.send("OnApplicationPause", paused);
        }

        /// <summary>Destroys every object, so that the next scene starts anew.</summary>
        public static void UnloadScene()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) go.destroyNow();
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            frame = 0;
            time = 0;
            Time.time = 0;
            QuitRequested = false;
            Input.pending.Clear();
        }

        static void destroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                go.destroyNow();
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.deactivate();
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        int resumeFrame;
        double resumeTime;
        bool atEndOfFrame;
        Coroutine waitFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool ready()
        {
            if (atEndOfFrame != EngineHost.endOfFrame || EngineHost.frame < resumeFrame || EngineHost.time < resumeTime - 1e-6) return false;
            return waitFor == null || waitFor.done;
        }

        internal void step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError("Coroutine of " + owner.GetType().Name + ": " + e);
                more = false;
            }
            if (!more)
            {
                done = true;
                EngineHost.coroutines.Remove(this);
                return;
            }
            object y = routine.Current;
            resumeFrame = EngineHost.frame + 1;
            resumeTime = 0;
            atEndOfFrame = false;
            waitFor = y as Coroutine;
            if (y is WaitForSeconds w)
            {
                resumeFrame = 0;
                resumeTime = EngineHost.time + w.seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                atEndOfFrame = true;
                resumeFrame = EngineHost.endOfFrame ? EngineHost.frame + 1 : EngineHost.frame;
            }
            else if (waitFor != null)
            {
                resumeFrame = 0;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float deltaTime = EngineHost.FrameTime;
        public static float time;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        internal static void beginFrame()
        {
            held.UnionWith(pending);
            pending.Clear();
        }

        internal static void endFrame()
        {
            held.Clear();
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        /// <summary>A key is held for one frame only, so it is down in that frame.</summary>
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }
}
