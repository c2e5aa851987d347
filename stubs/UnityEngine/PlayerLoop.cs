// The host API of the Unity stand-in: the frame loop that plays the scene. Not Unity's code, and
// not Unity's API: the example and the tests drive the scene through it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static double now;
        internal static int frame;

        /// <summary>
        /// One frame of that length: Start where due, FixedUpdate, physics messages, Update, due
        /// Invokes and coroutines, then this frame's destroys; pressed keys are released.
        /// </summary>
        public static void Step(float seconds = 0.02f)
        {
            frame++;
            now += seconds;
            Time.deltaTime = seconds;
            foreach (MonoBehaviour b in Behaviours())
                if (b.awoken && !b.started && Running(b))
                {
                    b.started = true;
                    b.Send("Start");
                }
            Send("FixedUpdate");
            Physics2D.Simulate(seconds);
            Send("Update");
            foreach (MonoBehaviour b in Behaviours())
            {
                b.RunInvokes();
                if (b.gameObject.activeInHierarchy)
                    b.RunCoroutines();
            }
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Remove(o);
            }
            Input.EndFrame();
        }

        /// <summary>Frames of 0.02 s until that much time has passed.</summary>
        public static void Run(float seconds)
        {
            for (double end = now + seconds - 1e-6; now < end;)
                Step();
        }

        /// <summary>An empty scene at time 0; PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
                Remove(o);
            destroyQueue.Clear();
            now = 0;
            frame = 0;
            Input.Reset();
            Physics2D.Reset();
            RenderSettings.ambientSkyColor = RenderSettings.defaultSky;
            Cursor.visible = true;
            SceneManagement.SceneManager.active = null;
        }

        static bool Running(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Running(b))
                    b.Send(message);
        }

        static void Remove(Object o)
        {
            if (o.destroyed)
                return;
            o.destroyed = true;
            if (o is Component c)
                c.gameObject.components.Remove(c);
            if (o is GameObject g)
            {
                foreach (Component part in g.components)
                    part.destroyed = true;
                foreach (Transform child in g.transform)
                    Remove(child.gameObject);
                g.transform.SetParent(null);
                objects.Remove(g);
            }
        }
    }
}
