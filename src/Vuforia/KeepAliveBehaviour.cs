/*
 * Subclass of KeepAliveAbstractBehaviour with no members of its own; RequireComponent makes Unity
 * add a QCARBehaviour alongside it.
 */
using UnityEngine;

namespace Vuforia
{
    [RequireComponent(typeof(QCARBehaviour))]
    public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
    {
    }
}
