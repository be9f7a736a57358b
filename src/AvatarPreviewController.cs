/*
 * Previews one skin at a time. CreatePreview finds the skin by ID in the skin manager's
 * implemented list, replaces any current preview with a new instance parented under this object,
 * and enables the preview camera; DestroyPreview removes the instance and disables the camera.
 */
using System.Linq;
using UnityEngine;

public class AvatarPreviewController : MSingleton<AvatarPreviewController>
{
    public Camera previewCamera;

    private GameObject _currentPreview;

    public void CreatePreview(string skinID)
    {
        // An unknown ID gives null, which leaves the current preview and camera as they are; two
        // skins with the same ID make SingleOrDefault throw.
        var skinToPreview = MSingleton<SkinManager>.Instance.skinRawData.implementedSkins.SingleOrDefault(o => o.skinID == skinID);
        if (skinToPreview != null)
        {
            if (_currentPreview != null)
            {
                Destroy(_currentPreview);
            }

            _currentPreview = Instantiate(skinToPreview.prefab, transform);
            _currentPreview.transform.localEulerAngles = Vector3.zero;
            _currentPreview.transform.localPosition = Vector3.zero;

            //show preview
            previewCamera.enabled = true;
        }
    }

    public void DestroyPreview()
    {
        if (_currentPreview != null)
        {
            Destroy(_currentPreview);
        }

        //hide preview
        previewCamera.enabled = false;
    }
}
