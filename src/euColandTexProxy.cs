/*
 * Applies one Inspector-set material, colour or texture to every transform in trs, covering both
 * 3D Renderers and UI RawImages. A transform with neither component is skipped, and one with both
 * has both updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class euColandTexProxy : MonoBehaviour {
    public Transform[] trs;
    public Material mt;
    public Color col;
    public Texture2D tex;
    public void ChangeMT() {
        foreach (var t in trs)
        {
            if(t.GetComponent<Renderer>()) {
                // Assigns mt to this renderer; every transform in trs is given the same material.
                t.GetComponent<Renderer>().material = mt;
            }
            if(t.GetComponent<RawImage>()) {
                t.GetComponent<RawImage>().material = mt;
            }
            
        }
        
    }
    public void ChangeCol() {
        foreach (var t in trs)
        {
            if(t.GetComponent<Renderer>()) {
                // Reading Renderer.material makes a per-renderer copy of the material in Unity, so
                // the colour change reaches only this object.
                t.GetComponent<Renderer>().material.color = col;
            }
            if(t.GetComponent<RawImage>()) {
                t.GetComponent<RawImage>().color = col;
                // A RawImage's own material is tinted as well as the image colour; the shared
                // default UI material is left alone.
                if(t.GetComponent<RawImage>().material != t.GetComponent<RawImage>().defaultMaterial) {
                    t.GetComponent<RawImage>().material.color = col;
                }
            }
        }
    }
    public void ChangeTex() {
        foreach (var t in trs)
        {
            if(t.GetComponent<Renderer>()) {
                // As with colour, reading Renderer.material works on this renderer's own copy, so
                // other objects keep their texture.
                t.GetComponent<Renderer>().material.mainTexture = tex;
            }
            if(t.GetComponent<RawImage>()) {
                t.GetComponent<RawImage>().texture = tex;
                // The texture follows the same rule as colour: a custom RawImage material gets it
                // too, and the default material is not touched.
                if(t.GetComponent<RawImage>().material != t.GetComponent<RawImage>().defaultMaterial) {
                    t.GetComponent<RawImage>().material.mainTexture = tex;
                }
            }
        }
    }


}
