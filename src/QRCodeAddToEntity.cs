/*
 * On start, registers this object's EntityItem in the entity list and hides the QRCode entity.
 */
using DltFramework;
using UnityEngine;

public class QRCodeAddToEntity : MonoBehaviour
{
    private void Start()
    {
        GetComponent<EntityItem>().AddToEntityList();
        EntityFrameComponent.Instance.DisplayEntity(false,"QRCode");
    }

    private void OnDestroy()
    {
        Debug.Log("被摧毁了");
    }
}
