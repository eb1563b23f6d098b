/*
 * Hides the first label on enable when its text is "0", and forwards expandOpen to the shared
 * inven_item instance.
 */
using UnityEngine;
using System;

public class inven_item_list : MonoBehaviour
{
    public UISprite[] sprite;
    public UILabel[] label;

    void OnEnable()
    {
        if (label[0].text.Equals("0"))
        {
            label[0].gameObject.SetActive(false);
        }
    }

    public void expandOpen()
    {
        inven_item.GetInst().expandOpen();
    }
}
