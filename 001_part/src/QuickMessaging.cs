/*
 * Shows one fading, timed message at a time in one of four panel and text pairs picked by KindMsg:
 * 0 error, 1 object, 2 NPC, 3 answering machine. Each public entry point sets KindMsg and restarts
 * the QuickMessage coroutine. That coroutine hides every pair, fills the target pair, and sets
 * loop and starting. Update then runs ChangeAlpha each frame to fade the pair in, and after the
 * kind's duration the coroutine clears starting so it fades out. Answering machine messages also
 * fade the tape image and play tapeSound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuickMessaging : MonoBehaviour {
    public float panelAlphaSpeed = 10.0f;
    public float textAlphaSpeed = 3.0f;
    public float waitingStartTime = 2.0f;
    public Image uiPanelError;
    public Text uiTextError;
    public Image uiPanelObj;
    public Text uiTextObj;
    public Image uiPanelNPC;
    public Text uiTextNPC;
    public Image uiPanelAnsMachine;
    public Text uiTextAnsMachine;
    public float messageDurationTimeObj = 3.0f;
    public float messageDurationTimeNPC = 3.0f;
    public float messageDurationTimeError = 3.0f;
    public float messageDurationTimeAnsweringMachine = 3.0f;
    public Image tape;
    /// <summary>
    /// These point at the pair chosen in QuickMessage, and ChangeAlpha fades whatever they point
    /// to. imageTemp is set only for kind 3 and keeps pointing at tape afterwards, which is why
    /// ChangeAlpha also checks KindMsg.
    /// </summary>
    private Image uiPanelTemp;
    private Text uiTextTemp;
    private Image imageTemp;

    /// <summary>
    /// Fade direction read by Update: true targets the shown alpha, false targets 0.
    /// </summary>
    public bool starting = false;
    private float panelAlpha;
    private float textAlpha;
    private GameObject player;
    public bool start = false;
    private LanguageController LangInst;
    private bool loop = false;
    private int KindMsg;
    public AudioClip tapeSound;
    private bool tapePlaying = false;

    /// <summary>
    /// Color is a struct, so col is a copy and callers must assign the result back for the new
    /// alpha to apply.
    /// </summary>
    private Color ResetAlfa(Color col, float value) {
        Color auxCol = col;
        auxCol.a = value;
        return auxCol;
    }

    void Start() {
        LangInst = LanguageController.instance;
        uiPanelError.color = ResetAlfa(uiPanelError.color, 0);
        uiTextError.color = ResetAlfa(uiTextError.color, 0);
        uiPanelObj.color = ResetAlfa(uiPanelObj.color, 0);
        uiTextObj.color = ResetAlfa(uiTextObj.color, 0);
        uiPanelNPC.color = ResetAlfa(uiPanelNPC.color, 0);
        uiTextNPC.color = ResetAlfa(uiTextNPC.color, 0);
        uiPanelAnsMachine.color = ResetAlfa(uiPanelAnsMachine.color, 0);
        uiTextAnsMachine.color = ResetAlfa(uiTextAnsMachine.color, 0);
        tape.color = ResetAlfa(tape.color, 0);
        loop = false;
        player = GameObject.FindWithTag("Player");
        LangInst = LanguageController.instance;
    }

    void Update() {
        if (loop) {
            if (starting) {
                ChangeAlpha(0.88235295f);
            } else {
                ChangeAlpha(0.0f);
            }
        }        
    }

    private void ChangeAlpha(float alphaF) {
        // Each frame closes the fraction deltaTime*speed of the remaining gap, so the fade slows
        // near its target. At 60 fps with panelAlphaSpeed 10 the factor is about 0.17, so a fade
        // from 0 toward 0.882 comes within 0.01 after about 25 frames.
        panelAlpha = Mathf.Lerp(panelAlpha, alphaF, Time.deltaTime * panelAlphaSpeed);
        textAlpha = Mathf.Lerp(textAlpha, alphaF, Time.deltaTime * textAlphaSpeed);

        if (imageTemp != null && KindMsg == 3) {
            imageTemp.color = new Color(imageTemp.color.r, imageTemp.color.g, imageTemp.color.b, panelAlpha);
        }

        uiPanelTemp.color = new Color(uiPanelTemp.color.r, uiPanelTemp.color.g, uiPanelTemp.color.b, panelAlpha);
        uiTextTemp.color = new Color(uiTextTemp.color.r, uiTextTemp.color.g, uiTextTemp.color.b, textAlpha);

        // Only the panel decides when the fade ends. The slower text (about 0.05 per frame with
        // textAlphaSpeed 3 at 60 fps) has covered roughly 72% of the way after those 25 frames, so
        // it jumps to the target here.
        if ((Mathf.Abs(panelAlpha - alphaF)) < 0.01) {
            uiPanelTemp.color = new Color(uiPanelTemp.color.r, uiPanelTemp.color.g, uiPanelTemp.color.b, alphaF);
            uiTextTemp.color = new Color(uiTextTemp.color.r, uiTextTemp.color.g, uiTextTemp.color.b, alphaF);
            loop = false;
        }
    }

    private void ShowText() {
        print("ShowText");
        if (starting) {
            starting = false;
        } else {
            starting = true;
        }
    }

    /// <summary>
    /// Stops the pending message timer, zeroes every alpha and deactivates every panel. Clearing
    /// tapePlaying makes StartTapeSound leave its wait loop and remove its AudioSource on the next
    /// frame.
    /// </summary>
    private void HideAll() {
        print("HideAll");
        
        if (tapePlaying) {
            tapePlaying = false;
        }
        
        StopCoroutine("QuickMessage");
        uiPanelError.color = ResetAlfa(uiPanelError.color, 0);
        uiTextError.color = ResetAlfa(uiTextError.color, 0);
        uiPanelObj.color = ResetAlfa(uiPanelObj.color, 0);
        uiTextObj.color = ResetAlfa(uiTextObj.color, 0);
        uiPanelNPC.color = ResetAlfa(uiPanelNPC.color, 0);
        uiTextNPC.color = ResetAlfa(uiTextNPC.color, 0);
        uiPanelAnsMachine.color = ResetAlfa(uiPanelAnsMachine.color, 0);
        uiTextAnsMachine.color = ResetAlfa(uiTextAnsMachine.color, 0);
        tape.color = ResetAlfa(tape.color, 0);
        uiPanelError.gameObject.SetActive(false);
        uiPanelObj.gameObject.SetActive(false);
        uiPanelNPC.gameObject.SetActive(false);
        uiPanelAnsMachine.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stopping by name cancels an earlier message's pending wait, so its fade-out never runs and
    /// the new message takes over the shared state.
    /// </summary>
    public void QuickMessageError(string messageText) {
        KindMsg = 0;
        StopCoroutine("QuickMessage");
        StartCoroutine("QuickMessage", messageText);
    }

    public void QuickMessageOBJ(string messageText) {
        Debug.Log("llegamos");
        KindMsg = 1;
        StopCoroutine("QuickMessage");
        StartCoroutine("QuickMessage", messageText);
    }

    public void QuickMessageNPC(string messageText) {
        KindMsg = 2;
        StopCoroutine("QuickMessage");
        StartCoroutine("QuickMessage", messageText);
    }

    public void QuickMessageAnsMachine(string messageText) {
        KindMsg = 3;
        StopCoroutine("QuickMessage");
        StartCoroutine("QuickMessage", messageText);
        // The sound runs as its own coroutine, so StopCoroutine("QuickMessage") leaves it playing;
        // only the clip ending or tapePlaying being cleared ends it.
        StartCoroutine(StartTapeSound());
    }

    IEnumerator StartTapeSound() {
        // A new AudioSource is added to the main camera on each call and destroyed when playback
        // ends.
        AudioSource tapeSource = Camera.main.gameObject.AddComponent<AudioSource>();
        tapeSource.clip = tapeSound;
        tapeSource.Play();
        tapePlaying = true;
        
        while (tapeSource.isPlaying && tapePlaying) {
            yield return 0;
        }
        
        tapeSource.Stop();
        tapePlaying = false;
        Destroy(tapeSource);
    }

    IEnumerator QuickMessage(string messageText) {
        print("QuickMessage");
        uiPanelError.color = ResetAlfa(uiPanelError.color, 0);
        uiTextError.color = ResetAlfa(uiTextError.color, 0);
        uiPanelObj.color = ResetAlfa(uiPanelObj.color, 0);
        uiTextObj.color = ResetAlfa(uiTextObj.color, 0);
        uiPanelNPC.color = ResetAlfa(uiPanelNPC.color, 0);
        uiTextNPC.color = ResetAlfa(uiTextNPC.color, 0);
        uiPanelAnsMachine.color = ResetAlfa(uiPanelAnsMachine.color, 0);
        uiTextAnsMachine.color = ResetAlfa(uiTextAnsMachine.color, 0);
        tape.color = ResetAlfa(tape.color, 0);
        uiPanelError.gameObject.SetActive(true);
        uiPanelObj.gameObject.SetActive(true);
        uiPanelNPC.gameObject.SetActive(true);
        uiPanelAnsMachine.gameObject.SetActive(true);

        if (KindMsg == 0) {
            uiPanelTemp = uiPanelError;
            uiTextTemp = uiTextError;
        }
        if (KindMsg == 1) {
            uiPanelTemp = uiPanelObj;
            uiTextTemp = uiTextObj;
        }
        if (KindMsg == 2) {
            uiPanelTemp = uiPanelNPC;
            uiTextTemp = uiTextNPC;
        }
        if (KindMsg == 3) {
            uiPanelTemp = uiPanelAnsMachine;
            uiTextTemp = uiTextAnsMachine;
            imageTemp = tape;
        }
        // Seeds the fade from the pair's alpha, which was just set to 0, so every message fades in
        // from fully transparent.
        panelAlpha = uiPanelTemp.color.a;
        textAlpha = uiTextTemp.color.a;

        loop = true;
        Debug.Log("...>"+messageText);
        if (LangInst) {
            uiTextTemp.text = LangInst.Get_Translation(messageText, new string[0]);
        } else {
            uiTextTemp.text = ("TAG-> "+messageText);
        }

        starting = true;

        float duration = 0f;

        if (KindMsg == 0) {
            duration = messageDurationTimeError;
        } else if (KindMsg == 1) {
            duration = messageDurationTimeObj;
        } else if (KindMsg == 2) {
            duration = messageDurationTimeNPC;
        } else if (KindMsg == 3) {
            duration = (tapeSound != null) ? tapeSound.length : messageDurationTimeAnsweringMachine;
        }

        // The wait starts with the fade-in, so the message holds at full alpha for less than
        // duration.
        yield return new WaitForSeconds(duration);
        // loop must be raised again because ChangeAlpha cleared it when the fade-in finished; with
        // starting false, Update now fades toward 0.
        loop = true;
        starting = false;
    }
}
