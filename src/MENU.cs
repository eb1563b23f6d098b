/*
 * Runs the main menu: Escape closes open popups or else opens the obj[0] panel, the BGM and effect
 * button rows are highlighted from values saved in PlayerPrefs, and logout or quit go through the
 * cr coroutine. Each setter saves its new value before repainting. logout and Quit share the csw
 * flag, so a second request cannot start while cr is still waiting for the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
    public UISprite[] BGM_Btn;
    public UISprite[] Effect_Btn;
    public GameObject[] obj;
    public bool csw;

    void Awake()
    {
        NetworkingPeer.n();
    }

    void Start()
    {
        BGMState();
        EffectState();
    }

    /// <summary>
    /// Popups tagged "Message" take priority: each active one is closed and nothing else happens
    /// that frame. The menu panels are handled only when none of them was open.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            bool sw = false;

            GameObject[] mrefab = GameObject.FindGameObjectsWithTag("Message");
            for (int i = 0; i < mrefab.GetLength(0); i++)
            {
                if (mrefab[i].active)
                {
                    mrefab[i].gameObject.SetActive(false);
                    sw = true;
                }
            }

            if (!sw)
            {
                bool sw2 = false;
                // Starts at 1 because obj[0] is the panel this key opens. With obj[2] open, Escape
                // closes it; pressed again with every obj[1..] closed, it activates obj[0].
                for (int i = 1; i < obj.GetLength(0); i++)
                {
                    if (obj[i].active)
                    {
                        obj[i].gameObject.SetActive(false);
                        sw2 = true;
                    }
                }
                if (!sw2)
                {
                    obj[0].gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Puts the first BGM_list clip on the BGM source and highlights the saved choice: the button
    /// whose index equals BGMState (default 0) gets alpha 1, the rest 0.5. It never starts or stops
    /// playback; BGMSet does that.
    /// </summary>
    public void BGMState()
    {
        Manager.GetInst().BGM.clip = Manager.GetInst().BGM_list[0];
        int state = PlayerPrefs.GetInt("BGMState", 0);
        for (int i = 0; i < BGM_Btn.GetLength(0); i++)
        {
            if(i == state)
            {
                BGM_Btn[i].alpha = 1;
            }
            else
            {
                BGM_Btn[i].alpha = 0.5f;
            }
        }
    }

    public void EffectState()
    {
        int state = PlayerPrefs.GetInt("EffectState", 0);
        for (int i = 0; i < Effect_Btn.GetLength(0); i++)
        {
            if (i == state)
            {
                Effect_Btn[i].alpha = 1;
            }
            else
            {
                Effect_Btn[i].alpha = 0.5f;
            }
        }
    }

    /// <summary>
    /// value is the button index as text, e.g. "1" becomes 1. Picking the state already stored
    /// returns before anything is saved or repainted.
    /// </summary>
    public void Effect_State_Set(string value)
    {
        int prestate = PlayerPrefs.GetInt("EffectState", 0);
        int newstate = Convert.ToInt32(value);
        if (prestate == newstate)
            return;
        PlayerPrefs.SetInt("EffectState", newstate);

        int state = PlayerPrefs.GetInt("EffectState", 0);
        for (int i = 0; i < Effect_Btn.GetLength(0); i++)
        {
            if (i == state)
            {
                Effect_Btn[i].alpha = 1;
            }
            else
            {
                Effect_Btn[i].alpha = 0.5f;
            }
        }
        // soundEffectExcute is called only when switching to state 0.
        if (state == 0)
        {
            Manager.GetInst().soundEffectExcute(6, 0.5f);
        }
    }

    public void BGM_State_Set(string value)
    {
        int prestate = PlayerPrefs.GetInt("BGMState", 0);
        int newstate = Convert.ToInt32(value);
        if (prestate == newstate)
            return;
        PlayerPrefs.SetInt("BGMState", newstate);

        BGMSet();
    }

    public void BGMSet()
    {
        int state = PlayerPrefs.GetInt("BGMState", 0);
        for (int i = 0; i < BGM_Btn.GetLength(0); i++)
        {
            if (i == state)
            {
                BGM_Btn[i].alpha = 1;
            }
            else
            {
                BGM_Btn[i].alpha = 0.5f;
            }
        }
        // Rewinding first means choosing state 0 restarts the track from its start; state 1 stops
        // it, and any other stored value only repaints the buttons.
        Manager.GetInst().BGM.time = 0;
        if (state == 0)
        {
            Manager.GetInst().BGM.Play();
        }
        else if (state == 1)
        {
            Manager.GetInst().BGM.Stop();
        }
    }

    public void menuOpen(GameObject obj)
    {
        obj.SetActive(true);
    }

    public void menuClose(GameObject obj)
    {
        obj.SetActive(false);
    }

    public void logout()
    {
        if(csw)
            return;
        csw = true;

        StartCoroutine(cr("1"));
    }

    public void Quit()
    {
        if(csw)
            return;
        csw = true;

       StartCoroutine(cr("2"));
    }

    public void pm()
    {
        Admanager.GetInst().sendLink();
    }

    /// <summary>
    /// Posts ui[0] and ui[1] to entry 56 of U.R().L. Only a reply starting with "ok" acts on value
    /// ("1" logs out and loads the Login scene, "2" quits); any other reply just clears csw.
    /// </summary>
    public IEnumerator cr(string value)
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[56], sendData);
        yield return webSite;

        if (webSite.error == null)
        {
            if (webSite.text.Trim().ToString().Substring(0, 2).Equals("ok"))
            {
                if (value.Equals("1"))
                {
                    GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
                    Destroy(GameObject.Find("Manager_Table"));
                    Destroy(GameObject.Find("Manager_Total"));
                    Destroy(GameObject.Find("Manager_URL"));
                    PhotonNetwork.Disconnect();
                    M_Chat.GetInst().chatClient.Disconnect();
                    GameObject[] mob = GameObject.FindGameObjectsWithTag("Messenger");
                    for (int i = 0; i < mob.GetLength(0); i++)
                    {
                        Destroy(mob[i]);
                    }
                    Application.LoadLevel("Login");
                }
                else if (value.Equals("2"))
                {
                    Application.Quit();
                }
            }
            csw = false;
        }
        else
        {
            // A transport error starts a fresh cr with the same value while csw stays set, so
            // logout and quit stay blocked until an attempt gets through.
            StartCoroutine(cr(value));
        }
    }

    public IEnumerator cr_web()
    {
        WWWForm sendData = new WWWForm();
        sendData.AddField("i1", Manager.GetInst().ui[0]);
        sendData.AddField("i2", Manager.GetInst().ui[1]);
        WWW webSite = new WWW(U.R().L[98], sendData);
        yield return webSite;

        if (webSite.error == null)
        {

        }
        else
        {
            StartCoroutine(cr_web());
        }
    }
}
