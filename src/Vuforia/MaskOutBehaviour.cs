/*
 * When QCAR is enabled at Start, replaces every material slot of this object's Renderer with
 * maskMaterial, which needs a Renderer on the same object.
 */
using UnityEngine;

namespace Vuforia
{
    public class MaskOutBehaviour : MaskOutAbstractBehaviour
    {
        void Start()
        {
            if (QCARRuntimeUtilities.IsQCAREnabled())
            {
                Renderer rencomp = GetComponent<Renderer>();
                int materialCount = rencomp.materials.Length;
                // One slot takes maskMaterial directly; otherwise an array of the same length is
                // filled, e.g. three slots get three references to maskMaterial.
                if(materialCount == 1){
                    rencomp.sharedMaterial = maskMaterial;
                }else{
                    Material[] materials = new Material[materialCount];
                    for (int i = 0; i < materialCount; ++i)
                    {
                        materials[i] = maskMaterial;
                    }
                    rencomp.sharedMaterials = materials;
                }
            }
        }
    }
}
