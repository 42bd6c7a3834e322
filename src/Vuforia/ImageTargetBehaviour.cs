/*
 * Concrete component over ImageTargetAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour
    {
    }
}
