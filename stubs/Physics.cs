// Stand-in for Unity's physics types: not Unity and no simulation. Colliders, rigidbodies and joints
// hold what is set; trigger and collision messages come from the host through Engine.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public RigidbodyConstraints constraints;
        public bool freezeRotation, isKinematic, useGravity = true;
        public float mass = 1, drag, angularDrag = 0.05f, sleepThreshold = 0.005f;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, connectedAnchor, axis = Vector3.right;
        public bool autoConfigureConnectedAnchor = true, enablePreprocessing = true;
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public struct JointDrive
    {
        public float positionSpring, positionDamper;
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis = Vector3.up;
        /// <summary>
        /// Every motion starts Locked here, the enum's zero value; a ConfigurableJoint added in
        /// Unity starts with all six Free.
        /// </summary>
        public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
        public JointDrive yDrive;
        public SoftJointLimit lowAngularXLimit, highAngularXLimit, angularZLimit;
    }

    public struct ContactPoint { }

    public class Collision
    {
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }

        public Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
            // There is always one blank contact here; Unity fills contacts from the physics step.
            contacts = new[] { new ContactPoint() };
        }
    }
}
