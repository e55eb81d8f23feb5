/*
 * Runs the game's menu screens from one object that survives scene loads. Each frame it reads
 * keyboard and joystick input, moves a selection index over ordered button arrays, and forwards a
 * confirm press to the handlers wired on the selected button. ChangeMenu is the single switch
 * point: it pauses the game, hides every panel, records the previous menu and shows the new one,
 * and Menu.none resumes play. Confirm dialogs go through MSGbox and the brightness screen through
 * UIGammaCtrl, and each subscribes a pair of handlers that remove themselves when called. Settings
 * live in ConfigUni and PlayerPrefs, and scene progress is kept under the MaxScene key.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Only one instance is kept across scene loads; a copy found in a newly loaded scene destroys
/// itself in Awake.
/// </summary>
public class UIMenus : MonoBehaviour
{

    /// <summary>
    /// Reports whether an instance exists without creating one, unlike Instance, which creates one
    /// when none is found.
    /// </summary>
    public static bool isActive
    {
        get { return _instance != null; }
    }

    private static UIMenus _instance;
    /// <summary>
    /// Cached singleton reference set in Awake; PressLoadScene and MsgboxPlayOK write the menu
    /// state through it.
    /// </summary>
    private UIMenus UIM;

    /// <summary>
    /// Lazily resolves the singleton: first any UIMenus already present in the scene, and only if
    /// there is none a new persistent GameObject carrying the component.
    /// </summary>
    public static UIMenus Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(UIMenus)) as UIMenus;
                if (_instance == null)
                {
                    GameObject UIGo = new GameObject("_UIMenus");
                    DontDestroyOnLoad(UIGo);
                    // A component added here starts with every inspector field unset.
                    _instance = UIGo.AddComponent<UIMenus>();
                }
            }
            return _instance;
        }
    }

    public enum Menu
    {
        home,
        play,
        pause,
        config,
        gamma,
        msgbox,
        chapter,
        none
    }

    /// <summary>
    /// actMenu is the panel on screen. lastMenu is the one shown before the latest ChangeMenu, and
    /// the Escape handling in Update reads it to choose the way back.
    /// </summary>
    Menu actMenu;
    Menu lastMenu;

    public GameObject MenuHome;
    public GameObject MenuPlay;
    public GameObject MenuPause;
    public GameObject MenuConfig;
    public GameObject MenuGamma;
    public GameObject MenuChapter;

    /// <summary>
    /// Ordered button lists, one per menu. The selection index picks an entry, and the entry's
    /// persistent onClick listeners name the methods of this component that run on confirm.
    /// </summary>
    public GameObject[] OrderBtnsMenuHome;
    public GameObject[] OrderBtnsMenuPlay;
    public GameObject[] OrderBtnsMenuPause;
    public GameObject[] OrderBtnsMenuConfig;
    public GameObject[] OrderBtnsMenuChapter;

    [SerializeField]
    public Config ConfigUni;

    /// <summary>
    /// indHorizontal selects the entry in home, play, pause and chapter, and indVertical selects
    /// the row in config. maxPos is the highest valid index for the open menu, and both indexes
    /// wrap between 0 and maxPos. pressEnter is set by a confirm key and consumed by
    /// UpdateBtnStatus.
    /// </summary>
    int indHorizontal;
    int indVertical;
    int maxPos;
    bool pressEnter;

    public MSGBoxManager MSGbox;
    public UIGammaController UIGammaCtrl;

    GameObject GameManagerGO;

    [HideInInspector]
    public bool MainMenu = false;
    public string MainScene = "MainMenuEarlyAccess";
    public string FirstScene = "";

    /// <summary>
    /// LastMove flags latch while the stick is pushed. Move flags carry the step once the stick is
    /// back at rest.
    /// </summary>
    bool MoveUp, MoveDown, MoveLeft, MoveRight;
    bool LastMoveUp, LastMoveDown, LastMoveLeft, LastMoveRight;

    KeyCode EnterJOY;
    KeyCode EscapeJOY;
    KeyCode StartJOY;

    public GameObject PressAnyKeyObj;

    LanguageController LangCont;
    public Image optionsControlSprite;
    public Sprite controllerSprite;
    public Sprite keyboardSprite;

    bool parche;
    /// <summary>
    /// vESC counts releases of Escape, Start, Enter and Return while no dialog is open. Update
    /// needs it above 1 for a confirm and above 2 for a back action, so the release of the key that
    /// opened a menu is not taken as a second command.
    /// </summary>
    int vESC;

    [HideInInspector]
    public bool SendEscPress = false;

    /// <summary>
    /// Which message-box button is selected; the confirm key presses that one.
    /// </summary>
    public bool okbtn;
    public bool cancelbtn;

    CameraFilterPack_Color_BrightContrastSaturation CameraFX;
    Camera CameraActual;

    void Awake()
    {
        // Resolving Instance here registers the first copy as the singleton before any Start runs.
        UIM = Instance;
        // Only the first instance is kept; a later scene's copy destroys its own object.
        if (UIM != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        // -1 leaves the frame rate at the platform default.
        Application.targetFrameRate = -1;
    }

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        GameManagerGO = GameObject.FindGameObjectWithTag("GameController");
        indVertical = indHorizontal = 0;
        actMenu = Menu.none;
        lastMenu = Menu.none;
        // Play starts with every panel hidden and no menu open.
        hideMenus();
        SendEscPress = false;

        // Must run before ReadConfigPrefs below, which pushes the saved brightness into CameraFX
        // and then reads it back in ApplyChangesConfig.
        setupCameraFX();

        LangCont = LanguageController.instance;

        if (ConfigUni == null)

            ConfigUni = new Config();

        // Builds one entry per display mode reported by the screen, labelled width, then X, then
        // height, for example 1920X1080. The list must be filled before SaveConfigPrefs or
        // ReadConfigPrefs index ResolutionsList below.
        for (int a = 0; a < Screen.resolutions.Length; a++)
        {
            ResolutionClass Resol = new ResolutionClass();
            Resol.Height = Screen.resolutions[a].height;
            Resol.Width = Screen.resolutions[a].width;
            Resol.value = Resol.Width.ToString() + "X" + Resol.Height.ToString();
            ConfigUni.ResolutionsList.Add(Resol);
            Debug.Log(Resol.value.ToString());

            if (Screen.currentResolution.width == Resol.Width)
            {
                if (Screen.currentResolution.height == Resol.Height)
                {
                    ConfigUni.indxResolution = a;
                }
            }
        }

        ConfigUni.indxResolution = Screen.resolutions.Length - 1;

        ConfigUni.indxLanguage = 0;

        // Each language code is shown by the translation of its key, which is an underscore
        // followed by the code.
        for (int a = 0; a < LangCont.languagesSupported.Length; a++)
        {
            Debug.Log(LangCont.languagesSupported[a] + " -> " + LangCont.Get_Translation("_" + LangCont.languagesSupported[a]));
            ConfigUni.LanguagesList.Add(LangCont.Get_Translation("_" + LangCont.languagesSupported[a]));
        }

        ConfigUni.FullScreen = Screen.fullScreen;
        ConfigUni.Brightness = 1.0f;
        ConfigUni.Volume = 1.0f;

        // ENDGAME gates the chapter selector in the play menu and starts at 0 when missing.
        if (!PlayerPrefs.HasKey("ENDGAME"))
        {
            PlayerPrefs.SetInt("ENDGAME", 0);
            PlayerPrefs.Save();
        }

        // The FullScreen key serves as the marker for saved settings. On a first run the defaults
        // just set are written; otherwise the saved values are loaded and applied.
        if (!PlayerPrefs.HasKey("FullScreen"))
        {
            SaveConfigPrefs();
        }
        else
        {
            ReadConfigPrefs();
        }

        // These three keys are created at 0 when missing; nothing in this class reads them.
        if (!PlayerPrefs.HasKey("BuproprionHouse"))
        {
            PlayerPrefs.SetInt("BuproprionHouse", 0);
        }

        if (!PlayerPrefs.HasKey("BuproprionApartment"))
        {
            PlayerPrefs.SetInt("BuproprionApartment", 0);
        }

        if (!PlayerPrefs.HasKey("BuproprionHighSchool"))
        {
            PlayerPrefs.SetInt("BuproprionHighSchool", 0);
        }

        PlayerPrefs.Save();

        // MainMenu selects the input scheme in Update: in the main scene a press-any-key state
        // opens home, and in other scenes a key toggles pause.
        if (Application.loadedLevelName == MainScene)
            MainMenu = true;

        // Joystick buttons used for confirm, back and start.
        EnterJOY = KeyCode.JoystickButton0;
        EscapeJOY = KeyCode.JoystickButton1;
        StartJOY = KeyCode.JoystickButton7;

        MoveUp = MoveDown = MoveLeft = MoveRight = LastMoveUp = LastMoveDown = LastMoveLeft = LastMoveRight = false;
    }

    /// <summary>
    /// Keeps MaxScene at the highest scene index loaded so far. With MaxScene at 2, loading scene 3
    /// stores 3, and loading scene 1 afterwards leaves it at 3. PressContinueGame loads that index.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Debug.Log("OnLevelWasLoaded " + level + " salvado " + PlayerPrefs.GetInt("MaxScene"));

        if (PlayerPrefs.HasKey("MaxScene"))
        {
            if (PlayerPrefs.GetInt("MaxScene") < level)
            {
                PlayerPrefs.SetInt("MaxScene", level);
                PlayerPrefs.Save();
                Debug.LogWarning("Savelevel " + level);
            }
        }
        else
        {
            PlayerPrefs.SetInt("MaxScene", level);
            PlayerPrefs.Save();
        }
    }

    public void UpdatePressAnyKeyGO()
    {
        // The prompt sprite is shown only while no menu is open.
        if (PressAnyKeyObj != null)
        {
            if (actMenu == Menu.none)
            {
                PressAnyKeyObj.GetComponent<SpriteRenderer>().enabled = true;
            }
            else
            {
                PressAnyKeyObj.GetComponent<SpriteRenderer>().enabled = false;
            }
        }
    }

    public void SendEscPressEvent()
    {
        SendEscPress = true;
    }

    // Update is called once per frame
    void Update()
    {
        //Controller
        if (Input.GetAxis("JoyH") != 0f || Input.GetAxis("JoyV") != 0f)
        {
            // The icon follows the last device moved; joystick axes win over keyboard axes when
            // both move in the same frame.
            optionsControlSprite.sprite = controllerSprite;
        }
        else if (Input.GetAxis("Horizontal") != 0f || Input.GetAxis("Vertical") != 0f)
        {
            optionsControlSprite.sprite = keyboardSprite;
        }

        // A push past 0.8 in either direction latches the matching LastMove flag; a positive JoyV
        // counts as down.
        if (Input.GetAxis("JoyV") > 0.8f)
        {
            LastMoveDown = true;
        }

        if (Input.GetAxis("JoyV") < -0.8f)
        {
            LastMoveUp = true;
        }

        if (Input.GetAxis("JoyH") > 0.8f)
        {
            LastMoveRight = true;
        }

        if (Input.GetAxis("JoyH") < -0.8f)
        {
            LastMoveLeft = true;
        }

        // The step fires only when both stick axes read exactly zero, so holding the stick gives
        // one move on release rather than one per frame. For example, pushing down sets
        // LastMoveDown; back at centre MoveDown becomes true, moveDown runs, and its
        // UpdateBtnStatus call clears all eight flags.
        if (Input.GetAxis("JoyV") == 0 && Input.GetAxis("JoyH") == 0)
        {
            MoveDown = (LastMoveDown) ? true : false;
            MoveUp = (LastMoveUp) ? true : false;
            MoveLeft = (LastMoveLeft) ? true : false;
            MoveRight = (LastMoveRight) ? true : false;
        }

        // While a message box is open only the else branch at the end runs, and it sends confirm
        // and back to the box instead of the menus.
        if (!MSGbox.isAct)
        {
            // Arrow and stick navigation is skipped while the gamma panel is shown.
            if (!MenuGamma.activeSelf)
            {
                if (Input.GetKeyUp("up") || MoveUp)
                {
                    moveUp();
                }

                if (Input.GetKeyUp("down") || MoveDown)
                {
                    moveDown();
                }

                if (Input.GetKeyUp("left") || MoveLeft)
                {
                    moveLeft();
                }

                if (Input.GetKeyUp("right") || MoveRight)
                {
                    moveRight();
                }
            }

            // A confirm needs vESC above 1. When a confirm key opened the menu, vESC was set to 1.
            // Its release fails this check and only then reaches the increment below, leaving vESC
            // at 2 without pressing a button.
            if (actMenu != Menu.none && vESC > 1)
            {
                if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp("return") || Input.GetKeyUp(EnterJOY))
                {
                    Debug.Log("Press enter " + vESC);
                    pressEnter = true;
                    UpdateBtnStatus();
                }
            }

            // The count is taken after the confirm check and before the back check, so each
            // release is judged against the count from earlier releases.
            if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(EscapeJOY) || Input.GetKeyUp(StartJOY) || Input.GetKeyUp(EnterJOY) || Input.GetKeyUp("return"))
            {
                vESC++;
            }

            // Back needs vESC above 2 from Escape or the joystick back button. For example, a menu
            // opened with Return sets vESC to 1; releasing Return makes it 2, and the first Escape
            // release makes it 3, which passes.
            if (((Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(EscapeJOY)) && (actMenu != Menu.none && vESC > 2)) || SendEscPress == true)
            { 
                if (actMenu == Menu.home)
                {
                    if (PressAnyKeyObj != null)
                    {
                        PressAnyKeyObj.GetComponent<SpriteRenderer>().enabled = true;
                    }
                    ChangeMenu(Menu.none);
                }
                else
                {
                    // Leaving config goes through a yes/no dialog. lastMenu decides whether its
                    // handlers return to home or to pause.
                    if (actMenu == Menu.config)
                    {
                        if (lastMenu == Menu.home || lastMenu == Menu.gamma)
                        {
                            MSGbox.PulseOk += MsgboxHomeOK;
                            MSGbox.PulseCancel += MsgboxHomeCancel;
                            SendEscPress = false;
                            MSGbox.PutMsgBox("Config", "_ApplyChanges");
                        }

                        if (lastMenu == Menu.pause)
                        {
                            MSGbox.PulseOk += MsgboxPauseOK;
                            MSGbox.PulseCancel += MsgboxPauseCancel;
                            SendEscPress = false;
                            MSGbox.PutMsgBox("Config", "_ApplyChanges");
                        }
                    }

                    if (actMenu == Menu.play)
                    {
                        if (lastMenu == Menu.home)
                        {
                            ChangeMenu(Menu.home);
                        }
                    }

                    if (actMenu == Menu.gamma)
                    {
                        // Backing out of gamma resets the filter brightness to
                        // UIGammaCtrl.BrightnessIni, drops both gamma subscriptions and returns to
                        // config the same way a cancel does.
                        if (lastMenu == Menu.config)
                        {
                            if (MainMenu)
                            {
                                lastMenu = Menu.home;
                            }
                            else
                            {
                                lastMenu = Menu.pause;
                            }
                            UIGammaCtrl.PulseOk -= UIGammaCtrlOK;
                            UIGammaCtrl.PulseCancel -= UIGammaCtrlCancel;
                            UIGammaCtrl.CameraFX.ChangeBrightness = UIGammaCtrl.BrightnessIni;
                            UIGammaCtrlCancel();
                        }
                    }
                }
                parche = false;
            }

            if (MainMenu)
            {
                // In the main scene any key opens home from the press-any-key state. A key from
                // the confirm and back set puts vESC at 1, so its own release is not taken as a
                // command; any other key puts vESC at 3, so confirm and back work at once.
                if (Input.anyKey && actMenu == Menu.none)
                {
                    if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(EscapeJOY)|| Input.GetKeyDown(StartJOY) || Input.GetKeyDown(EnterJOY) || Input.GetKeyDown("return") || Input.GetKeyDown(KeyCode.KeypadEnter))
                    {
                        parche = true;
                        vESC = 1;
                    }
                    else
                    {
                        vESC = 3;
                    }

                    if (PressAnyKeyObj != null)
                    {
                        PressAnyKeyObj.GetComponent<SpriteRenderer>().enabled = false;
                    }
                    ChangeMenu(Menu.home);
                }
                else
                {
                    // Once vESC passes 2, Start toggles between home and the press-any-key state.
                    if ((Input.GetKeyUp(StartJOY) && vESC > 2))
                    {
                        if (actMenu == Menu.home)
                        {
                            if (PressAnyKeyObj != null)
                            {
                                PressAnyKeyObj.GetComponent<SpriteRenderer>().enabled = true;
                            }
                            ChangeMenu(Menu.none);
                        }
                        else if (actMenu == Menu.none)
                        {
                            ChangeMenu(Menu.home);
                        }
                    }

                    if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(EscapeJOY))
                    {
                        // Escape in the chapter menu returns to home and resets vESC to 1, the
                        // same gate that applies after opening a menu.
                        if (actMenu == Menu.chapter)
                        {
                            parche = true;
                            vESC = 1;
                            ChangeMenu(Menu.home);
                        }
                    }
                }
            }
            else
            { 
                // Outside the main scene Start or Escape toggles pause; the back branch above has
                // no case for pause, so this is how pause closes.
                if (Input.GetKeyUp(StartJOY) || Input.GetKeyUp(KeyCode.Escape))
                {
                    if (actMenu == Menu.pause)
                    {
                        ChangeMenu(Menu.none);
                    }
                    else if (actMenu == Menu.none)
                    {
                        ChangeMenu(Menu.pause);
                    }
                }
            }
        }
        else
        {
            if (Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp("return") || Input.GetKeyUp(EnterJOY))
            {
                // The confirm key presses whichever box button the selection flags mark.
                pressEnter = true;

                if (okbtn == true)
                {
                    MSGbox.botonPressOK();
                }
                if (cancelbtn == true)
                {
                    MSGbox.botonPressCancel();
                }
            }

            // Outside the main scene Escape answers on its release, so that release cannot reach
            // the pause toggle as well.
            if ((MainMenu ? Input.GetKey(KeyCode.Escape) : Input.GetKeyUp(KeyCode.Escape)) || Input.GetKeyUp(EscapeJOY))
            {
                MSGbox.botonPressCancel();
            }
        }
    }

    public void msgBtnSelectOK(bool selected)
    {
        // The two flags are always set opposite to each other, so only one box button is marked at
        // a time.
        Debug.Log("ok" + selected);
        okbtn = selected;
        cancelbtn = !selected;
    }

    public void msgBtnSelectCancel(bool selected)
    {
        Debug.Log("Cancel" + selected);
        cancelbtn = selected;
        okbtn = !selected;
    }

    public void MsgboxHomeOK()
    {
        Debug.Log("MsgboxHomeOK");
        // Each dialog handler removes both handlers of its pair so that a later dialog does not
        // call it again. OK applies the edited settings; cancel reloads the saved ones and
        // discards the edits. Setting vESC to 1 makes the next confirm release only count.
        MSGbox.PulseOk -= MsgboxHomeOK;
        MSGbox.PulseCancel -= MsgboxHomeCancel;

        ChangeMenu(Menu.home);
        ApplyChangesConfig();
        vESC = 1;
    }

    public void MsgboxHomeCancel()
    {
        Debug.Log("MsgboxHomeCancel");
        MSGbox.PulseOk -= MsgboxHomeOK;
        MSGbox.PulseCancel -= MsgboxHomeCancel;
        ChangeMenu(Menu.home);
        ReadConfigPrefs();
        vESC = 1;
    }

    public void MsgboxPauseOK()
    {
        Debug.Log("MsgboxPauseOK");
        MSGbox.PulseOk -= MsgboxPauseOK;
        MSGbox.PulseCancel -= MsgboxPauseCancel;

        ChangeMenu(Menu.pause);
        // ChangeMenu has just stored config in lastMenu; clearing it here leaves pause with no
        // earlier menu.
        lastMenu = Menu.none;
        ApplyChangesConfig();
        vESC = 1;
    }

    public void MsgboxPauseCancel()
    {
        Debug.Log("MsgboxPauseCancel");
        MSGbox.PulseOk -= MsgboxPauseOK;
        MSGbox.PulseCancel -= MsgboxPauseCancel;
        ChangeMenu(Menu.pause);
        lastMenu = Menu.none;
        ReadConfigPrefs();
        vESC = 1;
    }

    public void MsgboxPlayOK()
    {
        Debug.Log("MsgboxPlayOK");
        hideMenus();
        UIM.actMenu = UIM.lastMenu = Menu.none;
        MSGbox.PulseOk -= MsgboxPlayOK;
        MSGbox.PulseCancel -= MsgboxPlayCancel;
        // MaxScene is overwritten with the index of the scene now loaded, so progress restarts
        // from here and OnLevelWasLoaded raises it again as later scenes load. Time is resumed
        // before the load.
        PlayerPrefs.SetInt("MaxScene", Application.loadedLevel);
        PlayerPrefs.Save();
        MainMenu = false;
        Time.timeScale = 1f;
        Application.LoadLevel(FirstScene);
    }

    public void MsgboxPlayCancel()
    {
        Debug.Log("MsgboxPlayCancel");
        MSGbox.PulseOk -= MsgboxPlayOK;
        MSGbox.PulseCancel -= MsgboxPlayCancel;
        // Cancel leaves the current panel on screen and drops any pending confirm.
        pressEnter = false;
    }

    public void showMenuGamma()
    {
        ChangeMenu(Menu.gamma);
    }

    public void UIGammaCtrlOK()
    {
        UIGammaCtrl.PulseOk -= UIGammaCtrlOK;
        UIGammaCtrl.PulseCancel -= UIGammaCtrlCancel;
        // OK returns to config and applies the settings, which copies the filter brightness into
        // ConfigUni and saves it. lastMenu is rewritten after ChangeMenu, which would otherwise
        // hold gamma, so that leaving config offers the dialog for home or for pause.
        ChangeMenu(Menu.config);
        if (MainMenu)
        {
            lastMenu = Menu.home;
        }
        else
        {
            lastMenu = Menu.pause;
        }
        ApplyChangesConfig();
    }

    /// <summary>
    /// Takes the same route back to config without applying, so the brightness change stays
    /// unsaved.
    /// </summary>
    public void UIGammaCtrlCancel()
    {
        UIGammaCtrl.PulseOk -= UIGammaCtrlOK;
        UIGammaCtrl.PulseCancel -= UIGammaCtrlCancel;
        ChangeMenu(Menu.config);
        if (MainMenu)
        {
            lastMenu = Menu.home;
        }
        else
        {
            lastMenu = Menu.pause;
        }
    }

    /// <summary>
    /// Highlights the selected entry of the open menu through IRecieveMessage.OnEnter and calls
    /// OnExit on every other entry. When pressEnter is set, the method names of the selected
    /// button's persistent onClick listeners are invoked on this component with SendMessage, and a
    /// name with no receiver is ignored. All movement flags are cleared at the end.
    /// </summary>
    public void UpdateBtnStatus()
    {
        if (actMenu == Menu.home)
        {
            for (int a = 0; a < OrderBtnsMenuHome.Length; a++)
            {
                if (a == indHorizontal)
                {
                    if (pressEnter)
                    {                        
                        // GetPersistentEventCount counts only listeners assigned in the inspector;
                        // listeners added at runtime are not dispatched here.
                        int size = OrderBtnsMenuHome[a].GetComponent<Button>().onClick.GetPersistentEventCount();

                        for (int e = 0; e < size; e++)
                        {
                            SendMessage(OrderBtnsMenuHome[a].GetComponent<Button>().onClick.GetPersistentMethodName(e), SendMessageOptions.DontRequireReceiver);
                        }
                        pressEnter = false;
                    }

                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuHome[a], null, (x, y) => x.OnEnter());
                }
                else
                {
                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuHome[a], null, (x, y) => x.OnExit());
                }
            }
        }

        if (actMenu == Menu.play)
        {
            for (int a = 0; a < OrderBtnsMenuPlay.Length; a++)
            {
                if (a == indHorizontal)
                {
                    if (pressEnter)
                    {
                        int size = OrderBtnsMenuPlay[a].GetComponent<Button>().onClick.GetPersistentEventCount();

                        for (int e = 0; e < size; e++)
                        {
                            SendMessage(OrderBtnsMenuPlay[a].GetComponent<Button>().onClick.GetPersistentMethodName(e), SendMessageOptions.DontRequireReceiver);
                        }
                        pressEnter = false;
                    }

                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuPlay[a], null, (x, y) => x.OnEnter());
                }
                else
                {
                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuPlay[a], null, (x, y) => x.OnExit());
                }
            }

        }

        if (actMenu == Menu.pause)
        {
            for (int a = 0; a < OrderBtnsMenuPause.Length; a++)
            {
                if (a == indHorizontal)
                {
                    if (pressEnter)
                    {
                        int size = OrderBtnsMenuPause[a].GetComponent<Button>().onClick.GetPersistentEventCount();

                        for (int e = 0; e < size; e++)
                        {
                            Debug.Log(OrderBtnsMenuPause[a].GetComponent<Button>().onClick.GetPersistentMethodName(e));

                            SendMessage(OrderBtnsMenuPause[a].GetComponent<Button>().onClick.GetPersistentMethodName(e), SendMessageOptions.DontRequireReceiver);
                        }
                        pressEnter = false;
                    }

                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuPause[a], null, (x, y) => x.OnEnter());
                }
                else
                {
                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuPause[a], null, (x, y) => x.OnExit());
                }
            }
        }

        // Config rows are chosen by indVertical. Confirm dispatches the listeners of the row's
        // SecondaryBtn, and a row without one only clears pressEnter.
        if (actMenu == Menu.config)
        {
            for (int a = 0; a < OrderBtnsMenuConfig.Length; a++)
            {
                if (a == indVertical)
                {
                    if (pressEnter)
                    {
                        Debug.Log("pressEnter");

                        if (OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryBtn != null)
                        {
                            int size = OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryBtn.onClick.GetPersistentEventCount();

                            for (int e = 0; e < size; e++)
                            {
                                SendMessage(OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryBtn.onClick.GetPersistentMethodName(e), SendMessageOptions.DontRequireReceiver);
                            }
                        }

                        pressEnter = false;
                    }

                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuConfig[a], null, (x, y) => x.OnEnter());
                }
                else
                {
                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuConfig[a], null, (x, y) => x.OnExit());
                }
            }
        }

        if (actMenu == Menu.gamma)
        {
            // On the gamma panel a confirm acts as its OK.
            if (pressEnter)
            {
                UIGammaCtrlOK();
                pressEnter = false;
            }
        }

        if (actMenu == Menu.chapter)
        {
            for (int a = 0; a < OrderBtnsMenuChapter.Length; a++)
            {
                Debug.Log("A");

                if (a == indHorizontal)
                {
                    Debug.Log("B");

                    // A confirm in the chapter menu asks the selected entry to load its scene
                    // through OnLoadScene.
                    if (pressEnter)
                    {
                        Debug.Log("C");

                        int size = OrderBtnsMenuChapter[a].GetComponent<Button>().onClick.GetPersistentEventCount();

                        for (int e = 0; e < size; e++)
                        {
                            ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuChapter[a], null, (x, y) => x.OnLoadScene());
                        }
                        pressEnter = false;
                    }

                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuChapter[a], null, (x, y) => x.OnEnter());
                }
                else
                {
                    ExecuteEvents.Execute<IRecieveMessage>(OrderBtnsMenuChapter[a], null, (x, y) => x.OnExit());
                }
            }
        }

        MoveUp = MoveDown = MoveLeft = MoveRight = LastMoveUp = LastMoveDown = LastMoveLeft = LastMoveRight = false;
    }

    /// <summary>
    /// Sets the horizontal selection directly and refreshes the highlights.
    /// </summary>
    public void OnUpdateButtons(int ind)
    {
        indHorizontal = ind;
        UpdateBtnStatus();
    }

    public void moveRight()
    {
        // In config, left and right go to the selected row's UIScrollListOption when its
        // SecondaryMenu has one. An indVertical of -1, left by Menu.none, is raised to 0 first.
        if (actMenu == Menu.config)
        {
            if (indVertical < 0)
            {
                indVertical = 0;
            }

            if (OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryMenu != null)
            {
                UIScrollListOption opt = OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryMenu.GetComponent<UIScrollListOption>();

                if (opt != null)
                {
                    opt.pressRight();
                }
            }
        }

        if (actMenu == Menu.pause || actMenu == Menu.home || actMenu == Menu.play || actMenu == Menu.chapter)
        {
            // The index wraps, so right from maxPos goes to 0.
            if (indHorizontal == maxPos)
            {
                indHorizontal = 0;
            }
            else
            {
                indHorizontal++;
            }

            // When ENDGAME is 0, index 1 is stepped over. With three play buttons (maxPos 2),
            // right from 0 lands on 1 and jumps to 2, and left from 2 lands on 1 and falls to 0.
            if (actMenu == Menu.play)
            {
                if (PlayerPrefs.GetInt("ENDGAME") == 0 && indHorizontal == 1)
                {
                    indHorizontal = maxPos;
                }
            }
            UpdateBtnStatus();
        }

        MoveUp = MoveDown = MoveLeft = MoveRight = LastMoveUp = LastMoveDown = LastMoveLeft = LastMoveRight = false;
    }

    public void moveLeft()
    {
        if (actMenu == Menu.config)
        {
            if (indVertical < 0)
            {
                indVertical = 0;
            }

            if (OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryMenu != null)
            {
                UIScrollListOption opt = OrderBtnsMenuConfig[indVertical].GetComponent<UIBtActions>().SecondaryMenu.GetComponent<UIScrollListOption>();

                if (opt != null)
                {
                    opt.pressLeft();
                }
            }
        }

        if (actMenu == Menu.pause || actMenu == Menu.home || actMenu == Menu.play || actMenu == Menu.chapter)
        {
            if (indHorizontal == 0)
            {
                indHorizontal = maxPos;
            }
            else
            {
                indHorizontal--;
            }

            if (actMenu == Menu.play)
            {
                if (PlayerPrefs.GetInt("ENDGAME") == 0 && indHorizontal == 1)
                {
                    indHorizontal = 0;
                }
            }
            UpdateBtnStatus();
        }

        MoveUp = MoveDown = MoveLeft = MoveRight = LastMoveUp = LastMoveDown = LastMoveLeft = LastMoveRight = false;
    }

    public void moveUp()
    {
        // Rows wrap, so up from 0 goes to maxPos.
        if (indVertical == 0)
        {
            indVertical = maxPos;
        }
        else
        {
            indVertical--;
        }

        if (actMenu == Menu.chapter)
        {
            // Chapter entries move as rows of five: up or down adds 5 modulo 10, so index 2
            // becomes 7 and index 7 becomes 2 (12 wrapped).
            indHorizontal = (int)Mathf.Repeat((indHorizontal + 5), 10);
        }

        UpdateBtnStatus();
    }

    public void moveDown()
    {
        if (indVertical == maxPos)
        {
            indVertical = 0;
        }
        else
        {
            indVertical++;
        }

        if (actMenu == Menu.chapter)
        {
            indHorizontal = (int)Mathf.Repeat((indHorizontal + 5), 10);
        }

        UpdateBtnStatus();
    }

    public void hideMenus()
    {
        MenuHome.SetActive(false);
        MenuPlay.SetActive(false);
        MenuPause.SetActive(false);
        MenuConfig.SetActive(false);
        MenuGamma.SetActive(false);
        MenuChapter.SetActive(false);
    }

    public void stopGame(bool stop)
    {
        // The player is paused and timeScale changed only outside the main scene, and only when a
        // Player-tagged object exists. The GameController object is toggled in every case and is
        // inactive while stopped.
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            if (stop == true)
            {
                if (!MainMenu)
                {
                    GameObject.FindGameObjectWithTag("Player").SendMessage("PausePlayer", true);

                    Time.timeScale = 0f;
                }
            }
            else
            {
                if (!MainMenu)
                {
                    GameObject.FindGameObjectWithTag("Player").SendMessage("PausePlayer", false);
                    Time.timeScale = 1f;
                }
            }
        }

        if (GameManagerGO != null)
        {
            GameManagerGO.SetActive(!stop);
        }
    }

    /// <summary>
    /// Every call pauses first and hides all panels, and Menu.none resumes at the end, so closing
    /// the menus runs stop and then resume. lastMenu always receives the previous actMenu; callers
    /// that need another back target overwrite it after the call. Starting indexes are home 1, play
    /// 2, chapter 0 and pause 1, and config starts with both indexes at 0.
    /// </summary>
    public void ChangeMenu(Menu mn)
    {
        Debug.Log("--> " + mn.ToString());

        stopGame(true);
        hideMenus();
        lastMenu = actMenu;
        actMenu = mn;

        pressEnter = false;
        maxPos = 0;
        Screen.showCursor = true;

        if (mn == Menu.home)
        {
            indHorizontal = 1;
            MenuHome.SetActive(true);
            maxPos = OrderBtnsMenuHome.Length - 1;
            UpdateBtnStatus();
        }

        if (mn == Menu.play)
        {
            indHorizontal = 2;
            MenuPlay.SetActive(true);
            // The last assignment below leaves maxPos at Length - 1 either way. When ENDGAME is
            // not 1 the entry at index 1 is hidden here, and moveLeft and moveRight step over it
            // when ENDGAME is 0.
            maxPos = OrderBtnsMenuPlay.Length - 2;

            if (PlayerPrefs.GetInt("ENDGAME") == 1)
            {
                Debug.LogWarning("Show Chapter selector");
                maxPos = OrderBtnsMenuPlay.Length - 1;
                OrderBtnsMenuPlay[1].SetActive(true);
            }
            else
            {
                Debug.LogWarning("Hide chapter selector");
                OrderBtnsMenuPlay[1].SetActive(false);
            }
            maxPos = OrderBtnsMenuPlay.Length - 1;
            OrderBtnsMenuPlay[OrderBtnsMenuPlay.Length - 1].SetActive(true);

            UpdateBtnStatus();
        }

        if (mn == Menu.chapter)
        {
            indHorizontal = 0;
            MenuPlay.SetActive(false);
            maxPos = OrderBtnsMenuChapter.Length - 1;
            MenuChapter.SetActive(true);
            UpdateBtnStatus();
        }

        if (mn == Menu.pause)
        {
            indHorizontal = 1;
            MenuPause.SetActive(true);
            maxPos = OrderBtnsMenuPause.Length - 1;
            UpdateBtnStatus();
        }

        if (mn == Menu.config)
        {
            indHorizontal = 0;
            indVertical = 0;
            MenuConfig.SetActive(true);
            maxPos = OrderBtnsMenuConfig.Length - 1;
            UpdateBtnStatus();
        }

        if (mn == Menu.gamma)
        {
            indHorizontal = 0;
            indVertical = 0;
            // The gamma panel replaces the config panel, and a maxPos of 0 keeps the row index at
            // 0.
            MenuConfig.SetActive(false);
            MenuGamma.SetActive(true);
            maxPos = 0;

            // These subscriptions are added each time gamma opens. The OK and Cancel handlers
            // and the Escape path in Update remove them.
            UIGammaCtrl.PulseOk += UIGammaCtrlOK;
            UIGammaCtrl.PulseCancel += UIGammaCtrlCancel;

            UpdateBtnStatus();
        }

        if (mn == Menu.none)
        {
            // Resetting vESC makes the next opening start the gate from zero; an indVertical of -1
            // marks that no config row is selected.
            vESC = 0;
            Screen.showCursor = false;
            indHorizontal = 0;
            indVertical = -1;
            hideMenus();
            stopGame(false);
        }
        MoveUp = MoveDown = MoveLeft = MoveRight = LastMoveUp = LastMoveDown = LastMoveLeft = LastMoveRight = false;
    }

    public void PressCancelBtn()
    {
        // Asks before leaving for the main scene. CancelBtnOk closes the menus, marks main-scene
        // mode, resumes time and loads MainScene.
        MSGbox.PulseOk += CancelBtnOk;
        MSGbox.PulseCancel += CancelBtnCancel;
        MSGbox.PutMsgBox("New Game", "_PressExitBtnOnGame");
    }

    public void CancelBtnOk()
    {
        MSGbox.PulseOk -= CancelBtnOk;
        MSGbox.PulseCancel -= CancelBtnCancel;
        Debug.Log("CancelBtnOk");
        hideMenus();
        ChangeMenu(Menu.none);
        lastMenu = Menu.none;
        MainMenu = true;
        Time.timeScale = 1f;
        Application.LoadLevel(MainScene);
    }

    public void CancelBtnCancel()
    {
        MSGbox.PulseOk -= CancelBtnOk;
        MSGbox.PulseCancel -= CancelBtnCancel;
        pressEnter = false;
    }

    public void PressPlayBtn()
    {
        ChangeMenu(Menu.none);
    }

    public void PressChapterBtn()
    {
        ChangeMenu(Menu.chapter);
    }

    /// <summary>
    /// Loads FirstScene only when called from the main scene; elsewhere it just closes the menus.
    /// </summary>
    public void PressPlayBtnFirstScene()
    {
        ChangeMenu(Menu.none);
        if (MainMenu)
        {
            MainMenu = false;
            Time.timeScale = 1f;
            Application.LoadLevel(FirstScene);

        }
    }

    public void PressPlayBtnMainScene()
    {
        // With saved progress the play menu offers the choice; without it the game goes straight
        // to FirstScene.
        if (PlayerPrefs.HasKey("MaxScene"))
        {
            ChangeMenu(Menu.play);
        }
        else
        {
            ChangeMenu(Menu.none);
            MainMenu = false;
            Time.timeScale = 1f;
            Application.LoadLevel(FirstScene);

        }
    }

    public void PressConfigBtn()
    {
        ChangeMenu(Menu.config);
    }

    public void PressExitBtn()
    {
        Debug.Log("EXIT!");
        Application.Quit();
    }

    public void PressNewGame()
    {
        // Existing progress needs confirmation in a dialog before MsgboxPlayOK overwrites it.
        if (PlayerPrefs.HasKey("MaxScene"))
        {
            MSGbox.PulseOk += MsgboxPlayOK;
            MSGbox.PulseCancel += MsgboxPlayCancel;
            MSGbox.PutMsgBox("New Game", "_OverwriteNotification");
        }
        else
        {
            PressPlayBtnFirstScene();
        }
    }

    public void PressLoadScene(int scene)
    {
        // Clears the menu state, resumes time and loads the scene by build index.
        hideMenus();
        UIM.actMenu = UIM.lastMenu = Menu.none;
        MainMenu = false;
        Time.timeScale = 1f;
        ChangeMenu(Menu.none);
        Application.LoadLevel(scene);
    }

    public void PressContinueGame()
    {
        ChangeMenu(Menu.none);
        // Loads the highest scene reached; without a MaxScene key only the menus close.
        if (PlayerPrefs.HasKey("MaxScene"))
        {
            Debug.Log("Continuamos en la escena" + PlayerPrefs.GetInt("MaxScene"));
            MainMenu = false;
            Time.timeScale = 1f;
            Application.LoadLevel(PlayerPrefs.GetInt("MaxScene"));
        }
    }

    /// <summary>
    /// Applies the selected resolution and full-screen flag, copies brightness from the camera
    /// filter into ConfigUni because the gamma screen edits the filter, sets the global volume and
    /// saves. indxResolution must be within ResolutionsList.
    /// </summary>
    public void ApplyChangesConfig()
    {
        int w = ConfigUni.ResolutionsList[ConfigUni.indxResolution].Width;
        int h = ConfigUni.ResolutionsList[ConfigUni.indxResolution].Height;
        Screen.SetResolution(w, h, ConfigUni.FullScreen);

        ConfigUni.Brightness = CameraFX.ChangeBrightness;
        AudioListener.volume = ConfigUni.Volume;
        SaveConfigPrefs();
    }

    void setupCameraFX()
    {
        // Takes the first brightness filter found in the loaded scenes; one must be present when
        // Start runs for the camera lookup to succeed.
        CameraFX = FindObjectOfType(typeof(CameraFilterPack_Color_BrightContrastSaturation)) as CameraFilterPack_Color_BrightContrastSaturation;
        CameraActual = CameraFX.gameObject.GetComponent<Camera>();
    }

    public void SaveConfigPrefs()
    {
        // The resolution is saved as width and height rather than as an index, so it can be
        // matched against the list built on a later run.
        PlayerPrefs.SetInt("ResolutionWidth", ConfigUni.ResolutionsList[ConfigUni.indxResolution].Width);
        PlayerPrefs.SetInt("ResolutionHeight", ConfigUni.ResolutionsList[ConfigUni.indxResolution].Height);
        PlayerPrefs.SetInt("FullScreen", ConfigUni.FullScreen == true ? 1 : 0);
        // The language entry is always written as the same fixed value, and ReadConfigPrefs resets
        // indxLanguage to 0.
        PlayerPrefs.SetString("Languaje", "UK");
        PlayerPrefs.SetFloat("Volume", ConfigUni.Volume);
        PlayerPrefs.SetFloat("Brightness", ConfigUni.Brightness);
        PlayerPrefs.Save();
    }

    public void ReadConfigPrefs()
    {
        int ResWidth = PlayerPrefs.GetInt("ResolutionWidth");
        int ResHeight = PlayerPrefs.GetInt("ResolutionHeight");

        // The index defaults to the last mode in the list and is replaced by any entry matching
        // the saved size; when several entries share a size, the last one wins. With a saved
        // 1280x720 and modes 800x600, 1280x720 and 1920x1080 the index is 1, and with no match it
        // is 2.
        ConfigUni.indxResolution = ConfigUni.ResolutionsList.Count - 1;

        for (int a = 0; a < ConfigUni.ResolutionsList.Count; a++)
        {
            if (ConfigUni.ResolutionsList[a].Width == ResWidth &&
                ConfigUni.ResolutionsList[a].Height == ResHeight)
            {
                ConfigUni.indxResolution = a;
            }
        }

        ConfigUni.FullScreen = PlayerPrefs.GetInt("FullScreen") == 1 ? true : false;
        ConfigUni.indxLanguage = 0;
        ConfigUni.Volume = PlayerPrefs.GetFloat("Volume");
        ConfigUni.Brightness = PlayerPrefs.GetFloat("Brightness");

        if (CameraFX != null)
        {
            CameraFX.ChangeBrightness = ConfigUni.Brightness;
        }

        // Settings just read are applied and written back at once.
        ApplyChangesConfig();
    }
}
