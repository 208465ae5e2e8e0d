// The ship's power, intro, gravity, thrusters and pause, and the planets, black hole and spacecraft
// around it, each in the main scene that MainScene.Build() makes, stepped frame by frame.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds its own scene with Scene or Powered and then drives it only through Host key
/// presses, axes and time steps, so the results rest on the seeds set in Scene and on the step
/// sizes passed to Host.Run.
/// </summary>
public class ShipPowerAndPlanetTests
{
    /// <summary>
    /// The frame length in seconds for most steps; several expected values are derived from it,
    /// such as the thruster kick, which scales with Dt squared, and the trail width, which scales
    /// with Dt.
    /// </summary>
    const float Dt = 0.05f;

    // The main scene after its first frame (the maze generated); optionally with the player at the ship's centre.
    static MainScene Scene(bool centred = false)
    {
        // Seeds UnityEngine.Random before Build, so any draws from it during Build and later steps
        // repeat each run.
        Random.InitState(7);
        // Both seeds are set between Build and the first step, because that step generates the
        // maze; GetField returns null if the private field is renamed, and SetValue then throws.
        var s = MainScene.Build();
        // the carve's own System.Random, seeded too: the same maze every run
        typeof(mapgeneration).GetField("rnd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(s.mapGen, new System.Random(7));
        Host.Step(Dt);
        // Only the player's local position is reset, after the maze frame; an off-centre player
        // makes the map drift (see Thrusters_BoltAndPlayerPushTheShip), and centring keeps that
        // drift out of the gravity checks.
        if (centred) s.player.transform.localPosition = Vector3.zero;
        return s;
    }

    // Power on as the terminal does; the map and its planets show once the narration has ended.
    static MainScene PowerOn(MainScene s)
    {
        s.spaceship.TurnOnLights();
        // Steps in 0.1 s frames until lightsOn, giving up after 40 frames (4 s), so a failed
        // power-on ends at the assertion instead of looping forever.
        for (int i = 0; i < 40 && !s.spaceship.lightsOn; i++) Host.Step(0.1f);
        Assert.True(s.spaceship.lightsOn);
        // One further frame lets the scene react to the powered state before the caller reads it.
        Host.Step(Dt);
        return s;
    }

    static MainScene Powered(bool centred = false) => PowerOn(Scene(centred));

    // Moves the map so that the planet lies d from the ship, along its present bearing.
    static void PlaceAt(MainScene s, planet p, float d)
    {
        // The bearing is taken from the ship to the planet as they stand, so the planet keeps its
        // direction and only its distance changes.
        Vector3 ship = s.ship.transform.position, dir = (p.transform.position - ship).normalized;
        // Shifts the map by the gap between the wanted point ship + dir * d and the planet's
        // present position; the planet moves with the map and lands d away, e.g. ship at the
        // origin, planet at (0,0,5000), d 2000: the map moves by (0,0,-3000).
        s.map.transform.position += ship + dir * d - p.transform.position;
    }

    /// <summary>
    /// Press and release each get a frame of their own, so code reading key down sees the first
    /// frame and code reading key up sees the second.
    /// </summary>
    static void Tap(KeyCode key) { Host.Press(key); Host.Step(Dt); Host.Release(key); Host.Step(Dt); }

    /// <summary>
    /// Passes when actual lies within tol either side of expected, bounds included.
    /// </summary>
    static void Near(float expected, float actual, float tol) => Assert.InRange(actual, expected - tol, expected + tol);

    [Fact]
    public void Terminal_EPowersTheShip_OnceForAll()
    {
        var s = Scene();
        // Half a second, about the length of the intro fade timed in
        // Intro_Fades_ActionTextShowsFadesAndGrows, so the terminal is used after the intro.
        Host.Run(0.5f, Dt);
        var pcs = Object.FindObjectsOfType<computer>();
        Assert.NotEmpty(pcs);
        // Counts hallways whose light renderer currently shows lightMat, which measures how far
        // the power-on has spread.
        int Lit() => Object.FindObjectsOfType<hallway>().Count(h => h.lightRender != null && h.lightRender.sharedMaterial == h.lightMat);

        // Standing on the first terminal must bring up its prompt on the next frame.
        s.player.transform.position = pcs[0].transform.position;
        Host.Step(Dt);
        Assert.Contains("AstroTerminal", s.fps.actionText.text);
        Tap(KeyCode.E); // computer reads GetKeyUp
        Assert.True(s.spaceship.narration.isPlaying && s.spaceship.narrationClips.Contains(s.spaceship.narration.clip));
        // step keeps the largest one-frame rise in lit hallways, idle the current run of frames
        // with no rise and maxIdle the longest such run.
        int lit = Lit(), step = 0, idle = 0, maxIdle = 0;
        for (int i = 0; i < 53; i++)
        {
            Host.Step(Dt);
            int now = Lit();
            step = Mathf.Max(step, now - lit);
            // With 0.05 s frames and lights 0.06 s apart, lights come at 0.06, 0.12, 0.18 s and so
            // on; every frame but one in six gains a light, so step is 1 and no two frames in a
            // row are idle.
            idle = now > lit ? 0 : idle + 1;
            maxIdle = Mathf.Max(maxIdle, idle);
            lit = now;
            // At i == 20, 1.05 s after the tap, the narration is still playing, so the ship must
            // not be powered yet.
            if (i == 20) Assert.False(s.spaceship.lightsOn || s.spaceship.allowGravity || s.map.activeSelf);
        }
        Assert.True(lit >= 2 && step == 1 && maxIdle == 1, $"{lit} lit, at most {step} a frame, {maxIdle} idle"); // one by one, 0.06 s apart
        Assert.True(s.spaceship.lightsOn && s.spaceship.allowGravity && s.map.activeSelf); // the narration has ended
        Assert.Equal("", s.fps.actionText.text);
        // Leaving first makes the next position a fresh entry into a terminal rather than a stay
        // on the same spot.
        s.player.transform.position += Vector3.up * 50; // out, then into the last terminal
        Host.Step(Dt);
        s.player.transform.position = pcs.Last().transform.position;
        Host.Step(Dt);
        Assert.Equal("", s.fps.actionText.text); // spent: no prompt
    }

    [Fact]
    public void Intro_Fades_ActionTextShowsFadesAndGrows()
    {
        var s = Scene();
        Text text = s.fps.actionText;
        // The overlay starts fully opaque; the precision 3 compares to three decimal places.
        Assert.Equal(1, s.spaceship.colorOverlay.color.a, 3);
        // Text set during the intro is dropped, not kept for later: it is still empty 0.25 s on.
        s.fps.SetActionText("too early", 2); // as the terminal and the vendor do
        Host.Run(0.25f, Dt);
        Assert.Equal("", text.text);
        Assert.InRange(s.spaceship.colorOverlay.color.a, 0.1f, 0.9f);
        Host.Run(0.3f, Dt);
        Assert.True(s.spaceship.introDone);
        Assert.Equal(0, s.spaceship.colorOverlay.color.a, 3);

        s.fps.SetActionText("hello", 2);
        // 0.9 s after SetActionText the text is still fully shown, and 1.5 s later it has faded
        // while the string stays.
        Host.Run(0.9f, Dt);
        Assert.Equal("hello", text.text);
        Assert.True(text.material.color.a > 0.9f);
        Host.Run(1.5f, Dt);
        Assert.True(text.material.color.a < 0.05f);
        // Pressing makes the text grow, read one frame later as a font size near 50.
        s.fps.PressActionText();
        Host.Step(Dt);
        Assert.InRange(text.fontSize, 48, 52);
        // 2.1 s after the press the text is cleared.
        Host.Run(2.1f, Dt);
        Assert.Equal("", text.text);
    }

    [Fact]
    public void ShipGravity_PlanetsPullTheMapAndDriveTheHud()
    {
        var s = Powered(centred: true);
        spaceship sp = s.spaceship;
        planet venus = s.planets[0], moon = s.planets[1];
        Vector3 map0 = s.map.transform.position;
        bool warned = false;
        // warned collects over 20 frames (1 s) whether the warning sound played on any frame,
        // since it may stop again before the loop ends.
        for (int i = 0; i < 20; i++) { Host.Step(Dt); warned |= sp.audio_warning.isPlaying; }

        Vector3 toVenus = venus.transform.position - s.ship.transform.position;
        Assert.Equal(Vector3.zero, s.ship.transform.position);
        // The ship stays at the origin while the map moves; a negative dot product with toVenus
        // means the map, and the planet with it, has moved toward the ship.
        Assert.True(Vector3.Dot(s.map.transform.position - map0, toVenus) < -0.3f && warned); // the planet nears
        Assert.StartsWith("APPROACHING PLANET", sp.planetIndicator.text);
        Assert.True(s.mapGen.spawnNPC); // boarding starts
        Assert.True(sp.planetCompass.activeSelf && sp.planetCompass2.activeSelf);
        Assert.True(sp.planetIcon.sprite == venus.planetIcon && sp.planetIcon2.sprite == moon.planetIcon);
        // The expected compass roll is 180, plus the planet's bearing in the XZ plane, plus the
        // player's yaw, plus 90; e.g. a planet along +X with yaw 0 gives 180 + 0 + 0 + 90 = 270
        // degrees.
        float bearing = 180 + Mathf.Atan2(toVenus.z, toVenus.x) * Mathf.Rad2Deg + s.player.transform.eulerAngles.y + 90;
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, bearing), sp.planetCompass.transform.rotation) < 3);
        Assert.True(sp.velocityArrow.GetComponent<Image>().color.a > 0);
        Assert.Contains(sp.planetSigil.sprite, venus.sigils);
        // A cutoff of 30000 to 45000 at 12 times the distance puts Venus 2500 to 3750 away, and
        // the ambient gain is expected at 20 over the distance, e.g. 0.008 at 2500.
        Assert.InRange(s.fps.lowpass.cutoffFrequency, 30000, 45000); // 12 x distance
        Near(20 / toVenus.magnitude, s.fps.ambientNoise.gain, 0.001f);

        var icon = venus.GetComponentInChildren<MapIcon>();
        // Mouse X is held at 3 for one frame and then zeroed, so the second frame is still; the
        // map icon must then be tilted 90 degrees about X and rolled by minus the player's yaw.
        Host.SetAxis("Mouse X", 3); // turn the player
        Host.Step(Dt);
        Host.SetAxis("Mouse X", 0);
        Host.Step(Dt);
        float yaw = s.player.transform.localEulerAngles.y;
        Assert.True(yaw > 1 && Quaternion.Angle(Quaternion.Euler(90, 0, -yaw), icon.transform.rotation) < 0.01f);
        Assert.True(icon.transform.localScale.x > 0.79f && icon.sprite.color.a > 0.99f); // far: full size
    }

    [Fact] // critically near, inside 220, near icons, past 7200
    public void ShipGravity_DistanceThresholds()
    {
        var s = Powered(centred: true);
        spaceship sp = s.spaceship;
        planet venus = s.planets[0];
        weapon blaster = s.fps.weapons[0];
        // Alpha1 selects the blaster and Fire1 stays held for the rest of the test, so isShooting
        // shows whether firing is allowed at each distance.
        Tap(KeyCode.Alpha1);
        Host.SetAxis("Fire1", 1);
        PlaceAt(s, venus, 2000);
        bool warned = false;
        for (int i = 0; i < 10; i++) { Host.Step(Dt); warned |= sp.audio_warning.isPlaying; }
        Assert.StartsWith("CRITICALLY NEAR PLANET", sp.planetIndicator.text);
        Assert.True(warned && blaster.isShooting());

        // Three units is well inside 220; the 0.4 s run before warned is reset keeps the frames of
        // the move out of the check.
        PlaceAt(s, venus, 3);
        Host.Run(0.4f, Dt);
        warned = false;
        for (int i = 0; i < 12; i++) { Host.Step(Dt); warned |= sp.audio_warning.isPlaying; }
        Assert.False(blaster.isShooting() || warned); // locked and silent inside 220
        var icon = venus.GetComponentInChildren<MapIcon>();
        Assert.True(icon.transform.localScale.x < 0.56f && icon.sprite.color.a < 0.6f); // near: small, faded

        // The map goes 7300 from the origin, where the ship sits, past 7200.
        s.map.transform.position = new Vector3(7300, 0, 0);
        Host.Step(Dt);
        Assert.True(sp.fin.activeSelf);
    }

    [Fact]
    public void PlanetEffects_ByDistance()
    {
        var s = Powered(centred: true);
        planet venus = s.planets[0];
        var fx = s.player.GetComponent<shadereffector>();
        // With the camera drawing into a RenderTexture, that texture's blitMaterial and blitSource
        // show which image effect last drew the frame.
        var frame = s.playerCam.targetTexture = new RenderTexture(256, 256, 24);
        // Camera shake, read as the angle of the camera's local rotation from identity.
        float Shake() => Quaternion.Angle(Quaternion.identity, s.playerCam.transform.localRotation);

        PlaceAt(s, venus, 2000);
        Host.Run(1, Dt);
        Assert.Equal("Monochrome", fx.currentEffectName);
        Assert.Equal("Hidden/BWDiffuse", frame.blitMaterial.shader.name);
        // At 2000 the blend is 500 / 2000 = 0.25.
        Near(0.25f, frame.blitMaterial.GetFloat("_bwBlend"), 0.02f); // 500 / distance
        Near(0.4f, fx.colorOverlay.color.b, 0.02f);
        Assert.InRange(fx.colorOverlay.color.a, 0.02f, 0.04f);
        float far = Shake();
        Assert.InRange(far, 0.2f, 0.45f);

        PlaceAt(s, venus, 1000);
        Host.Run(1, Dt);
        Assert.Equal("Bleeding", fx.currentEffectName);
        Assert.False(s.bwEffect.enabled); // the effect replaced is off
        Assert.Equal("Hidden/BleedingColors", frame.blitMaterial.shader.name);
        Near(0.5f, frame.blitMaterial.GetFloat("_Intensity"), 0.05f);
        Near(0.5f, frame.blitMaterial.GetFloat("_ValueX"), 0.01f);
        // Shake at 1000 must be three to five times that at 2000.
        Assert.InRange(Shake(), 3 * far, 5 * far);

        PlaceAt(s, venus, 4000);
        Host.Step(Dt);
        Assert.True(fx.currentEffect == null && !s.bleedingEffect.enabled); // beyond every effect: none on
        // Forcing the monochrome effect on with intensity 0 checks its fallback of copying the
        // frame without a material.
        s.bwEffect.enabled = true;
        s.bwEffect.intensity = 0;
        Host.Step(Dt);
        Assert.True(frame.blitMaterial == null && frame.blitSource != null); // intensity 0: a plain copy
    }

    [Fact]
    public void Thrusters_BoltAndPlayerPushTheShip()
    {
        var s = Scene();
        // off is the player's offset from the ship's centre in the XZ plane; Scene without
        // centring leaves the player there.
        Vector3 off = Vector3.Scale(s.player.transform.localPosition, new Vector3(1, 0, 1)), map0 = s.map.transform.position;
        Host.Run(1, Dt);
        Assert.True(Vector3.Angle(map0 - s.map.transform.position, off) < 2); // the map drifts against the offset

        var thrusters = s.mapGen.thrusters.Where(x => x.gameObject.activeInHierarchy).ToList();
        // Picks the first active thruster more than 4 units from every other, so the bolt placed
        // on it is near no other thruster.
        thruster t = thrusters.First(x => thrusters.All(y => y == x || Vector3.Distance(x.transform.position, y.transform.position) > 4));
        Object.Instantiate(s.boltPrefab, t.transform.position, Quaternion.identity);
        Host.Step(Dt);
        Assert.False(t.audio_engage.isPlaying); // lights off: no power

        PowerOn(s);
        Assert.Equal(Color.white, t.render.material.color);
        // Map positions a, b and the one after the bolt give two frame-to-frame moves; their
        // difference, kick, drops the steady drift and leaves the bolt's push.
        Vector3 a = s.map.transform.position;
        Host.Step(Dt);
        Vector3 b = s.map.transform.position;
        Object.Instantiate(s.boltPrefab, t.transform.position, Quaternion.identity);
        Host.Step(Dt);
        Vector3 kick = s.map.transform.position - b - (b - a);
        // The push is expected as orientation * 25 * 25 * Dt * Dt, i.e. 625 * 0.0025 = 1.5625
        // units along orientation.
        Assert.True((kick - t.orientation * 25 * 25 * Dt * Dt).magnitude < 0.1f, $"kick {kick}");
        Assert.True(t.audio_engage.isPlaying);
        // Pitch 1 + 50/300, about 1.167, and one frame later the thruster's green drops to 1 -
        // 50/300, about 0.833.
        Near(1 + 50f / 300, t.audio_engage.pitch, 0.001f);
        Host.Step(Dt);
        Near(1 - 50f / 300, t.render.material.color.g, 0.01f);
    }

    [Fact]
    public void Planets_SpinOrbitLightAndSigil()
    {
        var s = Powered();
        planet venus = s.planets[0], moon = s.planets[1];
        Quaternion spin0 = venus.transform.rotation;
        Vector3 rel0 = moon.transform.position - venus.transform.position;
        // The light starts 90 degrees off the planet, so the check below shows it turning to
        // follow the planet's rotation.
        venus.ambientLight.transform.rotation = Quaternion.Euler(0, 90, 0) * spin0;
        Host.Run(2, Dt);
        // Venus spins 10 degrees in 2 s, 5 per second, and the moon's offset from Venus turns 4
        // degrees about (0, 1, 0.5) in that time.
        Near(10, Quaternion.Angle(spin0, venus.transform.rotation), 0.3f);
        Vector3 rel1 = moon.transform.position - venus.transform.position;
        Assert.True((Quaternion.AngleAxis(4, new Vector3(0, 1, 0.5f)) * rel0 - rel1).magnitude < 1);
        Assert.True(Quaternion.Angle(venus.ambientLight.transform.rotation, venus.transform.rotation) < 3);

        // Thirty GetSigil calls must give exactly the set of sigils: each one at least once and
        // nothing else.
        Assert.True(venus.sigils.ToHashSet().SetEquals(Enumerable.Range(0, 30).Select(_ => venus.GetSigil())));
    }

    [Fact]
    public void PlanetScanner_ShowsScannableInfo()
    {
        var s = Powered();
        // Alpha2 selects the second weapon, the scanner, whose description shows as the subtitle.
        Tap(KeyCode.Alpha2);
        string desc = s.fps.weapons[1].gunDesc;
        Assert.Equal(desc, s.fps.subtitle.text);
        // Raising the player 40 above the ship before the scanner checks.
        s.player.transform.position = s.ship.transform.position + Vector3.up * 40;
        Host.Step(Dt);
        Transform cam = s.playerCam.transform;
        planet venus = s.planets[0];

        venus.transform.position = cam.position + cam.forward * 1500;
        Host.Run(0.15f, Dt);
        Assert.Equal(desc, s.fps.subtitle.text); // not aiming
        Host.Press(KeyCode.Mouse1);
        s.blackHole.transform.position = cam.position + cam.forward * 2200; // in front of Venus
        venus.transform.position = cam.position + cam.forward * 4000;
        Host.Run(0.15f, Dt);
        Assert.Equal(desc, s.fps.subtitle.text); // not scannable yet

        // Lifting the black hole 5000 clears the line of sight, and the subtitle then shows
        // Venus's info at full opacity.
        s.blackHole.transform.position += Vector3.up * 5000;
        Host.Step(Dt);
        Assert.Equal("Venus\nPLANET\nGravity 400\nSurface: unknown", s.fps.subtitle.text);
        Assert.Equal(1, s.fps.subtitle.color.a, 2);
    }

    [Fact]
    public void BlackHole_GrowsPullsAndEats()
    {
        var s = Powered();
        var bh = s.blackHole.GetComponent<Blackhole>();
        Material mat = bh.mesh.sharedMaterial;
        Vector3 centre = s.blackHole.transform.position;
        // At first the hole's _a is 0.04, it cannot be scanned and it does not pull the ship.
        Assert.Equal(0.04f, mat.GetFloat("_a"));
        Assert.False(bh.info.scannable || bh.planet.affectGravity);

        // A bolt 400 to the right must, one frame later, move almost straight at the centre and be
        // gone within a second.
        var bolt = Object.Instantiate(s.boltPrefab, centre + Vector3.right * 400, Quaternion.identity).GetComponent<Rigidbody>();
        Host.Step(Dt);
        Assert.True(Vector3.Angle(bolt.velocity, centre - bolt.transform.position) < 1); // pulled
        Host.Run(1, Dt);
        Assert.True(bolt == null); // eaten

        var ship = s.npcShip;
        // The NPC ship placed 800 away must be 600 to 700 away two frames later.
        ship.transform.position = centre + Vector3.right * 800;
        Host.Step(Dt); // captured
        Host.Step(Dt);
        Assert.InRange(Vector3.Distance(ship.transform.position, centre), 600, 700); // pulled
        Host.Run(0.5f, Dt);
        Assert.Equal(0.04f, mat.GetFloat("_a")); // still waiting

        Host.Run(8, 0.5f); // 9.7 s in: growing, the ship captured but kinematic
        Assert.InRange(mat.GetFloat("_a"), 0.3f, 0.5f);
        Assert.InRange(mat.GetFloat("_RingRadius"), 1.3f, 2);
        Assert.True(ship != null && ship.GetComponent<Rigidbody>().isKinematic && !bh.info.scannable);
        Host.Run(1.2f, 0.02f);
        Assert.True(ship == null); // non-kinematic after 7.5 s, then eaten

        Host.Run(5.5f, 0.5f); // tick past 25
        Assert.True(bh.info.scannable && bh.planet.affectGravity);
        Host.Run(27, 0.5f); // past tick 75 the ring follows what it ate: about 4.7 here, 4.1 without the bolt
        Assert.True(mat.GetFloat("_RingRadius") > 4.4f);
    }

    [Fact]
    public void NpcSpacecraft_FliesAndBendsNearPlanets()
    {
        var s = Scene();
        var craft = s.npcShip.GetComponent<npcspacecraft>();
        Transform t = s.npcShip.transform;
        // Placing the craft before PowerOn keeps it clear of the planets for the straight-flight
        // check.
        t.localPosition = new Vector3(0, 0, -3000); // in open space
        PowerOn(s);
        planet venus = s.planets[0];
        Vector3 p0 = t.localPosition, fwd = t.forward, right = t.right;
        Host.Run(1, Dt);
        // In 1 s the craft moves 40 along its forward with no planet near.
        Assert.True((t.localPosition - p0 - fwd * 40).magnitude < 0.01f);
        Assert.Equal(1, craft.trails[0].widthMultiplier);

        // Venus 500 to the craft's right must become its only attractor on the next frame.
        venus.transform.position = t.position + right * 500;
        Host.Step(Dt);
        Assert.Same(venus, Assert.Single(craft.attractorPlanets));
        Host.Run(2, Dt);
        Assert.True(Vector3.Dot(t.forward, right) > 0.1f); // turned toward it

        // Moving Venus 4000 further out, 4500 away, drops it from the attractors.
        venus.transform.position += right * 4000;
        Host.Step(Dt);
        Assert.Empty(craft.attractorPlanets);
        craft.moveSpeed = 1000;
        Host.Step(Dt);
        // The trail width is expected at the distance per frame over 20: 1000 * 0.05 / 20 = 2.5.
        Near(1000 * Dt / 20, craft.trails[0].widthMultiplier, 0.15f);
    }

    [Fact]
    public void Pause_MenuReloadQuit()
    {
        var s = Scene();
        Tap(KeyCode.Escape);
        Assert.True(s.fps.pauseMenu.activeSelf);
        Tap(KeyCode.Escape);
        Assert.False(s.fps.pauseMenu.activeSelf);
        // F5 and F6 are tapped while the pause menu is closed.
        Tap(KeyCode.F5);
        Tap(KeyCode.F6);
        Assert.True(s == MainScene.Current && !Host.QuitRequested); // not paused: ignored

        // With the menu open again, F6 requests quit and F5 then builds a new current scene whose
        // pause menu starts closed.
        Tap(KeyCode.Escape);
        Tap(KeyCode.F6);
        Assert.True(Host.QuitRequested);
        Tap(KeyCode.F5);
        Assert.NotSame(s, MainScene.Current);
        Assert.False(MainScene.Current.fps.pauseMenu.activeSelf);
    }
}
