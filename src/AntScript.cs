/*
 * Moves the player's ant along Seeker paths to targets given through StartMoving, picks up sticks
 * it bumps into and delivers them to the anthill for score and upgrades. When the load reaches
 * AntPower and no bonus stick is out, Update or the pickup starts the trip home. While the trip is
 * under way, isGoToAnthill makes StartMoving ignore new targets. The anthill collision clears that
 * flag after DropBrunches. The ant claims no sticks, and at the end of a path it idles instead of
 * choosing a target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using UnityEngine.UI;

public class AntScript : MonoBehaviour
{
    private const float NextWaypointDistance = 1f;
    private Vector3 _targetPosition;
    private Seeker _seeker;
    private Path _path;
    private int _currentWaypoint;
    private int _currentBrunches;

    /// <summary>
    /// True while returning home; the anthill collision clears it after a drop.
    /// </summary>
    public bool isGoToAnthill;
    public GameObject PlusOne;
    public GameObject PlusTen;
    public Vector3 AnthillPos;
    // Use this for initialization
    void Start()
    {
        AnthillPos = GameObject.Find("anthillcenter").transform.position;
    }

    public void StartMoving(Vector3 targetPosition)
    {
        // Targets requested while heading home are dropped.
        if(this.isGoToAnthill)
        { return; }

        _targetPosition = targetPosition;
        _seeker = GetComponent<Seeker>();

        _path = null;

        _seeker.StartPath(transform.position, _targetPosition, OnPathComplete);

        _currentWaypoint = 0;
    }

    public void OnPathComplete(Path p)
    {
        if (p.error)
            return;

        _path = p;

        _currentWaypoint = 0;
    }

    // Update is called once per frame
    public void Update()
   {
        // Full load with no bonus out sends the ant home; the isGoToAnthill check makes this start
        // the path once instead of every frame.
        if(_currentBrunches >= ControllerScript.AntPower && ControllerScript.BonusBrunchCount == 0 && !isGoToAnthill)
        {
            GoToAntHill();
            return;
        }

        if (_path == null)
            return;
            

        var nextPositon = new Vector3(_path.vectorPath[_currentWaypoint].x, 0, _path.vectorPath[_currentWaypoint].z);
            
        // Lerp covers a fraction 50·deltaTime·AntSpeed of the remaining gap each frame, and snaps
        // to the waypoint at 1 or more.
        transform.position = Vector3.Lerp(transform.position,
            new Vector3(nextPositon.x, 0, nextPositon.z), 50*Time.deltaTime*ControllerScript.AntSpeed);

        if (Vector3.Distance(transform.position, _path.vectorPath[_currentWaypoint]) <NextWaypointDistance)
        {
            if (_currentWaypoint < _path.vectorPath.Count - 1)
            {
                _currentWaypoint++;
                gameObject.transform.LookAt(_path.vectorPath[_currentWaypoint]);
                gameObject.GetComponent<Animation>().CrossFade("run", 0.2f);
            }
            else
            {
                // At the end of a path the ant idles until StartMoving gives a new target.
                gameObject.GetComponent<Animation>().CrossFade("idle1", 0.2f);
                _path = null;                 
            }
        }            
    }

    /// <summary>
    /// Shows the named button's image and its "&lt;name&gt;Text" label, but leaves the button
    /// non-interactable.
    /// </summary>
    void EnableButton(string name)
    {
        GameObject.Find(name).GetComponent<Image>().enabled = true;
        GameObject.Find(name + "Text").GetComponent<Text>().enabled = true;
        GameObject.Find(name).GetComponent<Button>().interactable = false;
    }

    void DropBrunches()
    {
        // Each pass hands over one carried child named "brunch(Clone)" and decrements the count.
        while (_currentBrunches > 0)
        {
            var currentBrunch = gameObject.transform.FindChild("brunch(Clone)");

            if (currentBrunch.tag == "speedBrunchTaked" || currentBrunch.tag == "powerBrunchTaked" || currentBrunch.tag == "antBrunchTaked")
            {
                ControllerScript.Score += 10;

                StartCoroutine(ShowPlus(false));

                GameObject.Find("CoinAudio").GetComponent<AudioSource>().Play();

                if (currentBrunch.tag == "speedBrunchTaked")
                {
                    EnableButton("yellowBrunchButton");
                    // Speed gains 0.2 only while below 0.4, so for example 0.1 → 0.3 → 0.5 and
                    // then no more.
                    if (ControllerScript.AntSpeed < 0.4f)
                        ControllerScript.AntSpeed += 0.2f;
                    ControllerScript.BonusBrunchCount = 0;
                    ControllerScript.bonus1 = true;
                }
                if (currentBrunch.tag == "powerBrunchTaked")
                {
                    EnableButton("magnetaBrunchButton");
                    // Power rises by one only while below 2, and a second ant is created only
                    // while AntsCount is below 2.
                    if (ControllerScript.AntPower < 2)
                        ControllerScript.AntPower++;
                    ControllerScript.BonusBrunchCount = 0;
                    ControllerScript.bonus2 = true;
                }
                if (currentBrunch.tag == "antBrunchTaked")
                {
                    EnableButton("cyanBrunchButton");
                    if (ControllerScript.AntsCount < 2)
                        GameObject.Find("GameController").GetComponent<ControllerScript>().CreateAnt();
                    ControllerScript.BonusBrunchCount = 0;
                    ControllerScript.bonus3 = true;
                }
            }
            else
            {
                ControllerScript.Score++;
                StartCoroutine(ShowPlus(true));
            }

            GameObject.Find("CoinAudio").GetComponent<AudioSource>().Play();
            currentBrunch.GetComponent<BrunchScript>().StartDestroying(5);
            currentBrunch.transform.parent = null;
            // Dropped from height 200 near the anthill, with integer offsets from -10 to 9.
            currentBrunch.transform.position = new Vector3(AnthillPos.x + UnityEngine.Random.Range(-10, 10), 200,
                AnthillPos.z + UnityEngine.Random.Range(-10, 10));
            currentBrunch.tag = "brunchDroped";
            Destroy(currentBrunch.GetComponent<Rigidbody>());

            GameObject.Find("Score").GetComponent<Text>().text = ControllerScript.Score.ToString();

            Debug.Log("Счет увеличен");

            // The field is restocked with one new stick whenever fewer than 10 plain sticks
            // remain.
            if (GameObject.FindGameObjectsWithTag("brunch").Length < 10)
            {
                GameObject.Find("GameController").GetComponent<ControllerScript>().CreateBrunch(1,0);                
            }
            _currentBrunches--;
            Debug.Log("Положили палочку");
        }        
    }

    /// <summary>
    /// Вывод на экран +1 или +10
    /// </summary>
    public IEnumerator ShowPlus(bool scoreOne)
    {
        GameObject go = null;
        if (scoreOne)
        {
            go = UnityEngine.Object.Instantiate(PlusOne);
        }
        else
        {
            go = UnityEngine.Object.Instantiate(PlusTen);
        }
        UnityEngine.Random.seed = System.DateTime.Now.Millisecond;
        go.transform.position = new Vector3(AnthillPos.x + UnityEngine.Random.Range(-20f, 20f), 250, AnthillPos.z + UnityEngine.Random.Range(-20f, 20f));
        
        int step = 0;

        while (step < 25)
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            // Drifts (-2, 0, 4) per step, the mirror of the red ant's marker, for (-50, 0, 100)
            // over 25 steps.
            go.transform.position = new Vector3(go.transform.position.x - 2f, go.transform.position.y, go.transform.position.z + 4f);
            
            step++;
        }

        Destroy(go);
    }

    public void GoToAntHill()
    {        
        _path = null;

        _targetPosition = new Vector3(AnthillPos.x, 0, AnthillPos.z);
        _seeker = GetComponent<Seeker>();
        _seeker.StartPath(transform.position, _targetPosition, OnPathComplete);
        _currentWaypoint = 0;
        // Set after the path request, so StartMoving ignores new targets until the anthill is
        // reached.
        this.isGoToAnthill = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "brunch" || collision.collider.tag == "speedBrunch" || collision.collider.tag == "powerBrunch" || collision.collider.tag == "antBrunch")
        {
            // A plain stick is skipped when the ant is full; a bonus stick is always taken.
            if (collision.collider.tag == "brunch" && _currentBrunches >= ControllerScript.AntPower)
            { return; }

            if (collision.collider.tag == "speedBrunch" || collision.collider.tag == "powerBrunch" || collision.collider.tag == "antBrunch")
            {
                ControllerScript.BonusBrunchCount = 0;
            }

            Destroy(collision.collider.GetComponent<Rigidbody>());
            Destroy(collision.collider.GetComponent<CapsuleCollider>());
            collision.collider.transform.position = gameObject.transform.FindChild("ant").transform.FindChild("Root").position;
            collision.collider.transform.parent = gameObject.transform;
            collision.collider.tag = collision.collider.tag + "Taked";
            _currentBrunches++;

            // Within 45 units of the anthill no new path is started here, and the load condition
            // in Update is then checked each frame.
            if (_currentBrunches >= ControllerScript.AntPower && ControllerScript.BonusBrunchCount == 0)
            {
                if (Vector3.Distance(AnthillPos,transform.position) < 45)
                {                    
                    return;
                }

                GoToAntHill();
                return;
            }
        }

        if (collision.collider.name == "anthill")
        {
            // An empty-handed touch leaves isGoToAnthill and the path unchanged.
            if (_currentBrunches == 0)
                return;


            DropBrunches();
            // After the drop the flag is cleared and the path dropped, so the ant idles until
            // StartMoving is called again.
            isGoToAnthill = false;
            _path = null;
            _currentWaypoint = 0;
            gameObject.GetComponent<Animation>().CrossFade("idle1", 0.2f);
        }
    }
}
