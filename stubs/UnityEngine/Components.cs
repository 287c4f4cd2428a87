// Stand-in for Unity's audio, camera, mesh, sprite and physics types that the scripts touch. No
// sound plays, nothing renders and no physics runs; the host reports contacts (Collision).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public float spatialBlend;
        public float volume = 1f;
        public AudioClip clip;

        public void Play()
        {
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    /// <summary>No physics runs: a force is reported on the console.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            Debug.Log("Explosion force " + explosionForce + " (" + mode + ") on " + name + " from " + explosionPosition + ", radius " + explosionRadius);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        /// <summary>Host only: a contact with other at point.</summary>
        public Collision(GameObject other, Vector3 point)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public GameObject gameObject { get; private set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public ContactPoint[] contacts { get; private set; }
    }
}
