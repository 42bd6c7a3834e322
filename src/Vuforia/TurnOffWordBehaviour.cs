/*
 * When QCAR is enabled, Awake destroys this object's MeshRenderer and, if one exists, the child
 * object named Text.
 */
using UnityEngine;

namespace Vuforia
{
    public class TurnOffWordBehaviour : MonoBehaviour
    {
        void Awake()
        {        
            if (QCARRuntimeUtilities.IsQCAREnabled())
            {
                MeshRenderer mrend = GetComponent<MeshRenderer>();
                Destroy(mrend);
                
                // FindChild with a plain name looks only at direct children.
                Transform tmpTf = transform.FindChild("Text");
                if (tmpTf != null)
                {
                    Destroy(tmpTf.gameObject);
                }
            }
        }
    }
}
