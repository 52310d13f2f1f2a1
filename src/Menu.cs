/*
 * Runs the title menu and keeps a flag that survives scene loads. GlobalPrefs keeps its first
 * instance alive with DontDestroyOnLoad and destroys later copies. Menu reads that flag to show
 * the company-name intro only on the first visit, clearing it, and otherwise plays the menu screen
 * tween in reverse. Continue, New Game and Quit each play the game-screen tween. LoadGame quits if
 * Quit set isQuitting, and otherwise loads build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalPrefs : MonoBehaviour {

    public static GlobalPrefs singleton;

    public bool IsClientLaunch {
        get;
        set;
    }

	void Awake ()
	{
		// Each copy sets this before the check, but duplicates are destroyed, so only the kept
		// instance's value matters until Menu clears it.
		this.IsClientLaunch = true;
		if (singleton == null)
		{
			singleton = this;
			DontDestroyOnLoad(gameObject);	
		}
		else
		{
			DestroyImmediate(gameObject);
		}
	}
}

public class Menu : MonoBehaviour {

    public GlobalPrefs GlobalPrefs;

    public bool CanSkipIntro {
        get;
        set;
    }

    public Camera LevelCamera;
    public Level level;

    public Tweener GameScreen;
	public MenuOption Continue;

    [Header("Title - Company and Logo")]
    public Tweener MenuScreen;
	public TaskTimer TitleScreenTimer;
    public VoxelBuilder TitleScreenCompanyName;

    bool rotateCameraCW = true;
    bool isQuitting = false;

    void Awake(){
        this.CanSkipIntro = false;
        // Forces a square aspect ratio on the level camera's projection, whatever its viewport.
        LevelCamera.aspect = 1;

        // User data must be loaded before Start reads UserData.LevelId.
        UserDataManager.Load();
    }

	void Start () {
		// An empty saved level id means there is nothing to continue, so the Continue option is
		// disabled.
		if(string.IsNullOrEmpty(UserDataManager.UserData.LevelId)) {
			Continue.SetEnabled(false);
		}

        if (global::GlobalPrefs.singleton.IsClientLaunch) {
            global::GlobalPrefs.singleton.IsClientLaunch = false;

            this.TitleScreenCompanyName.Show();
        }
        else {
            this.MenuScreen.PlayReverse();
        }

        this.level.LevelStart();
    }
	
	void Update () {
        // This is how the user can skip the logo rendering on launch.
        if (this.CanSkipIntro && this.TitleScreenTimer.IsWaiting && Input.GetMouseButtonDown(0)) { 
            TitleScreenTimer.RunTrigger();
        }

        if (this.rotateCameraCW) {
            CameraControl.singleton.RotateCW();
        }
        else {
            CameraControl.singleton.RotateCCW();
        }
    }

    public void ContinueGame(){
        this.GameScreen.Play();
    }

    public void NewGame(){
        UserDataManager.Clear();
        this.GameScreen.Play();
    }
    
    public void LoadGame(){
        if (this.isQuitting) {
            Application.Quit();
        }
        else {
            SceneManager.LoadScene(1);
        }
    }

    public void QuitGame(){
        this.isQuitting = true;
        this.GameScreen.Play();
    }
}
