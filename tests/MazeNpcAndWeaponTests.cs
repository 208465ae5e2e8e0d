// The maze, boarding NPCs, the player's movement, aim and weapons, the vendor and the bullet,
// in the main scene that MainScene.Build() makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class MazeNpcAndWeaponTests
{
    /// <summary>
    /// One 60 Hz frame; Scene, Tap and the frame loops all step by it.
    /// </summary>
    const float Dt = 1 / 60f;
    /// <summary>
    /// Binding flags for private instance fields, such as the maze's rnd and a unit's path.
    /// </summary>
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>
    /// Builds the main scene with Unity's random source seeded, replaces the maze's own
    /// System.Random with one on the same seed, applies setup, then steps one frame so every Start
    /// runs.
    /// </summary>
    static MainScene Scene(Action<MainScene> setup = null, int seed = 5)
    {
        Random.InitState(seed);
        var s = MainScene.Build();
        // the carve's own System.Random, seeded too: every run gets the same maze
        typeof(mapgeneration).GetField("rnd", Private).SetValue(s.mapGen, new System.Random(seed));
        // Setup runs before the first Step, so values such as maxPCsOnMap or unlockedWeapons are
        // already in place when Start reads them.
        setup?.Invoke(s);
        Host.Step(Dt); // every Start: mapgeneration builds the maze
        return s;
    }

    /// <summary>
    /// A copy of the NPC prefab at pos, turned yaw degrees about y and aimed at the player's
    /// transform.
    /// </summary>
    static npc Npc(MainScene s, Vector3 pos, float yaw = 0)
    {
        var n = Object.Instantiate(s.npcPrefab, pos, Quaternion.Euler(0, yaw, 0)).GetComponent<npc>();
        n.TargetPos = s.player.transform;
        return n;
    }

    /// <summary>
    /// Reads a private field by name; a wrong name makes GetField return null and the GetValue call
    /// then throws.
    /// </summary>
    static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, Private).GetValue(o);
    /// <summary>
    /// The press and the release each get their own frame, so code that looks for a key going down
    /// sees exactly one press.
    /// </summary>
    static void Tap(KeyCode k) { Host.Press(k); Host.Step(Dt); Host.Release(k); Host.Step(Dt); }
    /// <summary>
    /// Counts only direct children with that name, since enumerating a Transform yields its
    /// immediate children.
    /// </summary>
    static int Count(Transform t, string name) => t.Cast<Transform>().Count(c => c.name == name);
    /// <summary>
    /// Horizontal distance: the length of the x and z parts, height ignored.
    /// </summary>
    static float Flat(Vector3 v) => new Vector2(v.x, v.z).magnitude;
    static Vector3 Flat3(Vector3 v) => new Vector3(v.x, 0, v.z);

    [Fact]
    public void ShipMaze_BuiltByStart()
    {
        var s = Scene(x => { x.mapGen.maxPCsOnMap = 1; x.mapGen.maxVendorsOnMap = 2; }); // below what this maze holds
        var g = s.mapGen;
        var pieces = Object.FindObjectsOfType<hallway>();
        // Pieces keyed by grid cell, so pos plus a neighbour offset finds the piece there;
        // ToDictionary throws if two pieces ever share a cell.
        var at = pieces.ToDictionary(p => p.pos);
        // With seed 5 the IDs are 1, 2, 3 and 5; the cross, 4, only shows up in the seed 9 maze
        // used below.
        Assert.Equal(new[] { 1, 2, 3, 5 }, pieces.Select(p => p.mapID).Distinct().OrderBy(i => i));
        Assert.Contains(pieces, p => p.doubleScale);
        foreach (var p in pieces)
        {
            // The neighbours that really exist: each offset in neighbors added to the cell, kept
            // only where a piece stands.
            var near = p.neighbors.Where(n => at.ContainsKey(p.pos + n)).Select(n => at[p.pos + n]).ToList();
            if (p.mapID == 2 || p.mapID == 3) Assert.Empty(near); // corners and T splits trim every neighbour
            if (p.mapID == 4) Assert.DoesNotContain(near, q => q.mapID == 1); // crosses the plain ones
            // Height on y, to three decimals: 200 for double-scale pieces, 100 for the rest.
            Assert.Equal(p.doubleScale ? 200 : 100, p.transform.localScale.y, 3);
            Assert.False(p.doubleScale && (p.mapID != 1 || near.Any(q => q.doubleScale))); // plain, never adjacent
            // lo and hi flag pieces on the low or the high border of the width × height grid.
            bool lo = p.pos.x == 0 || p.pos.y == 0, hi = p.pos.x == g.width - 1 || p.pos.y == g.height - 1;
            // A plain piece turns on thruster 0 only on the high border and thruster 1 only on the
            // low one; every other piece turns both on at either border.
            Assert.Equal(p.mapID == 1 ? hi : lo || hi, p.thrusters[0].gameObject.activeSelf);
            Assert.Equal(p.mapID == 1 ? lo : lo || hi, p.thrusters[1].gameObject.activeSelf);
        }
        // The maze's thruster list must hold exactly the pieces' thrusters; sorting both by hash
        // code lets the sequences be compared regardless of order.
        Assert.Equal(pieces.SelectMany(p => p.thrusters).OrderBy(t => t.GetHashCode()), g.thrusters.OrderBy(t => t.GetHashCode()));

        // inner corners go in corner pieces, one each; terminals replace some
        Assert.Equal(g.maxPCsOnMap, Object.FindObjectsOfType<computer>().Length);
        // A terminal or InnerCorner object sits in a slot whose parent must be a corner piece
        // (mapID 2), and no slot may hold two of them.
        var corners = Object.FindObjectsOfType<Transform>().Where(t => t.GetComponent<computer>() || t.name.StartsWith("InnerCorner"))
            .Select(t => t.parent).ToList();
        Assert.All(corners, c => Assert.Equal(2, c.parent.GetComponent<hallway>().mapID));
        Assert.Equal(corners.Count, corners.Distinct().Count());
        // Each vendor hangs under a wall that must be one of the walls its piece lists.
        var walls = Object.FindObjectsOfType<weaponvendor>().Select(v => v.transform.parent);
        Assert.Equal(g.maxVendorsOnMap, walls.Count());
        Assert.All(walls, w => Assert.Contains(w.gameObject, w.parent.GetComponent<hallway>().walls));

        // the player: under the ship, on the first piece (the border row) of a column, on the A* grid
        Vector3 pos = s.player.transform.position;
        Assert.Same(s.ship.transform, s.player.transform.parent);
        // A piece centre is x = col × 10 - 2 × width and z = row × 10 - 2 × height, so z = -2 ×
        // height means row 0, and x + 2 × width being a multiple of 10 means the player stands on
        // a column centre.
        Assert.Equal((-2 * g.height, 0f), (pos.z, (pos.x + 2 * g.width) % 10));
        Assert.True(g.mapGrid.NodeFromWorldPoint(pos).walkable);
        Assert.DoesNotContain(pieces.SelectMany(p => p.walls), w => g.mapGrid.NodeFromWorldPoint(w.transform.position).walkable); // paths never cross walls

        void Corridors(MainScene m) // nothing stands between a piece's centre and a neighbour's, 1 m up
        {
            // The player is moved 50 m up, clear of the 1 m high corridor rays.
            m.player.transform.position += Vector3.up * 50;
            // Cell to world centre: with width 4 and height 3, cell (2, 1) gives (20 - 8, 1, 10 -
            // 6) = (12, 1, 4).
            Vector3 C(Vector2Int c) => new Vector3(c.x * 10 - 2 * g.width, 1, c.y * 10 - 2 * g.height);
            foreach (var p in Object.FindObjectsOfType<hallway>())
                foreach (var n in p.neighbors)
                {
                    Vector3 a = C(p.pos), b = C(p.pos + n);
                    // A ray that starts inside a collider does not report it, so each corridor is
                    // cast from both ends, 10 m each, the distance between neighbouring centres.
                    Assert.False(Physics.Raycast(a, b - a, out _, 10) || Physics.Raycast(b, a - b, out _, 10), $"{p.pos.x},{p.pos.y} to {n.x},{n.y}");
                }
        }
        Corridors(s);
        Corridors(Scene(seed: 9)); // a maze with a cross
    }

    [Fact]
    public void NpcBoarding_SpawnsWalksToPlayerRespawns()
    {
        var s = Scene();
        s.mapGen.spawnNPC = true; // lights off: the spaceship leaves it as set
        // Steps of 0.1 s: there must be no NPC at 2.8 s and exactly one by 3.2 s.
        Host.Run(2.8f, 0.1f);
        Assert.Empty(Object.FindObjectsOfType<npc>());
        Host.Run(0.4f, 0.1f);
        var n = Assert.Single(Object.FindObjectsOfType<npc>());
        Assert.True(n.transform.position.x < Object.FindObjectsOfType<hallway>().Max(h => h.transform.position.x) - 5); // the first plain piece from a random start, not the last column's
        var unit = n.GetComponent<AStarUnit>();
        float walked = 0;
        // One second of frames; the summed distance is checked against speed afterwards, and every
        // frame MoveZ on the animator must equal the unit's curSpeed.
        for (int f = 0; f < 60; f++)
        {
            Vector3 before = n.transform.position;
            Host.Step(Dt);
            walked += Vector3.Distance(before, n.transform.position);
            Assert.Equal(unit.curSpeed, n.GetComponent<Animator>().GetFloat("MoveZ"));
        }
        Assert.InRange(walked, unit.speed * 0.9f, unit.speed + 1e-3f); // a waypoint reached ends that frame's step
        var path = Get<List<Vector3>>(unit, "path"); // ends on the player's node
        // The path's last point must lie within 1.5 node radii of the player, measured flat.
        Assert.True(Flat(path[^1] - s.player.transform.position) < s.mapGen.mapGrid.nodeRadius * 1.5f);

        Object.Destroy(n.gameObject);
        // 2.9 s with none, then 2.5 s more; the total of 5.4 s covers the longest 5 s delay.
        Host.Run(2.9f, 0.1f);
        Assert.Empty(Object.FindObjectsOfType<npc>());
        Host.Run(2.5f, 0.1f); // the next delay is 3 to 5 s
        // NotSame: the NPC found is a new one, not the destroyed one.
        Assert.NotSame(n, Assert.Single(Object.FindObjectsOfType<npc>()));
    }

    /// <summary>
    /// Counts trigger entries by colliders tagged Bullet on the object it is added to.
    /// </summary>
    class Hits : MonoBehaviour { public int n; void OnTriggerEnter(Collider c) { if (c.tag == "Bullet") n++; } }

    [Fact]
    public void NpcAttack_ShootsPlayerInSight_BulletShakesAndKicks()
    {
        var s = Scene();
        s.spaceship.TurnOnLights(); // lights on (as ShipPowerAndPlanetTests does): the planet's shake runs in every LateUpdate
        // Waits up to 40 steps of 0.1 s for the lights to come on.
        for (int i = 0; i < 40 && !s.spaceship.lightsOn; i++) Host.Step(0.1f);
        Vector3 p = s.player.transform.position;
        Transform cam = s.playerCam.transform;
        var n = Npc(s, p + new Vector3(0, 2, 20), 135); // 45 degrees off facing the player, beyond its sight
        Host.Run(0.3f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
        // Moved to 3 m in front of the player, where it is expected to see him and start firing.
        n.transform.position = p + new Vector3(0, 2, 3);
        var hits = s.player.AddComponent<Hits>();
        GameObject b = null;
        // Steps until the first bullet exists, for at most one second of frames.
        for (int f = 0; f < 60 && b == null; f++) { Host.Step(Dt); b = GameObject.FindGameObjectsWithTag("Bullet").FirstOrDefault(); }
        Assert.True(n.CanSeeTarget);
        Host.Step(Dt);
        // One frame after the bullet appears, its velocity must equal torso forward × bulletForce
        // × Dt; a bulletForce of 600, for instance, would give 10 m/s.
        Assert.True((b.GetComponent<Rigidbody>().velocity - n.torsoBone.forward * n.currentWeapon.bulletForce * Dt).magnitude < 0.01f);
        for (int f = 0; f < 60; f++)
        {
            int h = hits.n;
            Host.Step(Dt);
            if (hits.n > h) // this frame shows the hit's shake (not the planet's) and kick
                Assert.True(Quaternion.Angle(Quaternion.identity, cam.localRotation) > 2 && Get<Vector3>(s.fps, "recoilAngle").z < -1);
        }
        // With the NPC disabled no more bullets are added, so the count taken 0.5 s later bounds
        // the hits: more than half of them, at most all.
        n.enabled = false;
        Host.Run(0.5f);
        int fired = GameObject.FindGameObjectsWithTag("Bullet").Length;
        Assert.InRange(hits.n, fired / 2 + 1, fired); // most reach him
        // One bullet lifetime later, none of them may remain.
        Host.Run(b.GetComponent<bullet>().lifetime);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
    }

    [Fact]
    public void PlayerFire_AutoSingleCharged_BoltsWoundAndKill()
    {
        // Set before Start, so all four weapons can be picked by key.
        var s = Scene(x => x.fps.unlockedWeapons = 4);
        var fps = s.fps;
        Transform pl = s.player.transform;
        // 0.3 m to the side, 2.5 m up and 2 m ahead, inside the blaster's line of fire.
        var n = Npc(s, pl.position + new Vector3(0.3f, 2.5f, 2));
        Vector3 npcPos = n.transform.position;
        Tap(KeyCode.Alpha1); // Blaster, AUTO
        Host.SetAxis("Fire1", 1);
        float end = Time.time + 0.5f;
        while (fps.hitmarkerBase.color.a < 0.9f && Time.time < end) Host.Step(Dt);
        Assert.Equal((75f, true), (Get<float>(n, "health"), fps.audio_hitmark.isPlaying));
        while (n != null && Time.time < end) Host.Step(Dt);
        Assert.True(n == null && fps.audio_kill.isPlaying);
        // The ragdoll copy must appear exactly at the NPC's last position.
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Ragdoll(Clone)" && t.position == npcPos);
        // Fires out the rest of the half second, so the muzzle count covers the full 0.5 s: 14 ×
        // 0.5 = 7, hence the range of 6 to 8.
        Host.Run(end - Time.time);
        Host.SetAxis("Fire1", 0);
        Host.Step(Dt);
        Assert.InRange(Count(pl, "Muzzle(Clone)"), 6, 8); // 14 a second
        // The kill must have popped the terminated text past half scale.
        Assert.True(fps.terminatedText.transform.localScale.x > 0.5f);

        Tap(KeyCode.Alpha3); // Rifle, SINGLESHOT
        int shots = Count(pl, "Muzzle(Clone)");
        // Two pulls, one held 0.3 s and one 0.1 s, must each fire exactly one shot in single-shot
        // mode.
        foreach (float hold in new[] { 0.3f, 0.1f }) { Host.SetAxis("Fire1", 1); Host.Run(hold); Host.SetAxis("Fire1", 0); Host.Step(Dt); }
        Assert.Equal(shots + 2, Count(pl, "Muzzle(Clone)"));

        Tap(KeyCode.Alpha4); // Charger: held, one charged shot fireDelay after the pull, then nothing until release
        Transform firePos = fps.weapons.Single(w => w.name == "Charger").bulletFirePos;
        (int, int) Charged() => (Count(firePos, "Charge(Clone)"), Count(firePos, "Muzzle(Clone)"));
        // 0.45 s into the pull there is a charge and no shot; by 1.05 s exactly one shot, with the
        // trigger still held.
        Host.SetAxis("Fire1", 1); Host.Run(0.45f);
        Assert.Equal((1, 0), Charged());
        Host.Run(0.6f);
        Assert.Equal((1, 1), Charged());
    }

    [Fact]
    public void Marking_LookedAtNpcInRangeHighlightedMarked_Reverts()
    {
        var s = Scene();
        Transform cam = s.playerCam.transform;
        // CameraLook is disabled so that mouse input cannot move the fixed upward view.
        s.fps.CameraLook.enabled = false;
        s.fps.CameraLook.transform.localRotation = Quaternion.Euler(-90, 0, 0); // look straight up: a clear line
        var n = Npc(s, cam.position + Vector3.up * 45); // in sight, past scanDistance
        var hl = n.highlighter;
        Transform marker = n.marker.transform;
        Host.Run(0.5f);
        // Out of scan range: base material, and the marker small and below its anchor.
        Assert.Same(hl.baseMaterial[0], hl.meshRender.sharedMaterials[0]);
        Assert.True(marker.localScale.x < 0.3f && marker.localPosition.y < 0);
        // 10 m up is within range: highlighted on the next frame, the marker grown and raised
        // after 0.5 s.
        n.transform.position = cam.position + Vector3.up * 10;
        Host.Step(Dt);
        Assert.Same(hl.highlightMaterial[0], hl.meshRender.sharedMaterials[0]);
        Host.Run(0.5f);
        Assert.True(marker.localScale.x > 0.7f && marker.localPosition.y > 0.6f);
        // Back out of range; after the highlighter's interval plus a margin it must be on the base
        // material again.
        n.transform.position = cam.position + Vector3.up * 45;
        Host.Run(hl.interval + 0.05f);
        Assert.Same(hl.baseMaterial[0], hl.meshRender.sharedMaterials[0]);
    }

    [Fact]
    public void MovementAndAim_JumpWalkRunBob_RightMouseZooms()
    {
        var s = Scene();
        var fps = s.fps;
        Transform pl = s.player.transform, cam = s.playerCam.transform;
        // off the spawn (it may be in a thruster's box), to a piece with only floor under the sky
        pl.position = Object.FindObjectsOfType<hallway>().Select(h => h.transform.position).First(p => Flat(p - pl.position) > 1
            && Physics.Raycast(p + Vector3.up * 8, Vector3.down, out RaycastHit hit) && hit.collider.gameObject.layer == MainScene.FloorLayer);
        Tap(KeyCode.Alpha1);
        float floor = pl.position.y, top = floor;
        // Jump held for one frame only; the next 60 frames record the highest point.
        Host.SetAxis("Jump", 1); Host.Step(Dt); Host.SetAxis("Jump", 0);
        for (int f = 0; f < 60; f++) { Host.Step(Dt); top = Mathf.Max(top, pl.position.y); }
        Assert.InRange(top - floor, 1.5f, 1.8f); // jumpSpeed² / 2g
        Assert.True(s.player.GetComponent<CharacterController>().isGrounded && Mathf.Abs(pl.position.y - floor) < 1e-3f);

        float Walk(List<float> bob) // speed; bob gets the camera's heights
        {
            Vector3 from = pl.position;
            for (int f = 0; f < 30; f++) { Host.Step(Dt); bob.Add(cam.localPosition.y); }
            // 30 frames of Dt are 0.5 s, so the flat distance divided by 0.5 gives metres per
            // second.
            return Flat(pl.position - from) / 0.5f;
        }
        List<float> walk = new(), run = new();
        Host.SetAxis("Vertical", 1);
        Assert.Equal(fps.walkingSpeed, Walk(walk), 2);
        Host.Press(KeyCode.LeftShift);
        Assert.Equal(fps.runningSpeed, Walk(run), 2);
        // The walking bob must be real, at least 1 mm, yet under half the running bob's range.
        Assert.InRange(walk.Max() - walk.Min(), 1e-3f, (run.Max() - run.Min()) / 2);
        Host.Release(KeyCode.LeftShift);
        Host.SetAxis("Vertical", 0);

        // the mouse: X turns body and camera alike, Y pitches the head alone, within its limits; walking stays level
        Transform head = fps.CameraLook.transform;
        // Yaw lives on the body, pitch (negated) on the head's local x, and the camera's flattened
        // forward must follow the body.
        bool Turned(float yaw, float pitch) => Quaternion.Angle(pl.rotation, Quaternion.Euler(0, yaw, 0)) < 0.1f
            && Quaternion.Angle(head.localRotation, Quaternion.Euler(-pitch, 0, 0)) < 0.1f && Vector3.Angle(Flat3(cam.forward), pl.forward) < 0.1f;
        // Three frames at 1 must give 30 degrees on each axis, which is 10 degrees per unit per
        // frame.
        Host.SetAxis("Mouse X", 1); Host.Run(3 * Dt); Host.SetAxis("Mouse X", 0);
        Host.SetAxis("Mouse Y", 1); Host.Run(3 * Dt); Host.SetAxis("Mouse Y", 0);
        Assert.True(Turned(30, 30));
        Host.SetAxis("Vertical", 1);
        Vector3 at = pl.position;
        Assert.Equal(fps.walkingSpeed, Walk(new()), 2);
        // Walking stays level and moves along the camera's flattened forward.
        Assert.True(Mathf.Abs(pl.position.y - at.y) < 1e-3f && Vector3.Angle(pl.position - at, Flat3(cam.forward)) < 0.1f);
        Host.SetAxis("Vertical", 0);
        // Mouse Y of 9 would be 90 degrees in one frame; the pitch must stop at lookXLimit.
        Host.SetAxis("Mouse Y", 9); Host.Step(Dt);
        Assert.True(Turned(30, fps.lookXLimit));
        // While disabled, mouse input must not turn the view; Disable(false) turns it back on.
        fps.Disable();
        Host.SetAxis("Mouse X", 1); Host.Step(Dt); Host.SetAxis("Mouse X", 0); Host.SetAxis("Mouse Y", 0);
        Assert.True(Turned(30, fps.lookXLimit));
        fps.Disable(false);

        var gun = fps.weapons[0];
        // The right mouse button held 0.8 s: FOV near zoomFOV, camera at the gun's aimPos, reticle
        // at 1.5 scale and aim assists pulled in by up to 0.3.
        Host.Press(KeyCode.Mouse1);
        Host.Run(0.8f);
        Assert.InRange(s.playerCam.fieldOfView, gun.zoomFOV, gun.zoomFOV + 0.5f);
        Assert.True((cam.localPosition - gun.aimPos.localPosition).magnitude < 0.05f);
        Assert.Equal(1.5f, fps.reticle.transform.localScale.x, 2);
        Assert.InRange(fps.reticle.aimAssists[0].transform.localPosition.magnitude, fps.reticle.aimOffs - 0.3f, fps.reticle.aimOffs);
        Host.Release(KeyCode.Mouse1);
        Host.Run(0.5f);
        // Released, the FOV must be back between 65 and 70 within 0.5 s.
        Assert.InRange(s.playerCam.fieldOfView, 65, 70);
    }

    [Fact]
    public void Weapons_UnlockedSwitchByKeysAndScroll_LabelSubtitle()
    {
        var fps = Scene().fps;
        // The one active weapon's name, or null when none is shown; SingleOrDefault throws if two
        // are active.
        string Shown() => fps.weapons.SingleOrDefault(w => w.gameObject.activeSelf)?.name;
        Assert.Null(Shown());
        Tap(KeyCode.Alpha1);
        var blaster = fps.weapons[0];
        Assert.Equal("Blaster", Shown());
        Assert.Equal((blaster.gunDesc, 1f), (fps.subtitle.text, fps.subtitle.color.a));
        Transform label = blaster.text.transform;
        // The label starts at zero scale, passes 0.6 scale at alpha 0.75 by 0.6 s, and has faded,
        // along with the subtitle, by 2 s.
        Assert.Equal(Vector3.zero, label.localScale);
        Host.Run(0.6f);
        Assert.True(label.localScale.x > 0.6f && Mathf.Abs(blaster.text.color.a - 0.75f) < 1e-3f);
        Host.Run(1.4f);
        Assert.True(blaster.text.color.a < 0.2f && fps.subtitle.color.a < 0.5f);

        // Scrolling up moves to the next weapon, and scrolling down moves back.
        Host.Scroll(1); Host.Step(Dt);
        Assert.Equal("Scanner", Shown());
        Assert.Equal(fps.weapons[1].gunDesc, fps.subtitle.text);
        Host.Scroll(-1); Host.Step(Dt);
        Assert.Equal("Blaster", Shown());
        Tap(KeyCode.Alpha3); // Rifle is locked: unarmed, nothing fires, the reticle hidden
        Host.SetAxis("Fire1", 1); Host.Run(0.3f); Host.SetAxis("Fire1", 0);
        Assert.Equal((null, 0, true), (Shown(), GameObject.FindGameObjectsWithTag("Bolt").Length, fps.reticle.transform.localScale.x < 0.1f));
        Tap(KeyCode.Alpha2);
        Assert.Equal("Scanner", Shown());
        Tap(KeyCode.Alpha0);
        Assert.Null(Shown());
        fps.EquipWeapon(fps.weapons[2]); // as the vendor does, until all four are unlocked
        fps.EquipWeapon(fps.weapons[3]);
        fps.EquipWeapon(fps.weapons[2]); // a gun taken again is the one equipped
        Assert.Equal("Rifle", Shown());
        Tap(KeyCode.Alpha0);
        Tap(KeyCode.Alpha4); // the last weapon, from unarmed
        Assert.Equal("Charger", Shown());
    }

    [Fact]
    public void WeaponVendor_RafflePickupEquips_ThenReopens()
    {
        var s = Scene();
        var v = Object.FindObjectsOfType<weaponvendor>()[0];
        Transform gunPos = v.gunPos.transform, wall = v.wall.transform;
        // The player stands on the vendor, so the action text names the dispenser.
        s.player.transform.position = v.transform.position;
        Host.Run(0.6f);
        Assert.Contains("Weapon Dispenser", s.fps.actionText.text);
        // E starts the raffle: the churn plays, and the gun appears at gunPos between 2.8 and 3.2
        // s.
        Tap(KeyCode.E);
        Assert.True(v.srcChurn.isPlaying);
        Host.Run(2.8f, 0.1f);
        Assert.Equal(0, gunPos.childCount);
        Host.Run(0.4f, 0.1f);
        string gun = Assert.Single(gunPos.Cast<Transform>()).name;
        // The Rifle and the Charger are the only guns this raffle may produce.
        Assert.Contains(gun, new[] { "Rifle", "Charger" });
        Host.Run(1f, 0.1f); // the churn's pitch follows the rising wall
        // The churn's pitch must match, to one decimal, Util.Map of the wall's height with the
        // ranges 2 to 5.5 and 0.2 to 1.
        Assert.Equal(Util.Map(wall.localPosition.y, 2, 5.5f, 0.2f, 1), v.srcChurn.pitch, 1);
        Host.Run(2.2f, 0.1f);
        Assert.True(wall.localPosition.y > 4.5f);
        Assert.Contains("pickup " + gun.ToUpper(), s.fps.actionText.text);
        // A second E takes the shown gun, which becomes the one equipped.
        Tap(KeyCode.E);
        Assert.Equal(gun, s.fps.weapons.Single(w => w.gameObject.activeSelf).name);
        // Within 2 s the wall drops below 2.1 and the churn stops; the vendor then opens again on
        // E.
        Host.Run(2f, 0.1f);
        Assert.True(wall.localPosition.y < 2.1f && !v.srcChurn.isPlaying);
        Assert.True((v.transform.localScale - Vector3.one).magnitude < 0.02f, $"{v.transform.localScale}"); // back to its size
        Tap(KeyCode.E);
        Assert.True(v.srcChurn.isPlaying);
    }

    [Fact]
    public void Bullet_HostlessKillingAndThrusterHits()
    {
        var s = Scene();
        var fps = s.fps;
        // 60 m up, above the maze, so a bolt placed at its body hits nothing else.
        var n = Npc(s, new Vector3(0, 60, 0)); // above the maze
        Host.Step(Dt);
        // Spawns a bolt at a point with the given energy, owned by the player's controller unless
        // hosted is false, steps one frame and reports whether the bolt was destroyed.
        bool Shoot(Vector3 at, float energy, bool hosted = true)
        {
            var b = Object.Instantiate(s.boltPrefab, at, Quaternion.identity).GetComponent<bullet>();
            b.energy = energy;
            if (hosted) b.host = fps;
            Host.Step(Dt);
            return b == null;
        }
        Vector3 body = n.transform.position + Vector3.down;
        // An unowned bolt is destroyed but must leave health at 100 and the marker hidden.
        Assert.True(Shoot(body, 25, false));
        Assert.Equal((100f, 0f), (Get<float>(n, "health"), fps.hitmarkerBase.color.a));
        Assert.True(Shoot(body, 100)); // a killing hit: the marker and the kill sound, no hit sound
        Assert.True(n == null && fps.audio_kill.isPlaying && !fps.audio_hitmark.isPlaying);
        Assert.Equal(1 - 4 * Dt, fps.hitmarkerBase.color.a, 3); // raised, then eased by this frame's Update

        // Lights set on directly, without waiting for them to power up, before the thruster hit.
        s.spaceship.lightsOn = true;
        // The first thruster that is active in the scene.
        var t = s.mapGen.thrusters.First(x => x.gameObject.activeInHierarchy);
        Assert.True(Shoot(t.transform.position, 30));
        Assert.True(t.audio_engage.isPlaying);
        // The engage pitch must be 1 + 60 / maxPowerLevel; a maxPowerLevel of 120 would give 1.5.
        Assert.Equal(1 + 60 / t.maxPowerLevel, t.audio_engage.pitch, 3);
    }
}
