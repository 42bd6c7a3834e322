/*
 * When QCAR is enabled, Awake destroys this object's MeshRenderer and MeshFilter, so the object
 * draws no mesh at runtime.
 */
using UnityEngine;

namespace Vuforia
{
    public class TurnOffBehaviour : TurnOffAbstractBehaviour
    {
        void Awake()
        {
            if (QCARRuntimeUtilities.IsQCAREnabled())
            {
                MeshRenderer mrend = GetComponent<MeshRenderer>(); 
                Destroy(mrend);
                MeshFilter mfil = GetComponent<MeshFilter>();
                Destroy(mfil);
            }
        }
    }
}
