/*
 * Animates a material's flow-map phase each frame: two offsets cycle half a phase apart within
 * plus or minus phaseLength, and these offsets plus a blend weight go to the shader vector
 * _FlowMapOffset. Start must run first to fetch the material. With useSpecial set, both offsets
 * move together, alpha follows alphaCurve into _FlowColor, and the component disables itself once
 * the offset wraps back to zero.
 */
using UnityEngine;

public sealed class FlowController : MonoBehaviour
{
    public AnimationCurve alphaCurve = AnimationCurve.Linear(0, 1, 1, 1);
    public float phaseLength = 0.5f;
    public float speed = 0.1f;
    public int materialIndex;
    public bool useSpecial;

    private Color color;
    private float delta1;
    private float delta2;
    private Vector4 flowMapOffset;
    private Material material;

    private void Reset()
    {
        speed = 0.1f;
        phaseLength = 0.5f;
    }

    private void Start()
    {
        // Renderer.materials returns per-renderer instances, so only this object's material
        // changes; materialIndex must be inside that array.
        material = GetComponent<Renderer>().materials[materialIndex];
    }

    private void Update()
    {
        if (speed > 0)
        {
            delta1 += Time.deltaTime * speed;
            if (delta1 > phaseLength || delta1 < -phaseLength)
            {
                delta1 = 0;
            }

            if (useSpecial)
            {
                // delta1 is set back to zero by the wrap above, so a special effect plays one
                // phase and then disables itself.
                if (delta1 == 0)
                {
                    enabled = false;
                    return;
                }
                delta2 = delta1;

                color.a = alphaCurve.Evaluate(delta1);
            }
            else
            {
                // Example: phaseLength 0.5 and delta1 0.4 give 0.65, wrapped to 0.15.
                delta2 = delta1 + phaseLength * .5f;
                if (delta2 > phaseLength)
                {
                    delta2 -= phaseLength;
                }
            }
        }
        else
        {
            delta2 += Time.deltaTime * speed;
            if (delta2 > phaseLength || delta2 < -phaseLength)
            {
                delta2 = 0;
            }

            if (useSpecial)
            {
                if (delta2 == 0)
                {
                    enabled = false;
                    return;
                }

                delta1 = delta2;
                float f = delta2 < 0 ? delta2 * -1 : delta2;
                color.a = alphaCurve.Evaluate(f);
            }
            else
            {
                delta1 = delta2 - phaseLength * .5f;
                if (delta1 < -phaseLength)
                {
                    delta1 += phaseLength;
                }
            }
        }

        flowMapOffset.x = delta1;
        flowMapOffset.y = delta2;

        if (flowMapOffset.x < 0)
        {
            flowMapOffset.z = -flowMapOffset.x;
        }
        else
        {
            flowMapOffset.z = flowMapOffset.x;
        }

        // Blend weight from the first offset's distance to the half phase: phaseLength 0.5 and
        // delta1 0.1 give |0.25 - 0.1| / 0.25 = 0.6, falling to 0 at mid-phase and rising to 1 at
        // the ends.
        float value = Mathf.Abs(phaseLength * .5f - flowMapOffset.z) / (phaseLength * .5f);

        value = Mathf.Max(0.0f, value);
        flowMapOffset.z = value;

        material.SetVector("_FlowMapOffset", flowMapOffset);

        if (useSpecial)
        {
            material.SetColor("_FlowColor", color);
        }
    }
}
