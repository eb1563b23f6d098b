/*
 * Opening shows obj[0] and hides the given object; closing hides obj[0] again.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public GameObject[] obj;

    public void open(GameObject value)
    {
        obj[0].SetActive(true);
        value.SetActive(false);
    }

    public void close()
    {
        obj[0].SetActive(false);
    }
}
