// Stand-in for the Unity engine: touches as the host sets them, the screen, the camera and 2D
// colliders, checked by point and by circle overlap.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>Set by the host for each frame.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen
    {
        public const int width = 800, height = 600;
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f, fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>(false).FirstOrDefault(c => c.tag == "MainCamera");

        /// <summary>World units per pixel at the given distance in front of the camera.</summary>
        float Scale(float distance) => 2f * (orthographic ? orthographicSize : distance * MathF.Tan(fieldOfView * MathF.PI / 360f)) / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float s = Scale(p.z);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * s, c.y + (p.y - Screen.height / 2f) * s, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float s = Scale(p.z - c.z);
            return new Vector3((p.x - c.x) / s + Screen.width / 2f, (p.y - c.y) / s + Screen.height / 2f, p.z - c.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public abstract bool OverlapPoint(Vector2 point);
        internal bool Live => enabled && gameObject.activeInHierarchy;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        public override bool OverlapPoint(Vector2 point) => (point - (Vector2)transform.position).magnitude <= radius;

        /// <summary>Both colliders live and their circles overlapping.</summary>
        public bool IsTouching(CircleCollider2D other) =>
            Live && other.Live && ((Vector2)transform.position - (Vector2)other.transform.position).magnitude <= radius + other.radius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 d = point - (Vector2)transform.position;
            return Math.Abs(d.x) <= size.x / 2 && Math.Abs(d.y) <= size.y / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        /// <summary>The ray runs along the view, so it hits every live collider over the point, in scene order.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) =>
            Object.FindObjectsOfType<Collider2D>(false).Where(c => c.Live && c.OverlapPoint(origin))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
    }
}
