// Stand-in for UnityEngine's built-in components other than the object model (the engine is not
// available here): 2D colliders and bodies, renderers, particles, light, camera and canvas as plain
// state. Nothing is drawn; the physics is in Physics2D.cs, the animator in Animation.cs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        // World box of the collider; a bare Collider2D is a point at its transform.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Product of the local scales up the hierarchy (rotation is ignored).
        protected Vector3 WorldScale()
        {
            Vector3 scale = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
            }
            return scale;
        }
    }

    public sealed partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }

        // The box (size, offset) scaled by the world scale, around the transform's position.
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = WorldScale();
                Vector3 position = transform.position;
                Vector3 center = new Vector3(position.x + offset.x * scale.x, position.y + offset.y * scale.y, position.z);
                Vector3 extent = new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), 0f);
                return new Bounds(center, extent);
            }
        }
    }

    public sealed partial class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }
    }

    public class Renderer : Component
    {
        Material mMaterial;

        // A blank material of its own when none was given.
        public Material material
        {
            get
            {
                if (mMaterial == null) mMaterial = new Material(name);
                return mMaterial;
            }
            set { mMaterial = value; }
        }

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    // Plays for startDelay + duration after Play(), or until Stop() when it loops.
    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A view on the system's settings (writes through a copy reach the system).
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool loop
            {
                get { return system.mLoop; }
                set { system.mLoop = value; }
            }

            public float duration
            {
                get { return system.mDuration; }
                set { system.mDuration = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return system.mStartDelay; }
                set { system.mStartDelay = value; }
            }
        }

        bool mLoop = true;
        float mDuration = 5f;
        MinMaxCurve mStartDelay;
        [NonSerialized] bool mPlaying;
        [NonSerialized] float mPlayStart;

        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            mPlaying = true;
            mPlayStart = Time.time;
        }

        public void Stop()
        {
            mPlaying = false;
        }

        public bool isPlaying
        {
            get
            {
                if (!mPlaying) return false;
                if (!mLoop && Time.time - mPlayStart >= mStartDelay.constant + mDuration) mPlaying = false;
                return mPlaying;
            }
        }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    // Orthographic: the camera's position is the centre of the screen and orthographicSize is
    // half the screen height in world units.
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // The first active camera tagged "MainCamera", else the first active camera; null if none.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object found in FindObjectsOfType(typeof(Camera)))
                {
                    Camera camera = (Camera)found;
                    if (!camera.isActiveAndEnabled) continue;
                    if (camera.CompareTag("MainCamera")) return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        float PixelsPerUnit
        {
            get { return Screen.height / (2f * orthographicSize); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3(
                (position.x - eye.x) * ppu + Screen.width / 2f,
                (position.y - eye.y) * ppu + Screen.height / 2f,
                position.z - eye.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3(
                (position.x - Screen.width / 2f) / ppu + eye.x,
                (position.y - Screen.height / 2f) / ppu + eye.y,
                position.z + eye.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
