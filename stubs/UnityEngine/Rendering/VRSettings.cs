// Stand-in for UnityEngine.VR.VRSettings: no VR device here; a host may set enabled.
namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled;
    }
}
