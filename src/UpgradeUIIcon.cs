/*
 * Shows one upgrade node: Populate stores the description and its connecting line image, and
 * refreshDisplay sets the sprites, overlay, selectable frame and line colour. The state comes from
 * whether UpgradeManager reports it unlocked, unlockable or neither. Every icon redraws on each
 * upgrade completion, so the others change state when one is bought. A click tries the purchase,
 * and hovering scales the icon and informs the upgrade UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeUIIcon : MonoBehaviour {

    public Image IconImage;
    public Image FrameImage;
    public Image BGImage;
    public Image SelectableFrame;
    public GameObject DisabledOverlay;

    public Sprite FrameUnlockedSprite;
    public Sprite FrameLockedSprite;
    public Sprite BGUnlockedSprite;
    public Sprite BGLockedSprite;

    public Color LineUnlockedColor;
    public Color LineDisabledColor;
    public Color LineUnlockableColor;

    UpgradeDescription _upgradeDescription;
    Image _line;

    public UpgradeDescription GetDescription() {
        return _upgradeDescription;
    }

    void Awake() {
        // Populate must run before any UpgradeCompleted event reaches this icon, since
        // refreshDisplay reads _upgradeDescription and _line.
        Singleton<GlobalEventManager>.Instance.AddEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, onUpgradeCompleted);
    }

    void OnDestroy() {
        Singleton<GlobalEventManager>.Instance.RemoveEventListener<UpgradeDescription>(GlobalEvents.UpgradeCompleted, onUpgradeCompleted);
    }

    void onUpgradeCompleted(UpgradeDescription upgradeCompleted) {
        refreshDisplay();
    }

    public void Populate(UpgradeDescription upgradeDescription, Image line) {
        _upgradeDescription = upgradeDescription;
        _line = line;
        refreshDisplay();
    }

    void refreshDisplay() {
        IconImage.sprite = _upgradeDescription.Icon;

        // Unlocked wins first; a locked node is then either disabled (overlay, disabled line
        // colour) or unlockable (selectable frame, unlockable line colour).
        if (Singleton<UpgradeManager>.Instance.IsUnlocked(_upgradeDescription)) {
            FrameImage.sprite = FrameUnlockedSprite;
            BGImage.sprite = BGUnlockedSprite;
            DisabledOverlay.SetActive(false);
            SelectableFrame.gameObject.SetActive(false);
            _line.color = LineUnlockedColor;
        }
        else {
            FrameImage.sprite = FrameLockedSprite;
            BGImage.sprite = BGLockedSprite;

            if (!Singleton<UpgradeManager>.Instance.CanUnlock(_upgradeDescription)) {
                DisabledOverlay.SetActive(true);
                SelectableFrame.gameObject.SetActive(false);
                _line.color = LineDisabledColor;
            }
            else {
                DisabledOverlay.SetActive(false);
                SelectableFrame.gameObject.SetActive(true);
                _line.color = LineUnlockableColor;
            }
        }
    }

    public void OnButtonClicked() {
        var success = Singleton<UpgradeManager>.Instance.TryUpgradeAbility(_upgradeDescription);
        if (success) {
            // A failed attempt changes nothing here; a success spawns the VFX at this icon's
            // anchored position.
            Singleton<GameUIRoot>.Instance.UpgradeUI.CreateUpgradedVFX(GetComponent<RectTransform>().anchoredPosition);
            OnPointerEnter(); //hover the one just purchased
        }
    }

    public void OnPointerEnter() {
        Singleton<GameUIRoot>.Instance.UpgradeUI.OnMouseOverIcon(this);
        // The icon grows to 1.1 on hover, and OnPointerExit sets it back to 1.
        transform.localScale = 1.1f*Vector3.one;
    }

    public void OnPointerExit() {
        Singleton<GameUIRoot>.Instance.UpgradeUI.OnMouseOutIcon();
        transform.localScale = Vector3.one;
    }
}
