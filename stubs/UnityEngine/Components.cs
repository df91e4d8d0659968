/*
 * Stand-in for the Unity engine's built-in components: plain values, with no renderer and no
 * physics. The host delivers trigger messages with GameObject.SendMessage.
 */
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            listeners += call;
        }

        public void Invoke(T0 arg0)
        {
            listeners?.Invoke(arg0);
        }
    }
}
