/*
 * Plays the on-screen animation of one battle unit as it enters, stands, and gets hit. Move and
 * Stand set the unit's position, start its trail animators and put the body animator in its "move"
 * state. EnemyHit is the longest sequence. It picks a random hit point, then uses the enemy
 * weapon's id to choose an impact: a flying shell, a beam or wave, a melee soldier loaded from the
 * enemy's Mold, or a ramming ship. It then ends either with an explosion and the unit being
 * deactivated, or with the trails shown again. Callers that yield on these coroutines resume only
 * after every wait inside them has elapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports a soldier count of one. Awake uses lastFire and commonAnim directly, so both must be
/// assigned in the inspector before the object wakes.
/// </summary>
public class FightUnit76 : MonoBehaviour, IFightUnit
{
    /// <summary>
    /// Anchor points for every impact effect in EnemyHit and the death effects; one is chosen at
    /// random each time, so the array needs at least one entry, because Random.Range(0, 0) returns
    /// 0 and indexing an empty array throws.
    /// </summary>
    public Transform[] hitPoints;
    /// <summary>
    /// Trail animators that Move and Stand put in their "lastFire" state; EnemyHit deactivates
    /// their GameObjects at its start and reactivates them only when the unit survives.
    /// </summary>
    public Animator[] lastFire;
    /// <summary>
    /// Body animator; the states played on it are "move", "hit" and "dead".
    /// </summary>
    public Animator commonAnim;
    /// <summary>
    /// Stored by SetTroop; its Faction is what recolours the body.
    /// </summary>
    private Troop troop;
    /// <summary>
    /// Must carry a SwapColor component, which SetTroop fetches to apply the faction colour.
    /// </summary>
    public SpriteRenderer body;

    /// <summary>
    /// Six units to the right of standPoint at the same height, so Move slides the unit 6 units
    /// left in 1 second.
    /// </summary>
    private Vector3 beginPoint = new Vector3(6f, -0.1f, 0);
    private Vector3 standPoint = new Vector3(0f, -0.1f, 0);

    private void Awake()
    {
        // Enables each Animator component at startup so the later Play calls in Move, Stand and
        // EnemyHit drive the trails and body.
        foreach (var anim in lastFire)
        {
            anim.enabled = true;
        }

        commonAnim.enabled = true;
    }


    /// <summary>
    /// Entrance sequence; the caller resumes after the 1-second wait that matches the length of the
    /// slide.
    /// </summary>
    public IEnumerator Move()
    {
        foreach (var a in lastFire)
        {
            a.Play("lastFire");
        }

        // Resetting to beginPoint before the slide makes every call start from the same place,
        // even when the unit was left elsewhere.
        transform.localPosition = beginPoint;
        commonAnim.Play("move");
        // MoveToLocal is given a 1-second duration, and the wait below uses the same length, so a
        // yielding caller resumes when the slide is over.
        transform.MoveToLocal(standPoint, 1, EasingEquations.Linear);
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Gives the same visual state as Move but places the unit at standPoint at once; yielding 0
    /// finishes after one frame.
    /// </summary>
    public IEnumerator Stand()
    {
        foreach (var a in lastFire)
        {
            a.Play("lastFire");
        }

        commonAnim.Play("move");
        transform.localPosition = standPoint;
        yield return 0;
    }


    /// <summary>
    /// Finishes after one frame; this unit plays no attack sequence of its own.
    /// </summary>
    public IEnumerator Attack(int weaponOrder)
    {
        yield return 0;
    }

    /// <summary>
    /// Reaction to one incoming attack. enemy supplies the Faction and unit.Mold used for melee
    /// visuals, enemyWeapon.id picks the branch, and dead picks the ending. A yielding caller waits
    /// through the branch's waits plus, when dead, the 1.5 seconds before deactivation.
    /// </summary>
    public IEnumerator EnemyHit(Troop enemy, UnitWeapon enemyWeapon, bool dead, bool shield, bool dodge)
    {
        // Hides the trails while the hit plays; only the survive branch at the end shows them
        // again, so a dead unit keeps them hidden.
        foreach (var anim in lastFire)
        {
            anim.gameObject.SetActive(false);
        }

        commonAnim.Play("move");
        // The int overload of Random.Range excludes its upper bound; with 3 hit points the index
        // is 0, 1 or 2, and every effect in this call attaches to that same point.
        Transform hitPoint = hitPoints[UnityEngine.Random.Range(0, hitPoints.Length)];
        int faction = enemy.Faction;
        // There is no default section. An id not listed here skips straight to the dead or survive
        // ending, with no impact visual and with the body left in "move".
        switch (enemyWeapon.id)
        {
            // Beam hit: the beam appears on the hit point at once, and the whole branch takes 0.1
            // + 0.3 = 0.4 seconds.
            case 1:
                GameObject beamS;
                beamS = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/beamHit"));
                // Passing false to SetParent keeps the prefab's local values, so the scale and
                // position set afterwards are relative to the hit point.
                beamS.transform.SetParent(hitPoint, false);
                beamS.transform.localScale = new Vector3(1f, 1f, 1);
                beamS.GetComponent<Animator>().Play("hit");
                SoundController.Instance.PlaySound("Effect/Fight/spear");
                // Started without being yielded on, so the explosion runs alongside the rest of
                // the branch.
                StartCoroutine(HitEffect(hitPoint));
                yield return new WaitForSeconds(0.1f);
                // Handed to SelfDestroy 0.1 seconds after it appears, with a 1-second delay, so
                // the beam is still on screen after this branch ends.
                StartCoroutine(FightController.SelfDestroy(beamS, 1f));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                commonAnim.Play("move");
                break;
            // Shell flight: the shell is mirrored on x and flies from x = -10 toward the hit
            // point; impact lands after 0.5 seconds, and the branch takes 0.8 seconds in all.
            case 6:
                var canoonShell = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/canoonShell"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                canoonShell.transform.SetParent(hitPoint, false);
                canoonShell.transform.localScale = new Vector3(-1f, 1f, 1);
                // Both ends of the flight share one random y, so the path is level. For example,
                // dest -1.1 and y 0.05 give a flight from (-10, 0.05) to (-1.1, 0.05): 8.9 units
                // in 0.5 seconds.
                var canoonShellDestPoint = UnityEngine.Random.Range(-1.2f, -1f);
                var canoonShellHitY = UnityEngine.Random.Range(-0.1f, 0.1f);
                canoonShell.transform.localPosition = new Vector3(-10f, canoonShellHitY, 0);
                canoonShell.transform.MoveToLocal(new Vector3(canoonShellDestPoint, canoonShellHitY, 0),
                    0.5f, EasingEquations.Linear);
                // The wait equals the flight time, so the impact effect starts and the shell is
                // destroyed just as it arrives.
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(HitEffect(hitPoint));
                Destroy(canoonShell);
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                commonAnim.Play("move");
                break;
            // Missile: same timing as the shell, but it stops nearer the hit point (x between -0.6
            // and -0.4) and plays its "fly" state while in the air.
            case 7:
                var missleHit = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/missleHit"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                missleHit.transform.SetParent(hitPoint, false);
                missleHit.transform.localScale = new Vector3(-1f, 1f, 1);
                var missleHitDestPoint = UnityEngine.Random.Range(-0.6f, -0.4f);
                var missleHitHitY = UnityEngine.Random.Range(-0.1f, 0.1f);
                missleHit.transform.localPosition = new Vector3(-10f, missleHitHitY, 0);
                missleHit.GetComponent<Animator>().Play("fly");
                missleHit.transform.MoveToLocal(new Vector3(missleHitDestPoint, missleHitHitY, 0),
                    0.5f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(HitEffect(hitPoint));
                Destroy(missleHit);
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                commonAnim.Play("move");
                break;
            // Same path, stop range and timing as the shell in case 6, using the fortShell prefab.
            case 8:
                var fortHit = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/fortShell"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                fortHit.transform.SetParent(hitPoint, false);
                fortHit.transform.localScale = new Vector3(-1f, 1f, 1);
                var fortHitDestPoint = UnityEngine.Random.Range(-1.2f, -1f);
                var fortHitHitY = UnityEngine.Random.Range(-0.1f, 0.1f);
                fortHit.transform.localPosition = new Vector3(-10f, fortHitHitY, 0);
                fortHit.transform.MoveToLocal(new Vector3(fortHitDestPoint, fortHitHitY, 0),
                    0.5f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(HitEffect(hitPoint));
                Destroy(fortHit);
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                commonAnim.Play("move");
                break;
            // Same path, stop range and timing as the shell in case 6, using the railgunShell
            // prefab.
            case 9:
                var railgunShell = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/railgunShell"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                railgunShell.transform.SetParent(hitPoint, false);
                railgunShell.transform.localScale = new Vector3(-1f, 1f, 1);
                var railgunShellDestPoint = UnityEngine.Random.Range(-1.2f, -1f);
                var railgunShellHitY = UnityEngine.Random.Range(-0.1f, 0.1f);
                railgunShell.transform.localPosition = new Vector3(-10f, railgunShellHitY, 0);
                railgunShell.transform.MoveToLocal(new Vector3(railgunShellDestPoint, railgunShellHitY, 0),
                    0.5f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(HitEffect(hitPoint));
                Destroy(railgunShell);
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                commonAnim.Play("move");
                break;
            // Same structure and 0.4-second timing as the beam in case 1, using the wave prefab
            // and sound.
            case 10:
                var waveS = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/waveHit"));
                waveS.transform.SetParent(hitPoint, false);
                waveS.transform.localScale = new Vector3(1f, 1f, 1);
                waveS.GetComponent<Animator>().Play("hit");
                SoundController.Instance.PlaySound("Effect/Fight/wave");
                StartCoroutine(HitEffect(hitPoint));
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(FightController.SelfDestroy(waveS, 1f));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                commonAnim.Play("move");
                break;
            // Melee charge. The soldier prefab path ends with the enemy's Mold, so Mold 4 gives
            // ".../CloseSoldiers/unit4". A Mold with no matching prefab makes Resources.Load
            // return null, and Instantiate then throws.
            case 11:
                var unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                           enemy.unit.Mold;
                var close1Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close1Unit.transform.SetParent(hitPoint, false);
                close1Unit.transform.localScale = new Vector3(-1, 1, 1);
                // Colours the charging soldier with the attacker's faction, read from enemy before
                // the switch.
                close1Unit.GetComponent<SwapColor>().Show(faction);

                float closeDestX = UnityEngine.Random.Range(-0.5f, -0.3f);
                float closeHitY = 0;
                close1Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                // The prefab's first child must hold an Animator that has "assault" and "attack"
                // states; both the approach and the retreat play "assault".
                close1Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close1Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                // Timeline for this branch: 0.8 s approach, 0.4 s swing, impact, then 0.3 s and
                // 0.1 s before the retreat starts. That makes 1.6 s before EnemyHit moves on.
                yield return new WaitForSeconds(0.8f);
                close1Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/bigBlade");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                // On a killing blow the body stays in "hit" here, and the ending after the switch
                // plays "dead".
                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);
                // Positive x scale turns the soldier around so it faces away from the hit point
                // while it runs back to x = -7.
                close1Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close1Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close1Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                // The 0.8-second destroy delay matches the retreat length. EnemyHit does not wait
                // for it, so the dead or survive ending starts while the soldier is still running
                // back.
                StartCoroutine(FightController.SelfDestroy(close1Unit, 0.8f));
                break;
            case 12:
                // unitPath, closeDestX and closeHitY were declared in case 11; all sections of a
                // C# switch share one scope, so later cases assign to them instead of declaring
                // them again.
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close2Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close2Unit.transform.SetParent(hitPoint, false);
                close2Unit.transform.localScale = new Vector3(-1, 1, 1);
                close2Unit.GetComponent<SwapColor>().Show(faction);


                // Differs from case 11 in its stop range (-0.6 to -0.45), its "blade" sound, and
                // its split of 0.3 s swing and 0.4 s after impact; the total is still 1.6 s.
                closeDestX = UnityEngine.Random.Range(-0.6f, -0.45f);
                closeHitY = 0;
                close2Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close2Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close2Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close2Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.4f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);
                close2Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close2Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close2Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close2Unit, 0.8f));
                break;
            // Stops between -0.7 and -0.5 with the same 0.4/0.3 split as case 11, but uses the
            // "blade" sound.
            case 13:
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close3Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close3Unit.transform.SetParent(hitPoint, false);
                close3Unit.transform.localScale = new Vector3(-1, 1, 1);
                close3Unit.GetComponent<SwapColor>().Show(faction);

                closeDestX = UnityEngine.Random.Range(-0.7f, -0.5f);
                closeHitY = 0;
                close3Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close3Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close3Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close3Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }


                yield return new WaitForSeconds(0.1f);
                close3Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close3Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close3Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close3Unit, 0.8f));
                break;
            // Stops between -0.65 and -0.5 with the 0.4/0.3 split and the "blade" sound.
            case 14:
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close4Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close4Unit.transform.SetParent(hitPoint, false);
                close4Unit.transform.localScale = new Vector3(-1, 1, 1);
                close4Unit.GetComponent<SwapColor>().Show(faction);

                closeDestX = UnityEngine.Random.Range(-0.65f, -0.5f);
                closeHitY = 0;
                close4Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close4Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close4Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close4Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }


                yield return new WaitForSeconds(0.1f);
                close4Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close4Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close4Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close4Unit, 0.8f));
                break;
            // Stops farther from the hit point, between -1.3 and -1.0, with a 0.3 s swing and 0.4
            // s after impact.
            case 15:
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close5Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close5Unit.transform.SetParent(hitPoint, false);
                close5Unit.transform.localScale = new Vector3(-1, 1, 1);
                close5Unit.GetComponent<SwapColor>().Show(faction);
                closeDestX = UnityEngine.Random.Range(-1.3f, -1f);
                closeHitY = 0;
                close5Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close5Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close5Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close5Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.4f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }


                yield return new WaitForSeconds(0.1f);
                close5Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close5Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close5Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close5Unit, 0.8f));
                break;
            // Stops between -0.8 and -0.6 with a 0.3 s swing and 0.4 s after impact.
            case 16:
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close6Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close6Unit.transform.SetParent(hitPoint, false);
                close6Unit.transform.localScale = new Vector3(-1, 1, 1);
                close6Unit.GetComponent<SwapColor>().Show(faction);


                closeDestX = UnityEngine.Random.Range(-0.8f, -0.6f);
                closeHitY = 0;
                close6Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close6Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close6Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close6Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.4f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);
                close6Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close6Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close6Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close6Unit, 0.8f));
                break;
            // Larger attacker: 1.5× scale, lowered to y = -0.2, stopping between -1.5 and -1.3,
            // using the big explosion, with 0.4 s on each side of impact; the branch takes 1.7 s.
            case 17:
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close7Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close7Unit.transform.SetParent(hitPoint, false);
                close7Unit.transform.localScale = new Vector3(-1.5f, 1.5f, 1);
                close7Unit.GetComponent<SwapColor>().Show(faction);

                closeDestX = UnityEngine.Random.Range(-1.5f, -1.3f);
                closeHitY = -0.2f;
                close7Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close7Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close7Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close7Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/fist");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.4f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);
                // The flip keeps the 1.5 magnitude, so the soldier turns around without shrinking
                // on the way back.
                close7Unit.transform.localScale = new Vector3(1.5f, 1.5f, 1);
                close7Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close7Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close7Unit, 0.8f));
                break;
            // Stops between -0.6 and -0.4, with the big explosion and its own attack sound.
            case 18:
                unitPath = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" +
                       enemy.unit.Mold;
                var close8Unit = (GameObject) Instantiate(Resources.Load(unitPath));
                close8Unit.transform.SetParent(hitPoint, false);
                close8Unit.transform.localScale = new Vector3(-1, 1, 1);
                close8Unit.GetComponent<SwapColor>().Show(faction);
                closeDestX = UnityEngine.Random.Range(-0.6f, -0.4f);
                closeHitY = 0;
                close8Unit.transform.localPosition = new Vector3(-7f, closeHitY, -0.01f);
                close8Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close8Unit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                close8Unit.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/shipKiller");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.4f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);
                close8Unit.transform.localScale = new Vector3(1f, 1f, 1);
                close8Unit.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                close8Unit.transform.MoveToLocal(new Vector3(-7f, closeHitY, -0.01f), 0.8f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(close8Unit, 0.8f));
                break;
            // Ramming ship. A whole fight unit prefab chosen by the enemy's Mold is spawned at 2×
            // size, mirrored on x. It must carry a component implementing IFightUnit, because
            // SetTroop is called on the result of GetComponent without a check.
            case 19:
                unitPath = "Prefabs/Battle/Fight/fightUnit" + enemy.unit.Mold;
                var fightUnit = (GameObject) Instantiate(Resources.Load(unitPath));
                fightUnit.transform.SetParent(hitPoint, false);
                fightUnit.transform.localScale = new Vector3(-2, 2, 1);
                fightUnit.GetComponent<IFightUnit>()
                    .SetTroop(enemy);
                closeDestX = UnityEngine.Random.Range(-1.6f, -1.4f);
                closeHitY = .25f;
                // The ship starts at x = -20; with a stop at -1.5 it covers 18.5 units in 0.8
                // seconds.
                fightUnit.transform.localPosition = new Vector3(-20f, closeHitY, -0.01f);
                fightUnit.transform.GetChild(0).GetComponent<Animator>().Play("normal");
                // The prefab's first child must contain a "lastFire" child holding the trail
                // animators and a "weapon1" child with at least one child of its own.
                foreach (var a in fightUnit.transform.GetChild(0).Find("lastFire").GetComponentsInChildren<Animator>())
                {
                    a.Play("lastFireBig");
                }

                SoundController.Instance.PlaySound("Effect/Fight/assault");
                fightUnit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                var ramEffect = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/CloseShips/ramEffect"));
                // Parenting the ram effect to the weapon mount keeps it attached to the ship's
                // bow.
                ramEffect.transform.SetParent(fightUnit.transform.GetChild(0).Find("weapon1").GetChild(0), false);
                SoundController.Instance.PlaySound("Effect/Fight/ram");
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);

                SoundController.Instance.PlaySound("Effect/Fight/assault");
                // The ship withdraws only to x = -12 and is not flipped back; the 0.6-second
                // destroy delay matches that move. The branch takes 0.8 + 0.1 + 0.3 + 0.1 = 1.3 s.
                fightUnit.transform.MoveToLocal(new Vector3(-12f, closeHitY, -0.01f), 0.6f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(fightUnit, 0.6f));
                break;
            // Same as case 19 with a drill effect instead, a stop between -2.2 and -1.8, and a
            // 0.2-second wait before impact, for 1.4 s in all.
            case 20:
                unitPath = "Prefabs/Battle/Fight/fightUnit" + enemy.unit.Mold;
                var drillUnit = (GameObject) Instantiate(Resources.Load(unitPath));
                drillUnit.transform.SetParent(hitPoint, false);
                drillUnit.transform.localScale = new Vector3(-2, 2, 1);
                drillUnit.GetComponent<IFightUnit>()
                    .SetTroop(enemy);
                closeDestX = UnityEngine.Random.Range(-2.2f, -1.8f);
                closeHitY = .25f;
                drillUnit.transform.localPosition = new Vector3(-20f, closeHitY, -0.01f);
                drillUnit.transform.GetChild(0).GetComponent<Animator>().Play("normal");
                foreach (var a in drillUnit.transform.GetChild(0).Find("lastFire").GetComponentsInChildren<Animator>())
                {
                    a.Play("lastFireBig");
                }

                SoundController.Instance.PlaySound("Effect/Fight/assault");
                drillUnit.transform.MoveToLocal(new Vector3(closeDestX, closeHitY, -0.01f),
                    0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                var drillEffect = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/CloseShips/drillEffect"));
                drillEffect.transform.SetParent(drillUnit.transform.GetChild(0).Find("weapon1").GetChild(0), false);
                SoundController.Instance.PlaySound("Effect/Fight/ram");
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);

                if (!dead)
                {
                    commonAnim.Play("move");
                }

                yield return new WaitForSeconds(0.1f);

                SoundController.Instance.PlaySound("Effect/Fight/assault");
                drillUnit.transform.MoveToLocal(new Vector3(-12f, closeHitY, -0.01f), 0.6f,
                    EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(drillUnit, 0.6f));
                break;
        }

        // Runs after whichever branch ran, including an unlisted weapon id.
        if (dead)
        {
            // A 1.5× explosion on the same hit point that took the blow.
            var blust = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/blustS"));
            SoundController.Instance.PlaySound("Effect/Fight/bigBlust");
            blust.transform.SetParent(hitPoint, false);
            blust.transform.localScale = new Vector3(1.5f, 1.5f, 1);
            blust.transform.GetChild(0).GetComponent<Animator>().Play("blust");
            commonAnim.Play("dead");
            // Yielding on ActiveFalse means a caller of EnemyHit resumes only after the unit has
            // been deactivated.
            yield return StartCoroutine(ActiveFalse());
        }
        else
        {
            // The survivor gets back the trail objects that were hidden at the start of EnemyHit.
            foreach (var anim in lastFire)
            {
                anim.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Waits 1.5 seconds so the death explosion and the "dead" state can play before the object
    /// disappears.
    /// </summary>
    private IEnumerator ActiveFalse()
    {
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be called with a non-null troop, because its Faction is read right away to recolour the
    /// body sprite. EnemyHit's case 19 calls it on spawned ships through IFightUnit.
    /// </summary>
    public void SetTroop(Troop t)
    {
        troop = t;
        body.GetComponent<SwapColor>().Show(troop.Faction);
    }

    /// <summary>
    /// Always reports one soldier, whatever troop is set.
    /// </summary>
    public int SoldierNum()
    {
        return 1;
    }

    /// <summary>
    /// Small impact effect, placed at a random offset of up to 0.1 on each axis from the hit point.
    /// Yielding on SelfDestroy makes this coroutine last as long as that call, though EnemyHit
    /// starts it without waiting.
    /// </summary>
    private IEnumerator HitEffect(Transform hitPoint)
    {
        var effect = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/hitEffect"));
        SoundController.Instance.PlaySound("Effect/Fight/smallBlust");
        effect.transform.SetParent(hitPoint, false);
        effect.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        float hitX = UnityEngine.Random.Range(-0.1f, 0.1f);
        float hitY = UnityEngine.Random.Range(-0.1f, 0.1f);
        effect.transform.localPosition = new Vector3(hitX, hitY, 0);
        effect.transform.GetChild(0).GetComponent<Animator>().Play("hit");

        yield return StartCoroutine(FightController.SelfDestroy(effect, 0.7f));
    }

    /// <summary>
    /// Same placement and lifetime as HitEffect, but it uses the blustS prefab, the "blust" state
    /// and the bigBlust sound; the heavier melee and ramming cases use it.
    /// </summary>
    private IEnumerator HitEffectBig(Transform hitPoint)
    {
        var effect = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/blustS"));
        SoundController.Instance.PlaySound("Effect/Fight/bigBlust");
        effect.transform.SetParent(hitPoint, false);
        effect.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        float hitX = UnityEngine.Random.Range(-0.1f, 0.1f);
        float hitY = UnityEngine.Random.Range(-0.1f, 0.1f);
        effect.transform.localPosition = new Vector3(hitX, hitY, 0);
        effect.transform.GetChild(0).GetComponent<Animator>().Play("blust");

        yield return StartCoroutine(FightController.SelfDestroy(effect, 0.7f));
    }

    /// <summary>
    /// Five small impacts 0.25 s apart, each on its own random hit point; the first comes at 0.25 s
    /// and the last at 1.25 s.
    /// </summary>
    private IEnumerator DeadEffect()
    {
        for (int i = 0; i < 5; ++i)
        {
            yield return new WaitForSeconds(0.25f);
            StartCoroutine(HitEffect(hitPoints[UnityEngine.Random.Range(0, hitPoints.Length)]));
        }
    }

    /// <summary>
    /// Three explosions 0.4 s apart, ending at 1.2 s, each at half the size of HitEffectBig (0.75
    /// against 1.5), on random hit points with random offsets.
    /// </summary>
    private IEnumerator DeadBlust()
    {
        for (int i = 0; i < 3; ++i)
        {
            yield return new WaitForSeconds(0.4f);
            var hitPoint = hitPoints[UnityEngine.Random.Range(0, hitPoints.Length)];
            var blust = (GameObject) Instantiate(Resources.Load("Prefabs/Battle/FightEffect/blustS"));
            SoundController.Instance.PlaySound("Effect/Fight/bigBlust");
            blust.transform.SetParent(hitPoint, false);
            blust.transform.localScale = new Vector3(.75f, .75f, 1);
            float hitX = UnityEngine.Random.Range(-0.1f, 0.1f);
            float hitY = UnityEngine.Random.Range(-0.1f, 0.1f);
            blust.transform.localPosition = new Vector3(hitX, hitY, 0);
            blust.transform.GetChild(0).GetComponent<Animator>().Play("blust");
            StartCoroutine(FightController.SelfDestroy(blust, 0.7f));
        }
    }
}
