/*
 * Shows a newly unlocked skin. Init builds an avatar preview for the skin ID, looks up its
 * localized name and plays UI confetti. Closing by button, or by Escape outside the tutorial,
 * destroys the preview and hides the popup.
 */
using PribeNex;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewSkinPopup : BasePopup
{
    public Text skinName;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialManager.IS_IN_TUTORIAL)
            OnButtonClose();
    }

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init<T>(initData, popupManager);

        var castData = initData as NewSkinPopupData;

        AvatarPreviewController.Instance.CreatePreview(castData.skinID);

        var skins = SkinManager.Instance.skinRawData.implementedSkins;
        // SingleOrDefault returns null when no skin matches and throws if two skins share the ID.
        SkinData skinData = skins.SingleOrDefault(o => o.skinID == castData.skinID);

        if (skinData != null)
            skinName.text = Language.Get(skinData.nameID);
        else
            skinName.text = "";

        // Unity's bool conversion checks both that each object exists and that it has not been
        // destroyed.
        if (Fasade.Instance && Fasade.Instance.fxController)
            Fasade.Instance.fxController.PlayUiComfetti();
    }

    public void OnButtonClose()
    {
        // The preview created in Init must be destroyed here, since the popup does not remove it
        // itself.
        AvatarPreviewController.Instance.DestroyPreview();
        HidePopup();
    }
}

public class NewSkinPopupData
{
    public string skinID;

    public NewSkinPopupData(string skinID)
    {
        this.skinID = skinID;
    }
}
