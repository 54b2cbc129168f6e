/*
 * Runs a computer-controlled ant that shuttles between sticks and its anthill. It claims sticks in
 * a static list shared by all instances, so two red ants never head for the same stick.
 * SelectDirection runs after each pickup, path end or lost stick, and decides whether to fetch
 * more sticks or go home. GoToBrunch picks one stick, or a pair planned as one trip, and
 * StartNewPath asks the Seeker for a route that Update follows waypoint by waypoint. Touching a
 * stick attaches it to the ant, and touching the anthill hands the load over through DropBrunches,
 * which scores it and releases the claims.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;

public class AntRedScript : MonoBehaviour
{
    /// <summary>
    /// Distance in world units within which a waypoint counts as reached, so the ant moves on to
    /// the next one.
    /// </summary>
    private const float NextWaypointDistance = 1f;
    private Vector3 _targetPosition;
    private Seeker _seeker;
    private Path _path;
    private int _currentWaypoint;
    /// <summary>
    /// Sticks claimed by this ant; each is also in AllBrunchInWork, and both lists are released
    /// together.
    /// </summary>
    private List<GameObject> _brunchInWork = new List<GameObject>();
    /// <summary>
    /// Number of sticks carried as children; compared against AntRedPower to decide whether there
    /// is room for more.
    /// </summary>
    private int _currentBrunches;
    /// <summary>
    /// Second stick of a planned pair, taken by the next GoToBrunch call; null when no pair is
    /// pending.
    /// </summary>
    private GameObject _nextBrunch;
    private object threadLock = new object();

    /// <summary>
    /// Static, so every red ant sees the same claims: SelectBrunch and SelectBrunches skip any
    /// stick listed here.
    /// </summary>
    public static List<GameObject> AllBrunchInWork = new List<GameObject>();
    public GameObject PlusOne;
    public GameObject PlusTen;
    public Vector3 AnthillPos;

    // Use this for initialization
    void Start()
    {
        // The anthill is looked up once by name; its position is the return target and the centre
        // for dropped sticks and score markers.
        AnthillPos = GameObject.Find("redAnthillCenter").transform.position;
    }

    public void GoToBrunch()
    {
        GameObject currentBrunch = null;
        // With power 1 the ant carries one stick per trip, so only a single target is chosen.
        if (ControllerScript.AntRedPower == 1)
        {
            currentBrunch = SelectBrunch();
        }
        else
        {
            if (_nextBrunch == null)
            {
                var brunches = SelectBrunches();
                currentBrunch = brunches.FirstOrDefault();
                // With one element, First and Last are the same stick, so the ant visits it twice
                // in a row.
                _nextBrunch = brunches.LastOrDefault();
            }
            else
            {
                // Second call after a pair was planned: go to the remembered stick and clear it,
                // so the call after that plans afresh.
                currentBrunch = _nextBrunch;
                _nextBrunch = null;
            }
        }

        // With no free stick left the ant heads home, and looks again when it gets there.
        if (currentBrunch == null)
        {
            GoToAntHill();
            return;
        }

        var position = currentBrunch.transform.position;

        StartNewPath(position.x, position.z);
    }

    public void SelectDirection()
    {
        // More sticks are sought while there is room, or whenever a bonus stick is out even with
        // full hands; for example, power 2 with 2 carried and no bonus sends the ant home.
        if (ControllerScript.AntRedPower > _currentBrunches || ControllerScript.BonusBrunchCount != 0)
        {
            if (ControllerScript.BonusBrunchCount != 0)
            {
                var bonusBrunch = GameObject.FindGameObjectWithTag("antBrunch") ??
                                  GameObject.FindGameObjectWithTag("powerBrunch") ??
                                  GameObject.FindGameObjectWithTag("speedBrunch");

                // Full hands and the bonus already claimed by some ant leave nothing to fetch;
                // otherwise, even when full, the ant goes after sticks.
                if (AllBrunchInWork.Contains(bonusBrunch) && ControllerScript.AntRedPower <= _currentBrunches)
                {
                    GoToAntHill();
                    return;
                }
            }

            GoToBrunch();

        }
        else
        {
            GoToAntHill();
        }
    }

    public void GoToAntHill()
    {
        Debug.Log("Идем к муравейнику");

        StartNewPath(AnthillPos.x, AnthillPos.z);
    }

    /// <summary>
    /// Paths are planned on the ground plane at height 0.
    /// </summary>
    private void StartNewPath(float x, float z)
    {
        _targetPosition = new Vector3(x, 0, z);
        _seeker = GetComponent<Seeker>();

        // Clearing the old path stops Update from moving until OnPathComplete delivers the new
        // one.
        _path = null;

        _seeker.StartPath(transform.position, _targetPosition, OnPathComplete);

        // Reset here and again in OnPathComplete, because the Seeker callback may arrive later.
        _currentWaypoint = 0;
    }

    public void OnPathComplete(Path p)
    {
        // A failed search leaves _path null, so the ant stays put until another event picks a new
        // target.
        if (p.error)
            return;

        _path = p;

        _currentWaypoint = 0;
    }
   
    /// <summary>
    /// Returns up to two sticks to collect in one trip and marks them busy. A free bonus stick is
    /// paired with the free plain stick nearest the anthill, when one is left.
    /// </summary>
    public GameObject[] SelectBrunches()
    {
        // Each pass re-reads the scene and filters out claimed sticks; a pass that meets an
        // already claimed choice starts over.
        while (true)
        {
            GameObject bonusBrunch = null;

            if (ControllerScript.BonusBrunchCount != 0)
            {
                bonusBrunch = GameObject.FindGameObjectWithTag("antBrunch") ??
                              GameObject.FindGameObjectWithTag("powerBrunch") ??
                              GameObject.FindGameObjectWithTag("speedBrunch");
            }

            // Free plain sticks are the objects tagged "brunch" that no red ant has claimed.
            var brunches = GameObject.FindGameObjectsWithTag("brunch").Where(b => !AllBrunchInWork.Contains(b)).ToArray();

            if (bonusBrunch != null && !AllBrunchInWork.Contains(bonusBrunch))
            {
                var distances = brunches.Select(b => Vector3.Distance(AnthillPos, b.transform.position)).ToList();

                // With no free plain stick left, the bonus stick goes alone.
                if (brunches.Length == 0)
                {
                    MakeBrunchBusy(bonusBrunch);
                    return new[] { bonusBrunch };
                }

                // The pair is the bonus first, then the free plain stick nearest the anthill.
                var closestBrunch = brunches[distances.IndexOf(distances.Min())];

                if (AllBrunchInWork.Contains(bonusBrunch) || AllBrunchInWork.Contains(closestBrunch))
                    continue;

                MakeBrunchBusy(bonusBrunch);
                MakeBrunchBusy(closestBrunch);

                return new[] { bonusBrunch, closestBrunch };
            }
            else
            {
                // With fewer than three free sticks no route comparison is made.
                if (brunches.Count() < 3)
                {
                    foreach (var brunch in brunches)
                        MakeBrunchBusy(brunch);
                    return brunches;
                }

                // Free sticks are sorted by distance from the anthill, and only the three nearest
                // are compared.
                var byDistance =
                    brunches.ToDictionary(b => b, b => Vector3.Distance(AnthillPos, b.transform.position))
                        .OrderBy(d => d.Value)
                        .ToList();

                var brunch1 = byDistance[0];
                var brunch2 = byDistance[1];
                var brunch3 = byDistance[2];

                var dist1to2 = Vector3.Distance(brunch1.Key.transform.position, brunch2.Key.transform.position);
                var dist2to3 = Vector3.Distance(brunch2.Key.transform.position, brunch3.Key.transform.position);
                var dist3to1 = Vector3.Distance(brunch3.Key.transform.position, brunch1.Key.transform.position);

                // Each route is anthill → stick → stick → anthill, so it is two anthill distances
                // plus the gap between the sticks. Example: distances 3, 4 and 10 with gaps 2
                // (1–2), 8 (2–3) and 9 (3–1) give routes 9, 22 and 22, so the two nearest sticks
                // are chosen.
                var route1 = brunch1.Value + dist1to2 + brunch2.Value;
                var route2 = brunch2.Value + dist2to3 + brunch3.Value;
                var route3 = brunch3.Value + dist3to1 + brunch1.Value;

                GameObject[] result;

                // Ties go to the earlier route in the order route1, route2, route3.
                if (route1 <= route2 && route1 <= route3)
                {
                    result = new[] { brunch1.Key, brunch2.Key };
                }
                else if (route2 <= route3 && route2 <= route1)
                {
                    result = new[] { brunch2.Key, brunch3.Key };
                }
                else
                {
                    result = new[] { brunch3.Key, brunch1.Key };
                }

                if (AllBrunchInWork.Contains(result[0]) || AllBrunchInWork.Contains(result[1]))
                    continue;

                // Claims both sticks in both lists, the same as calling MakeBrunchBusy twice.
                AllBrunchInWork.AddRange(result);
                _brunchInWork.AddRange(result);
                return result;
            }
        }
    }

    /// <summary>
    /// Single-stick version: a free bonus stick comes first, otherwise the free plain stick nearest
    /// the anthill. Null when no free stick remains.
    /// </summary>
    public GameObject SelectBrunch()
    {
        while (true)
        {
            // A free bonus stick wins regardless of distance.
            if (ControllerScript.BonusBrunchCount != 0)
            {
                var bonusBrunch = GameObject.FindGameObjectWithTag("antBrunch") ??
                              GameObject.FindGameObjectWithTag("powerBrunch") ??
                              GameObject.FindGameObjectWithTag("speedBrunch");

                if (bonusBrunch != null && !AllBrunchInWork.Contains(bonusBrunch))
                {
                    MakeBrunchBusy(bonusBrunch);
                    return bonusBrunch;
                }
            }

            var brunches = GameObject.FindGameObjectsWithTag("brunch").Where(b => !AllBrunchInWork.Contains(b)).ToArray();
            var distances = brunches.Select(b => Vector3.Distance(AnthillPos, b.transform.position)).ToList();

            // Null tells GoToBrunch to send the ant home.
            if (brunches.Length == 0)
                return null;

            var brunch = brunches[distances.IndexOf(distances.Min())];

            if (AllBrunchInWork.Contains(brunch))
                continue;

            MakeBrunchBusy(brunch);
            return brunch;
        }
    }

    /// <summary>
    /// Records a claim in the shared list and in this ant's own list.
    /// </summary>
    private void MakeBrunchBusy(GameObject brunch)
    {      
        AllBrunchInWork.Add(brunch);
        _brunchInWork.Add(brunch);
    }

    // Update is called once per frame
    public void Update()
    {
        // Detects a claimed stick taken by another ant: its tag ends in "Taked" but its parent is
        // not this ant.
        if (_brunchInWork != null && _brunchInWork.Count != 0)
        {
            if (_brunchInWork.Count(b => b.tag.EndsWith("Taked")) != 0)
            {
                var takedBrunches = _brunchInWork.Where(b => b.tag.EndsWith("Taked")).ToList();

                foreach (var brunch in takedBrunches)
                {
                    if (brunch.transform.parent != gameObject.transform)
                    {
                        // Every claim is released and the pending pair forgotten, then a fresh
                        // choice is made and the rest of the frame is skipped.
                        foreach (var item in _brunchInWork)
                        {
                            AllBrunchInWork.Remove(item);
                        }

                        _brunchInWork = new List<GameObject>();
                        _nextBrunch = null;
                        SelectDirection();
                        return;
                    }
                }
            }
        }

        if (_path == null)
        {
            //We have no path to move after yet
            return;
        }

        // The waypoint height is ignored, so the ant stays at y 0.
        var nextPosition = new Vector3(_path.vectorPath[_currentWaypoint].x, 0, _path.vectorPath[_currentWaypoint].z);

        // Lerp covers a fraction 50·deltaTime·AntRedSpeed of the remaining gap each frame; for
        // example 50·0.02·0.5 = 0.5 moves halfway, and any value of 1 or more snaps to the
        // waypoint.
        transform.position = Vector3.Lerp(transform.position,
            new Vector3(nextPosition.x, 0, nextPosition.z), 50*Time.deltaTime*ControllerScript.AntRedSpeed);

        if (Vector3.Distance(transform.position, _path.vectorPath[_currentWaypoint]) < NextWaypointDistance)
        {
            if (_currentWaypoint < _path.vectorPath.Count - 1)
            {
                _currentWaypoint++;
                gameObject.transform.LookAt(_path.vectorPath[_currentWaypoint]);
                gameObject.GetComponent<Animation>().CrossFade("run", 0.2f);
            }
            else
            {
                // At the last waypoint the path is dropped and SelectDirection chooses the next
                // target.
                _path = null;
                SelectDirection();
            }
        }
    }

    void DropBrunches()
    {
        lock (threadLock)
        {
            _nextBrunch = null;

            foreach (var item in _brunchInWork)
            {
                AllBrunchInWork.Remove(item);
            }

            _brunchInWork = new List<GameObject>();

            // Each pass takes one carried child named "brunch(Clone)", scores it, unparents it and
            // decrements the count, so the loop ends when the load is handed over.
            while (_currentBrunches > 0)
            {
                var currentBrunch = gameObject.transform.FindChild("brunch(Clone)");

                // A bonus stick gives 10 points plus its upgrade; a plain stick gives 1.
                if (currentBrunch.tag == "speedBrunchTaked" || currentBrunch.tag == "powerBrunchTaked" || currentBrunch.tag == "antBrunchTaked")
                {
                    ControllerScript.Score2 += 10;

                    StartCoroutine(ShowPlus(false));

                    if (currentBrunch.tag == "speedBrunchTaked")
                    {
                        ControllerScript.IncreaseRedAntSpeed();
                    }
                    if (currentBrunch.tag == "powerBrunchTaked")
                    {
                        ControllerScript.IncreaseRedAntPower();
                    }
                    if (currentBrunch.tag == "antBrunchTaked")
                    {
                        ControllerScript.IncreaseRedAntsCount();
                    }
                }
                else
                {
                    Interlocked.Increment(ref ControllerScript.Score2);
                    StartCoroutine(ShowPlus(true));
                }

                // BrunchScript counts down in one-second waits, so the stick is removed about five
                // seconds later.
                currentBrunch.GetComponent<BrunchScript>().StartDestroying(5);
                currentBrunch.transform.parent = null;
                Interlocked.Decrement(ref _currentBrunches);
                // The stick falls from height 200 near the anthill; integer Random.Range excludes
                // its maximum, so the offsets run from -10 to 9.
                currentBrunch.transform.position = new Vector3(AnthillPos.x + UnityEngine.Random.Range(-10, 10), 200,
                    AnthillPos.z + UnityEngine.Random.Range(-10, 10));
                // The new tag takes the stick out of every "brunch" search and out of the "Taked"
                // check in Update.
                currentBrunch.tag = "brunchDroped";
                Destroy(currentBrunch.GetComponent<Rigidbody>());

                GameObject.Find("EnemyScore").GetComponent<Text>().text = ControllerScript.Score2.ToString();

                // The field is restocked with one new stick whenever fewer than 10 plain sticks
                // remain.
                if (GameObject.FindGameObjectsWithTag("brunch").Length < 10)
                {
                    GameObject.Find("GameController").GetComponent<ControllerScript>().CreateBrunch(1,0);                    
                }
            }
        }
    }

    /// <summary>
    /// Вывод на экран +1 или +10
    /// </summary>
    public System.Collections.IEnumerator ShowPlus(bool scoreOne)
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
        // The marker appears at height 250 within 20 units of the anthill on x and z.
        go.transform.position = new Vector3(AnthillPos.x + UnityEngine.Random.Range(-20f, 20f), 250, AnthillPos.z + UnityEngine.Random.Range(-20f, 20f));

        int step = 0;

        // 25 steps of two fixed updates each, with every step shifting the marker by (2, 0, 4), so
        // it drifts (50, 0, 100) in all before it is destroyed.
        while (step < 25)
        {
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            go.transform.position = new Vector3(go.transform.position.x + 2f, go.transform.position.y, go.transform.position.z + 4f);

            step++;
        }

        Destroy(go);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only free plain and bonus sticks react; carried sticks have a "Taked" tag and are
        // ignored.
        if (collision.collider.tag == "brunch" || collision.collider.tag == "speedBrunch" || collision.collider.tag == "powerBrunch" || collision.collider.tag == "antBrunch")
        {
            // A plain stick is skipped when the ant is full, but a bonus stick is taken anyway, so
            // the count can exceed the power.
            if (collision.collider.tag == "brunch" && _currentBrunches >= ControllerScript.AntRedPower)
            { return; }

            if (collision.collider.tag == "speedBrunch" || collision.collider.tag == "powerBrunch" || collision.collider.tag == "antBrunch")
            {
                // Zeroing the shared count stops every ant from looking for bonus sticks.
                ControllerScript.BonusBrunchCount = 0;
            }

            Interlocked.Increment(ref _currentBrunches);

            // With no Rigidbody or collider and parented to the ant, the stick rides along without
            // colliding again.
            Destroy(collision.collider.GetComponent<Rigidbody>());
            Destroy(collision.collider.GetComponent<CapsuleCollider>());
            collision.collider.transform.position = gameObject.transform.FindChild("ant").transform.FindChild("Root").position;
            collision.collider.transform.parent = gameObject.transform;
            collision.collider.tag = collision.collider.tag + "Taked";

            SelectDirection();
        }

        // The count is checked after any pickup in this same call, so an empty-handed touch does
        // nothing.
        if (_currentBrunches != 0 && collision.collider.name == "anthillred")
        {
            DropBrunches();
        }
    }
}
