// A plain stand-in for Unity, not Unity's code: the audio, 2D physics, sprite and UI components that the game's scripts use.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length; // seconds
    }

    // In place of the speakers, Play prints the clip's name; it plays for the clip's length of game time.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float end;

        public bool isPlaying => playing && (loop || Time.time < end);

        public void Play()
        {
            playing = true;
            end = Time.time + clip.length;
            Console.WriteLine("Play " + clip.name);
        }

        public void Stop() => playing = false;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public bool Overlaps(BoxCollider2D other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Math.Abs(d.x) < (size.x + other.size.x) / 2 && Math.Abs(d.y) < (size.y + other.size.y) / 2;
        }

        // How far along the ray it enters this box: NaN when it misses, or when the ray starts inside it.
        public float Enter(Vector2 origin, Vector2 direction)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            Vector3 center = transform.position;
            foreach (var (o, d, c, s) in new[] { (origin.x, direction.x, center.x, size.x), (origin.y, direction.y, center.y, size.y) })
            {
                float a = (c - s / 2 - o) / d, b = (c + s / 2 - o) / d;
                enter = Math.Max(enter, Math.Min(a, b));
                exit = Math.Min(exit, Math.Max(a, b));
            }
            return enter >= 0 && enter <= exit ? enter : float.NaN;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public static class Physics2D
    {
        // The nearest solid box on an active object that the ray enters within distance.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            // Unlike Unity, whose defaults let a raycast hit triggers and the box it starts in,
            // this stub skips triggers and misses a box that contains the origin.
            foreach (var box in PlayerLoop.Active().OfType<BoxCollider2D>().Where(b => !b.isTrigger))
            {
                float t = box.Enter(origin, direction);
                if (!(t <= distance)) continue; // a miss is NaN
                distance = t;
                hit.collider = box;
                hit.point = new Vector2(origin.x + direction.x * t, origin.y + direction.y * t);
            }
            return hit;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
