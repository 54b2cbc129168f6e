/*
 * Runs one match between the player's ants and red rival ants over collectible brunches, and keeps
 * the whole match state in static fields so that it survives scene loads. Start localizes the UI,
 * rebuilds the pathfinding graph, restores the score text and bonus pictures, then spawns ants,
 * ten plain brunches and a recurring bonus-brunch coroutine. The player's purchase methods spend
 * Score on speed, power or another ant and set bonus1-3. Update spends Score2 at random on red
 * upgrades that set bonusR1-3, and loads Win or Lose when one side holds all three flags.
 * ResetAntParams must run before a new match, or the previous statics carry over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class ControllerScript : MonoBehaviour
{
    /// <summary>
    /// Prefabs cast to GameObject after Instantiate: the player ant in CreateAnt, the red ant in
    /// CreateRedAnt and the brunch in CreateBrunch.
    /// </summary>
    public UnityEngine.Object antPref;
    public UnityEngine.Object antRedPref;
    public UnityEngine.Object brunchPref;
    /// <summary>
    /// Raised by CreateBrunch by the full requested count before any brunch is placed, and zeroed
    /// by ResetAntParams; nothing in this class lowers it.
    /// </summary>
    public static int BrunchCount;
    /// <summary>
    /// CreateBonus spawns a new bonus brunch only while this is zero, so at most one bonus brunch
    /// is created per 30-second tick.
    /// </summary>
    public static int BonusBrunchCount;
    /// <summary>
    /// When true, Start spawns only the plain brunches, with no player ant, no red ant and no bonus
    /// coroutine.
    /// </summary>
    public bool IsMenuMode;
    /// <summary>
    /// Indexed by AntsCount - 1 in CreateAnt, so its length bounds how many player ants can get a
    /// button.
    /// </summary>
    public GameObject[] AntsButtons;
    public Camera camera;
    public GameObject controller;
    public AudioSource BonusBrucnhAudioSource;  
    public AudioSource ClickAudioSource;
    public AudioSource GetBonusRedAudioSource;

    public GameObject MinusFifty;
    public GameObject Plus15;

    /// <summary>
    /// Looked up with AntsCount - 1, so keys 0 to 2 colour the first, second and third player ant.
    /// </summary>
    private Dictionary<int, Color> AntColorDict = new Dictionary<int, Color> { 
        { 0, Color.black },
        { 1, Color.blue },
        { 2, Color.magenta }
        };

    /// <summary>
    /// Score belongs to the player and Score2 to the red side; the statics are copied back into the
    /// score texts in Start after each scene load.
    /// </summary>
    public static long Score = 0, Score2 = 0;

    /// <summary>
    /// CurrentAnt is 1-based: MoveAnt reads Ants[CurrentAnt - 1].
    /// </summary>
    public static int AntsCount = 0, CurrentAnt = 1;

    /// <summary>
    /// All three costs start at 50 and nothing here changes them. Update compares both Score and
    /// Score2 against them.
    /// </summary>
    public static long AntCost = 50;

    public static long PowerCost = 50;

    public static long SpeedCost = 50;

    /// <summary>
    /// IncreasePower stops raising AntPower once it reaches 2, and IncreaseRedAntPower does the
    /// same for AntRedPower.
    /// </summary>
    public static long AntPower = 1, AntRedPower = 1;

    /// <summary>
    /// Each speed purchase adds 0.2. The red speed stops at 0.4 after one raise, because 0.2f +
    /// 0.2f equals 0.4f exactly.
    /// </summary>
    public static float AntSpeed = 0.2f, AntRedSpeed = 0.2f;

    public static int AntsRedCount = 0;

    /// <summary>
    /// The flags mean speed (1), power (2) and extra ant (3), and the R flags are the red side's.
    /// Update ends the match once every flag of one side is set.
    /// </summary>
    public static bool bonus1 = false, bonus2 = false, bonus3 = false, bonusR1 = false, bonusR2 = false, bonusR3 = false;

    /// <summary>
    /// Player ants in creation order, so list position + 1 equals the ant number used by
    /// CurrentAnt.
    /// </summary>
    public static List<GameObject> Ants = new List<GameObject>();

    public static bool IsEnglish = true;

    public void SetLang(bool isEnglish)
    {
        IsEnglish = isEnglish;
        ChangeLang();
    }

    /// <summary>
    /// Toggles the components' enabled state rather than SetActive, because GameObject.Find only
    /// finds active objects and later calls still need to locate these.
    /// </summary>
    public void ShowExitWindow(bool show)
    {
        GameObject.Find("ExitButtonText").GetComponent<Text>().enabled = show;
        GameObject.Find("CloseButtonText").GetComponent<Text>().enabled = show;
        GameObject.Find("ExitWindowText").GetComponent<Text>().enabled = show;
        GameObject.Find("ExitWindow").GetComponent<Image>().enabled = show;
        GameObject.Find("ExitButton").GetComponent<Image>().enabled = show;
        GameObject.Find("CloseButton").GetComponent<Image>().enabled = show;
    }

    /// <summary>
    /// Picks the labels by the loaded scene name. Every named object must exist in that scene, or
    /// the GetComponent call on a null Find result throws.
    /// </summary>
    private void ChangeLang()
    {
        if(Application.loadedLevelName == "GameMenue")
        {
            if (IsEnglish)
            {
                GameObject.Find("NewGameButtonText").GetComponent<Text>().text = "New Game";
                GameObject.Find("Anthill_rus").GetComponent<Image>().enabled = false;
                GameObject.Find("Anthill_us").GetComponent<Image>().enabled = true;
            }
            else
            {
                GameObject.Find("NewGameButtonText").GetComponent<Text>().text = "Новая игра";
                GameObject.Find("Anthill_rus").GetComponent<Image>().enabled = true;
                GameObject.Find("Anthill_us").GetComponent<Image>().enabled = false;
            }
        }

        if (Application.loadedLevelName == "Main")
        {
            if (IsEnglish)
            {
                GameObject.Find("ExitButtonText").GetComponent<Text>().text = "Yes";
                GameObject.Find("CloseButtonText").GetComponent<Text>().text = "No";
                GameObject.Find("ExitWindowText").GetComponent<Text>().text = "Do you want to exit?";
                GameObject.Find("yellowBrunchButtonText").GetComponent<Text>().text = "Speed";
                GameObject.Find("magnetaBrunchButtonText").GetComponent<Text>().text = "Force";
                GameObject.Find("cyanBrunchButtonText").GetComponent<Text>().text = "Ant";
                GameObject.Find("yellowBrunchRText").GetComponent<Text>().text = "Speed";
                GameObject.Find("magnetaBrunchRText").GetComponent<Text>().text = "Force";
                GameObject.Find("cyanBrunchRText").GetComponent<Text>().text = "Ant";
                GameObject.Find("GetCoinsText").GetComponent<Text>().text = "Watch video and GET 15 BONUS COINS";
            }
            else
            {
                GameObject.Find("ExitButtonText").GetComponent<Text>().text = "Выйти";
                GameObject.Find("CloseButtonText").GetComponent<Text>().text = "Продолжить";
                GameObject.Find("ExitWindowText").GetComponent<Text>().text = "Выйти из игры?";
                GameObject.Find("yellowBrunchButtonText").GetComponent<Text>().text = "Скорость";
                GameObject.Find("magnetaBrunchButtonText").GetComponent<Text>().text = "Сила";
                GameObject.Find("cyanBrunchButtonText").GetComponent<Text>().text = "Муравей";
                GameObject.Find("yellowBrunchRText").GetComponent<Text>().text = "Скорость";
                GameObject.Find("magnetaBrunchRText").GetComponent<Text>().text = "Сила";
                GameObject.Find("cyanBrunchRText").GetComponent<Text>().text = "Муравей";
                GameObject.Find("GetCoinsText").GetComponent<Text>().text = "Посмотреть видео и ПОЛУЧИТЬ 15 БОНУСНЫХ ОЧКОВ";
            }
        }

        if (Application.loadedLevelName == "Win" || Application.loadedLevelName == "Lose")
        {
            if (IsEnglish)
            {
                GameObject.Find("yellowBrunchText").GetComponent<Text>().text = "Speed";
                GameObject.Find("magnetaBrunchText").GetComponent<Text>().text = "Force";
                GameObject.Find("cyanBrunchText").GetComponent<Text>().text = "Ant";
                GameObject.Find("yellowBrunchRText").GetComponent<Text>().text = "Speed";
                GameObject.Find("magnetaBrunchRText").GetComponent<Text>().text = "Force";
                GameObject.Find("cyanBrunchRText").GetComponent<Text>().text = "Ant";
                GameObject.Find("NewGameButtonText").GetComponent<Text>().text = "New Game";

                // Swaps the Russian and English result images so that only the one for the current
                // language is visible.
                if (Application.loadedLevelName == "Lose")
                {
                    GameObject.Find("Lose_rus").GetComponent<Image>().enabled = false;
                    GameObject.Find("Lose_us").GetComponent<Image>().enabled = true;
                }

                if (Application.loadedLevelName == "Win")
                {
                    GameObject.Find("Victory_rus").GetComponent<Image>().enabled = false;
                    GameObject.Find("Victory_us").GetComponent<Image>().enabled = true;
                }
            }
            else
            {
                GameObject.Find("yellowBrunchText").GetComponent<Text>().text = "Скорость";
                GameObject.Find("magnetaBrunchText").GetComponent<Text>().text = "Сила";
                GameObject.Find("cyanBrunchText").GetComponent<Text>().text = "Муравей";
                GameObject.Find("yellowBrunchRText").GetComponent<Text>().text = "Скорость";
                GameObject.Find("magnetaBrunchRText").GetComponent<Text>().text = "Сила";
                GameObject.Find("cyanBrunchRText").GetComponent<Text>().text = "Муравей";
                GameObject.Find("NewGameButtonText").GetComponent<Text>().text = "Новая игра";

                if (Application.loadedLevelName == "Lose")
                {
                    GameObject.Find("Lose_rus").GetComponent<Image>().enabled = true;
                    GameObject.Find("Lose_us").GetComponent<Image>().enabled = false;
                }

                if (Application.loadedLevelName == "Win")
                {
                    GameObject.Find("Victory_rus").GetComponent<Image>().enabled = true;
                    GameObject.Find("Victory_us").GetComponent<Image>().enabled = false;
                }
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs Pause(false) early so that a scene loaded while paused (timeScale 0) starts running
        // again.
        ChangeLang();
        Pause(false);
        // Rebuilds the A* pathfinding graph before the ants created below are sent along paths.
        GameObject.Find("astar").GetComponent<AstarPath>().Scan();
        if (Application.loadedLevelName != "GameMenue")
        {
            // The static scores outlive the previous scene, so the texts are refreshed from them
            // here.
            GameObject.Find("Score").GetComponent<Text>().text = Score.ToString();
            GameObject.Find("EnemyScore").GetComponent<Text>().text = Score2.ToString();

            // Re-enables the picture of each upgrade already bought in an earlier scene, using the
            // same naming as EnableBonusPicture.
            if (bonus1)
            {
                EnableBonusPicture("yellowBrunch");
            }
            if (bonus2)
            {
                EnableBonusPicture("magnetaBrunch");
            }
            if (bonus3)
            {
                EnableBonusPicture("cyanBrunch");
            }
            if (bonusR1)
            {
                EnableBonusPicture("yellowBrunchR");
            }
            if (bonusR2)
            {
                EnableBonusPicture("magnetaBrunchR");
            }
            if (bonusR3)
            {
                EnableBonusPicture("cyanBrunchR");
            }
        }

        if(!IsMenuMode)
        {
            CreateAnt();
        }

        // Ten plain brunches are spawned in every scene, menu included.
        CreateBrunch(10);
        

        if (IsMenuMode)
            return;

        
        {
            // The first red ant is created and sent to a brunch right away; IncreaseRedAntsCount
            // can add one more later.
            GameObject antRed = CreateRedAnt();
            antRed.GetComponent<AntRedScript>().GoToBrunch();
        }

        StartBonusCreating();
    }

    public void StartBonusCreating()
    {
        StartCoroutine(CreateBonus());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the 30-second wait stalls while Pause(true) holds
    /// timeScale at 0. Random.Range(1, 4) with ints yields 1, 2 or 3, one per bonus kind. The
    /// coroutine then starts a fresh copy of itself instead of looping.
    /// </summary>
    IEnumerator CreateBonus()
    {
        yield return new WaitForSeconds(30);
        if (BonusBrunchCount == 0)
        {
            CreateBrunch(1, UnityEngine.Random.Range(1, 4));
        }
        StartBonusCreating();
        

    }

    /// <summary>
    /// Colour 0 makes plain brunches, and 1 to 3 make one bonus type each. The whole count is added
    /// to BrunchCount up front.
    /// </summary>
    public void CreateBrunch(int count, int color = 0)
    {
        BrunchCount += count;
        Vector3 position;
        RaycastHit hit;
        // Reseeding from the current second means calls in the same second replay the same random
        // positions.
        UnityEngine.Random.seed = DateTime.Now.Second;
        for (int i = 0; i < count; i++)
        {
            Ray ray;
            // Retries random points until a downward ray from y = 400 (range 50000) first hits the
            // collider named Terrain. Plain brunches spread over x in -60..60 and z in -100..100,
            // bonus brunches over -60..60 on both axes. If the terrain is never hit, this loop
            // does not end.
            while (true)
            {
                if (color == 0)
                {
                    position = new Vector3(UnityEngine.Random.Range(-60f, 60f), 400, UnityEngine.Random.Range(-100f, 100f));
                }
                else
                {
                    position = new Vector3(UnityEngine.Random.Range(-60f, 60f), 400, UnityEngine.Random.Range(-60f, 60f));
                }
                ray = new Ray(position, Vector3.down);
                if (!Physics.Raycast(ray, out hit, 50000))
                    continue;
                if (hit.collider.name == "Terrain")
                    break;
            }
            GameObject brunch = UnityEngine.Object.Instantiate(brunchPref) as GameObject;
            // The brunch is placed at a fixed height of 0.1 rather than at the ray's hit point.
            brunch.transform.position = new Vector3(position.x, .1f, position.z);
            brunch.transform.Rotate(new Vector3(UnityEngine.Random.Range(0, 360), 0, 0));
            // Bonus colours: 1 is yellow with tag speedBrunch, 2 is purple with tag powerBrunch
            // and 3 is cyan with tag antBrunch. Each one raises BonusBrunchCount, starts the halo
            // and plays the bonus sound.
            if(color != 0)
            {
                BonusBrunchCount++;
                switch (color)
                {
                    case 1:
                        brunch.transform.GetComponent<Renderer>().material.color = new Color(1, 1, 0);
                        brunch.tag = "speedBrunch";
                        break;
                    case 2:
                        brunch.transform.GetComponent<Renderer>().material.color = new Color(0.84f, 0.45f, 1);
                        brunch.tag = "powerBrunch";
                        break;
                    case 3:
                        brunch.transform.GetComponent<Renderer>().material.color = new Color(0, 1, 1);
                        brunch.tag = "antBrunch";
                        break;
                }
                brunch.GetComponent<BrunchScript>().StartHalo(); 
                BonusBrucnhAudioSource.Play();
            }                   
        }       
    }

    /// <summary>
    /// With Score 49 and AntCost 50 the check gives -1 and the method leaves; with Score 50 it
    /// gives 0, the purchase goes through and Score becomes 0.
    /// </summary>
    public void IncreaseAntCount()
    {
        if (Score - AntCost < 0)
        {
            Debug.Log("Не хватает очков");
            return;
        }

        Score-= AntCost;
        GameObject.Find("Score").GetComponent<Text>().text = Score.ToString();

        CreateAnt();

        // Re-selects the same ant number, so this only logs; the newly created ant is not
        // selected.
        ChangeCurrentAnt(CurrentAnt);
    }

    /// <summary>
    /// Adds the ant to Ants and raises AntsCount before the colour lookup and the button
    /// activation, both of which read AntsCount - 1.
    /// </summary>
    public GameObject CreateAnt()
    {
        GameObject antClone = UnityEngine.Object.Instantiate(antPref) as GameObject;
        Ants.Add(antClone);
        Debug.Log("Создан муравей");
        AntsCount++;
        antClone.transform.FindChild("ant").GetComponent<Renderer>().material.color = AntColorDict[AntsCount-1];

        // Hides the buy-ant button once every ant button is in use.
        if(AntsCount >= AntsButtons.Length)
        {
            GameObject.Find("AntBonusButton").SetActive(false);
        }

        AntsButtons[AntsCount-1].SetActive(true);

        // Owning a second ant counts as the ant bonus, and the bonus sound plays only the first
        // time bonus3 is set.
        if (Ants.Count > 1)
        {
            if (!bonus3)
                GameObject.Find("GetBonus").GetComponent<AudioSource>().Play();

            bonus3 = true;
        }
        return antClone;
    }

    /// <summary>
    /// Red ants are only counted through AntsRedCount; no list of them is kept.
    /// </summary>
    public GameObject CreateRedAnt()
    {
        GameObject antClone = UnityEngine.Object.Instantiate(antRedPref) as GameObject;
        Debug.Log("Создан красный муравей");
        AntsRedCount++;
        return antClone;
    }

    /// <summary>
    /// Power can be bought once: at AntPower 2 the method returns before any points are spent.
    /// </summary>
    public void IncreasePower()
    {
        if (AntPower >= 2)
            return;

        if (Score - PowerCost < 0)
        {
            Debug.Log("Не хватает очков");
            return;
        }

        Score -= PowerCost;
        GameObject.Find("Score").GetComponent<Text>().text = Score.ToString();

        Debug.Log("Увеличина сила");
        AntPower ++;

        if (!bonus2)
            GameObject.Find("GetBonus").GetComponent<AudioSource>().Play();

        bonus2 = true;
    }

    public void AddScore(int scoreToAdd)
    {
        Score += scoreToAdd;
        GameObject.Find("Score").GetComponent<Text>().text = Score.ToString();
    }

    /// <summary>
    /// Has no upper limit, unlike IncreasePower, so each purchase costs SpeedCost and adds another
    /// 0.2 to AntSpeed.
    /// </summary>
    public void IncreaseSpeed()
    {

        if (Score - SpeedCost < 0)
        {
            Debug.Log("Не хватает очков");
            return;
        }

        Score -= SpeedCost;
        GameObject.Find("Score").GetComponent<Text>().text = Score.ToString();

        Debug.Log("Увеличина скорость");
        AntSpeed += .2f;

        if (!bonus1)
            GameObject.Find("GetBonus").GetComponent<AudioSource>().Play();

        bonus1 = true;
            
    }

    /// <summary>
    /// The value is not range-checked. It must lie between 1 and Ants.Count before MoveAnt runs.
    /// </summary>
    public void ChangeCurrentAnt(int ant)
    {
        Debug.Log("Выбран муравей: " + ant);
        CurrentAnt = ant;
    }

    /// <summary>
    /// Resets the statics before loading Main, because they would otherwise carry the last match
    /// into the new one.
    /// </summary>
    public void LoadInfinityMode()
    {
        ResetAntParams();
        Application.LoadLevel("Main");
    }

    /// <summary>
    /// Sends the selected ant to the clicked point, projected through the camera with its height
    /// flattened to 0. Clicks are ignored while that ant is heading back to its anthill.
    /// </summary>
    public void MoveAnt()
    {
        if (Ants.Count == 0)
        {
            return;
        }

        Vector3 point = Input.mousePosition;
        
        Vector3 worldPoint = camera.ScreenToWorldPoint(point);

        GameObject antGO = Ants[CurrentAnt - 1];

        AntScript ant = antGO.GetComponent<AntScript>();
        
        if (ant.isGoToAnthill)
            return;

        ant.StartMoving(new Vector3(worldPoint.x, 0, worldPoint.z));

        
            ClickAudioSource.Play();
    }

    /// <summary>
    /// Static coroutine helper that runs action after sec seconds of scaled time. A MonoBehaviour
    /// must start it.
    /// </summary>
    public static IEnumerator YeldExcecute(int sec, Action action)
    {
        yield return new WaitForSeconds(sec);
        action();
    }

    /// <summary>
    /// Costs and IsEnglish are kept. The other match statics return to their initial values, and
    /// Ants gets a new empty list.
    /// </summary>
    public void ResetAntParams()
    {
        Pause(false);
        AntsCount = 0; CurrentAnt = 1;

        BrunchCount = 0;
        BonusBrunchCount = 0;

        AntPower = 1;
        AntRedPower = 1;

        AntSpeed = .2f;
        AntRedSpeed = .2f;

        AntsRedCount = 0;

        bonus1 = false;
        bonus2 = false;
        bonus3 = false;
        bonusR1 = false;
        bonusR2 = false;
        bonusR3 = false;
        Score = 0;
        Score2 = 0;

        Ants = new List<GameObject>();
    
    }

    /// <summary>
    /// timeScale 0 freezes scaled time, so movement and WaitForSeconds coroutines stop until
    /// Pause(false) is called.
    /// </summary>
    public void Pause(bool stop)
    {
        Time.timeScale = stop ? 0 : 1;
    }

    // Update is called once per frame
    public void Update()
    {
        // The result and menu scenes have no game UI, so none of the lookups below may run there.
        if (Application.loadedLevelName == "Win" || Application.loadedLevelName == "Lose" || Application.loadedLevelName == "GameMenue")
        {
            return;
        }

        // The win check comes before the lose check, and each loads its scene as soon as that side
        // holds all three flags.
        if (bonus1 && bonus2 && bonus3)
        {
            Application.LoadLevel("Win");
        }

        if (bonusR1 && bonusR2 && bonusR3)
        {
            Application.LoadLevel("Lose");
        }

        // The red side's automatic buying. Random.Range(1, 5) gives 1 to 4, and 4 matches no case,
        // so that frame buys nothing. For example, Score2 60, type 2 and no bonusR2 yield a power
        // upgrade, Score2 drops to 10 and a minus marker appears at the red anthill.
        if (Score2 >= ControllerScript.AntCost || Score2 >= ControllerScript.PowerCost || Score2 >= ControllerScript.SpeedCost)
        {
            int type = UnityEngine.Random.Range(1, 5);
            switch (type)
            {
                case 1:
                    if(!bonusR1 && Score2 >= ControllerScript.SpeedCost)
                    {
                        IncreaseRedAntSpeed();
                        Score2 -= ControllerScript.SpeedCost;
                        GameObject.Find("EnemyScore").GetComponent<Text>().text = Score2.ToString();
                        ShowMinusFiftyCorotine(false);
                    }
                     
                    break;
                case 2:
                    if (!bonusR2 && Score2 >= ControllerScript.PowerCost)
                    {
                        IncreaseRedAntPower();
                        Score2 -= ControllerScript.PowerCost;
                        GameObject.Find("EnemyScore").GetComponent<Text>().text = Score2.ToString();
                        ShowMinusFiftyCorotine(false);
                    }
                    break;
                case 3:
                    if (!bonusR3 && Score2 >= ControllerScript.AntCost)
                    {
                        IncreaseRedAntsCount();
                        Score2 -= ControllerScript.AntCost;
                        GameObject.Find("EnemyScore").GetComponent<Text>().text = Score2.ToString();
                        ShowMinusFiftyCorotine(false);
                    }
                    break;
            }
        }

        // Each upgrade button not yet bought is shown only while Score covers its cost, and is
        // re-evaluated every frame.
        if(Score >= SpeedCost)
        {
            if (!bonus1)
            {
                GameObject.Find("yellowBrunchButton").GetComponent<Image>().enabled = true;
                GameObject.Find("yellowBrunchButtonText").GetComponent<Text>().enabled = true;
            }
                
        }
        else
        {
            if (!bonus1)
            {
                GameObject.Find("yellowBrunchButton").GetComponent<Image>().enabled = false;
                GameObject.Find("yellowBrunchButtonText").GetComponent<Text>().enabled = false;
            }
                
        }

        if (Score >= PowerCost)
        {
            if(!bonus2)
                GameObject.Find("magnetaBrunchButton").GetComponent<Image>().enabled = true;
             GameObject.Find("magnetaBrunchButtonText").GetComponent<Text>().enabled = true;
        }
        else
        {
            if (!bonus2)
            {
                GameObject.Find("magnetaBrunchButton").GetComponent<Image>().enabled = false;
                GameObject.Find("magnetaBrunchButtonText").GetComponent<Text>().enabled = false;
            }
        }

        if (Score >= AntCost)
        {
            if (!bonus3)
                GameObject.Find("cyanBrunchButton").GetComponent<Image>().enabled = true;

            GameObject.Find("cyanBrunchButtonText").GetComponent<Text>().enabled = true;
        }
        else
        {
            if (!bonus3)
            {
                GameObject.Find("cyanBrunchButton").GetComponent<Image>().enabled = false;
                GameObject.Find("cyanBrunchButtonText").GetComponent<Text>().enabled = false;
            }
        }

    }
    
    /// <summary>
    /// Static, so it finds the GameController instance to spawn the ant. A new red ant appears only
    /// while fewer than two exist, and the one from Start is counted among them.
    /// </summary>
    public static void IncreaseRedAntsCount ()
    {
        EnableBonusPicture("cyanBrunchR");

        if (AntsRedCount < 2)
        {
            GameObject.Find("GameController").GetComponent<ControllerScript>().CreateRedAnt().GetComponent<AntRedScript>().GoToBrunch();
        }


        if (!bonusR3)
            GameObject.Find("GetBonusRed").GetComponent<AudioSource>().Play();

        bonusR3 = true;
    }

    /// <summary>
    /// Shows the red power picture and raises AntRedPower at most up to 2. The red bonus sound
    /// plays only the first time bonusR2 is set.
    /// </summary>
    public static void IncreaseRedAntPower ()
    {
        EnableBonusPicture("magnetaBrunchR");

        if (AntRedPower < 2)
            AntRedPower ++;

        if (!bonusR2)
            GameObject.Find("GetBonusRed").GetComponent<AudioSource>().Play();

        bonusR2 = true;
    }

    /// <summary>
    /// Shows the red speed picture and raises AntRedSpeed once. The red bonus sound plays only the
    /// first time bonusR1 is set.
    /// </summary>
    public static void IncreaseRedAntSpeed ()
    {
        EnableBonusPicture("yellowBrunchR");

        if(AntRedSpeed < .4f)
            AntRedSpeed += .2f;

        if (!bonusR1)
            GameObject.Find("GetBonusRed").GetComponent<AudioSource>().Play();

        bonusR1 = true;
    }

    /// <summary>
    /// Expects a pair of objects in the scene: name with an Image and name + "Text" with a Text.
    /// </summary>
    private static void EnableBonusPicture (string name)
    {
        GameObject.Find(name).GetComponent<Image>().enabled = true;
        GameObject.Find(name + "Text").GetComponent<Text>().enabled = true;
    }

    public void ShowMinusFiftyCorotine(bool isUser)
    {
        StartCoroutine(ShowMinusFifty(isUser));
    }

    /// <summary>
    /// The marker starts 120 units along z from the chosen anthill centre, then moves 2 units along
    /// -x every two fixed steps for 17 rounds, 34 units in all, before it is destroyed. isUser
    /// picks the player's anthill and false picks the red one.
    /// </summary>
    IEnumerator ShowMinusFifty(bool isUser)
    {
        GameObject go = Instantiate(MinusFifty);
        string center = isUser ? "anthillcenter" : "redAnthillCenter";
        Vector3 pos = GameObject.Find(center).transform.position;
        go.transform.position = new Vector3(pos.x, pos.y, pos.z + 120);
        for (int i = 0; i < 17; i++)
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            go.transform.position = new Vector3(go.transform.position.x - 2.0f, go.transform.position.y, go.transform.position.z);
        }
        Destroy(go);
    }

    public void ShowPlus15Corotine()
    {
        StartCoroutine(ShowPlus15());
    }

    /// <summary>
    /// The same drifting path as ShowMinusFifty, but always at the player's anthill.
    /// </summary>
    IEnumerator ShowPlus15()
    {
        GameObject go = Instantiate(Plus15);
        Vector3 pos = GameObject.Find("anthillcenter").transform.position;
        go.transform.position = new Vector3(pos.x, pos.y, pos.z + 120);
        for (int i = 0; i < 17; i++)
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            go.transform.position = new Vector3(go.transform.position.x - 2.0f, go.transform.position.y, go.transform.position.z);
        }
        Destroy(go);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
