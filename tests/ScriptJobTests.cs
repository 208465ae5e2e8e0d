// Each script on a GameObject of the stand-in's scene, stepped frame by frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class ScriptJobTests
{
    const float Dt = 1 / 60f;

    /// <summary>
    /// A new GameObject named name, placed at pos, with one component of type T, which is returned.
    /// </summary>
    static T Add<T>(string name, Vector3 pos = default) where T : Component
    {
        var go = new GameObject(name);
        go.transform.position = pos;
        return go.AddComponent<T>();
    }

    // A body that sets off triggers: Rigidbody without gravity and a unit box.
    static Transform Body(string name, Vector3 pos)
    {
        var rb = Add<Rigidbody>(name, pos);
        rb.useGravity = false;
        // The transform is returned because tests move it to enter or leave triggers.
        return rb.gameObject.AddComponent<BoxCollider>().transform;
    }

    /// <summary>
    /// Inclusive at both ends: expected ± tol.
    /// </summary>
    static void Near(float expected, float actual, float tol = 1e-3f) => Assert.InRange(actual, expected - tol, expected + tol);
    static void Near(Vector3 expected, Vector3 actual, float tol = 1e-3f) => Assert.True((expected - actual).magnitude <= tol, $"expected {expected}, got {actual}");

    [Fact]
    public void AmbientNoise_FillsBothChannelsWithSineAndNoiseWithinGain()
    {
        AudioSource src = null; AmbientNoise noise = null;
        Host.BuildScene(() =>
        {
            src = Add<AudioSource>("ambient");
            noise = src.gameObject.AddComponent<AmbientNoise>();
            // No noise, gain 0.1, 2400 Hz: a pure sine whose peaks must come within 0.09 to 0.1.
            noise.noiseRatio = 0; noise.gain = 0.1f; noise.toneFrequency = 2400;
        });
        // 800 samples per channel, read after one frame.
        float[] l = new float[800], r = new float[800];
        Host.Step(Dt);
        src.GetOutputData(l, 0); src.GetOutputData(r, 1);
        // Both channels must carry identical samples.
        Assert.Equal(l, r);
        Assert.InRange(l.Max(Mathf.Abs), 0.09f, 0.1f + 1e-6f);
        // 800 samples at 48 kHz hold 40 cycles of 2400 Hz.
        Assert.InRange(Enumerable.Range(1, 799).Count(i => l[i - 1] < 0 && l[i] >= 0), 39, 41);

        // All noise, offset 0.5: peaks within 1.5 × gain = 0.15, and a mean near 0.5 × 0.1 = 0.05.
        noise.noiseRatio = 1; noise.offset = 0.5f;
        Host.Step(Dt);
        src.GetOutputData(l, 0); src.GetOutputData(r, 1);
        Assert.Equal(l, r);
        Assert.True(l.Max(Mathf.Abs) <= 0.15f + 1e-6f);
        Assert.InRange(l.Average(), 0.04f, 0.06f); // noise centred on offset * gain
    }

    [Fact]
    public void MusicLoop_PlaysOneRandomClipAtATimeWithRandomGapsAtVolume()
    {
        var clips = new AudioSource[3];
        // Seeded so the clip picks and gaps repeat from run to run.
        Random.InitState(7);
        Host.BuildScene(() =>
        {
            var loop = Add<MusicLoop>("music");
            // The loop shares the clips array that is filled just below, so the test can watch the
            // same sources.
            loop.volume = 0.3f; loop.minDelayBetweenSamples = 1; loop.clips = clips;
            for (int i = 0; i < clips.Length; i++)
            {
                clips[i] = loop.gameObject.AddComponent<AudioSource>();
                clips[i].clip = AudioClip.Create("c" + i, 24000, 2, 48000, false); // 0.5 s
            }
        });
        var played = new HashSet<AudioSource>();
        int starts = 0; float silentSince = 0; AudioSource last = null;
        for (int f = 1; f <= 1200; f++) // 20 s
        {
            Host.Step(Dt);
            var playing = clips.Where(c => c.isPlaying).ToList();
            // At most one clip plays at any frame, and every source keeps volume 0.3.
            Assert.True(playing.Count <= 1 && clips.All(c => c.volume == 0.3f));
            var now = playing.FirstOrDefault();
            // A start is a frame with a clip playing after a frame with none.
            if (now != null && last == null)
            {
                played.Add(now);
                // after a clip ends, the gap runs min to 1.5 min
                if (starts++ > 0) Assert.InRange(f * Dt - silentSince, 1 - Dt, 1.5f + 2 * Dt);
            }
            // The first silent frame after a clip; the next gap is timed from here.
            if (now == null && last != null) silentSince = f * Dt;
            last = now;
        }
        // In 20 s of 0.5 s clips with gaps of at most 1.5 s there are at least ten cycles, so nine
        // starts is the floor, and more than one clip must be heard.
        Assert.True(starts >= 9 && played.Count >= 2);
    }

    [Fact]
    public void StepSound_SpaceshipEnteringPlaysAtMostOncePerDelayCap()
    {
        AudioSource src = null; Transform ship = null, rock = null;
        Host.BuildScene(() =>
        {
            var pad = Add<BoxCollider>("pad");
            // A 2 m trigger pad at the origin; only bodies tagged Spaceship should make it play,
            // and no more than once per 0.5 s.
            pad.isTrigger = true; pad.size = new Vector3(2, 2, 2);
            src = pad.gameObject.AddComponent<AudioSource>();
            // 480000 samples at 48 kHz is a 10 s clip, so it stays playing until stopped.
            src.clip = AudioClip.Create("step", 480000, 1, 48000, false);
            var s = pad.gameObject.AddComponent<stepsound>();
            s.src = src; s.delayCap = 0.5f;
            ship = Body("ship", new Vector3(10, 0, 0)); ship.tag = "Spaceship";
            rock = Body("rock", new Vector3(-10, 0, 0));
        });
        // Moves the body off for one 0.1 s frame and then onto the pad, so each call makes a fresh
        // trigger entry.
        void Enter(Transform t) { t.position = new Vector3(20, 0, 0); Host.Step(0.1f); t.position = Vector3.zero; Host.Step(0.1f); }
        Enter(rock);
        Assert.False(src.isPlaying);
        // The rock is moved back off the pad so its collider no longer overlaps it.
        rock.position = new Vector3(-10, 0, 0);
        Enter(ship);
        Assert.True(src.isPlaying);
        src.Stop();
        Enter(ship); // 0.2 s later
        Assert.False(src.isPlaying);
        // 0.5 s more passes the cap, so the next entry plays again.
        Host.Run(0.5f, 0.1f);
        Enter(ship);
        Assert.True(src.isPlaying);
    }

    [Fact]
    public void CameraShader_DepthModeClampedRadiusAndFrameBlittedThroughAtmosphere()
    {
        Camera cam = null; CameraShader shader = null;
        var mat = new Material(Shader.Find("Hidden/Atmosphere"));
        var target = new RenderTexture(64, 64, 0);
        Host.BuildScene(() =>
        {
            cam = Add<Camera>("cam");
            cam.targetTexture = target;
            shader = cam.gameObject.AddComponent<CameraShader>();
            // A negative radius, which must read as 0 right after the scene is built.
            shader.bodyRadius = -5; shader.material = mat;
            shader.settings = ScriptableObject.CreateInstance<AtmosphereSettings>();
        });
        // Checked before any step: depth mode and the clamp are in place once the scene is built.
        Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
        Assert.Equal(0, shader.bodyRadius);
        shader.bodyRadius = 100;
        Host.Step(Dt);
        Assert.Same(mat, target.blitMaterial);
        // The frame is blitted through the material from a source texture other than the camera's
        // target.
        Assert.NotSame(target, Assert.IsType<RenderTexture>(target.blitSource));
        Near(100, mat.GetFloat("planetRadius"));
        // For bodyRadius 100 and a freshly created AtmosphereSettings, the material's atmosphere
        // radius must be 150.
        Near(150, mat.GetFloat("atmosphereRadius"));
    }

    [Fact]
    public void ShaderToTexture_DispatchesCSMainOverRandomWriteTextureAtStart()
    {
        var compute = new ComputeShader("Other", "CSMain");
        Host.BuildScene(() => Add<ShaderToTexture>("tex").shader = compute);
        // Nothing is dispatched until the first frame.
        Assert.Null(compute.lastDispatch);
        Host.Step(Dt);
        // Kernel 1 with 32 × 32 × 1 groups over a 256 × 256 texture, so 256 / 32 = 8 pixels per
        // group along each side.
        Assert.Equal((1, 32, 32, 1), compute.lastDispatch.Value);
        // The texture bound as Result on kernel 1 must allow random writes and already be created.
        var tex = Assert.IsType<RenderTexture>(compute.textures[(1, "Result")]);
        Assert.True(tex.enableRandomWrite && tex.created && tex.width == 256 && tex.height == 256);
    }

    [Fact]
    public void Spinners_RotateRingAndRotateInLocalOrWorldSpace()
    {
        Transform spin = null, ringT = null; Rotate local = null, world = null, random = null;
        // The parent is turned 90 degrees about z, so local and world spins give different
        // results.
        Quaternion parentRot = Quaternion.Euler(0, 0, 90);
        Random.InitState(3);
        Host.BuildScene(() =>
        {
            var r = Add<rotate>("rotate"); r.rot = new Vector3(0, 90, 0); spin = r.transform;
            var g = Add<ring>("ring"); g.direction = new Vector3(0, 0, 5); g.speed = 3; ringT = g.transform;
            var parent = new GameObject("parent").transform;
            parent.rotation = parentRot;
            local = Add<Rotate>("local"); world = Add<Rotate>("world"); random = Add<Rotate>("random");
            local.local = true; random.randomize = true;
            // All three Rotate components spin 90 degrees about y.
            foreach (var s in new[] { local, world, random }) s.rotation = new Vector3(0, 90, 0);
            // SetParent with false keeps the identity local pose, so both children start at the
            // parent's rotation; random stays unparented.
            local.transform.SetParent(parent, false); world.transform.SetParent(parent, false);
        });
        Host.Run(1, 0.1f); // 10 frames
        Near(90, spin.eulerAngles.y, 0.01f);  // degrees per second
        Near(30, ringT.eulerAngles.z, 0.01f); // degrees per frame
        // A local spin composes after the parent (parent × spin), while a world spin composes
        // before it (spin × parent).
        Assert.True(Quaternion.Angle(parentRot * Quaternion.Euler(0, 90, 0), local.transform.rotation) < 0.1f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, 90, 0) * parentRot, world.transform.rotation) < 0.1f);
        // randomize keeps the 90 magnitude but must pick an axis other than up.
        Near(90, random.rotation.magnitude, 0.01f);
        Assert.True(Vector3.Angle(Vector3.up, random.rotation) > 1);
    }

    [Fact]
    public void WarpScaleAndFloat_PulseBobAndSink()
    {
        Transform warp = null, bob = null, still = null;
        Host.BuildScene(() =>
        {
            // The swing is checked each frame against Time.time over the first 30 frames.
            var w = Add<WarpScale>("warp"); w.speed = 0.5f;
            warp = w.transform; warp.localScale = new Vector3(2, 2, 2);
            bob = Add<Float>("float", new Vector3(1, 10, 0)).transform;
            var s = Add<Float>("still", new Vector3(1, 10, 0)); s.rotate = false; still = s.transform;
        });
        for (int i = 0; i < 30; i++)
        {
            Host.Step(Dt);
            // x and y swing ±0.25 about the starting 2, as the sine and cosine of twice the time.
            Near(2 + Mathf.Sin(Time.time * 2) / 4, warp.localScale.x);
            Near(2 + Mathf.Cos(Time.time * 2) / 4, warp.localScale.y);
        }
        Host.Run(4.5f); // t = 5: sunk toward -5
        Assert.True(bob.position.y < 3, "y " + bob.position.y);
        // With rotate off, still must stay between 9 and 11 while the other Float sinks.
        Assert.InRange(still.position.y, 9, 11);
        Host.Run(3); // t = 8: back near the start height
        Assert.InRange(bob.position.y, 8, 11);
    }

    [Fact]
    public void BulletMoveCirclesOriginAndCameraSwaySwaysUntilDisabled()
    {
        Rigidbody rb = null; CameraSway sway = null;
        Host.BuildScene(() =>
        {
            rb = Add<Rigidbody>("bullet", new Vector3(0, 0, 10));
            // 10 m out on z, moving up at 5 m/s, with no gravity.
            rb.useGravity = false; rb.velocity = new Vector3(0, 5, 0);
            rb.gameObject.AddComponent<BulletMove>().bulletSpeed = 90;
            sway = Add<Camera>("cam").gameObject.AddComponent<CameraSway>();
            sway.swayRange = new Vector3(10, 20, 30);
        });
        Host.Run(1, 0.1f);
        // After 1 s the y velocity must read 0.
        Assert.Equal(0, rb.velocity.y);
        Near(new Vector3(0, -10, 0), rb.transform.position, 0.01f); // a quarter turn about its right axis
        Transform cam = sway.transform;
        // The sway after 1 s: sin(1) × 10 ≈ 8.41, cos(1) × 20 ≈ 10.81 and sin(1) × 30 ≈ 25.24
        // degrees.
        Near(new Vector3(Mathf.Sin(1) * 10, Mathf.Cos(1) * 20, Mathf.Sin(1) * 30), cam.localEulerAngles, 0.01f);
        sway.Disable();
        Host.Step(0.1f);
        Vector3 last = cam.localEulerAngles;
        Host.Step(0.1f);
        // Disable must have destroyed the component, and the angles stay where they were on the
        // following frames.
        Assert.True(sway == null && last == cam.localEulerAngles);
    }

    [Fact]
    public void RotateToCamAndBillboard_FaceTheMainCamera()
    {
        Transform look = null, board = null;
        Host.BuildScene(() =>
        {
            // The main camera is found by its tag and stands at (10, 5, 0).
            Add<Camera>("main", new Vector3(10, 5, 0)).tag = "MainCamera";
            look = Add<RotateToCam>("look").transform;
            var b = Add<billboard>("board"); b.freeRotation = new Vector3(0, 1, 0); board = b.transform;
        });
        Host.Step(Dt);
        // look stands at the origin, so it must face (10, 5, 0) / |(10, 5, 0)| ≈ (0.894, 0.447,
        // 0).
        Near(new Vector3(10, 5, 0).normalized, look.forward);
        Near(Vector3.left, board.forward); // upright, its back turned to the camera
    }

    [Fact]
    public void FadeInAndSplashText_FadeAndPop()
    {
        Image fading = null, clear = null; Text splash = null, later = null;
        Host.BuildScene(() =>
        {
            // Starts disabled; FadeIn must turn it on.
            fading = Add<Image>("fade"); fading.enabled = false;
            fading.gameObject.AddComponent<FadeIn>().fadeImage = fading;
            clear = Add<Image>("nofade");
            // With fade off, its alpha must be 0 from the first frame.
            var f = clear.gameObject.AddComponent<FadeIn>(); f.fadeImage = clear; f.fade = false;
            splash = Add<Text>("splash");
            var s = splash.gameObject.AddComponent<SplashText>(); s.triggerOnStart = true; s.duration = 1;
            // Without triggerOnStart, later stays hidden at zero scale until Trigger is called.
            later = Add<Text>("later"); later.gameObject.AddComponent<SplashText>();
        });
        Host.Step(Dt);
        Assert.True(fading.enabled && clear.color.a == 0 && later.color.a == 0);
        Assert.Equal(Vector3.zero, later.transform.localScale);
        Host.Run(0.9f);
        // At 0.9 s fading has partly cleared, and splash is at full size and nearly opaque.
        Assert.InRange(fading.color.a, 0.01f, 0.5f);
        Near(Vector3.one, splash.transform.localScale, 0.01f);
        Assert.True(splash.color.a > 0.9f);
        later.GetComponent<SplashText>().Trigger();
        Host.Run(0.6f);
        // The fade ends at alpha 0 or below with the image still enabled; splash has faded after
        // its 1 s, and later has popped in.
        Assert.True(fading.color.a <= 0 && fading.enabled);
        Assert.True(splash.color.a < 0.05f);
        Assert.True(later.color.a > 0.5f && later.transform.localScale.x > 0.9f);
    }

    [Fact]
    public void CopyAlphaStarAndRenderOnRange_FollowTheirSources()
    {
        Image to = null; SpriteRenderer spriteTo = null, spriteTo2 = null; TextMesh textTo = null;
        MeshRenderer starR = null, near = null, far = null; Transform ship = null, observer = null, stranger = null;
        Host.BuildScene(() =>
        {
            var from = Add<Image>("from"); from.color = new Color(1, 1, 1, 0.3f);
            var orFrom = Add<SpriteRenderer>("orFrom"); orFrom.color = new Color(1, 1, 1, 0.6f);
            var textFrom = Add<TextMesh>("textFrom"); textFrom.color = new Color(1, 1, 1, 0.7f);
            to = Add<Image>("to"); to.color = new Color(1, 0, 0, 1);
            spriteTo = Add<SpriteRenderer>("spriteTo"); spriteTo2 = Add<SpriteRenderer>("spriteTo2");
            textTo = Add<TextMesh>("textTo"); textTo.color = new Color(0, 1, 0, 1);
            var a = Add<CopyAlpha>("copy"); // the image source and target win over the sprite ones
            a.from = from; a.orFrom = orFrom; a.TargetGraphic = to; a.TargetRenderer = spriteTo;
            a.textFrom = textFrom; a.textTo = textTo;
            // Only the sprite pair here, so spriteTo2 takes orFrom's 0.6.
            var b = Add<CopyAlpha>("copy2"); b.orFrom = orFrom; b.TargetRenderer = spriteTo2;

            var st = Add<star>("star");
            ship = new GameObject("ship").transform; ship.position = new Vector3(100, 0, 0);
            starR = st.gameObject.AddComponent<MeshRenderer>(); starR.enabled = false;
            // flipOnOrOff set: with the ship 100 m away the star's renderer must come on, and at
            // 500 m it must go off.
            st.ship = ship; st.flipOnOrOff = true; st.toggleRenderOnDist = starR;

            var zone = Add<BoxCollider>("zone", new Vector3(0, 50, 0)); zone.isTrigger = true; zone.size = Vector3.one * 10;
            var range = zone.gameObject.AddComponent<RenderOnRange>();
            range.nearRenderer = new Renderer[] { near = Add<MeshRenderer>("near") };
            range.farRenderer = new Renderer[] { far = Add<MeshRenderer>("far") }; far.enabled = false;
            // Both bodies start outside the zone, whose 10 m box spans heights 45 to 55.
            observer = Body("observer", new Vector3(0, 80, 0)); stranger = Body("stranger", new Vector3(0, 90, 0));
            range.observer = observer.gameObject;
        });
        Host.Step(Dt);
        // Only alpha is copied: red stays and alpha becomes 0.3; spriteTo keeps alpha 1 because
        // the Image pair takes precedence.
        Assert.Equal(new Color(1, 0, 0, 0.3f), to.color);
        Assert.Equal((1f, 0.6f), (spriteTo.color.a, spriteTo2.color.a));
        Assert.Equal(new Color(0, 1, 0, 0.7f), textTo.color);
        Assert.True(starR.enabled && far.enabled && !near.enabled);

        ship.position = new Vector3(500, 0, 0);
        // A stranger entering the zone changes nothing; only the observer switches near and far.
        stranger.position = new Vector3(0, 50, 0);
        Host.Step(Dt);
        Assert.True(!starR.enabled && far.enabled && !near.enabled);
        observer.position = new Vector3(0, 52, 0);
        Host.Step(Dt);
        Assert.True(near.enabled && !far.enabled);
        observer.position = new Vector3(0, 80, 0);
        Host.Step(Dt);
        Assert.True(far.enabled && !near.enabled);
    }

    [Fact]
    public void MouseLookOmni2_WithoutKeyLocksCursorAndTurnsByMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Transform look = null;
        Host.BuildScene(() => look = Add<MouseLookOmni2>("look").transform);
        // One frame of Mouse X 1 and Y -0.5 must give yaw 10 and pitch 5, so 10 degrees per unit
        // with Y inverted.
        Host.SetAxis("Mouse X", 1); Host.SetAxis("Mouse Y", -0.5f);
        Host.Step(Dt);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Near(new Vector3(5, 10, 0), look.eulerAngles, 0.01f);
    }

    [Fact]
    public void MouseLookOmni2_WithKeyTurnsOnlyWhileHeldAfterThePressFrame()
    {
        Cursor.lockState = CursorLockMode.None;
        Transform look = null;
        Host.BuildScene(() => { var m = Add<MouseLookOmni2>("look"); m.key = KeyCode.Mouse1; look = m.transform; });
        // With a key set, the cursor stays unlocked without it and the press frame does not turn;
        // only a later frame with the key held adds 10 degrees.
        Host.SetAxis("Mouse X", 1);
        Host.Step(Dt);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Press(KeyCode.Mouse1);
        Host.Step(Dt);
        Assert.Equal(0, look.eulerAngles.y);
        Host.Step(Dt);
        Host.Release(KeyCode.Mouse1);
        Host.Step(Dt);
        Near(10, look.eulerAngles.y, 0.01f);
    }

    [Fact]
    public void WheelController_ArrowKeysTorqueAndMotionAmountFollowsSpinClamped()
    {
        Rigidbody rb = null; MeshRenderer mr = null;
        Host.BuildScene(() =>
        {
            rb = Add<Rigidbody>("wheel"); rb.useGravity = false;
            mr = rb.gameObject.AddComponent<MeshRenderer>();
            // Torque from the arrow keys scales with acceleration 10; the motion amount goes to
            // this renderer's material.
            var w = rb.gameObject.AddComponent<ExampleWheelController>(); w.acceleration = 10; w.motionVectorRenderer = mr;
        });
        Host.Press(KeyCode.UpArrow);
        // Ten 0.1 s frames; with nine of them integrated, 9 × 10 × 0.1 gives the -9 rad/s checked.
        Host.Run(1, 0.1f);
        Near(-9, rb.angularVelocity.x, 0.01f); // the last frame's torque is integrated in the next step
        Near(0.1f, mr.material.GetFloat("_MotionAmount"), 0.011f); // read before this frame's torque
        Host.Run(2, 0.1f); // past the default cap of 7 rad/s and the clamp at 25
        // The spin must pass 25 rad/s while the motion amount stays at 0.25.
        Assert.True(rb.angularVelocity.x < -25);
        Assert.Equal(0.25f, mr.material.GetFloat("_MotionAmount"));
        Host.Release(KeyCode.UpArrow); Host.Press(KeyCode.DownArrow);
        // Reversed for 6 s: the spin passes +25 and the amount reaches -0.25.
        Host.Run(6, 0.1f);
        Assert.True(rb.angularVelocity.x > 25);
        Assert.Equal(-0.25f, mr.material.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void Orbit_ScalesGravityWithHeightDampsMidHeightAndTakesPlanetSky()
    {
        Camera cam = null; FirstPersonController fpc = null;
        var sky = new Color(1, 0.5f, 0, 1);
        Host.BuildScene(() =>
        {
            cam = Add<Camera>("main"); cam.tag = "MainCamera";
            // A Planet-tagged trigger at height 20 with an orange sky; the player starts inside
            // it.
            var planet = Add<BoxCollider>("venus", new Vector3(0, 20, 0));
            planet.isTrigger = true; planet.size = Vector3.one * 10; planet.tag = "Planet";
            planet.gameObject.AddComponent<Venus>().skyColor = sky;
            var cloud = Add<BoxCollider>("cloud", new Vector3(0, 40, 0)); // a trigger but not a planet
            cloud.isTrigger = true; cloud.size = Vector3.one * 10;
            fpc = Add<CharacterController>("player", new Vector3(0, 20, 0)).gameObject.AddComponent<FirstPersonController>();
            fpc.gameObject.AddComponent<Orbit>();
        });
        Host.Run(0.1f);
        float y = fpc.transform.position.y;
        // Both must equal height / 1000; at y = 20 that is 0.02.
        Assert.Equal((y / 1000, y / 1000), (fpc.m_GravityMultiplier, fpc.m_StickToGroundForce));
        // Inside the planet, the camera takes its sky colour and a far plane of 100.
        Assert.Equal((sky, 100f), (cam.backgroundColor, cam.farClipPlane));

        float g = fpc.m_GravityMultiplier;
        fpc.m_MoveDir.y = -20;
        Host.Step(Dt); // between 15 and 30: damped
        // A fall at -20 gets one frame of gravity scaled by the multiplier, then is multiplied by
        // 0.99.
        Near((-20 + Physics.gravity.y * g * Dt) * 0.99f, fpc.m_MoveDir.y, 1e-4f);

        fpc.transform.position = new Vector3(0, 40, 0);
        g = fpc.m_GravityMultiplier;
        fpc.m_MoveDir.y = -20;
        Host.Step(Dt); // above 30, off the planet: not damped
        Near(-20 + Physics.gravity.y * g * Dt, fpc.m_MoveDir.y, 1e-4f);
        Host.Run(0.1f);
        // Off the planet, the camera returns to a black sky and a far plane of 500.
        Assert.Equal((Color.black, 500f), (cam.backgroundColor, cam.farClipPlane));
    }
}
