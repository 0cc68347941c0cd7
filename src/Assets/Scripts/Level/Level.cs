/*
 * Cycles through four steps so each UpdateLevel call handles one group of work: fire spawning on
 * step 0, person spawning on step 2, and smoke drift, death polling and the end-of-level check on
 * step 3. Fires and people call back through their events, and the handlers here update Score and
 * the saved and lost counts, free or reignite the window, and tween each person to an icon. That
 * tween's completion callback destroys the person and decides whether the level succeeds or fails.
 * personList and fireList hold every spawned object so CleanGameObjects can remove them.
 * SetupNewLevel reconfigures CurrentData for a zero-based level index and lights the first fire,
 * while ResetLevel replays the current layout.
 */
using Assets.Scripts.Level;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Level
{
    /// <summary>
    /// Drives one level: spawns fires and people into CurrentData.Windows, keeps the score, and
    /// raises the level and person events. All timing runs through UpdateLevel, which the
    /// GameLoop calls instead of Unity's Update.
    /// </summary>
    public class Level : MonoBehaviour
    {
        /// <summary>
        /// Per-level running total. It is zeroed in SetupNewLevel but not in ResetLevel, raised by
        /// rescues and extinguished fires, and lowered by deaths and by fires that go out by
        /// themselves.
        /// </summary>
        public int                      Score;
        /// <summary>
        /// Holds the windows, counts and timings. Level reads it on every step, and
        /// LevelDataProvider rewrites it on each new level.
        /// </summary>
        public LevelData                CurrentData;

        //References to prefab to create instance of fire
        public GameObject FireModel;

        //References which shows a person in a Window
        public GameObject Person01Model;
        public GameObject Person02Model;
        public GameObject Person03Model;
        public GameObject Person04Model;

        //Level Data variables
        public GameObject layerLevelForeground;
        public GameObject layerBuilding;
        public GameObject layerWindowBackground;
        public GameObject layerLevelBackground;
        public GameObject layerWorldBackground;
        public GameObject SmokeSpriteObject;

        /// <summary>
        /// Prefab for the floating score text. showBillboardScore writes to the first two Text
        /// components under it.
        /// </summary>
        public GameObject scoreBillboardCanvas;

        public PeopleIconList peopleIconList;

        private Color red = new Color(1f, 0f, 0f);

        /// <summary>
        /// Zero once anyone is lost. Otherwise it is PeopleToSave plus 100 per level and loop: 6 to
        /// save on level 3, loop 1 gives 6 + 300 = 306. In hard mode with a multiplier of 8 that
        /// becomes 306 * 8 + 1000 = 3448.
        /// </summary>
        public int BonusPoints {
            get
                {
                if (CurrentData.PeopleLost > 0) return 0;

                var score = CurrentData.PeopleToSave + (100 * CurrentData.LevelNumber * CurrentData.currentLoop);

                if (StaticData.HardMode)
                    score = (score * CurrentData.ScoreMultiplier) + 1000;

                return score;
            }
        }

        /// <summary>
        /// Seconds summed from Time.deltaTime on each UpdateLevel call. Each timer is compared only
        /// on its own step and set back to 0 when that step tries to spawn.
        /// </summary>
        float _fireSpawnTimer;
        float _personSpawnTimer;

        /// <summary>
        /// Seeded from the current second, 0 to 59. Window picks, person models and scream variants
        /// all draw from this generator.
        /// </summary>
        System.Random randomNumberGenerator = new System.Random(DateTime.Now.Second);

        List<GameObject> personList = new List<GameObject>();
        List<GameObject> fireList = new List<GameObject>();

        /// <summary>
        /// -1 means no pick yet, so the first getRandomPerson draw never rerolls.
        /// </summary>
        int lastRandomPersonIndex = -1;

        /// <summary>
        /// Set by dropRescuedPerson once enough people are saved. While true, no fires or people
        /// spawn and CheckLevelEnd waits for the remaining windows to empty.
        /// </summary>
        bool endLevel = false;

        /// <summary>
        /// Step counter for UpdateLevel; it runs 1, 2, 3, 0 and repeats.
        /// </summary>
        int proccess_cycle = 0;

        /// <summary>
        /// Passed to GetWindowsToSpawnPeople. It is null until the first rescue.
        /// </summary>
        Window lastRescueWindow;

        /// <summary>
        /// Refreshed on step 0. It is read by the hard-mode fire timing and by
        /// FireComponent_FireAutoExtinguished.
        /// </summary>
        bool moreThanHalfFree = false;

        public event EventHandler LevelFailed;
        public event EventHandler LevelEnded;
        public event EventHandler PersonRescued;
        public event EventHandler PersonDied;
        public event EventHandler FireExtinguished;

        // Use this for initialization
        void Start ()
        {
            // Derives counts and timings from the LevelNumber and currentLoop already on
            // CurrentData and builds its Windows, before SetupScene loads the scenery named by
            // sceneIdentifier.
            LevelDataProvider.SetLevelData(CurrentData);
            SetupScene();
        }

        //Executed by the GameLoop on every other frame instead of the standard unity "Update" method.
        public void UpdateLevel()
        {
            proccess_cycle++;
            if (proccess_cycle > 3)
            {
                // The counter is incremented and then wrapped, so step 1 has no case below and
                // that call only advances the timers.
                proccess_cycle = 0;
            }

            _fireSpawnTimer += Time.deltaTime;
            _personSpawnTimer += Time.deltaTime;

            // proccess each Instruction with a differtent frame number instead of 
            // checking all things every frame, it reduce cost
            switch (proccess_cycle)
            {
                case 0:
                    // Example: 8 windows, 5 free, 5 > 4 gives true.
                    moreThanHalfFree = Window.GetFreeWindowCount(CurrentData.Windows) > (CurrentData.Windows.Count() / 2);

                    // In hard mode, fires spawn four times faster while more than half the windows
                    // are free and at the base interval otherwise. With a FireSpwanTimeUnaltered
                    // of 1.1 s, the interval switches between 1.1 s and 0.275 s.
                    if (StaticData.HardMode) {
                        if (!moreThanHalfFree)
                            CurrentData.FireSpwanTime = CurrentData.FireSpwanTimeUnaltered;
                        else
                            CurrentData.FireSpwanTime = CurrentData.FireSpwanTimeUnaltered / 4;
                    }

                    // The timer resets even when StartNewFire finds no eligible window and places
                    // nothing.
                    if (_fireSpawnTimer > CurrentData.FireSpwanTime)
                    {
                        // no need to give window value. StartNewFire will auto create
                        StartNewFire();

                        _fireSpawnTimer = 0;
                    }
                    break;
                case 2:
                    // AddPersonAtRisk may add nobody (level ending, enough people, no window), yet
                    // the timer restarts either way.
                    if (_personSpawnTimer > CurrentData.PersonSpwanTime)
                    {
                        AddPersonAtRisk();

                        _personSpawnTimer = 0;
                    }
                    break;
                case 3:
                    // Moves the smoke up and to the left by 0.01 units per step-3 pass. SetupScene
                    // puts it back at (1, -2).
                    SmokeSpriteObject.transform.position = new Vector3(SmokeSpriteObject.transform.position.x - 0.01f,
                        SmokeSpriteObject.transform.position.y + 0.01f,
                        SmokeSpriteObject.transform.position.z);

                    CheckPeopleDeath();
                    CheckLevelEnd();
                    break;
            }
        }

        /// <summary>
        /// Nothing here clears endLevel, so LevelEnded is raised again on each later step-3 pass
        /// until SetupNewLevel or ResetLevel clears it.
        /// </summary>
        void CheckLevelEnd()
        {
            //End the level when all Windows are free and we have the right amount of saved people
            if (endLevel == true && CurrentData.Windows.Count() == Window.GetFreeWindowCount(CurrentData.Windows))
            {
                OnLevelEnded(new EventArgs());
            }
        }

        /// <summary>
        /// Polls each person window for the dead flag and routes it through the same handler as the
        /// PersonDied event. That handler replaces the window's Person content, so the same person
        /// is not counted on later passes.
        /// </summary>
        void CheckPeopleDeath()
        {
            //Go thru all Windows and check if the person is in burning state: START
            foreach (var window in CurrentData.Windows)
            {
                if(window.Content == Window.WindowContentType.Person)
                {
                    Person person = window.RelatedContent.GetComponent<Person>();

                    if (person.dead)
                    {
                        Level_PersonDied(person, new EventArgs());
                    }
                }
            }
            // END
        }

        //Setup the Level for the current level nunber
        public void SetupNewLevel(int currentLevel)
        {
            endLevel = false;

            // Score restarts for every new level.
            Score = 0;

            // Old objects are destroyed and the old windows emptied before ConfigureNewLevel
            // replaces CurrentData.Windows. The first fire is placed only after the new windows
            // exist.
            CleanGameObjects();

            // currentLevel is zero-based; ConfigureNewLevel stores currentLevel + 1 as
            // LevelNumber.
            CurrentData.ConfigureNewLevel(currentLevel);
            SetupScene();

            //Start first fire
            StartNewFire();

            // The icon list is rebuilt after configuration so it uses the new PeopleToSave and
            // ExpendablePeople.
            peopleIconList.BuildPeopleIconList(CurrentData.PeopleToSave, CurrentData.ExpendablePeople);
        }

        //Reset the current level
        public void ResetLevel()
        {
            // Replays the current layout. Counts and objects are cleared, but Score, timings and
            // windows stay, and no first fire is lit, so the next fire waits for the spawn timer.
            endLevel = false;

            CurrentData.PeopleLost = 0;
            CurrentData.PeopleSaved = 0;

            CleanGameObjects();

            peopleIconList.BuildPeopleIconList(CurrentData.PeopleToSave, CurrentData.ExpendablePeople);
        }

        //Setup Scene according to the definitions in the CurrentData
        void SetupScene()
        {
            //Load levelspecific sprites
            LoadLevelBuildingSprite();
            // The smoke restarts at (1, -2) and keeps its z.
            SmokeSpriteObject.transform.position = new Vector3(1f, -2f, SmokeSpriteObject.transform.position.z);
        }

        void LoadLevelBuildingSprite()
        {
            // Each layer loads "scenery/<sceneIdentifier>/<name>" through Resources.Load, which
            // returns null for a missing sprite, leaving that renderer empty.
            layerLevelForeground.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("scenery/{0}/foreground", CurrentData.sceneIdentifier));
            layerBuilding.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("scenery/{0}/building", CurrentData.sceneIdentifier));
            layerWindowBackground.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("scenery/{0}/windowbg", CurrentData.sceneIdentifier));
            // Uses the position set by the matching scene case in BuildLevelData.
            layerWindowBackground.transform.position = CurrentData.windowBgPosition;
            layerLevelBackground.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("scenery/{0}/background", CurrentData.sceneIdentifier));
            
            // World backgrounds are loaded only for loops up to 4. From loop 5 on, the previous
            // sprite stays.
            if(CurrentData.currentLoop <= 4)
                layerWorldBackground.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(string.Format("scenery/backgrounds/{0}", CurrentData.currentLoop));
        }

        //start a new fire, it get placed on a window that is currently unburned
        public void StartNewFire(Window window = null)
        {
            // Once endLevel is set, no fire starts, not even one passed in by Level_PersonDied.
            if (!endLevel)
            {
                // With no window given, picks a random eligible one. If none is left, the call
                // does nothing.
                if (window == null)
                {
                    window = getRandomWindow();
                }

                if (window != null)
                {
                    var fire = Instantiate(FireModel);

                    window.SetContent(Window.WindowContentType.Fire, fire);

                    // Placed at the window centre with the prefab's own z, so draw depth matches
                    // the prefab.
                    fire.transform.position = new Vector3(window.x, window.y, FireModel.transform.position.z);

                    Fire fireComponent = fire.GetComponent<Fire>();

                    // Both handlers score the fire and then call ExtinguishFire.
                    fireComponent.FireExtinguished += Level_FireExtinguished;
                    fireComponent.FireAutoExtinguished += FireComponent_FireAutoExtinguished;

                    // The handlers read relatedWindow for the billboard position and to free the
                    // window.
                    fireComponent.relatedWindow = window;

                    // Tracked so CleanGameObjects can destroy it.
                    fireList.Add(fire);
                }
            }
        }

        public void AddPersonAtRisk()
        {
            //Check if we still need people to rescue and if there are a free window to place in pertsons
            var peopleOnWindowCount = Window.GetPeopleOnWindowsCount(CurrentData.Windows);

            // People still on windows count as already rescued here. With 6 to save, 3 saved and 2
            // waiting, 5 < 6 adds one more; with 3 waiting, nobody is added.
            if (endLevel == false && ((CurrentData.PeopleSaved + peopleOnWindowCount) < CurrentData.PeopleToSave) )
            {
                var window = getRandomWindow(true);

                if (window != null)
                {
                    var person = getRandomPerson();

                    Person personComponent = person.GetComponent<Person>();

                    // Initialize runs before MaxLifeTime and the event handlers are set.
                    personComponent.Initialize();

                    // for display of the people we will just use a factor to display the shown person correctly.
                    // this saves to do many measurements
                    float factorX = 0;
                    float factorY = -0.4f;

                    // Placed 0.4 units below the window centre. Every model takes Person01Model's
                    // z.
                    person.transform.position = new Vector3(window.x + factorX, window.y + factorY, Person01Model.transform.position.z);

                    // PeopleMinimumLifeTime is set by LevelDataProvider to four times the computed
                    // fire interval.
                    personComponent.MaxLifeTime = CurrentData.PeopleMinimumLifeTime;
                    personComponent.PersonRescued += Level_PersonRescued;
                    personComponent.PersonDied += Level_PersonDied;
                    personComponent.relatedWindow = window;

                    window.SetContent(Window.WindowContentType.Person, person);

                    personList.Add(person);
                    
                    //Play scream sound
                    var randomNumber = randomNumberGenerator.Next(1, personComponent.Gender.Equals("F") ? 6 : 3);
                    var pathToSound = string.Format("audio/scream-{0}-{1}", personComponent.Gender, randomNumber);

                    AudioClip audioClip = Resources.Load<AudioClip>(pathToSound);

                    // The person prefab needs an AudioSource for the scream.
                    AudioSource audio = person.GetComponent<AudioSource>();
                    audio.clip = audioClip;
                    audio.Play();
                }
            }
        }

        void Level_PersonDied(object sender, EventArgs e)
        {
            // The sender must be the Person; the cast throws on anything else.
            Person person = (Person)sender;
            person.relatedWindow.SetContent(Window.WindowContentType.None, null);
            
            // Example: a multiplier of 2 costs 20 points.
            var score = (10 * CurrentData.ScoreMultiplier) * -1;
            
            Score = Score + score;
            CurrentData.PeopleLost++;

            // person.relatedWindow stays readable after its content was cleared.
            showBillboardScore(new Vector3(person.relatedWindow.x, person.relatedWindow.y), score);

            OnPersonDied(new EventArgs());
            // The person object is destroyed only when dropDeadPerson runs at the end of the
            // tween, and that is where the fail check happens.
            AnimatePersonOnRescue(person.gameObject, peopleIconList.getNextLostIconPosition(), "dropDeadPerson");

            // The dead person's window catches fire at once unless endLevel is set.
            StartNewFire(person.relatedWindow);
        }

        void Level_PersonRescued(object sender, EventArgs e)
        {
            Person person = (Person)sender;

            // The next person spawn uses this to steer its window choice.
            lastRescueWindow = person.relatedWindow;

            person.relatedWindow.SetContent(Window.WindowContentType.None, null);

            var score = (10 * CurrentData.ScoreMultiplier);

            Score = Score + score;

            // PeopleSaved rises at once, but endLevel is set only after the tween ends in
            // dropRescuedPerson.
            CurrentData.PeopleSaved++;

            showBillboardScore(new Vector3(person.relatedWindow.x, person.relatedWindow.y), score);

            OnPersonRescued(new EventArgs());
            AnimatePersonOnRescue(person.gameObject, peopleIconList.getNextSavedIconPosition(), "dropRescuedPerson");
        }


        /// <summary>
        /// Moves the person to the icon over 1 s and shrinks it to 0.25 over 1.2 s. On completion,
        /// iTween invokes the method named by callback on this GameObject with the person as
        /// argument, so dropRescuedPerson and dropDeadPerson must keep their names and single
        /// GameObject parameter.
        /// </summary>
        void AnimatePersonOnRescue(GameObject p, Vector3 iconPosition, string callback)
        {
             //set layerOrder to 1
             p.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 1;

             Hashtable iTweenArgs = iTween.Hash("x", iconPosition.x, "y", iconPosition.y, "time", 1f, "easeType", iTween.EaseType.easeInQuad, "oncomplete", callback, "onCompleteTarget", this.gameObject, "oncompleteparams", p);

             iTween.MoveTo(p, iTweenArgs);

             Hashtable iTweenArgsEffect = iTween.Hash("x", 0.25, "y", 0.25, "easeType", iTween.EaseType.easeInOutBack, "time", 1.2f);
             iTween.ScaleTo(p, iTweenArgsEffect);
        }

        /// <summary>
        /// Invoked by iTween when the rescue tween completes.
        /// </summary>
        public void dropRescuedPerson(GameObject p)
        {
             //update the icon list
             peopleIconList.SetCurrentToRescued();

             //Destoy the person as they have already:
             // -Been saved OR
             // -fell to their demise
             personList.Remove(p);
             Destroy(p);

             // Because endLevel is set here, spawning stops only after the last rescued person's
             // animation finishes.
             if (CurrentData.PeopleSaved >= CurrentData.PeopleToSave)
             {
                 endLevel = true;
             }
        }

        public void dropDeadPerson(GameObject p)
        {
            peopleIconList.SetCurrentToLost();
            
            personList.Remove(p);
            Destroy(p);
            
            //Fail game when we can't lost any more people
            if (CurrentData.PeopleLost >= CurrentData.ExpendablePeople)
            {
                OnLevelFailed(new EventArgs());
            }
        }

        GameObject getRandomPerson()
        {
            // The upper bound is exclusive, so this gives 0 to 3, one value per model.
            var resultNumber = randomNumberGenerator.Next(0, 4);

            // The reroll happens only once and may land on the same model again.
            if (resultNumber == lastRandomPersonIndex)
            {
                //Prevent frequent same number, let's give the number a second chance
                resultNumber = randomNumberGenerator.Next(0, 4);
            }

            lastRandomPersonIndex = resultNumber;

            switch (resultNumber)
            {
                case 0:
                    return Instantiate(Person01Model);
                case 1:
                    return Instantiate(Person02Model);
                case 2:
                    return Instantiate(Person03Model);
                case 3:
                    return Instantiate(Person04Model);
                default:
                    return Instantiate(Person01Model);
            }
        }



        void Level_FireExtinguished(object sender, EventArgs e)
        {
            Fire fire = (Fire)sender;

            // Example: a multiplier of 3 adds 15 points.
            var score = (5 * CurrentData.ScoreMultiplier);
            Score = Score + score;

            showBillboardScore(new Vector3(fire.relatedWindow.x, fire.relatedWindow.y), score);

            ExtinguishFire(fire);
        }

        void FireComponent_FireAutoExtinguished(object sender, System.EventArgs e)
        {
            Fire fire = (Fire)sender;

            // Integer division: a multiplier of 1 costs 2 points, and a multiplier of 3 costs 7.
            var score = (5 * CurrentData.ScoreMultiplier) / 2;

            score = score * -1;

            Score = Score + score;

            showBillboardScore(new Vector3(fire.relatedWindow.x, fire.relatedWindow.y), score);

            // The window is freed before the replacement fire, so that same window can be picked
            // again.
            ExtinguishFire(fire);

            // when self extinguishing we simply start a new fire to play doge.
            // thats hell cynical!
            if (StaticData.HardMode && moreThanHalfFree)
                StartNewFire();
        }

        void ExtinguishFire(Fire f)
        {
            // Frees the window, stops tracking the fire and destroys it before notifying
            // listeners.
            f.relatedWindow.SetContent(Window.WindowContentType.None, null);
            fireList.Remove(f.gameObject);
            Destroy(f.gameObject);

            OnFireExtinguished(new EventArgs());
        }

        //Get a random available window for creating a fire or rescuing a person
        Window getRandomWindow(Boolean forPerson = false)
        {
            Window[] windows;

            if (forPerson)
            {
                //Windows with content and that are at the same heigth get filtered out
                windows = Window.GetWindowsToSpawnPeople(CurrentData.Windows, lastRescueWindow);
            }
            else
            {
                //Only windows with content get filtered out
                windows = Window.GetWindowsToSpawnFire(CurrentData.Windows);  
            }

            // Callers treat null as no room left.
            if(windows.Length <= 0) {
                return null;
            } 

            // The level's one generator, so picks within the same second still differ.
            var randomIndex = randomNumberGenerator.Next(0, windows.Length);

            return windows[randomIndex];
        }

        //Destroy all created objects from the scene
        public void CleanGameObjects()
        {
            //Remove all person game objects
            foreach (GameObject person in personList)
            {
                // This includes people still tweening toward an icon, since they leave personList
                // only in the drop callbacks.
                Destroy(person);
            }

            //Remove fire game objects
            foreach (GameObject fire in fireList)
            {
                Destroy(fire);
            }

            //Reset all Windows
            foreach (var window in CurrentData.Windows)
            {
                // Only Content is reset here. ResetLevel keeps these windows, while SetupNewLevel
                // replaces the array right after.
                window.Content = Window.WindowContentType.None;
            }

            //Empty People list
            personList.Clear();

            //Empty Fire list
            fireList.Clear();
        }
        
        private void showBillboardScore(Vector3 position, int score)
        {
            var scoreString = score.ToString();

            var billBoard = Instantiate(scoreBillboardCanvas, position, Quaternion.identity);
            
            Animator anim = billBoard.GetComponentInChildren<Animator>();

            anim.Play("rise_score");

            // The billboard destroys itself 0.5 s later through LimitedLifeObject.
            var limitedLifeComponent = billBoard.AddComponent<LimitedLifeObject>();
            limitedLifeComponent.Initialize(billBoard, 0.5f);
            var components = billBoard.transform.GetComponentsInChildren<Text>();
            // The first two Text children get the same string; fewer than two would throw on
            // indexing.
            components[0].text = scoreString;
            components[1].text = scoreString;

            // Only negative scores turn red. Zero and positive scores keep the prefab colour.
            if(score < 0)
            {
                components[0].color = red;
                components[1].color = red;
            }
            
        }

        protected virtual void OnLevelFailed(EventArgs e)
        {
            // Copying to a local before the null check stops an unsubscribe between the check and
            // the call from invoking null. The other raisers below follow the same pattern.
            EventHandler handler = LevelFailed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnLevelEnded(EventArgs e)
        {
            EventHandler handler = LevelEnded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnPersonRescued(EventArgs e)
        {
            EventHandler handler = PersonRescued;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnPersonDied(EventArgs e)
        {
            EventHandler handler = PersonDied;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnFireExtinguished(EventArgs e)
        {
            EventHandler handler = FireExtinguished;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
