/*
 * Runs the in-game tutorial as a step machine over the TutorialStep enum. Start configures level
 * 0, subscribes to the level's rescue, death and extinguish events, and enters Begin. Each
 * NextStep call moves to the following enum value, and setStep shows that step's localized text
 * and tweens the panel into place. It also switches which firefighters and scene objects are
 * active. Update keeps both firefighters topped up. In the two practice steps, Update re-enables
 * the next button once three rescues or three fires put out are reached. The event handlers keep
 * the counts and respawn people and fires so practice never runs dry.
 */
using Assets.Scripts.Level;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class Tutorial : MonoBehaviour
    {
        // GAME MECANICS
        public Level.Level LevelManager;
        /// <summary>
        /// The thresholds read by Update to unlock the next button during the MovingLadder and
        /// MovingHose steps.
        /// </summary>
        private const int PEOPLE_TO_SAVE = 3;
        private const int FIRES_TO_PUTOUT = 3;
        private int firesPutOut = 0;
        private int peopleSaved = 0;


        // LOCALIZATION
        public LocalizationData localization;

        // GUI
        public GameObject panel;
        public Text panelText;
        public Button btnNext;
        public Text btnNextLabel;
        public GameObject TutorialScreen;
        
        public Text txtButtonExit;

        public GameObject QuitMenu;

        public FiremanHoseController firemanHose;
        public LadderFiremanController firemanLadder;
        
        /// <summary>
        /// The member order is the step order, because NextStep adds one to the enum value. Each
        /// name except Redirect also needs a matching step_ key in LocalizationData.
        /// </summary>
        public enum TutorialStep {
            Begin,
            MovingLadder,
            HoseExplanation,
            MovingHose,
            MovingBoth,
            GuiItems,
            GuiPanel,
            GuiPeople,
            GuiBars,
            GuiButtons,
            GuiButtonsVideo,
            End,
            Redirect
        };

        public TutorialStep currentStep;

        // Use this for initialization
        void Start()
        {
            this.localization = new LocalizationData(Application.systemLanguage);
            // Assigning PeopleMinimumLifeTime after ConfigureNewLevel means this value replaces
            // whatever the level configuration just set.
            this.LevelManager.CurrentData.ResetLevelData();
            this.LevelManager.CurrentData.ConfigureNewLevel(0);
            this.LevelManager.CurrentData.PeopleMinimumLifeTime = 9999f;
            this.firemanLadder.LeftBorder = 2.35f;
            this.firemanLadder.RightBorder = 5.58f;

            // These subscriptions supply the counters checked in Update and refill the scene with
            // people and fires.
            this.LevelManager.PersonRescued += LevelManager_PersonRescued;
            this.LevelManager.PersonDied += LevelManager_PersonDied;
            this.LevelManager.FireExtinguished += LevelManager_FireExtinguished;
            

            btnNextLabel.text = this.localization.GetText("btnnext");
            txtButtonExit.text = this.localization.GetText("quitTutorial");

            TutorialScreen.SetActive(false);

            // setStep runs before the quit-menu labels below are set, so the opening panel text
            // and position are applied on the first frame.
            this.setStep(TutorialStep.Begin);

            // Quit Menu
            
            QuitMenu.transform.Find("Text").GetComponent<Text>().text = this.localization.GetText("quit_game_int");
            QuitMenu.transform.Find("btnYes").Find("Text").GetComponent<Text>().text = this.localization.GetText("yes");
            QuitMenu.transform.Find("btnNo").Find("Text").GetComponent<Text>().text = this.localization.GetText("no");
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.ShowQuitScreen();
            }
            // Both values are restored every frame, so within the tutorial any drain of life or
            // water lasts at most one frame.
            this.firemanLadder.Life = 100f;
            this.firemanHose.WatterSupply = 100f;

            // Only the two practice steps gate the next button. Every other step leaves the button
            // in whatever state the previous step left it.
            switch (this.currentStep) {
                case TutorialStep.MovingLadder:
                    if (this.peopleSaved >= PEOPLE_TO_SAVE)
                    {
                        this.btnNext.gameObject.SetActive(true);
                    }
                break;
                case TutorialStep.MovingHose:
                    if (this.firesPutOut >= FIRES_TO_PUTOUT)
                    {
                        this.btnNext.gameObject.SetActive(true);
                    }
                    break;
            }

        }

        public void NextStep()
        {
            // Redirect is the last member, so reaching it through this call leads setStep to load
            // the title scene.
            this.currentStep = this.currentStep + 1;
            this.setStep(this.currentStep);
            Debug.LogFormat("switch to step: {0}", this.currentStep);
        }

        private void setStep(TutorialStep newStep)
        {
            this.currentStep = newStep;
            // For Redirect there is no step_Redirect key, so GetText returns null here just before
            // the scene changes.
            this.panelText.text = this.localization.GetText(string.Format("step_{0}",this.currentStep.ToString()));

            switch (this.currentStep)
            {
                case TutorialStep.Begin:
                    MovePanelTo(new Vector2(290f, -160f));
                    this.firemanHose.gameObject.SetActive(false);
                    this.firemanLadder.gameObject.SetActive(true);
                    this.LevelManager.StartNewFire(null);
                    break;
                case TutorialStep.MovingLadder:
                    // Assigned before the first person is added to the scene.
                    this.LevelManager.CurrentData.PeopleToSave = 9999;
                    this.btnNext.gameObject.SetActive(false);
                    this.LevelManager.AddPersonAtRisk();
                    MovePanelTo(new Vector2(290f, -260f));
                    break;
                case TutorialStep.HoseExplanation:
                    this.LevelManager.CleanGameObjects();
                    MovePanelTo(new Vector2(780f, -180f));
                    this.firemanLadder.gameObject.SetActive(false);
                    this.firemanHose.gameObject.SetActive(true);
                    break;
                case TutorialStep.MovingHose:
                    MovePanelTo(new Vector2(80f, -40f));
                    this.btnNext.gameObject.SetActive(false);
                    this.firemanHose.gameObject.SetActive(true);
                    this.LevelManager.StartNewFire(null);
                    // Two fires are started for hose practice. LevelManager_FireExtinguished
                    // starts a new one each time one goes out, so fires keep appearing while the
                    // player practises.
                    this.LevelManager.StartNewFire(null);
                    break;
                case TutorialStep.MovingBoth:
                    this.LevelManager.AddPersonAtRisk();
                    this.firemanLadder.gameObject.SetActive(true);
                    break;
                case TutorialStep.GuiItems:
                    // Removes the people and fires left from the practice steps before the
                    // interface walkthrough.
                    this.LevelManager.CleanGameObjects();
                    this.firemanLadder.gameObject.SetActive(false);
                    this.firemanHose.gameObject.SetActive(false);
                    TutorialScreen.SetActive(true);
                    MovePanelTo(new Vector2(460f, -200f));
                    break;
                case TutorialStep.GuiPanel:
                    MovePanelTo(new Vector2(32f, -90f));
                    break;
                case TutorialStep.GuiPeople:
                    MovePanelTo(new Vector2(32f, -112f));
                    break;
                case TutorialStep.GuiBars:
                    MovePanelTo(new Vector2(70f, -112f));
                    break;
                case TutorialStep.GuiButtons:
                    MovePanelTo(new Vector2(430f, -90f));
                    break;
                case TutorialStep.GuiButtonsVideo:
                    // No panel move is made, so the panel stays where GuiButtons put it and only
                    // the text changes.
                    break;
                case TutorialStep.End:
                    MovePanelTo(new Vector2(460f, -200f));
                    break;
                case TutorialStep.Redirect:
                    this.ReturnToTitle();
                    break;

            }
        }

        public void ReturnToTitle()
        {
            SceneManager.LoadScene("TitleScreen");
        }

        public void MovePanelTo(Vector2 targetPosition)
        {
            // iTween interpolates from the panel's current anchored position to the target over
            // 0.6 seconds. On each tween update it calls MoveGuiElement on this object, passing
            // the interpolated value.
            iTween.ValueTo(this.panel, iTween.Hash("from", this.panel.GetComponent<RectTransform>().anchoredPosition, "to", targetPosition, "time", 0.6f, "onupdatetarget", this.gameObject, "onupdate", "MoveGuiElement"));
        }

        /// <summary>
        /// This method must stay public and keep its name, because iTween finds it through the
        /// "onupdate" string above.
        /// </summary>
        public void MoveGuiElement(Vector2 position) {
             this.panel.GetComponent<RectTransform>().anchoredPosition = position;
        }

        private void LevelManager_PersonDied(object sender, EventArgs e)
        {
            // A person who dies is replaced at once, so ladder practice always has someone to
            // reach.
            this.LevelManager.AddPersonAtRisk();
        }

        private void LevelManager_PersonRescued(object sender, EventArgs e)
        {
            // Rescues are counted in every step, but only the MovingLadder check in Update reads
            // the count.
            this.peopleSaved++;
            this.LevelManager.AddPersonAtRisk();
        }

        private void LevelManager_FireExtinguished(object sender, EventArgs e)
        {
            this.firesPutOut++;
            // Counting happens before the replacement fire starts, so the MovingHose check sees
            // every fire put out.
            this.LevelManager.StartNewFire(null);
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
            // Unlike TitleScreen.QuitGame, this returns to the title scene instead of closing the
            // application.
            SceneManager.LoadScene("TitleScreen");
        }
    }
}
