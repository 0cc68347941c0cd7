/*
 * Drives the title menu. Start labels the buttons from a LocalizationData built for the system
 * language. It then enables the hard-mode button only when the saved high score reaches 5000, and
 * labels the quit dialog. The button handlers set StaticData.HardMode before loading the game
 * scene, so the next scene can read which mode was chosen. Escape opens the quit dialog, and its
 * buttons hide it again or quit the application.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts
{
public class TitleScreen : MonoBehaviour {

    public GameObject btnStart;
    public GameObject btnStartHard;
    public GameObject btnTutorial;
    public LocalizationData localization;

    public GameObject QuitMenu;

    // Use this for initialization
    void Start()
    {
        // The labels below depend on this instance, so it must be created before any GetText call.
        this.localization = new LocalizationData(Application.systemLanguage);

        btnStart.transform.Find("Title").GetComponent<Text>().text = this.localization.GetText("startgame");
        btnStartHard.transform.Find("Title").GetComponent<Text>().text = this.localization.GetText("startgameHard");
        btnStartHard.transform.Find("Subtitle").GetComponent<Text>().text = this.localization.GetText("startgameHard_unlock");
        btnTutorial.transform.Find("Title").GetComponent<Text>().text = this.localization.GetText("tutotial");

        // Any exception inside this try is swallowed. If it occurs, the hard-mode button and its
        // subtitle keep whatever state the scene set up. A score of 4999 disables the button and
        // shows the unlock subtitle, while 5000 enables it and hides the subtitle.
        bool hardModeAvailable = false;
        try
        {
            int hightScore = SaveLoad.LoadHighScore();
            hardModeAvailable = hightScore >= 5000;
            btnStartHard.GetComponent<Button>().interactable = hardModeAvailable;
            btnStartHard.transform.Find("Subtitle").gameObject.SetActive(!hardModeAvailable);
        }
        catch { }

        // Quit Menu

        QuitMenu.transform.Find("Text").GetComponent<Text>().text = this.localization.GetText("quit_game_int") ;
        QuitMenu.transform.Find("btnYes").Find("Text").GetComponent<Text>().text = this.localization.GetText("yes");
        QuitMenu.transform.Find("btnNo").Find("Text").GetComponent<Text>().text = this.localization.GetText("no");
    }

    // Update is called once per frame
    void Update ()
    {
        // Escape on Android devices maps to the hardware back button, so back also opens the quit
        // dialog.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.ShowQuitScreen();
        }
    }

    public void StartGame()
    {
        StaticData.HardMode = false;
        // The flag has to be set before LoadScene, because the game scene reads the static value
        // after the load.
        SceneManager.LoadScene("GameScene");
    }

    public void StartGameHard()
    {
        StaticData.HardMode = true;
        SceneManager.LoadScene("GameScene");
    }

    public void Tutorial()
    {
        SceneManager.LoadScene("Tutorial");
    }

    public void ShowQuitScreen()
    {
        this.QuitMenu.SetActive(true);
    }

    public void HideQuitScreen()
    {
        this.QuitMenu.SetActive(false);
    }

    public void QuitGame()
    {
        // Application.Quit has no effect in the editor and only closes a built player.
        Application.Quit();
    }

}
}
