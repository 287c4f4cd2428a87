// Stand-in for the EVP vehicle physics package: the controller's inspector values, no driving.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public Transform centerOfMass;
        public float speed;
    }
}
