// Stand-in for the bought assets (an optimizer, an ambient sound manager, a shadow component): they hold values.
using UnityEngine;

namespace FIMSpace.FOptimizing
{
    public class OptimizersManager : MonoBehaviour { public Camera TargetCamera; }
}

namespace AmbientSounds
{
    public class AmbienceManager : MonoBehaviour { public float m_volume = 1; }
}

public class NGSS_Directional : MonoBehaviour { }
