/*
 * One selectable emblem tile in the guild emblem grid. The tile whose sprite name equals
 * Manager.guild_emblem gets a green border and the rest get black; this is refreshed whenever the
 * tile is enabled and after a successful equip. Clicking a fully opaque tile equips it through the
 * server. Clicking a tile with any other alpha copies its sprite into Guild's confirm dialog and
 * shows that dialog.
 */
using UnityEngine;
using System.Collections;

public class Guild_emblem_list : MonoBehaviour {
    public UISprite sprite;
    public UISprite border;

    void OnEnable()
    {
        selecting();
    }

    public void click()
    {
        // An alpha of exactly 1.0 marks an emblem that can be equipped directly; clicking the
        // emblem already equipped does nothing.
        if (sprite.alpha == 1.0f)
        {
            if(!sprite.spriteName.Equals(Manager.GetInst().guild_emblem))
            {
                store_emblem_equipment(); 
            }           
        }
        else
        {
            Guild.GetInst().emblem_sprite.spriteName = sprite.spriteName;
            Guild.GetInst().emblem_comfirm_obj.active = true;
        }
    }

    public void selecting()
    {
        if (sprite.spriteName.Equals(Manager.GetInst().guild_emblem))
        {
            border.color = Color.green;
        }
        else
        {
            border.color = Color.black;
        }
    }

    public void store_emblem_equipment()
    {
        // Guild.esw is shared by every tile, so only one equip request runs across the whole grid
        // at a time.
        if(Guild.GetInst().esw)
        {
            return;
        }
        Guild.GetInst().esw = true;
        StartCoroutine(ge());
    }
    public IEnumerator ge()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        sendData.AddField("i3", sprite.spriteName);

        WWW webSite = new WWW(U.R().L[87], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                Manager.GetInst().Message("엠블렘 착용 완료.");
                StartCoroutine(Manager.GetInst().update_guild());
                // Recolors every tile by comparing it with this tile's sprite name rather than
                // Manager.guild_emblem, so the borders do not depend on when update_guild
                // finishes.
                for(int i = 0; i< Guild.GetInst().emblem_list.GetLength(0); i++)
                {
                    if (Guild.GetInst().emblem_list[i].sprite.spriteName.Equals(sprite.spriteName))
                    {
                        Guild.GetInst().emblem_list[i].border.color = Color.green;
                    }
                    else
                    {
                        Guild.GetInst().emblem_list[i].border.color = Color.black;
                    }
                }
            }
            else
            {
                Manager.GetInst().Message("Error(ge)");
            }
            Guild.GetInst().esw = false;
        }
        else
        {
            Manager.GetInst().Message("Error(ge)");
            Guild.GetInst().esw = false;
        }
    }
}
