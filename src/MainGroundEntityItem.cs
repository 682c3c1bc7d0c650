/*
 * Sets the player-position component's enter flag to true when any collider enters this entity's
 * trigger and false when one exits.
 */
using DltFramework;
using UnityEngine;

public class MainGroundEntityItem : EntityItem
{
    #region 生命时期相关

    private void OnTriggerEnter(Collider other)
    {
        G_PlayerPosSceneComponent.SetIsEnter(true);
    }

    private void OnTriggerExit(Collider other)
    {
        G_PlayerPosSceneComponent.SetIsEnter(false);
    }

    #endregion
}
