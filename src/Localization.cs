/*
 * On Start, builds a LocalizationData from Application.systemLanguage and writes a looked-up
 * string into every assigned UI Text across the HUD, pause, level-finished, game-over and quit
 * panels. Every Text field must be assigned in the inspector, because writing to an unassigned one
 * throws and skips the assignments after it.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class Localization : MonoBehaviour {

    public LocalizationData localization;

    public Text txtLevel;
    public Text txtScore;
    public Text txtHighScore;
    public Text txtPaused;
    public Text labelQuality;
    
    public Text txtResume;
    public Text txtLevelFinished;
    public Text txtLevelFinishedShadow;

    public Text txtPeopleSaved;
    public Text txtPeopleLost;
    public Text txtBonusPoints;
    public Text txtPanelScore;
    public Text txtNextLevel;

    public Text txtGameOver;
    public Text txtFinalScore;
    public Text txtRestart;
    public Text txtContinue;

    public Text txtQuitMenuTitle;
    public Text txtQuitNemuBtnYes;
    public Text txtQuitMenuBtnNo;

    // Use this for initialization
    void Start () {
        // Replaces any LocalizationData set in the inspector.
        localization = new LocalizationData(Application.systemLanguage);

        txtLevel.text = localization.GetText("level");
        txtScore.text = localization.GetText("score");
        txtHighScore.text = localization.GetText("high_score");
        txtPaused.text = localization.GetText("paused");
        labelQuality.text = localization.GetText("gameQuality");

        txtResume.text = localization.GetText("resume");
        txtLevelFinished.text = localization.GetText("level_finished");
        // The title and its shadow copy read the same key.
        txtLevelFinishedShadow.text = localization.GetText("level_finished");
        
        // Panel labels get their colon appended here rather than from the lookup.
        txtPeopleSaved.text = localization.GetText("people_saved") + ":";
        txtPeopleLost.text = localization.GetText("people_lost") + ":";
        txtBonusPoints.text = localization.GetText("bonus_points") + ":";
        // Reuses the "score" key of the HUD label, with a colon added.
        txtPanelScore.text = localization.GetText("score") + ":";
        txtNextLevel.text = localization.GetText("next_level");

        txtGameOver.text = localization.GetText("gameover");
        txtFinalScore.text = localization.GetText("final_score");
        txtRestart.text = localization.GetText("restart");
        txtContinue.text = localization.GetText("continue");

        txtQuitMenuTitle.text = localization.GetText("quit_game_int");
        txtQuitNemuBtnYes.text = localization.GetText("yes");
        txtQuitMenuBtnNo.text = localization.GetText("no");
    }
}
