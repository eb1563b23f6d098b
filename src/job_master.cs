/*
 * A job entry whose object name is its numeric index, used to pick its sprite, its colour and its
 * job name from the Manager tables. job_enchant fills the shared enchant panel, info.iobj[3], with
 * the current and next enchant levels. It reads the level from the part of sprite[2]'s name after
 * the underscore and takes each level's reward rate from Manager.jrw. The panel opens only when a
 * next level exists; otherwise the next-level fields are cleared and a message is shown instead.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class job_master : MonoBehaviour
{
    public UILabel[] label;
    public UISprite[] sprite;
    public UIProgressBar bar;

    void Start()
    {
        sprite[0].spriteName = transform.name;
        sprite[1].color = Manager.GetInst().jcolor[Convert.ToInt32(transform.name)];
    }

    public void job_enchant()
    {
        info.GetInst().iobj[3].transform.GetComponent<job_enchant>().label[0].text =
            "［" + Manager.GetInst().jname[Convert.ToInt32(transform.name)] + "］ 직업 강화";

        string[] temp = Regex.Split(sprite[2].spriteName, "_");

        // The jrw entry goes through Manager.d and is then scaled to a percent; a value of 0.15
        // becomes 15 and shows as "+15%", since "#0" rounds to a whole number.
        float percent = Convert.ToSingle(Manager.GetInst().d(Manager.GetInst().jrw[
            Convert.ToInt32(temp[1])])) * 100;
        info.GetInst().iobj[3].transform.GetComponent<job_enchant>().label[1].text =
            "추가 보상 +" + percent.ToString("#0") + "%";
        info.GetInst().iobj[3].transform.GetComponent<job_enchant>().sprite[0].spriteName = sprite[2].spriteName;
        // For the sprite name "x_2", the next level 3 exists only if jrw has at least four
        // entries.
        if (Convert.ToInt32(temp[1]) + 1 < Manager.GetInst().jrw.GetLength(0))
        {
            percent = Convert.ToSingle(Manager.GetInst().d(Manager.GetInst().jrw[
                Convert.ToInt32(temp[1]) + 1])) * 100;
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().label[2].text =
                "추가 보상 +" + percent.ToString("#0") + "%";
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().sprite[1].spriteName = temp[0] + "_" + (Convert.ToInt32(temp[1]) + 1);
            // The job index is stored on the panel so its enchant button knows which job to act
            // on.
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().num = transform.name;
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().eBtn.SetActive(true);
            // Both result displays are scaled to zero, so an earlier enchant outcome stays hidden
            // when the panel reopens.
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().resultObj.transform.localScale = new Vector3(0f, 0f, 0f);
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().Result.transform.localScale = new Vector3(0f, 0f, 0f);
            info.GetInst().iobj[3].SetActive(true);
        }
        else
        {
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().label[2].text = string.Empty;
            info.GetInst().iobj[3].transform.GetComponent<job_enchant>().sprite[1].spriteName = string.Empty;
            Manager.GetInst().Message("더 이상 강화하실 수 없습니다.");
        }
    }
}
