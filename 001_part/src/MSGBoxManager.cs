/*
 * Shows a message panel with a title and a translated message, and reports which button closed it
 * through the PulseOk and PulseCancel events. Start caches the language singleton, hides the panel
 * and wires both buttons. PutMsgBox then shows the panel and sets isAct until either button
 * handler hides it and notifies subscribers.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class MSGBoxManager : MonoBehaviour {

    public Text titulo;
    public Text mensaje;
    public Button btn_OK;
    public Button btn_Cancel;
    public GameObject panel;

    public bool isAct;

    public delegate void EventHandler();
    public event EventHandler PulseOk;
    public event EventHandler PulseCancel;

    LanguageController LangInst;

	// Use this for initialization
	void Start ()
    {

        // Read once, so a LanguageController created after Start leaves every message untranslated
        // with a "TAG-> " prefix.
        LangInst = LanguageController.instance;
        isAct = false;
        panel.SetActive(false);

        btn_OK.onClick.AddListener(() => { botonPressOK(); });
        btn_Cancel.onClick.AddListener(() => { botonPressCancel(); });


    }

    public void botonPressOK()
    {
        // Subscribers run after isAct is cleared and the panel hides, so one may open another box.
        isAct = false;
        btn_OK.Select();
        panel.SetActive(false);
        if (PulseOk != null)
        {
            PulseOk();
        }
    }

    public void botonPressCancel()
    {
        isAct = false;
        btn_Cancel.Select();
        panel.SetActive(false);
        if (PulseCancel != null)
        {
            PulseCancel();
        }
    }


    /// <summary>
    /// Only the message goes through translation; the title is shown as passed.
    /// </summary>
    public void PutMsgBox(string tituloMSG, string textoMSG)
    {
        Debug.Log(tituloMSG + " " + textoMSG);
        titulo.text = tituloMSG;
        if (LangInst)
        {
            mensaje.text = LangInst.Get_Translation(textoMSG); //Texto a mostrar
        }
        else
            mensaje.text = "TAG-> " + textoMSG;

        panel.SetActive(true);            //activa la ventana
        isAct = true;
        btn_OK.Select();
    
    }
    

}
