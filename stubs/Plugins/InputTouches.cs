// Stand-in for the InputTouches plug-in (not the plug-in itself): the gesture manager object with its drag detector; no touches arrive here.
using UnityEngine;

public class IT_Gesture : MonoBehaviour
{
    private static IT_Gesture current;

    // Made with its DragDetector on first use, as the scene would hold it.
    public static IT_Gesture instance
    {
        get
        {
            if (current == null)
            {
                var go = new GameObject("IT_Gesture");
                current = go.AddComponent<IT_Gesture>();
                go.AddComponent<DragDetector>();
            }
            return current;
        }
    }
}

public class DragDetector : MonoBehaviour
{
    public bool enableMultiDrag;
}
