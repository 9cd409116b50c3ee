/*
 * Plays the battle animations for one fight unit: its own entry, standing, two kinds of attack,
 * and how it reacts when an enemy weapon lands on it. The battle code runs the IEnumerator methods
 * as coroutines, and each one's total wait is meant to cover the animation it starts. Move, Stand
 * and Attack share the isLeave flag. After an Attack with order 0 the unit has flown off to
 * leavePoint, so the next Stand has to bring it back in from beginPoint. EnemyHit picks effects by
 * the enemy weapon id and always ends in the dead sequence when dead is true. That sequence hides
 * the unit after a delay.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Unit behaviour driven through IFightUnit. The Transform arrays are scene anchors assigned in the
/// Inspector, and each spawned effect is parented to one of them with SetParent(anchor, false).
/// Every effect's position, scale and flip is therefore local to that anchor.
/// </summary>
public class FightUnit117 : MonoBehaviour, IFightUnit {
    /// <summary>
    /// Launch anchors for weapon order 1. One missile-launch effect is spawned on each, in array
    /// order, 0.05 s apart.
    /// </summary>
    public Transform[] weapon1Points;
    /// <summary>
    /// Stands in for the random hit point when the enemy attack is dodged, so the impact appears at
    /// a fixed spot instead.
    /// </summary>
    public Transform weapon2Point;
    /// <summary>
    /// Candidate impact anchors. EnemyHit picks one with Random.Range(0, Length), whose int upper
    /// bound is exclusive, so the index stays in range. An empty array makes the indexing throw
    /// before any effect is shown.
    /// </summary>
    public Transform[] hitPoints;
    /// <summary>
    /// Anchors for the shield effects of enemy weapons 1 and 10, chosen at random the same way as
    /// hitPoints.
    /// </summary>
    public Transform[] fieldPoints;
    /// <summary>
    /// Animator on the unit itself. Every state change here is a direct Play by state name ("move",
    /// "assault", "shoot", "hit", "dodge", "dead").
    /// </summary>
    public Animator commonAnim;

    /// <summary>
    /// Local positions on the x axis only. The unit enters from x 6 and rests at 0. It leaves
    /// toward x -10 after a charge, which puts leavePoint on the side opposite to where it enters.
    /// </summary>
    Vector3 beginPoint = new Vector3(6f, 0f, 0f);
    Vector3 standPoint = new Vector3(0f, 0f, 0f);
    Vector3 leavePoint = new Vector3(-10f, 0f, 0f);

    /// <summary>
    /// Stored by SetTroop. The only use shown is reading its Faction for the body colour.
    /// </summary>
    Troop troop;
    /// <summary>
    /// True from an order-0 Attack until the next Move or Stand. It tells Stand the unit is off
    /// screen at leavePoint and must re-enter.
    /// </summary>
    bool isLeave;

    /// <summary>
    /// Sprite whose SwapColor component is recoloured to the troop's faction in SetTroop.
    /// </summary>
    public SpriteRenderer body;

    /// <summary>
    /// Forces the animator on and starts the idle/move loop as soon as the object exists, before
    /// any coroutine is started on it.
    /// </summary>
    void Awake() {
        commonAnim.enabled = true;
        commonAnim.Play("move");
    }
    /// <summary>
    /// Entry animation. The unit snaps to beginPoint and is sent to standPoint over 1 s, and the 1
    /// s wait lets a caller that yields on this coroutine resume only once the movement time has
    /// passed.
    /// </summary>
    public IEnumerator Move() {
        commonAnim.Play("move");
        transform.localPosition = beginPoint;
        transform.MoveToLocal(standPoint, 1f, EasingEquations.Linear);
        // Clearing isLeave here means a following Stand snaps in place instead of replaying the
        // re-entry.
        isLeave = false;
        yield return new WaitForSeconds(1f);
    }
    /// <summary>
    /// Settles the unit at its resting spot. After a charge (isLeave true) it re-enters from
    /// beginPoint in 0.5 s with the "assault" animation and waits that long. Otherwise it plays
    /// "move" and is placed at standPoint immediately.
    /// </summary>
    public IEnumerator Stand() {
        if (isLeave) {
            commonAnim.Play("assault");
            transform.localPosition = beginPoint;
            transform.MoveToLocal(standPoint, 0.5f, EasingEquations.Linear);
            isLeave = false;
            yield return new WaitForSeconds(0.5f);
        } else {
            // No wait on this path: the position is set directly, so the first pass finishes
            // within a frame.
            commonAnim.Play("move");
            transform.localPosition = standPoint;
        }
        // Yielding 0 pauses for one frame on both paths before the coroutine finishes.
        yield return 0;
    }
    /// <summary>
    /// Plays this unit's own attack. weaponOrder 0 is a charge off screen and 1 is a missile salvo.
    /// Any other value yields nothing and ends at once without touching the animator.
    /// </summary>
    public IEnumerator Attack(int weaponOrder) {
        if (weaponOrder == 0) {
            commonAnim.Play("assault");
            // Moves from wherever the unit currently is, normally standPoint, to leavePoint over 1
            // s. The unit does not come back here; the next Stand brings it in.
            transform.MoveToLocal(leavePoint, 1f, EasingEquations.Linear);
            SoundController.Instance.PlaySound("Effect/Fight/assault");
            // Marks the unit as off screen so Stand knows to replay the entry from beginPoint.
            isLeave = true;
            yield return new WaitForSeconds(1f);
        } else if (weaponOrder == 1) {
            // Timing of the salvo: 0.4 s wind-up, then 0.05 s per launch point, then 0.4 s before
            // returning to "move" and a final 0.4 s. With two weapon1Points that totals 0.4 + 0.1
            // + 0.4 + 0.4 = 1.3 s.
            commonAnim.Play("shoot");
            yield return new WaitForSeconds(0.4f);
            for (int i = 0; i < weapon1Points.Length; i++) {
                // Each launch effect is loaded and instantiated fresh. Parenting with
                // worldPositionStays false puts it at the anchor's origin, and localScale is then
                // reset to 1.
                GameObject missle = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/missleLaunch"));
                missle.transform.SetParent(weapon1Points[i], false);
                missle.transform.localScale = new Vector3(1f, 1f, 1f);
                missle.GetComponent<Animator>().Play("launch");
                SoundController.Instance.PlaySound("Effect/Fight/missileLaunch");
                // Started as a separate coroutine with a 1 s delay, so the loop does not wait on
                // it. Several launch effects can be alive at once.
                StartCoroutine(FightController.SelfDestroy(missle, 1f));
                // The 0.05 s gap staggers the launches and their sounds rather than firing them
                // all on the same frame.
                yield return new WaitForSeconds(0.05f);
            }

            yield return new WaitForSeconds(0.4f);
            commonAnim.Play("move");
            yield return new WaitForSeconds(0.4f);
        }
    }

    /// <summary>
    /// Plays the reaction to one enemy attack. The impact spot is chosen first; the switch on
    /// enemyWeapon.id then runs that weapon's projectile, beam, melee soldier or ramming ship
    /// sequence. An id with no case shows no weapon effect but still goes through the dead check.
    /// When dead is true, the coroutine also waits out the 1.5 s ActiveFalse delay, so a caller
    /// yielding on it resumes only after the unit has been hidden.
    /// </summary>
    public IEnumerator EnemyHit(Troop enemy, UnitWeapon enemyWeapon, bool dead, bool shield, bool dodge) {
        // UnityEngine.Random is written out in full here, as it is throughout the file.
        Transform hitPoint = hitPoints[UnityEngine.Random.Range(0, hitPoints.Length)];
        // The attacker's faction is read once and used to recolour the melee soldiers it sends
        // (cases 11 to 18).
        int faction = enemy.Faction;

        // Resets the unit to its idle state so each reaction starts from "move", whatever was
        // playing before.
        commonAnim.Play("move");
        // A dodge only swaps the impact anchor for weapon2Point. The separate "dodge" animation is
        // played only by the projectile cases 6 to 9. Beam, wave and close-combat cases still play
        // "hit" on the swapped point.
        if (dodge) {
            hitPoint = weapon2Point;
        }
        switch (enemyWeapon.id) {
            case 1:
                // With shield true, the beam is shown splashing on a random field anchor. The unit
                // plays no "hit" animation and no HitEffect is spawned, so the whole branch takes
                // 0.3 s.
                if (shield) {
                    Transform field = fieldPoints[UnityEngine.Random.Range(0, fieldPoints.Length)];
                    GameObject beamEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/beamField"));
                    beamEffect.transform.SetParent(field, false);
                    beamEffect.transform.localScale = new Vector3(1f, 1f, 1f);
                    beamEffect.GetComponent<Animator>().Play("field");
                    SoundController.Instance.PlaySound("Effect/Fight/spear");
                    // The 0.1 s gap separates the firing sound from the shield-impact sound.
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlaySound("Effect/Fight/beamField");
                    StartCoroutine(FightController.SelfDestroy(beamEffect, 0.6f));
                    yield return new WaitForSeconds(0.2f);
                } else {
                    // Unshielded beam: the hit effect, the small blast and the "hit" animation all
                    // start at the chosen hitPoint. The beam effect is removed 1 s after the first
                    // 0.1 s wait, and the branch takes 0.4 s in total.
                    GameObject beamEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/beamHit"));
                    beamEffect.transform.SetParent(hitPoint, false);
                    beamEffect.transform.localScale = new Vector3(1f, 1f, 1f);
                    beamEffect.GetComponent<Animator>().Play("hit");
                    SoundController.Instance.PlaySound("Effect/Fight/spear");
                    // HitEffect is started, not yielded, so its 0.7 s lifetime runs alongside the
                    // rest of this sequence.
                    StartCoroutine(HitEffect(hitPoint));
                    yield return new WaitForSeconds(0.1f);
                    StartCoroutine(FightController.SelfDestroy(beamEffect, 1f));
                    commonAnim.Play("hit");
                    yield return new WaitForSeconds(0.3f);
                    commonAnim.Play("move");
                }
                break;
            // Cases 6 to 9 share one projectile pattern and differ only in prefab, x range and
            // whether the "fly" animation is played. The shell is parented to hitPoint, placed 10
            // units to its left, and moved to just short of the anchor over 0.5 s.
            case 6:
                GameObject cannonShell = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/canoonShell"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                cannonShell.transform.SetParent(hitPoint, false);
                // The negative x scale mirrors the shell so it faces the direction of travel
                // toward the unit.
                cannonShell.transform.localScale = new Vector3(-1f, 1f, 1f);
                // The end x is drawn from [-1.2, -1], and one y offset from [-0.1, 0.1] is used
                // for both the start and end positions. The flight is therefore level: a y of 0.05
                // gives a path from (-10, 0.05) to, say, (-1.1, 0.05).
                float ranX = UnityEngine.Random.Range(-1.2f, -1f);
                float ranY01 = UnityEngine.Random.Range(-0.1f, 0.1f);
                cannonShell.transform.localPosition = new Vector3(-10f, ranY01, 0f);
                cannonShell.transform.MoveToLocal(new Vector3(ranX, ranY01, 0f), 0.5f, EasingEquations.Linear);
                // Dodge timing: "dodge" starts at 0.3 s, and at 0.5 s, when the flight ends, a big
                // blast appears at weapon2Point and the shell is removed. The branch takes 0.7 s,
                // against 0.8 s for a normal hit.
                if (dodge) {
                    yield return new WaitForSeconds(0.3f);
                    commonAnim.Play("dodge");
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(HitEffectBig(hitPoint));
                    Destroy(cannonShell);
                    yield return new WaitForSeconds(0.2f);
                } else {
                    // Normal hit: waiting the full 0.5 s flight time lets the small blast and
                    // "hit" start as the shell arrives, and the shell is destroyed on that frame.
                    yield return new WaitForSeconds(0.5f);
                    StartCoroutine(HitEffect(hitPoint));
                    Destroy(cannonShell);
                    commonAnim.Play("hit");
                    yield return new WaitForSeconds(0.3f);
                }
                // Runs after both branches, so the unit returns to "move" even after a dodge.
                commonAnim.Play("move");
                break;
            case 7:
                GameObject missile = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/missleHit"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                missile.transform.SetParent(hitPoint, false);
                missile.transform.localScale = new Vector3(-1f, 1f, 1f);
                // Same pattern as case 6 with a different prefab. The end x range [-0.6, -0.4]
                // stops the missile closer to the anchor than the shells.
                float ranX2 = UnityEngine.Random.Range(-0.6f, -0.4f);
                float ranY02 = UnityEngine.Random.Range(-0.1f, 0.1f);
                missile.transform.localPosition = new Vector3(-10f, ranY02, 0f);
                // Only this projectile case starts an animation on the spawned object, using the
                // prefab's own Animator.
                missile.GetComponent<Animator>().Play("fly");
                missile.transform.MoveToLocal(new Vector3(ranX2, ranY02, 0f), 0.5f, EasingEquations.Linear);
                if (dodge) {
                    yield return new WaitForSeconds(0.3f);
                    commonAnim.Play("dodge");
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(HitEffectBig(hitPoint));
                    Destroy(missile);
                    yield return new WaitForSeconds(0.2f);
                } else {
                    yield return new WaitForSeconds(0.5f);
                    StartCoroutine(HitEffect(hitPoint));
                    Destroy(missile);
                    commonAnim.Play("hit");
                    yield return new WaitForSeconds(0.3f);
                }
                commonAnim.Play("move");
                break;
            // Same sequence as case 6 with the fortShell prefab and the same [-1.2, -1] end range.
            case 8:
                GameObject fortShell = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/fortShell"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                fortShell.transform.SetParent(hitPoint, false);
                fortShell.transform.localScale = new Vector3(-1f, 1f, 1f);
                float ranX3 = UnityEngine.Random.Range(-1.2f, -1f);
                float ranY03 = UnityEngine.Random.Range(-0.1f, 0.1f);
                fortShell.transform.localPosition = new Vector3(-10f, ranY03, 0f);
                fortShell.transform.MoveToLocal(new Vector3(ranX3, ranY03, 0f), 0.5f, EasingEquations.Linear);
                if (dodge) {
                    yield return new WaitForSeconds(0.3f);
                    commonAnim.Play("dodge");
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(HitEffectBig(hitPoint));
                    Destroy(fortShell);
                    yield return new WaitForSeconds(0.2f);
                } else {
                    yield return new WaitForSeconds(0.5f);
                    StartCoroutine(HitEffect(hitPoint));
                    Destroy(fortShell);
                    commonAnim.Play("hit");
                    yield return new WaitForSeconds(0.3f);
                }
                commonAnim.Play("move");
                break;
            // Same sequence as case 6 with the railgunShell prefab.
            case 9:
                GameObject railgunShell = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/railgunShell"));
                SoundController.Instance.PlaySound("Effect/Fight/bombFly");
                railgunShell.transform.SetParent(hitPoint, false);
                railgunShell.transform.localScale = new Vector3(-1f, 1f, 1f);
                float ranX4 = UnityEngine.Random.Range(-1.2f, -1f);
                float ranY04 = UnityEngine.Random.Range(-0.1f, 0.1f);
                railgunShell.transform.localPosition = new Vector3(-10f, ranY04, 0f);
                railgunShell.transform.MoveToLocal(new Vector3(ranX4, ranY04, 0f), 0.5f, EasingEquations.Linear);
                if (dodge) {
                    yield return new WaitForSeconds(0.3f);
                    commonAnim.Play("dodge");
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine(HitEffectBig(hitPoint));
                    Destroy(railgunShell);
                    yield return new WaitForSeconds(0.2f);
                } else {
                    yield return new WaitForSeconds(0.5f);
                    StartCoroutine(HitEffect(hitPoint));
                    Destroy(railgunShell);
                    commonAnim.Play("hit");
                    yield return new WaitForSeconds(0.3f);
                }
                commonAnim.Play("move");
                break;
            // Wave weapon: same structure and timing as case 1, with the wave prefabs and the wave
            // sound in place of the spear sound.
            case 10:
                if (shield) {
                    Transform field = fieldPoints[UnityEngine.Random.Range(0, fieldPoints.Length)];
                    GameObject waveEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/waveField"));
                    waveEffect.transform.SetParent(field, false);
                    waveEffect.transform.localScale = new Vector3(1f, 1f, 1f);
                    waveEffect.GetComponent<Animator>().Play("field");
                    SoundController.Instance.PlaySound("Effect/Fight/wave");
                    yield return new WaitForSeconds(0.1f);
                    SoundController.Instance.PlaySound("Effect/Fight/beamField");
                    StartCoroutine(FightController.SelfDestroy(waveEffect, 0.6f));
                    yield return new WaitForSeconds(0.2f);
                } else {
                    GameObject waveEffect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/waveHit"));
                    waveEffect.transform.SetParent(hitPoint, false);
                    waveEffect.transform.localScale = new Vector3(1f, 1f, 1f);
                    waveEffect.GetComponent<Animator>().Play("hit");
                    SoundController.Instance.PlaySound("Effect/Fight/wave");
                    StartCoroutine(HitEffect(hitPoint));
                    yield return new WaitForSeconds(0.1f);
                    StartCoroutine(FightController.SelfDestroy(waveEffect, 1f));
                    commonAnim.Play("hit");
                    yield return new WaitForSeconds(0.3f);
                    commonAnim.Play("move");
                }
                break;
            // Cases 11 to 18 send a close-combat soldier. It runs in from x -7 to a
            // weapon-specific x near the anchor over 0.8 s, attacks, and the hit lands after a
            // short wind-up. After 0.4 s more it turns round and runs back over 0.8 s while its
            // removal is scheduled for the same 0.8 s. EnemyHit does not wait for the return run.
            // For case 11 the yielded time is 0.8 + 0.4 + 0.3 + 0.1 = 1.6 s.
            case 11:
                // The prefab is chosen by the attacker's Mold, so a Mold of 5 loads
                // "Prefabs/Battle/FightEffect/CloseSoldiers/unit5". That prefab must exist and
                // carry SwapColor on its root and an Animator on its first child.
                string bladePrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject bladeSoldier = (GameObject)Instantiate(Resources.Load(bladePrefabName));
                bladeSoldier.transform.SetParent(hitPoint, false);
                // The x scale of -1 makes the soldier face the unit on the way in. Flipping it
                // back to +1 later turns it round for the retreat.
                bladeSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                // Colours the soldier with the attacker's faction, read into faction at the top of
                // the method.
                bladeSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX5 = UnityEngine.Random.Range(-0.5f, -0.3f);
                float ranY05 = 0f;
                // The z of -0.01 keeps the soldier just in front of the unit's sprites along the z
                // axis, and y stays 0 so the soldier walks level with the anchor.
                bladeSoldier.transform.localPosition = new Vector3(-7f, ranY05, -0.01f);
                // The soldier's animations live on its first child, not on the root, and the root
                // is only moved.
                bladeSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                bladeSoldier.transform.MoveToLocal(new Vector3(ranX5, ranY05, -0.01f), 0.8f, EasingEquations.Linear);
                // The wait matches the 0.8 s approach, so "attack" starts when the soldier
                // arrives.
                yield return new WaitForSeconds(0.8f);
                bladeSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/bigBlade");
                // Wind-up between the swing starting and the blow landing. Cases 12, 15 and 16 use
                // 0.3 s here instead of 0.4 s.
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                // A dead unit is left on "hit" so the dead sequence after the switch can take over
                // without a flash of "move".
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                // Turning the soldier round and starting the return run happen in the same frame.
                bladeSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                bladeSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                bladeSoldier.transform.MoveToLocal(new Vector3(-7f, ranY05, -0.01f), 0.8f, EasingEquations.Linear);
                // Started as a separate coroutine: the switch breaks at once, and the dead check
                // can start while the soldier is still walking away.
                StartCoroutine(FightController.SelfDestroy(bladeSoldier, 0.8f));
                break;
            // Axe soldier: the case 11 sequence with the blade sound, a 0.3 s wind-up and an end x
            // in [-0.6, -0.45].
            case 12:
                string axePrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject axeSoldier = (GameObject)Instantiate(Resources.Load(axePrefabName));
                axeSoldier.transform.SetParent(hitPoint, false);
                axeSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                axeSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX6 = UnityEngine.Random.Range(-0.6f, -0.45f);
                float ranY06 = 0f;
                axeSoldier.transform.localPosition = new Vector3(-7f, ranY06, -0.01f);
                axeSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                axeSoldier.transform.MoveToLocal(new Vector3(ranX6, ranY06, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                axeSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                axeSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                axeSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                axeSoldier.transform.MoveToLocal(new Vector3(-7f, ranY06, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(axeSoldier, 0.8f));
                break;
            // Spear soldier: the case 11 sequence with a 0.4 s wind-up and the longest basic
            // reach, end x in [-0.7, -0.5].
            case 13:
                string spearPrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject spearSoldier = (GameObject)Instantiate(Resources.Load(spearPrefabName));
                spearSoldier.transform.SetParent(hitPoint, false);
                spearSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                spearSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX7 = UnityEngine.Random.Range(-0.7f, -0.5f);
                float ranY07 = 0f;
                spearSoldier.transform.localPosition = new Vector3(-7f, ranY07, -0.01f);
                spearSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                spearSoldier.transform.MoveToLocal(new Vector3(ranX7, ranY07, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                spearSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                spearSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                spearSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                spearSoldier.transform.MoveToLocal(new Vector3(-7f, ranY07, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(spearSoldier, 0.8f));
                break;
            // Dagger soldier: the case 11 sequence with the blade sound and the same [-0.5, -0.3]
            // end range.
            case 14:
                string daggerPrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject daggerSoldier = (GameObject)Instantiate(Resources.Load(daggerPrefabName));
                daggerSoldier.transform.SetParent(hitPoint, false);
                daggerSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                daggerSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX8 = UnityEngine.Random.Range(-0.5f, -0.3f);
                float ranY08 = 0f;
                daggerSoldier.transform.localPosition = new Vector3(-7f, ranY08, -0.01f);
                daggerSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                daggerSoldier.transform.MoveToLocal(new Vector3(ranX8, ranY08, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                daggerSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                daggerSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                daggerSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                daggerSoldier.transform.MoveToLocal(new Vector3(-7f, ranY08, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(daggerSoldier, 0.8f));
                break;
            // Halberd soldier: 0.3 s wind-up and the furthest stop among the basic soldiers, end x
            // in [-1, -0.7].
            case 15:
                string halberdPrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject halberdSoldier = (GameObject)Instantiate(Resources.Load(halberdPrefabName));
                halberdSoldier.transform.SetParent(hitPoint, false);
                halberdSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                halberdSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX9 = UnityEngine.Random.Range(-1f, -0.7f);
                float ranY09 = 0f;
                halberdSoldier.transform.localPosition = new Vector3(-7f, ranY09, -0.01f);
                halberdSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                halberdSoldier.transform.MoveToLocal(new Vector3(ranX9, ranY09, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                halberdSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                halberdSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                halberdSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                halberdSoldier.transform.MoveToLocal(new Vector3(-7f, ranY09, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(halberdSoldier, 0.8f));
                break;
            // Sword soldier: 0.3 s wind-up, end x in [-0.6, -0.4].
            case 16:
                string swordPrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject swordSoldier = (GameObject)Instantiate(Resources.Load(swordPrefabName));
                swordSoldier.transform.SetParent(hitPoint, false);
                swordSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                swordSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX10 = UnityEngine.Random.Range(-0.6f, -0.4f);
                float ranY010 = 0f;
                swordSoldier.transform.localPosition = new Vector3(-7f, ranY010, -0.01f);
                swordSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                swordSoldier.transform.MoveToLocal(new Vector3(ranX10, ranY010, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                swordSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/blade");
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(HitEffect(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                swordSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                swordSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                swordSoldier.transform.MoveToLocal(new Vector3(-7f, ranY010, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(swordSoldier, 0.8f));
                break;
            // Titan: the soldier sequence drawn at 1.5 times size, so its reach is correspondingly
            // longer, end x in [-1.1, -0.9]. It uses the fist sound and the big blast instead of
            // the small one.
            case 17:
                string titanPrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject titanSoldier = (GameObject)Instantiate(Resources.Load(titanPrefabName));
                titanSoldier.transform.SetParent(hitPoint, false);
                titanSoldier.transform.localScale = new Vector3(-1.5f, 1.5f, 1f);
                titanSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX11 = UnityEngine.Random.Range(-1.1f, -0.9f);
                // Moved down by 0.2 for both the approach and the retreat, so the enlarged sprite
                // stays low relative to the anchor.
                float ranY011 = -0.2f;
                titanSoldier.transform.localPosition = new Vector3(-7f, ranY011, -0.01f);
                titanSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                titanSoldier.transform.MoveToLocal(new Vector3(ranX11, ranY011, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                titanSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/fist");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                // The turn-around keeps the 1.5 size and only flips x to positive.
                titanSoldier.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                titanSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                titanSoldier.transform.MoveToLocal(new Vector3(-7f, ranY011, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(titanSoldier, 0.8f));
                break;
            // Ship-killer soldier: big blast on impact, and it holds "hit" for 0.4 s instead of
            // 0.3 s before the dead check.
            case 18:
                string SKillerPrefabName = "Prefabs/Battle/FightEffect/CloseSoldiers/unit" + enemy.unit.Mold;
                GameObject shipKillerSoldier = (GameObject)Instantiate(Resources.Load(SKillerPrefabName));
                shipKillerSoldier.transform.SetParent(hitPoint, false);
                shipKillerSoldier.transform.localScale = new Vector3(-1f, 1f, 1f);
                shipKillerSoldier.GetComponent<SwapColor>().Show(faction);
                float ranX12 = UnityEngine.Random.Range(-0.6f, -0.4f);
                float ranY012 = 0f;
                shipKillerSoldier.transform.localPosition = new Vector3(-7f, ranY012, -0.01f);
                shipKillerSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                shipKillerSoldier.transform.MoveToLocal(new Vector3(ranX12, ranY012, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                shipKillerSoldier.transform.GetChild(0).GetComponent<Animator>().Play("attack");
                SoundController.Instance.PlaySound("Effect/Fight/shipKiller");
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.4f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                shipKillerSoldier.transform.localScale = new Vector3(1f, 1f, 1f);
                shipKillerSoldier.transform.GetChild(0).GetComponent<Animator>().Play("assault");
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                shipKillerSoldier.transform.MoveToLocal(new Vector3(-7f, ranY012, -0.01f), 0.8f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(shipKillerSoldier, 0.8f));
                break;
            // Cases 19 and 20 fly in a full enemy ship. It starts 20 units left of the anchor at
            // twice scale, rams or drills, takes a big blast, then pulls back to x -12 over 0.6 s
            // and is removed after the same 0.6 s.
            case 19:
                // Loads from the fight unit folder, not the effect folder, so the Mold selects a
                // ship prefab such as "Prefabs/Battle/Fight/fightUnit3". That prefab's root must
                // carry an IFightUnit component.
                string ramPrefabName = "Prefabs/Battle/Fight/fightUnit" + enemy.unit.Mold;
                GameObject ramShip = (GameObject)Instantiate(Resources.Load(ramPrefabName));
                ramShip.transform.SetParent(hitPoint, false);
                ramShip.transform.localScale = new Vector3(-2f, 2f, 1f);
                // Handing it the attacking troop lets the ship's own SetTroop apply the attacker's
                // faction colours.
                ramShip.GetComponent<IFightUnit>().SetTroop(enemy);
                float ranX13 = UnityEngine.Random.Range(-1.6f, -1.4f);
                float ranY013 = 0.25f;
                // y is raised by 0.25 for both the approach and the retreat.
                ramShip.transform.localPosition = new Vector3(-20f, ranY013, -0.01f);
                ramShip.transform.GetChild(0).GetComponent<Animator>().Play("normal");
                // The prefab's first child must have a "lastFire" child. Every Animator under that
                // child is switched to "lastFireBig" for the flight in.
                Animator[] ramFireAnim = ramShip.transform.GetChild(0).Find("lastFire").GetComponentsInChildren<Animator>();
                foreach (Animator r in ramFireAnim) {
                    r.Play("lastFireBig");
                }
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                ramShip.transform.MoveToLocal(new Vector3(ranX13, ranY013, -0.01f), 0.8f, EasingEquations.Linear);
                // The wait matches the 0.8 s approach, so the ram effect appears on arrival.
                yield return new WaitForSeconds(0.8f);
                ((GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/CloseShips/ramEffect"))).transform.SetParent(ramShip.transform.GetChild(0).Find("weapon1").GetChild(0), false);
                SoundController.Instance.PlaySound("Effect/Fight/ram");
                // Ramming lands 0.1 s after contact. The drill in case 20 waits 0.2 s.
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                // Pulls back only to x -12, not to the -20 start. The ship is removed on the same
                // 0.6 s delay as the move.
                ramShip.transform.MoveToLocal(new Vector3(-12, ranY013, -0.01f), 0.6f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(ramShip, 0.6f));
                break;
            // Drill ship: the case 19 sequence with the drill effect, a 0.2 s delay before impact
            // and a wider stop range of [-2.2, -1.8].
            case 20:
                string drillPrefabName = "Prefabs/Battle/Fight/fightUnit" + enemy.unit.Mold;
                GameObject drillShip = (GameObject)Instantiate(Resources.Load(drillPrefabName));
                drillShip.transform.SetParent(hitPoint, false);
                drillShip.transform.localScale = new Vector3(-2f, 2f, 1f);
                drillShip.GetComponent<IFightUnit>().SetTroop(enemy);
                float ranX14 = UnityEngine.Random.Range(-2.2f, -1.8f);
                float ranY014 = 0.25f;
                drillShip.transform.localPosition = new Vector3(-20f, ranY014, -0.01f);
                drillShip.transform.GetChild(0).GetComponent<Animator>().Play("normal");
                Animator[] drillFireAnim = drillShip.transform.GetChild(0).Find("lastFire").GetComponentsInChildren<Animator>();
                foreach (Animator r in drillFireAnim) {
                    r.Play("lastFireBig");
                }
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                drillShip.transform.MoveToLocal(new Vector3(ranX14, ranY014, -0.01f), 0.8f, EasingEquations.Linear);
                yield return new WaitForSeconds(0.8f);
                ((GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/CloseShips/drillEffect"))).transform.SetParent(drillShip.transform.GetChild(0).Find("weapon1").GetChild(0), false);
                SoundController.Instance.PlaySound("Effect/Fight/ram");
                yield return new WaitForSeconds(0.2f);
                StartCoroutine(HitEffectBig(hitPoint));
                commonAnim.Play("hit");
                yield return new WaitForSeconds(0.3f);
                if (!dead) {
                    commonAnim.Play("move");
                }
                yield return new WaitForSeconds(0.1f);
                SoundController.Instance.PlaySound("Effect/Fight/assault");
                drillShip.transform.MoveToLocal(new Vector3(-12, ranY014, -0.01f), 0.6f, EasingEquations.Linear);
                StartCoroutine(FightController.SelfDestroy(drillShip, 0.6f));
                break;



        }

        // Runs after whichever case played, including the weapon ids that have no case. The big
        // blast is parented to the same impact anchor, and nothing here schedules its removal.
        if (dead) {
            GameObject blast = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/blustS"));
            SoundController.Instance.PlaySound("Effect/Fight/bigBlust");
            blast.transform.SetParent(hitPoint, false);
            blast.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            blast.transform.GetChild(0).GetComponent<Animator>().Play("blust");
            commonAnim.Play("dead");
            // Yielding on ActiveFalse makes EnemyHit last 1.5 s longer for a dead unit, so a
            // caller yielding on it resumes only after the unit is hidden.
            yield return StartCoroutine(ActiveFalse());
        }

    }
    /// <summary>
    /// Leaves 1.5 s for the "dead" animation and blast, then deactivates the whole unit GameObject
    /// rather than destroying it.
    /// </summary>
    IEnumerator ActiveFalse() {
        yield return new WaitForSeconds(1.5f);
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Receives the troop this unit represents and recolours the body to its faction. The same call
    /// is made on the enemy ships spawned in cases 19 and 20.
    /// </summary>
    public void SetTroop(Troop t) {
        troop = t;
        body.GetComponent<SwapColor>().Show(troop.Faction);
    }
    /// <summary>
    /// Reports a soldier count of one for this unit.
    /// </summary>
    public int SoldierNum() {
        return 1;
    }

    /// <summary>
    /// Small impact flash. It is offset randomly by up to 0.1 on x and y around the anchor, so
    /// repeated hits on one anchor do not stack exactly. The flash is removed after 0.7 s. Callers
    /// start it without yielding, so it never delays their own timing.
    /// </summary>
    IEnumerator HitEffect(Transform hitPoint) {
        GameObject missle = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/hitEffect"));
        SoundController.Instance.PlaySound("Effect/Fight/smallBlust");
        missle.transform.SetParent(hitPoint, false);
        missle.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        float ranX = UnityEngine.Random.Range(-0.1f, 0.1f);
        float ranY = UnityEngine.Random.Range(-0.1f, 0.1f);
        missle.transform.localPosition = new Vector3(ranX, ranY, 0f);
        missle.transform.GetChild(0).GetComponent<Animator>().Play("hit");
        // Yielding here makes this coroutine last as long as SelfDestroy does. No caller in this
        // file waits on it.
        yield return StartCoroutine(FightController.SelfDestroy(missle, 0.7f));
    }
    /// <summary>
    /// Large blast variant of HitEffect, with the same random offset, scale and 0.7 s lifetime. It
    /// is used for dodged projectiles, the titan, the ship killer and the ramming ships.
    /// </summary>
    IEnumerator HitEffectBig(Transform hitPoint) {
        GameObject missle = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/FightEffect/blustS"));
        SoundController.Instance.PlaySound("Effect/Fight/bigBlust");
        missle.transform.SetParent(hitPoint, false);
        missle.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        float ranX = UnityEngine.Random.Range(-0.1f, 0.1f);
        float ranY = UnityEngine.Random.Range(-0.1f, 0.1f);
        missle.transform.localPosition = new Vector3(ranX, ranY, 0f);
        missle.transform.GetChild(0).GetComponent<Animator>().Play("blust");
        yield return StartCoroutine(FightController.SelfDestroy(missle, 0.7f));
    }

}
