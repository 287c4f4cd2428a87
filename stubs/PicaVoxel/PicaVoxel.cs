// Stand-in for the PicaVoxel voxel package: Exploder and Volume draw and destroy nothing. The
// voxel damage the real package reports reaches VoxelDamageManager.UpdateChunks from the host.
using UnityEngine;

namespace PicaVoxel
{
    public class Exploder : MonoBehaviour
    {
        public enum ExplodeTargets
        {
            All,
            SelfOnly
        }

        public float ExplosionRadius = 2f;
        public ExplodeTargets ExplodeTarget;

        public void Explode(Vector3 velocity)
        {
        }
    }

    public class Volume : MonoBehaviour
    {
        public void Rebuild()
        {
        }
    }
}
