/*
 * Fills one result row for a drawn voice. It looks up the voice's master record by id, then sets
 * the character icon, a shortened line of dialogue and the rarity frame and icon. It also shows
 * either a clip count or a new badge. The result list calls SetItem once for each row, after that
 * row is instantiated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaResultItem : MonoBehaviour
{
    public Image img_chara;
    public Image img_item_rare_back;
    public Image img_item_rare_icon;
    public GameObject container_clips;
    public Text txt_clips;
    public Image img_new;
    public Text txt_item_description;
    public Sprite sprite_item_rare_back_1;
    public Sprite sprite_item_rare_back_2;
    public Sprite sprite_item_rare_back_3;
    public Sprite sprite_item_rare_icon_1;
    public Sprite sprite_item_rare_icon_2;
    public Sprite sprite_item_rare_icon_3;

    public void SetItem(Api.PlayerVoiceModel voiceModel)
    {
        MVoiceCSVStructure voice = SingleMonoBehaviour<CSVManager>.Ins.GetVoice(voiceModel.m_voice_id);
        // A positive clips_num shows the count and hides the new badge, so 3 gives "x3". Zero or
        // less hides the count and shows the badge.
        if (voiceModel.clips_num > 0)
        {
            container_clips.SetActive(true);
            txt_clips.text = string.Format("x{0}", voiceModel.clips_num);
            img_new.gameObject.SetActive(false);
        }
        else
        {
            container_clips.SetActive(false);
            img_new.gameObject.SetActive(true);
        }

        img_chara.sprite = SingleMonoBehaviour<ResourcesManager>.Ins.GetCharacterIconById(voice.m_character_id);
        txt_item_description.text = Utility.OverFormatter(voice.line, 65);
        // Rarity 0 uses the rarity-1 sprites. Any value outside 0 to 3 leaves whatever sprites the
        // row already had.
        switch (voice.rarity)
        {
            case 0:
            case 1:
                img_item_rare_back.sprite = sprite_item_rare_back_1;
                img_item_rare_icon.sprite = sprite_item_rare_icon_1;
                break;
            case 2:
                img_item_rare_back.sprite = sprite_item_rare_back_2;
                img_item_rare_icon.sprite = sprite_item_rare_icon_2;
                break;
            case 3:
                img_item_rare_back.sprite = sprite_item_rare_back_3;
                img_item_rare_icon.sprite = sprite_item_rare_icon_3;
                break;

        }
    }

}
