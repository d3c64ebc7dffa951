// Stand-in for the Unity engine's UI, scene and navigation modules (UnityEngine.Events, UnityEngine.UI,
// UnityEngine.SceneManagement, UnityEngine.AI): only the members that the scripts and the example use.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        event Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new();
    }

    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame, through the builder that the host registered.
        public static void LoadScene(string sceneName) => Engine.next = sceneName;
    }
}

namespace UnityEngine.AI
{
    // Walks straight to its destination at its speed, with no navmesh, and stops at stoppingDistance.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        Vector3? destination;
        public void SetDestination(Vector3 target) => destination = target;

        internal void Walk()
        {
            if (destination is not Vector3 d) return;
            var gap = d - transform.position;
            float left = gap.magnitude - stoppingDistance;
            if (left > 0) transform.position += gap * (MathF.Min(speed * Time.deltaTime, left) / gap.magnitude);
        }
    }
}
