using System.Collections.Generic;
using UnityEngine;

public class RenderModify : MonoBehaviour
{
    // Renderers that are shown and hidden at run time, such as weapons, kept even while hidden.
    public List<Renderer> _dynamicObjRenders = new List<Renderer>();
    [HideInInspector] public List<Renderer> _objRenders = new List<Renderer>();

    /// <summary>
    /// Gathers the renderers of this object and its children that are active now.
    /// </summary>
    public void FindRenders()
    {
        _objRenders.Clear();
        _objRenders.AddRange(GetComponentsInChildren<Renderer>());
    }
}
