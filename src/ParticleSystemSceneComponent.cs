/*
 * Holds a single action, an obsolete-marked method that changes how particles in the scene scale.
 */
using System;
using DltFramework;
using UnityEngine;

public class ParticleSystemSceneComponent : SceneComponent
{
    public override void StartComponent()
    {
        
    }

    public override void EndComponent()
    {
    }
    
    /// <summary>
    /// Sets every ParticleSystem in the scene to Hierarchy scaling, so particles scale with their
    /// parents' transforms.
    /// </summary>
    [Obsolete("Obsolete")]
    public void SetZoomFollowParent()
    {
        var childs = DataFrameComponent.Hierarchy_GetAllObjectsInScene<ParticleSystem>();
        foreach (var c in childs)
        {
            c.scalingMode = ParticleSystemScalingMode.Hierarchy;
        }
    }
}
