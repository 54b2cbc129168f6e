/*
 * Plays the ant game end to end. It presses named UI objects, clicks field coordinates and
 * advances time through Host and Engine, then checks the result through scene lookups and the
 * static fields of ControllerScript and AntRedScript. NewGame brings each test to the start of a
 * match in English, and the small helpers read text, image visibility, tags and spawned copies by
 * name. Until polls frame by frame up to a time limit, and ClearPoint picks a target the ant can
 * reach without passing a stick. Tests set Score, Score2, AntPower and AntRedPower directly to
 * reach a state, then read them back to check it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one at a time: the scripts keep the match in statics.
public class GameTests
{
    /// <summary>
    /// Opens the menu, picks English and starts a match, then waits 0.04 seconds before the
    /// controller on GameController is looked up. With closeAds false the ad offer is left open for
    /// the caller to handle.
    /// </summary>
    static ControllerScript NewGame(bool closeAds = true)
    {
        Host.Open();
        Host.Press("EnglishButton");
        Host.Press("NewGameButton");
        Host.Wait(0.04f);
        if (closeAds)
            Host.Press("CloseAdsWindow");
        return GameObject.Find("GameController").GetComponent<ControllerScript>();
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// A missing object or a missing Image makes the null-conditional chain yield null, and null ==
    /// true is false, so a destroyed object and a hidden one both read as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name)?.GetComponent<Image>()?.enabled == true;
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    /// <summary>
    /// Only spawned copies count, because Unity names instantiated objects with a "(Clone)" suffix,
    /// so an object carrying the bare name is left out.
    /// </summary>
    static GameObject[] Clones(string name) => Engine.Live().Where(o => o.name == name + "(Clone)").ToArray();
    /// <summary>
    /// Colour is read from the child named "ant", which is how the tests tell the player's ants
    /// apart.
    /// </summary>
    static Color Colour(GameObject ant) => ant.transform.Find("ant").GetComponent<Renderer>().material.color;

    static bool Until(Func<bool> done, float seconds)
    {
        // Steps at most seconds * 50 frames and stops as soon as done holds, so 0.5 seconds allows
        // 25 frames and a condition that is already true steps none; the call after the loop
        // re-evaluates done on the last frame.
        for (int i = 0; i < seconds * 50 && !done(); i++)
            Engine.Frame();
        return done();
    }

    /// <summary>
    /// A point that the ant reaches in a straight line without touching a stick on the way.
    /// </summary>
    static Vector3 ClearPoint(Vector3 from)
    {
        // A target is clear when all 21 samples of the segment, both ends included (i / 20 for i
        // from 0 to 20), lie more than 3 units from every stick tagged "brunch".
        bool Clear(Vector3 to) => Tagged("brunch").All(s =>
            Enumerable.Range(0, 21).All(i => Vector3.Distance(Vector3.Lerp(from, to, i / 20f), s.transform.position) > 3));
        // Candidates run x = -50, -40 and so on up to 50, all at z = -60, and the first clear one
        // wins; First throws if every candidate is blocked.
        return Enumerable.Range(-5, 11).Select(i => new Vector3(i * 10, 0, -60)).First(Clear);
    }

    [Fact]
    public void MenuSwitchesLanguageAndTheLanguageCarriesIntoTheMatch()
    {
        Host.Open();
        Host.Press("EnglishButton");
        Assert.Equal(10, Tagged("brunch").Length);
        Assert.Equal("New Game", Text("NewGameButtonText"));
        Assert.True(Shown("Anthill_us"));

        Assert.True(Host.Press("RussianButton"));
        Assert.Equal("Новая игра", Text("NewGameButtonText"));
        Assert.True(Shown("Anthill_rus"));
        Assert.False(Shown("Anthill_us"));

        Host.Press("NewGameButton");
        Host.Wait(0.04f);
        // The ad text in Russian shows that the language picked in the menu survives the scene
        // change.
        Assert.Equal("Посмотреть видео и ПОЛУЧИТЬ 15 БОНУСНЫХ ОЧКОВ", Text("GetCoinsText"));
    }

    [Fact]
    public void NewGameResetsTheMatchAndStartsWithOneAntEachAndTenSticks()
    {
        Host.Open();
        // A score set before the press must read 0 once the new match starts.
        ControllerScript.Score = 42;
        Host.Press("NewGameButton");
        Host.Wait(0.04f);

        Assert.Equal("Main", Application.loadedLevelName);
        Assert.Equal("0", Text("Score"));
        Assert.Equal("0", Text("EnemyScore"));
        // Assert.Single both checks that there is exactly one player ant and returns it, so its
        // colour can be read.
        Assert.Equal(Color.black, Colour(Assert.Single(Clones("Ant"))));
        Assert.Single(Clones("AntRed"));
        Assert.Equal(10, Tagged("brunch").Length);
        Assert.True(Shown("AntButton1"));
    }

    [Fact]
    public void ClickSendsTheAntToThePointAndAClickOffTheFieldLeavesItStanding()
    {
        NewGame();
        var ant = Clones("Ant")[0];
        var target = ClearPoint(ant.transform.position);
        Host.Click(target.x, target.z);
        Host.Wait(1);
        Assert.True(Vector3.Distance(ant.transform.position, target) < 1);

        var standing = ant.transform.position;
        // x = 500 lies off the field, so the ant must stay exactly where it stood.
        Host.Click(500, 0);
        Host.Wait(1);
        Assert.Equal(standing, ant.transform.position);
    }

    [Fact]
    public void AntCarriesAStickHomeForOnePointAndTheFieldIsToppedUp()
    {
        NewGame();
        var ant = Clones("Ant")[0];
        // Makes up to ten tries, each sending the ant to the stick nearest it and allowing one
        // second for the score to rise, and stops early once the score is positive.
        for (int i = 0; i < 10 && ControllerScript.Score == 0; i++)
        {
            var stick = Tagged("brunch").OrderBy(s => Vector3.Distance(s.transform.position, ant.transform.position)).First();
            Host.Click(stick.transform.position.x, stick.transform.position.z);
            Until(() => ControllerScript.Score > 0, 1);
        }

        Assert.Equal("1", Text("Score"));
        // Lying on the field or carried by the red ant.
        Assert.Equal(10, Tagged("brunch").Length + Tagged("brunchTaked").Length);
    }

    [Fact]
    public void BonusStickComesAfter30SecondsAndBroughtHomeGivesTenAndItsBonus()
    {
        NewGame();
        // With speed bought twice the player's ant beats the red ants to the stick.
        ControllerScript.Score = 100;
        Host.Wait(0.02f);
        Host.Press("yellowBrunchButton");
        Host.Press("yellowBrunchButton");
        GameObject bonus = null;
        Func<GameObject> find = () => new[] { "speedBrunch", "powerBrunch", "antBrunch" }.Select(GameObject.FindGameObjectWithTag).FirstOrDefault(s => s != null);
        Host.Wait(29.9f);
        // The bonus must be absent at 29.9 seconds and appear within 0.5 seconds more, which pins
        // its arrival near the 30 second mark.
        Assert.Null(find());
        Assert.True(Until(() => (bonus = find()) != null, 0.5f));
        Assert.True(bonus.transform.Find("halo").GetComponent<Light>().enabled);

        var tag = bonus.tag;
        Host.Click(bonus.transform.position.x, bonus.transform.position.z);
        Assert.True(Until(() => ControllerScript.Score >= 10, 5));
        // Maps the bonus tag to the shop button for the same upgrade: speed to yellow, power to
        // magenta, ant to cyan.
        var button = tag == "speedBrunch" ? "yellowBrunchButton" : tag == "powerBrunch" ? "magnetaBrunchButton" : "cyanBrunchButton";
        Assert.True(Shown(button));
        // Once the bonus has granted its upgrade, the button stays visible but can no longer be
        // clicked.
        Assert.False(GameObject.Find(button).GetComponent<Button>().interactable);
        Assert.Equal(tag == "powerBrunch" ? 2 : 1, ControllerScript.AntPower);
        Assert.Equal(tag == "antBrunch" ? 2 : 1, Clones("Ant").Length);
    }

    [Fact]
    public void SpeedAndForceCostFiftyForceOnlyOnceAndNothingIsChargedWithoutThePoints()
    {
        NewGame();
        // 150 points cover force at 50 and speed twice at 50 each.
        ControllerScript.Score = 150;
        Host.Wait(0.02f);
        Assert.True(Shown("cyanBrunchButton"));

        Assert.True(Host.Press("magnetaBrunchButton"));
        Assert.Equal("100", Text("Score"));
        Assert.Equal(2, ControllerScript.AntPower);
        // A second force purchase charges nothing, so the score stays 100.
        Host.Press("magnetaBrunchButton");
        Assert.Equal("100", Text("Score"));

        Assert.True(Host.Press("yellowBrunchButton"));
        Assert.Equal("50", Text("Score"));
        Host.Press("yellowBrunchButton");
        Assert.Equal("0", Text("Score"));
        // After two speed purchases AntSpeed is 0.6 to three decimals, and a third press with 0
        // points leaves the score at 0.
        Assert.Equal(0.6f, ControllerScript.AntSpeed, 3);
        Host.Press("yellowBrunchButton");
        Assert.Equal(0, ControllerScript.Score);
    }

    [Fact]
    public void AntBonusButtonBuysASecondAndThirdAntAndAntButton2SteersTheSecond()
    {
        NewGame();
        ControllerScript.Score = 100;
        Assert.True(Host.Press("AntBonusButton"));
        Assert.True(Host.Press("AntBonusButton"));

        var ants = Clones("Ant");
        // The clones are expected in purchase order: black first, then blue, then magenta.
        Assert.Equal(new[] { Color.black, Color.blue, Color.magenta }, ants.Select(Colour));
        Assert.True(Shown("AntButton2") && Shown("AntButton3"));
        Assert.Null(GameObject.Find("AntBonusButton"));

        Assert.True(Host.Press("AntButton2"));
        var home = ants[0].transform.position;
        var target = ClearPoint(home);
        Host.Click(target.x, target.z);
        Host.Wait(1);
        Assert.True(Vector3.Distance(ants[1].transform.position, target) < 1);
        // The first ant staying put shows that the click steers only the ant chosen with
        // AntButton2.
        Assert.Equal(home, ants[0].transform.position);
    }

    [Fact]
    public void RedColonyScoresByItself()
    {
        NewGame();
        Assert.True(Until(() => Text("EnemyScore") != "0", 10));
    }

    [Fact]
    public void AllThreeBonusesWinForThePlayerAndLoseForTheRedColony()
    {
        NewGame();
        ControllerScript.Score = 150;
        Host.Wait(0.02f);
        Host.Press("yellowBrunchButton");
        Host.Press("magnetaBrunchButton");
        // Holding speed, force and a bought ant together ends the match by loading the Win scene.
        Host.Press("AntBonusButton");
        Host.Wait(0.04f);
        Assert.Equal("Win", Application.loadedLevelName);
        Assert.Equal("0", Text("Score"));
        Assert.True(Shown("yellowBrunch") && Shown("magnetaBrunch") && Shown("cyanBrunch") && Shown("Victory_us"));
        Assert.False(Shown("cyanBrunchR"));

        Host.Press("NewGameButton");
        Host.Wait(0.04f);
        Assert.Single(Clones("Ant"));
        Host.Press("CloseAdsWindow");
        // The red colony gets 150 points without any purchase, and the match must switch to Lose
        // within two seconds.
        ControllerScript.Score2 = 150;
        Assert.True(Until(() => Application.loadedLevelName == "Lose", 2));
        Host.Wait(0.02f);
        // The red score shown afterwards must be below 50.
        Assert.True(int.Parse(Text("EnemyScore")) < 50);
        Assert.True(Shown("yellowBrunchR") && Shown("magnetaBrunchR") && Shown("cyanBrunchR") && Shown("Lose_us"));
        Assert.False(Shown("yellowBrunch"));
    }

    [Fact]
    public void PauseButtonStopsTimeBehindTheExitWindowAndCloseButtonResumes()
    {
        NewGame();
        Host.Wait(0.1f);
        Assert.True(Host.Press("PauseButton"));
        Assert.True(Shown("ExitWindow"));
        Assert.Equal("Do you want to exit?", Text("ExitWindowText"));
        var red = Clones("AntRed")[0];
        var standing = red.transform.position;
        // While paused, the red ant must not move through a full second of waiting.
        Host.Wait(1);
        Assert.Equal(standing, red.transform.position);

        Assert.True(Host.Press("CloseButton"));
        Assert.False(Shown("ExitWindow"));
        Assert.True(Until(() => !red.transform.position.Equals(standing), 1));
        // ExitButton cannot be pressed while the exit window is closed, but it works after pausing
        // again.
        Assert.False(Host.Press("ExitButton"));
        Host.Press("PauseButton");
        Assert.True(Host.Press("ExitButton"));
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void AdOfferPausesTheMatchWatchingGivesFifteenAndClosingGivesNothing()
    {
        NewGame(false);
        Assert.True(Shown("GetCoinsWindow"));
        // Time stands still while the offer is open and returns to 1 once the window is gone,
        // whether the ad was watched or closed.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Press("WatchAdsWindow"));
        Assert.Equal("15", Text("Score"));
        Assert.Single(Clones("Plus15"));
        Host.Wait(0.02f);
        Assert.Null(GameObject.Find("GetCoinsWindow"));
        Assert.Equal(1, Time.timeScale);

        NewGame(false);
        Assert.True(Host.Press("CloseAdsWindow"));
        Host.Wait(0.02f);
        Assert.Null(GameObject.Find("GetCoinsWindow"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("0", Text("Score"));
    }

    [Fact]
    public void RedAntTakesThePairWithTheShortestLoopAndABonusStickFirst()
    {
        var controller = NewGame();
        var red = Clones("AntRed")[0].GetComponent<AntRedScript>();
        // Sticks no red ant has claimed are moved into a row at z = -80, starting at x = -40 in
        // steps of 10. Then a, b and c are placed around the red anthill.
        var free = Tagged("brunch").Where(s => !AntRedScript.AllBrunchInWork.Contains(s)).ToArray();
        for (int i = 0; i < free.Length; i++)
            free[i].transform.position = new Vector3(i * 10 - 40, 0, -80);
        GameObject a = free[0], b = free[1], c = free[2];
        // From home 10, 11 and 13.9 away: the loop through the two nearest is 42, through C and A 31.2.
        a.transform.position = red.AnthillPos + new Vector3(10, 0, 0);
        b.transform.position = red.AnthillPos + new Vector3(-11, 0, 0);
        c.transform.position = red.AnthillPos + new Vector3(12, 0, -7);
        Assert.Equal(new[] { c, a }, red.SelectBrunches());

        // In these calls the second argument 1, 2 and 3 is followed by a speedBrunch, a
        // powerBrunch and an antBrunch stick.
        controller.CreateBrunch(1, 1);
        Assert.Equal(GameObject.FindGameObjectWithTag("speedBrunch"), red.SelectBrunch());
        // A free bonus stick goes with the free plain stick nearest home.
        controller.CreateBrunch(1, 2);
        Assert.Equal(new[] { GameObject.FindGameObjectWithTag("powerBrunch"), b }, red.SelectBrunches());

        // With every plain stick claimed a free bonus stick is still taken, and with nothing free
        // the ant heads home whatever its force.
        AntRedScript.AllBrunchInWork.AddRange(Tagged("brunch"));
        controller.CreateBrunch(1, 3);
        Assert.Equal(new[] { GameObject.FindGameObjectWithTag("antBrunch") }, red.SelectBrunches());
        // For force 1 and for force 2, the ant starts 30 units from home and must come within 1
        // unit of it inside 3 seconds.
        foreach (var power in new[] { 1, 2 })
        {
            ControllerScript.AntRedPower = power;
            red.transform.position = red.AnthillPos + new Vector3(0, 0, -30);
            red.GoToBrunch();
            Assert.True(Until(() => Vector3.Distance(red.transform.position, red.AnthillPos) < 1, 3));
        }
    }

    [Fact]
    public void FullRedAntGoesHomeWhileItClaimsABonusStickWhateverThePlayersForce()
    {
        var controller = NewGame();
        ControllerScript.Score = 50;
        Host.Wait(0.02f);
        Host.Press("magnetaBrunchButton");
        var red = Clones("AntRed")[0];
        // Waits until the red ant carries a stick, shown by a "brunch(Clone)" child.
        Assert.True(Until(() => red.transform.Find("brunch(Clone)") != null, 5));

        controller.CreateBrunch(1, 3);
        var bonus = GameObject.FindGameObjectWithTag("antBrunch");
        bonus.transform.position = new Vector3(-60, 0, -60);
        var script = red.GetComponent<AntRedScript>();
        // The full red ant still claims the bonus, yet SelectDirection sends it home with its
        // load, which shows as Score2 rising within 3 seconds.
        Assert.Equal(bonus, script.SelectBrunch());
        script.SelectDirection();
        var score = ControllerScript.Score2;
        Assert.True(Until(() => ControllerScript.Score2 > score, 3));
    }
}
