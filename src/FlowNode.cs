/*
 * Holds a node's vertex links, water amount, flow direction, position and related values, and
 * copies them with Clone.
 */
using System.Collections;
using UnityEngine;

internal class FlowNode : Object
{
    public int[] vertexlinks;
    public float water;
    public Vector3 flowdirection;
    public Vector3 worldposition;
    public float additionalheight;
    public bool isEdge;
    public ArrayList vertexlinks_list = new ArrayList();
    public float linkedTriangles;

    /// <summary>
    /// The copy shares vertexlinks and vertexlinks_list with the original, so changing their
    /// contents through either node affects both.
    /// </summary>
    public FlowNode Clone()
    {
        return new FlowNode
        {
            vertexlinks = vertexlinks,
            water = water,
            flowdirection = flowdirection,
            worldposition = worldposition,
            additionalheight = additionalheight,
            isEdge = isEdge,
            vertexlinks_list = vertexlinks_list,
            linkedTriangles = linkedTriangles
        };
    }
}
