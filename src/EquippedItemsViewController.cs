/*
 * Redraws one equipment slot per ItemType value. Each slot is first reset to a common frame with
 * its icon and level hidden, then filled from the item Data reports as equipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EquippedItemsViewController : MonoBehaviour {

    [SerializeField] private Image[] _frames;
    [SerializeField] private Image[] _equipments;
    [SerializeField] private Text[] _levels;

    [SerializeField] private Sprite _commonFrameSpr = null;
    [SerializeField] private Sprite _rareFrameSpr = null;
    [SerializeField] private Sprite _epicFrameSpr = null;

    public void UpdateEquipmentsView() {
        int itemTypeCount = Enum.GetValues(typeof(ItemType)).Length;
        for(int i = 0; i < itemTypeCount; ++i) {
            _frames[i].sprite = _commonFrameSpr;
            _equipments[i].gameObject.SetActive(false);
            _levels[i].gameObject.SetActive(false);


            // Slot i is matched to the ItemType that is i steps after weapon, so the enum values
            // must run in a row from weapon. Each serialized array must also have at least that
            // many elements.
            ItemType type = ItemType.weapon + i;
            BaseItemRecord item = Data.GetEquippedItem(type);
            if(item != null) {

                Sprite sprite = Util.GetItemSprite(type, item.id);

                _equipments[i].sprite = sprite;

                int itemLv = Data.GetItemLevel(item.id);

                // A level of 3 shows "+3", and level 0 shows empty text.
                _levels[i].text = itemLv > 0 ? string.Format("+{0}", itemLv) : string.Empty;

                // Without an item sprite the slot stays hidden with the common frame.
                if(sprite != null) {
                    _frames[i].sprite = GetFrameSprite(item.grade);

                    _equipments[i].gameObject.SetActive(true);
                    _levels[i].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// A grade not handled here returns a null frame sprite.
    /// </summary>
    private Sprite GetFrameSprite(GradeType grade) {
        switch(grade) {
            case GradeType.Common:
                return _commonFrameSpr;

            case GradeType.Rare:
                return _rareFrameSpr;

            case GradeType.Epic: 
                return _epicFrameSpr;

            default:
                return null;
        }
    }
}
