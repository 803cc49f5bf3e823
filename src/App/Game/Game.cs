/*
 * Holds the fixed dimensions of the play field and the helpers built on them: pixel/meter
 * conversion, the field size seen at a given depth, collider hit tests, an on-screen test for
 * animations and shifting particles by whole field sizes. All values are set once in the static
 * constructor and derived from the pixel sizes at 100 pixels per meter.
 */
using GalviBex;

using IxneTro;

using System;

using UnityEngine;

namespace App.Game
{
    public class Game
    {
        public static readonly float FieldOfView;
        public static readonly float MaximumAspectRatio;
        public static readonly float MinimumAspectRatio;

        public static readonly float WaterSurfaceInMeters;
        public static readonly float WaterSurfaceInPixels;
        public static readonly Bounds BoundsInMeters;
        public static readonly Bounds BoundsInPixels;
        public static readonly float HeightInMeters;
        public static readonly float HeightInPixels;
        public static readonly float MetersToPixelsRatio;
        public static readonly float PixelsToMetersRatio;
        public static readonly float WidthInMeters;
        public static readonly float WidthInPixels;

        /// <summary>
        /// Compares the native OperatingSystemVersion, converted to an integer, against 15; false
        /// when no Controller instance exists.
        /// </summary>
        public static bool IsSlowDevice
        {
            get
            {
                if (Controller.Instance &&
                    Convert.ToInt32(Controller.Instance.Native.OperatingSystemVersion) <= 15)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// The meter values follow from the pixel values: 5700 x 1800 pixels gives a 57 x 18 meter
        /// field and a water surface at 10.24 meters.
        /// </summary>
        static Game()
        {
            FieldOfView = 30.0f;
            MinimumAspectRatio = 4.0f / 3.0f;
            MaximumAspectRatio = 16.0f / 9.0f;
            WaterSurfaceInPixels = 1024.0f;
            HeightInPixels = 1800;
            WidthInPixels = 5700;

            BoundsInPixels.min = new Vector2(0.0f, 0.0f);
            BoundsInPixels.max = new Vector2(WidthInPixels, HeightInPixels);
            MetersToPixelsRatio = 100.0f;
            PixelsToMetersRatio = 0.01f;
            WaterSurfaceInMeters = WaterSurfaceInPixels * PixelsToMetersRatio;
            BoundsInMeters.min = BoundsInPixels.min * PixelsToMetersRatio;
            BoundsInMeters.max = BoundsInPixels.max * PixelsToMetersRatio;
            HeightInMeters = HeightInPixels * PixelsToMetersRatio;
            WidthInMeters = WidthInPixels * PixelsToMetersRatio;
        }

        /// <summary>
        /// Adds to the base height the extra height the 30 degree vertical field of view covers
        /// over a distance z: 2·tan(15°)·z. At z = 10 this is 18 + 0.268·2·10 ≈ 23.36 meters.
        /// </summary>
        public static float HeightInMetersAtZ(float z)
        {
            return HeightInMeters + Mathf.Tan(0.5f * FieldOfView * Mathf.Deg2Rad) * 2 * z;
        }

        /// <summary>
        /// Keeps the field's 57:18 proportion, so at z = 10 the width is about 23.36 · 3.17 ≈ 73.97
        /// meters.
        /// </summary>
        public static float WidthInMetersAtZ(float z)
        {
            return HeightInMetersAtZ(z) * (WidthInMeters / HeightInMeters);
        }

        /// <summary>
        /// Casts from the position toward the collider's bounds center, limited to that distance,
        /// and returns true when the ray does not hit the collider in that span; a position at the
        /// center counts as a hit right away, avoiding a zero-length ray.
        /// </summary>
        public static bool HitTest(Collider collider, Vector3 position)
        {
            if (collider == null)
                return false;
            Vector3 direction = collider.bounds.center - position;
            float magnitude = direction.magnitude;
            if (Mathf.Approximately(magnitude, 0))
                return true;
            Ray ray = new Ray(position, direction);
            RaycastHit hit = new RaycastHit();
            return collider.Raycast(ray, out hit, magnitude) == false;
        }

        /// <summary>
        /// Turns a screen position into a ray at the depth of the collider's center and returns
        /// true when the ray hits the collider within the camera-to-center distance.
        /// </summary>
        public static bool HitTest(Collider collider, Camera camera, Vector2 position)
        {
            if (collider == null)
                return false;
            Vector3 direction = collider.bounds.center - camera.GetComponent<Transform>().position;
            float magnitude = direction.magnitude;
            direction = new Vector3(position.x, position.y, collider.bounds.center.z - camera.GetComponent<Transform>().position.z);
            Ray ray = camera.ScreenPointToRay(direction);
            RaycastHit hit = new RaycastHit();
            return collider.Raycast(ray, out hit, magnitude);
        }

        /// <summary>
        /// True when the animator's Crop rectangle, in viewport coordinates, overlaps the 0..1
        /// viewport at all; false for a null animator.
        /// </summary>
        public static bool ScreenTest(Camera camera, MeshAnimator animator)
        {
            if (animator != null)
            {
                Vector2 min = camera.WorldToViewportPoint(animator.Crop.min);
                Vector2 max = camera.WorldToViewportPoint(animator.Crop.max);
                return !(min.x > 1 || min.y > 1 || max.x < 0 || max.y < 0);
            }
            return false;
        }

        public static float MetersToPixels(float meters)
        {
            return meters * MetersToPixelsRatio;
        }

        public static float PixelsToMeters(float pixels)
        {
            return pixels * PixelsToMetersRatio;
        }

        /// <summary>
        /// Shifts every live particle by whole field sizes, e.g. dx = -1 moves each one 57 meters
        /// left, so a particle system keeps its look when the field wraps.
        /// </summary>
        public static void WrapParticleSystem(ParticleSystem particleSystem, int dx, int dy)
        {
            if (particleSystem != null)
            {
                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystem.particleCount];
                int length = particleSystem.GetParticles(particles);
                for (int i = 0; i < length; i++)
                {
                    Vector3 position = particles[i].position;
                    position.x += WidthInMeters * dx;
                    position.y += HeightInMeters * dy;
                    particles[i].position = position;
                }
                particleSystem.SetParticles(particles, length);
            }
        }
    }
}
