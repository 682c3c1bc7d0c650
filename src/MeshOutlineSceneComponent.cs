/*
 * On start, gives every MeshOutline found in the scene the same outlineWidth.
 */
using DltFramework;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;

public class MeshOutlineSceneComponent : SceneComponent
{
    /// <summary>
    /// The inspector range is 0.001 to 1, and the default is the minimum.
    /// </summary>
    [Range(0.001f, 1f)]
    public float outlineWidth = 0.001f;

    public override void StartComponent()
    {
        var childs = DataFrameComponent.Hierarchy_GetAllObjectsInScene<MeshOutline>();
        foreach (var c in childs)
        {
            c.OutlineWidth = outlineWidth;
        }
    }

    public override void EndComponent()
    {
    }
}
