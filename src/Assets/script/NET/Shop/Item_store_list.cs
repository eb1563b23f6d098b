/*
 * Passes this entry's sprite name to Item_store.answerOpen, skipping names of two characters or
 * fewer or those whose text after two characters is "0".
 */
using UnityEngine;

public class Item_store_list : MonoBehaviour {
    public UISprite[] sprite;
    public UILabel[] label;

    public void brOpen() {
        if(sprite[0].spriteName.ToString().Length <= 2)
            return;

        if(sprite[0].spriteName.ToString().Substring(2).Equals("0") == true)
            return;

        Item_store.GetInst().answerOpen(sprite[0].spriteName.ToString());
    }
}
