/*
 * Shows or hides every GameObject in childObj together: on() activates each one and off()
 * deactivates each one.
 */
using UnityEngine;

public class ChatChild : MonoBehaviour {

    public GameObject[] childObj;

    public void on()
    {
        for (int i = 0; i < childObj.GetLength(0); i++)
        {
            childObj[i].active = true;
        }
    }

    public void off()
    {
        for (int i = 0; i < childObj.GetLength(0); i++)
        {
            childObj[i].active = false;
        }
    }
}
