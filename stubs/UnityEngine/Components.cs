// Stand-in for Unity's built-in assets, components and script attributes (Sprite, AudioClip,
// AudioSource, SpriteRenderer, Collider2D, Rigidbody2D, RequireComponent, CreateAssetMenu, Tooltip,
// ContextMenu, DefaultExecutionOrder). Not Unity: nothing is drawn or heard.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// No sound device: it keeps the clip it is playing. A one-shot ends after the clip's length;
    /// Play repeats the clip while loop is set.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool oneShot;
        float end;

        public bool isPlaying => clip != null && ((loop && !oneShot) || Time.time < end);

        public void Play() => (oneShot, end) = (false, Time.time + clip.length);
        public void PlayOneShot(AudioClip clip) => (this.clip, oneShot, end) = (clip, true, Time.time + clip.length);
        public void Stop() => clip = null;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
    }

    /// <summary>A box of the given size on its transform.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 worldSize => new Vector2(size.x * Math.Abs(transform.lossyScale.x), size.y * Math.Abs(transform.lossyScale.y));
    }

    public class Rigidbody2D : Component
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }

    public class CreateAssetMenu : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public class Tooltip : Attribute
    {
        public Tooltip(string tooltip) { }
    }

    /// <summary>An editor command on a script, by its label.</summary>
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) => menuItem = itemName;
    }

    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) => this.order = order;
    }
}
