/*
 * Concrete component over CylinderTargetAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour
    {
    }
}
