/*
 * Concrete component over HideExcessAreaAbstractBehaviour; it adds no members.
 */
using UnityEngine;

namespace Vuforia
{
    public class HideExcessAreaBehaviour : HideExcessAreaAbstractBehaviour
    {
    }
}
