/*
 * Concrete component over CloudRecoAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class CloudRecoBehaviour : CloudRecoAbstractBehaviour
    {

    }
}
