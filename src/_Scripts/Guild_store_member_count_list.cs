/*
 * Switches two sprites between a dimmed grey look and their normal look. When this entry's level
 * matches Guild's expand level, expandOpen hands its sprite, price and code to Guild and shows the
 * confirm object.
 */
using UnityEngine;

public class Guild_store_member_count_list : MonoBehaviour {
    public UISprite[] sprite;
    public Color initColor;

    public string price = string.Empty;
    public string code = string.Empty;
    public string level = string.Empty;

    public void initState()
    {
        // Call this before enable, because enable restores the color saved here.
        initColor = sprite[1].color;
        sprite[0].alpha = 0.2f;
        sprite[1].color = Color.grey;
        sprite[1].alpha = 1.0f;
    }

    public void enable()
    {
        sprite[0].alpha = 1.0f;
        sprite[1].color = initColor;
        sprite[1].alpha = 1.0f;
    }

    public void disable()
    {
        sprite[0].alpha = 0.2f;
        sprite[1].color = Color.grey;
        sprite[1].alpha = 1.0f;
    }

    public void expandOpen()
    {
        // The compare is on strings, so member_expand_level 2 matches only level "2".
        if (Guild.GetInst().member_expand_level.ToString().Equals(level))
        {
            Guild.GetInst().membersprite.spriteName = sprite[0].spriteName;
            Guild.GetInst().member_price.text = price;
            Guild.GetInst().member_expand_code = code;

            Guild.GetInst().member_comfirm_obj.active = true;
        }

    }
}
