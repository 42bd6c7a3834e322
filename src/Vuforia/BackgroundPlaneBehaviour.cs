/*
 * Concrete component over BackgroundPlaneAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class BackgroundPlaneBehaviour : BackgroundPlaneAbstractBehaviour
    {
    }
}
