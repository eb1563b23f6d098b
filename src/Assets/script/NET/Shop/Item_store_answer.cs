/*
 * Closes an item confirmation popup by blanking all its labels, and answers br with a not-on-sale
 * message unless rsw is set.
 */
using UnityEngine;

public class Item_store_answer : MonoBehaviour {
    public UILabel[] label;
    public UISprite[] sprite;
    public bool rsw;

    public void close() {
        for(int a = 0; a < label.GetLength(0); a++) {
            label[a].text = string.Empty;
        }
        gameObject.active = false;
    }

    public void br() {
        if(rsw == true)
            return;

         Manager.GetInst().Message("현재 판매중이 아닙니다");
    }
}
