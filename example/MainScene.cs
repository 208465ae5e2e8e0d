// The host's part: builds the game's main scene with the stand-in engine, the object graph a Unity scene
// would hold, with blank art (empty renderers, blank sprites, silent clips).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds every object of the scene in code and keeps references to the pieces that other code,
/// such as Describe, reads back. Create wires everything in an order that matters: prefabs that
/// later builders read come first, then the player, then the ship, and the camera effects exist
/// before the planets that switch them.
/// </summary>
public class MainScene
{
    /// <summary>
    /// These layer numbers serve both as collider layers and as the AStar grid's masks. Floors go
    /// on 8 and walls on 9, so the masks are 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 = 512; layer 2 is
    /// Unity's built-in Ignore Raycast layer.
    /// </summary>
    public const int FloorLayer = 8;
    const int WallLayer = 9;
    const int IgnoreRaycast = 2;

    /// <summary>The scene built last (F5 in the pause menu builds a new one).</summary>
    public static MainScene Current { get; private set; }

    public GameObject ship, player, map, npcShip, blackHole, npcPrefab, boltPrefab, npcBulletPrefab;
    public mapgeneration mapGen;
    public spaceship spaceship;
    public fpsplayer fps;
    public Camera playerCam;
    public BWEffect bwEffect;
    public ShaderEffect_BleedingColors bleedingEffect;
    public planet[] planets;

    /// <summary>Registers the main scene as scene 0 and loads it.</summary>
    public static MainScene Build()
    {
        // The registered factory assigns Current itself, so Build returns Current as set by the
        // factory when LoadScene(0) ran it.
        Host.RegisterScene(0, () => Current = new MainScene().Create());
        Host.LoadScene(0);
        return Current;
    }

    /// <summary>
    /// position and euler are world values. They are set before SetParent with worldPositionStays
    /// true, which converts them into whatever local pose keeps them, so children of a hallway root
    /// turned -90 on X and scaled 100 still land at the given metres at unit world size.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, Vector3 position = default, Vector3 euler = default, string tag = null, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        if (tag != null) go.tag = tag;
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(euler);
        if (parent != null) go.transform.SetParent(parent, true);
        return go;
    }

    /// <summary>
    /// The offset is added to the parent's world position without being turned by its rotation, and
    /// tag, rotation and layer stay at their defaults; Obj("Head", player, (0, 1.6, 0)) lands 1.6 m
    /// straight above the player.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, Vector3 position = default) => Obj(name, parent.transform, parent.transform.position + position);

    /// <summary>
    /// Makes a mono clip at 44100 samples a second; 0.3 s gives (int)(0.3 * 44100) = 13230 samples.
    /// </summary>
    static AudioClip Clip(float seconds) => AudioClip.Create("blank", (int)(seconds * 44100), 1, 44100, false);

    static AudioSource Sound(GameObject go, float seconds = 0.3f)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(seconds);
        return source;
    }

    /// <summary>
    /// One-pixel texture as a sprite, with its pivot at the bottom-left corner.
    /// </summary>
    static Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
    static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = name };

    /// <summary>
    /// Two colour keys at 0 and 1 with full alpha at both ends, so Evaluate blends between them;
    /// Grad(Color.white, Color.red) gives (1, 0.5, 0.5) at 0.5.
    /// </summary>
    static Gradient Grad(Color from, Color to)
    {
        var g = new Gradient();
        g.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
        return g;
    }

    /// <summary>
    /// Places the graphic as a child at the canvas's world position and returns the component, not
    /// its object.
    /// </summary>
    static T UI<T>(string name, GameObject canvas) where T : Graphic => Obj(name, canvas).AddComponent<T>();

    MainScene Create()
    {
        // These two materials are shared: every hallway prefab uses them as sharedMaterial and
        // BuildShip hands the same objects to the spaceship, so changes to either show on every
        // piece that uses it.
        var hallLight = Mat("HallwayLight");
        var thrusterMat = Mat("Thruster");
        // The player's bolt has a solid collider and 25 energy; the NPC's bullet has a trigger and
        // 10 energy. Both are built before BuildPlayer and Npc, which copy boltPrefab and
        // npcBulletPrefab into their weapons and would get null if these came later.
        boltPrefab = Host.BuildPrefab(() => Bolt("Bolt", "Bolt", false, true));
        npcBulletPrefab = Host.BuildPrefab(() => Bolt("NPCBullet", "Bullet", true, false));

        ship = Obj("Ship");
        mapGen = ship.AddComponent<mapgeneration>();
        spaceship = ship.AddComponent<spaceship>();
        // The grid sits at the ship's position plus (40, 0, 40), and its masks pick out the floor
        // and wall layers that the hallway prefabs put their colliders on.
        var grid = Obj("Grid", ship, new Vector3(40, 0, 40)).AddComponent<AStar.AStarGrid>();
        grid.walkableMask = 1 << FloorLayer;
        grid.unwalkableMask = 1 << WallLayer;
        grid.gridWorldSize = new Vector2(165, 165); // node centres on the 10 m cells' centres and edges, where walls stand
        // With nodeRadius 2.5 each node is 5 m wide, so 165 / 5 = 33 nodes per side, centred from
        // 40 - 82.5 + 2.5 = -40 to 120 m from the ship in steps of 5.
        grid.nodeRadius = 2.5f;
        // Rays start 20 m above the grid and reach 40 m down, starting above the 5 m walls, so a
        // wall standing on a node's point is hit before the floor beneath it.
        grid.rayHeight = 20;
        mapGen.mapGrid = grid;
        mapGen.deadalus = Obj("Deadalus", ship);
        Vector3 x = Vector3.right, z = Vector3.forward;
        // The plain piece and the end are one cell centred on the root; the corner, T and cross
        // put their middle cell 5 m along +x.
        mapGen.hallwayPart = Hallway("HallwayPart", 1, Vector3.zero, new[] { x, -x }, false, hallLight, thrusterMat);
        mapGen.hallwayCorner = Hallway("HallwayCorner", 2, x * 5, new[] { -x, z }, true, hallLight, thrusterMat);
        mapGen.hallwayT = Hallway("HallwayT", 3, x * 5, new[] { -x, z, -z }, true, hallLight, thrusterMat);
        mapGen.hallwayCross = Hallway("HallwayCross", 4, x * 5, new[] { -x, x, z, -z }, true, hallLight, thrusterMat);
        mapGen.hallwayEnd = Hallway("HallwayEnd", 5, Vector3.zero, new[] { -x }, false, hallLight, thrusterMat);
        mapGen.hallwayInnerCorners = new[] { "InnerCornerA", "InnerCornerB" }.Select(n => Host.BuildPrefab(() =>
        {
            var corner = new GameObject(n);
            corner.AddComponent<MeshRenderer>();
            return corner;
        })).ToArray();
        mapGen.hallwayComputer = Host.BuildPrefab(Terminal);

        // The player object is made here so BuildPlayer can fill it and the HUD canvas.
        player = Obj("Player", tag: "Player");
        var hud = Obj("HUD");
        hud.AddComponent<Canvas>();
        // BuildPlayer runs before BuildShip and BuildMap: BuildShip hands fps to the ship and sets
        // fps.shipSrc, and BuildMap gives Venus the bwEffect and bleedingEffect that BuildPlayer
        // creates.
        BuildPlayer(hud);
        mapGen.player = player;
        mapGen.weaponVendor = Host.BuildPrefab(() => Vendor(new[] { "Rifle", "Charger" }));
        npcPrefab = Host.BuildPrefab(Npc);
        mapGen.npcPrefab = npcPrefab;

        // BuildMap parents the planets and the NPC ship under this object.
        map = Obj("Map");
        BuildShip(hud, hallLight, thrusterMat);
        BuildMap();

        var music = Obj("Music").AddComponent<MusicLoop>();
        // Two tracks, 3 s and 4 s long, each on its own child object.
        music.clips = new[] { Sound(Obj("Track1", music.gameObject), 3), Sound(Obj("Track2", music.gameObject), 4) };
        return this;
    }

    static GameObject Bolt(string name, string tag, bool trigger, bool player)
    {
        var bolt = new GameObject(name) { tag = tag };
        var rb = bolt.AddComponent<Rigidbody>();
        rb.useGravity = false;
        var col = bolt.AddComponent<SphereCollider>();
        col.radius = 0.15f;
        col.isTrigger = trigger;
        bolt.AddComponent<MeshRenderer>();
        bolt.AddComponent<bullet>().energy = player ? 25 : 10;
        return bolt;
    }

    // A maze piece, modelled as an imported mesh is: turned -90 on X and scaled 100 (a plain piece 500 on X, the scale
    // mapgeneration stretches some to: its mesh is modelled that much shorter, so every plain piece stays one cell), its
    // children in metres. Each type is made for the yaw and offset mapgeneration gives it: its own 10 m cell centred at
    // c, open towards its arms; a corner, T or cross also covers its arms' cells (the ones mapgeneration clears), open at
    // their far ends. Walls stand on every other side of its cells, facing out; thrusters and windows on the first two.
    static GameObject Hallway(string name, int mapID, Vector3 c, Vector3[] arms, bool coversArms, Material hallLight, Material thrusterMat) => Host.BuildPrefab(() =>
    {
        var root = new GameObject(name);
        root.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        root.transform.localScale = new Vector3(mapID == 1 ? 500 : 100, 100, 100);
        var h = root.AddComponent<hallway>();
        h.mapID = mapID;
        var t = root.transform;
        // Where(a => coversArms) keeps either every arm cell or none, and the centre cell is
        // appended last. For the corner (c = (5, 0, 0), arms -x and z) the cells are (-5, 0, 0),
        // (5, 0, 10) and (5, 0, 0), and the open points are (-10, 0, 0) and (5, 0, 15).
        var cells = arms.Where(a => coversArms).Select(a => c + a * 10).Append(c).ToList();
        var open = arms.Select(a => c + a * (coversArms ? 15 : 5)).ToList();
        // A side is the midpoint of a cell's edge together with its outward direction. It is kept
        // unless it is an open end or the cell beyond it belongs to the piece. For the corner this
        // leaves six walls, and the first two, (-5, 0, 5) and (-5, 0, -5), both lie on the -x arm
        // cell, because forward and back come first for each cell.
        var sides = cells.SelectMany(cell => new[] { Vector3.forward, -Vector3.forward, Vector3.right, -Vector3.right }.Select(d => (at: cell + d * 5, d)))
            .Where(s => !open.Contains(s.at) && !cells.Contains(s.at + s.d * 5)).ToList();
        // Gives the heading of d measured from +Z: +Z gives 0, +x gives 90 and -z gives 180, so
        // the object's forward points along d, away from its cell.
        Vector3 Yaw(Vector3 d) => new Vector3(0, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);

        foreach (var cell in cells)
        {
            // The box is 0.2 m thick and centred 0.1 m down, so its top lies at the cell's floor
            // height.
            var floor = Obj("Floor", t, cell + new Vector3(0, -0.1f, 0), layer: FloorLayer).AddComponent<BoxCollider>();
            floor.size = new Vector3(10, 0.2f, 10);
            floor.gameObject.AddComponent<MeshRenderer>();
        }

        // One light per piece, 4 m above the root's origin; it renders with the shared hallLight,
        // while LightOn is a material made fresh for each piece.
        h.lightObj = Obj("Light", t, new Vector3(0, 4, 0));
        h.light = h.lightObj.AddComponent<Light>();
        h.lightRender = h.lightObj.AddComponent<MeshRenderer>();
        h.lightRender.sharedMaterial = hallLight;
        h.lightMat = Mat("LightOn");
        h.lightswitch = Sound(h.lightObj);

        // Thrusters sit 1 m up and 0.5 m inside the first two sides, face outward, and start
        // inactive.
        h.thrusters = sides.Take(2).Select(s =>
        {
            var go = Obj("Thruster", t, s.at + new Vector3(0, 1, 0) - s.d * 0.5f, Yaw(s.d));
            var th = go.AddComponent<thruster>();
            th.render = go.AddComponent<MeshRenderer>();
            th.render.sharedMaterial = thrusterMat;
            th.audio_engage = Sound(go);
            th.powerToColor = Grad(Color.white, Color.red);
            go.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
            go.SetActive(false);
            return th;
        }).ToArray();

        h.walls = sides.Select(s =>
        {
            // Pivot on the floor, as a wall mesh's is: what mapgeneration mounts on it (vendors) stands on the floor.
            var wall = Obj("Wall", t, s.at, Yaw(s.d), layer: WallLayer);
            // The box runs 10 m along the side, 5 m up from the floor and 0.2 m thick along its
            // facing; its wall layer makes the AStar grid mark the nodes under it unwalkable.
            var box = wall.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 2.5f, 0);
            box.size = new Vector3(10, 5, 0.2f);
            return wall;
        }).ToArray();
        h.windows = sides.Take(2).Select(s =>
        {
            // Windows sit 3 m up and 0.1 m inside the same two sides as the thrusters.
            var window = Obj("Window", t, s.at + new Vector3(0, 3, 0) - s.d * 0.1f);
            window.AddComponent<MeshRenderer>();
            return window;
        }).ToArray();

        var corners = Obj("Corners", t);
        // BigCornerL and BigCornerR stand at fixed points 4 m from the root's origin whatever c
        // is; only BigCorner follows c.
        h.bigCornerL = Obj("BigCornerL", corners.transform, new Vector3(-4, 0, 4));
        h.bigCorner = Obj("BigCorner", corners.transform, c + new Vector3(-5, 0, 5)); // a corner's inner corner, between its -x and +z arms
        h.bigCornerR = Obj("BigCornerR", corners.transform, new Vector3(4, 0, 4));
        return root;
    });

    // The zone the player steps into to use a terminal or a vendor.
    static void Trigger(GameObject root)
    {
        // The box spans from the floor up to 3 m, and 2 m each way around the root's origin.
        var trigger = root.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0, 1.5f, 0);
        trigger.size = new Vector3(4, 3, 4);
    }

    static GameObject Terminal()
    {
        // The root, and with it the trigger box, is on layer 2, which
        // Physics.DefaultRaycastLayers, the player's aim mask, leaves out; the children stay on
        // layer 0.
        var root = new GameObject("Terminal") { layer = IgnoreRaycast };
        var pc = root.AddComponent<computer>();
        var screen = Obj("Screen", root, new Vector3(0, 1.2f, 0));
        pc.meshrender = screen.AddComponent<MeshRenderer>();
        pc.light = screen.AddComponent<Light>();
        var text = Obj("Text", root, new Vector3(0, 2.5f, 0)).AddComponent<TextMesh>();
        // Alpha 0, so the prompt text starts invisible.
        text.color = new Color(1, 1, 1, 0);
        pc.interactText = text;
        pc.interactSound = Sound(root);
        pc.lookSound = Sound(root);
        Trigger(root);
        return root;
    }

    static GameObject Vendor(string[] guns)
    {
        var root = new GameObject("WeaponVendor") { layer = IgnoreRaycast };
        var v = root.AddComponent<weaponvendor>();
        // Each gun name becomes its own prefab holding a weapon with the title in capitals
        // ("Rifle" gives "RIFLE"); the names match the last two of the player's four guns.
        v.weapons = guns.Select(n => Host.BuildPrefab(() =>
        {
            var gun = new GameObject(n);
            var w = gun.AddComponent<weapon>();
            w.gunTitle = n.ToUpper();
            w.text = Obj("Label", gun).AddComponent<TextMesh>();
            return gun;
        })).ToArray();
        v.rotor = Obj("Rotor", root);
        v.wall = Obj("Wall", root, new Vector3(0, 2, 0));
        v.gunPos = Obj("GunPos", root, new Vector3(0, 1.5f, 0));
        v.light = Obj("Light", root, new Vector3(0, 3, 0)).AddComponent<Light>();
        // The light starts dark, and the churn source gets a 10 s clip.
        v.light.intensity = 0;
        v.particles = root.AddComponent<ParticleSystem>();
        v.machineText = Obj("MachineText", root, new Vector3(0, 2.5f, 0)).AddComponent<TextMesh>();
        v.machineText.color = new Color(1, 1, 1, 0);
        v.srcClick = Sound(root);
        v.srcChurn = Sound(root, 10);
        v.srcSteam = Sound(root);
        Trigger(root);
        return root;
    }

    /// <summary>
    /// This is an instance method because it reads npcBulletPrefab, so that prefab must exist
    /// before BuildPrefab(Npc) runs.
    /// </summary>
    GameObject Npc()
    {
        var root = new GameObject("NPC") { tag = "NPC" };
        var rb = root.AddComponent<Rigidbody>();
        // Kinematic body without gravity. The box spans the 2 m below the root's origin, and the
        // marker floats 0.8 m above it.
        rb.isKinematic = true;
        rb.useGravity = false;
        var body = root.AddComponent<BoxCollider>();
        body.center = new Vector3(0, -1, 0);
        body.size = new Vector3(1, 2, 1);
        root.AddComponent<Animator>();
        var n = root.AddComponent<npc>();
        root.AddComponent<AStar.AStarPath>();
        root.AddComponent<AStarUnit>();

        n.marker = Obj("Marker", root, new Vector3(0, 0.8f, 0));
        n.marker.AddComponent<MeshRenderer>().sharedMaterial = Mat("Marker");
        n.torsoBone = Obj("Torso", root, new Vector3(0, -0.6f, 0)).transform;
        n.HealthColors = Grad(Color.red, Color.green);
        n.ragdollPrefab = Host.BuildPrefab(() => new GameObject("Ragdoll"));
        n.bleedParticle = Host.BuildPrefab(() =>
        {
            var bleed = new GameObject("Bleed");
            bleed.AddComponent<ParticleSystem>();
            return bleed;
        });

        var highlight = root.AddComponent<HighlightOnMouse>();
        highlight.meshRender = Obj("Mesh", root).AddComponent<SkinnedMeshRenderer>();
        highlight.baseMaterial = new[] { Mat("NpcBase") };
        highlight.highlightMaterial = new[] { Mat("NpcHighlight") };
        highlight.onHighlight = new UnityEvent();
        highlight.onDeselect = new UnityEvent();
        // Hovering calls n.Mark and leaving calls n.Unmark through these two events.
        highlight.onHighlight.AddListener(n.Mark);
        highlight.onDeselect.AddListener(n.Unmark);
        highlight.interval = 0.25f;
        n.highlighter = highlight;

        // A 15 m trigger sphere around the NPC, on layer 2.
        var sight = Obj("Sight", root.transform, layer: IgnoreRaycast).AddComponent<SphereCollider>();
        sight.isTrigger = true;
        sight.radius = 15;

        // As a rigged model holds it: under the torso bone, which turns to the player, and fired along it.
        var gun = Obj("NpcGun", n.torsoBone.gameObject, new Vector3(0.3f, -0.1f, 0.4f));
        var w = gun.AddComponent<weapon>();
        w.host = n.torsoBone;
        w.shotType = weapon.ShotType.AUTO;
        // Bullets come from npcBulletPrefab with force 1500, fired from a point 1 m ahead of the
        // gun along world +Z as built.
        w.bulletPrefab = npcBulletPrefab;
        w.bulletForce = 1500;
        w.bulletFirePos = Obj("FirePos", gun, new Vector3(0, 0, 1)).transform;
        w.fireParticle = new GameObject[0];
        w.text = Obj("Label", gun).AddComponent<TextMesh>();
        Sound(gun);
        n.currentWeapon = w;
        return root;
    }

    void BuildPlayer(GameObject hud)
    {
        var cc = player.AddComponent<CharacterController>();
        // The controller is centred 1 m up; the head and camera sit 1.6 m above the player's
        // origin.
        cc.center = new Vector3(0, 1, 0);
        player.AddComponent<Animator>();
        fps = player.AddComponent<fpsplayer>();
        fps.unlockedWeapons = 2;
        fps.ship = ship.transform;
        // shipSrc stays null until BuildShip sets it.
        fps.shipSrc = null;
        var head = Obj("Head", player, new Vector3(0, 1.6f, 0));
        var cam = Obj("PlayerCam", head.transform, head.transform.position, tag: "MainCamera");
        playerCam = cam.AddComponent<Camera>();
        playerCam.fieldOfView = 70;
        playerCam.farClipPlane = 3000;
        cam.AddComponent<AudioListener>();
        fps.ambientNoise = cam.AddComponent<AmbientNoise>();
        fps.lowpass = cam.AddComponent<AudioLowPassFilter>();
        bwEffect = cam.AddComponent<BWEffect>();
        bwEffect.enabled = false;
        bleedingEffect = cam.AddComponent<ShaderEffect_BleedingColors>();
        bleedingEffect.enabled = false;
        fps.playerCam = playerCam;
        fps.CameraLook = head.AddComponent<MouseLook>();
        fps.CameraLook.axes = MouseLook.RotationAxes.MouseY;
        // The pitch limits mirror fps.lookXLimit, read after AddComponent so they take fpsplayer's
        // own value.
        fps.CameraLook.minimumY = -fps.lookXLimit;
        fps.CameraLook.maximumY = fps.lookXLimit;
        fps.BodyLook = player.AddComponent<MouseLook>();
        var aim = player.AddComponent<MouseRaycaster>();
        aim.scanDistance = 30;
        aim.camera = cam.transform;
        // The aim ray reaches 30 m from the camera and hits every layer except Ignore Raycast.
        aim.layerMask = Physics.DefaultRaycastLayers;
        player.AddComponent<shadereffector>().colorOverlay = UI<Image>("PlanetOverlay", hud);

        fps.recoilBone = Obj("RecoilBone", cam).transform;
        var muzzle = Host.BuildPrefab(() =>
        {
            var flash = new GameObject("Muzzle");
            flash.AddComponent<ParticleSystem>();
            return flash;
        });
        var charge = Host.BuildPrefab(() => new GameObject("Charge"));
        fps.weapons = new List<weapon>
        {
            Gun("Blaster", weapon.ShotType.AUTO, 0, "Standard issue blaster", muzzle, charge),
            Gun("Scanner", weapon.ShotType.NONE, 0, "Scans planets while aiming", muzzle, charge),
            Gun("Rifle", weapon.ShotType.SINGLESHOT, 0, "One bolt a pull", muzzle, charge),
            Gun("Charger", weapon.ShotType.SINGLESHOT, 0.5f, "Charges, then fires", muzzle, charge),
        };
        fps.weapons[1].gameObject.AddComponent<planetscanner>();

        var reticleGo = Obj("Reticle", hud);
        fps.reticle = reticleGo.AddComponent<reticle>();
        fps.reticle.player = fps;
        // Four aim markers sit 15 units up, down, left and right of the reticle.
        fps.reticle.aimAssists = new[] { Vector3.up, Vector3.down, Vector3.left, Vector3.right }
            .Select(d => Obj("AimAssist", reticleGo, d * 15).AddComponent<RawImage>()).ToArray();
        fps.actionText = UI<Text>("ActionText", hud);
        fps.actionText.fontSize = 40;
        fps.subtitle = UI<Text>("Subtitle", hud);
        fps.hitmarkerBase = UI<Image>("HitmarkerBase", hud);
        fps.hitmarkerRotate = UI<Image>("HitmarkerRotate", hud);
        fps.pauseMenu = Obj("PauseMenu", hud);
        var terminated = UI<Text>("Terminated", hud);
        terminated.text = "TERMINATED";
        fps.terminatedText = terminated.gameObject.AddComponent<SplashText>();
        var sounds = Obj("Sounds", player);
        fps.audio_hitmark = Sound(sounds);
        fps.audio_kill = Sound(sounds);
        fps.aimSound = Sound(sounds);
        fps.switchWeaponSound = Sound(sounds);
        fps.playerBody = Obj("Body", player).AddComponent<SkinnedMeshRenderer>();
        fps.gravityPoint = Obj("GravityPoint", player);
    }

    weapon Gun(string name, weapon.ShotType type, float fireDelay, string description, GameObject muzzle, GameObject charge)
    {
        // Guns hang 0.3 m right, 0.3 m down and 0.5 m ahead of the recoil bone, in world axes as
        // built.
        var go = Obj(name, fps.recoilBone, fps.recoilBone.position + new Vector3(0.3f, -0.3f, 0.5f));
        var w = go.AddComponent<weapon>();
        w.player = fps;
        w.shotType = type;
        w.fireDelay = fireDelay;
        w.gunTitle = name.ToUpper();
        w.gunDesc = description;
        w.zoomFOV = 40;
        w.bulletPrefab = boltPrefab;
        // FirePos is placed 1.2 m ahead of the recoil bone and then moved under the gun keeping
        // that spot, so relative to the gun it sits at (-0.3, 0.3, 0.7).
        w.bulletFirePos = Obj("FirePos", fps.recoilBone, fps.recoilBone.position + new Vector3(0, 0, 1.2f)).transform;
        w.bulletFirePos.SetParent(go.transform, true);
        // Added to the gun's own offset, this puts AimPos at (0, -0.05, 0.2) from the recoil bone,
        // almost on the camera's line of sight.
        w.aimPos = Obj("AimPos", go, new Vector3(-0.3f, 0.25f, -0.3f)).transform;
        w.fireParticle = new[] { muzzle };
        w.chargeParticle = charge;
        w.text = Obj("Label", go, new Vector3(0, 0.5f, 2)).AddComponent<TextMesh>();
        Sound(go);
        return w;
    }

    void BuildShip(GameObject hud, Material hallLight, Material thrusterMat)
    {
        var s = spaceship;
        // This is where the player gets its ship script; the ship in turn gets the player, the map
        // and the maze generator.
        fps.shipSrc = s;
        s.mapGen = mapGen;
        s.player = fps;
        s.map = map;
        s.fin = Obj("Fin", hud);
        s.fin.SetActive(false);
        s.canvas = hud.GetComponent<Canvas>();
        s.lightsOnCol = new Color(2, 2, 1.8f);
        s.lightsOffCol = Color.black;
        s.thrusterOn = new Color(0.2f, 0.6f, 2);
        s.thrusterOff = Color.black;
        s.hallwayLightMaterial = hallLight;
        s.thrusterMaterial = thrusterMat;
        s.lightsOnTransition = AnimationCurve.Linear(0, 0, 1, 1);
        var sounds = Obj("ShipSounds", ship);
        s.lightSound = Sound(sounds);
        s.steamSound = Sound(sounds);
        s.turningOnLightsSound = Sound(sounds);
        s.narration = Sound(sounds);
        s.narrationClips = new[] { Clip(2), Clip(2.5f) };
        s.audio_warning = Sound(sounds);
        s.introCurve = AnimationCurve.Linear(0, 0, 1, 1);
        s.colorOverlay = UI<Image>("ColorOverlay", hud);
        s.colorOverlay.color = Color.black;
        s.planetSigil = UI<Image>("PlanetSigil", hud);
        // The curve rises from 0 to 1 at time 0.5 and falls back to 0 at 1.1.
        s.sigilTransition = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1.1f, 0));
        s.orientCompass = Obj("OrientCompass", hud);
        s.velocityArrow = Obj("VelocityArrow", hud);
        s.velocityArrow.AddComponent<Image>();
        s.planetCompass = Obj("PlanetCompass", hud);
        s.planetCompass2 = Obj("PlanetCompass2", hud);
        s.planetIcon = UI<Image>("PlanetIcon", s.planetCompass);
        s.planetIcon.sprite = Blank();
        s.planetIcon2 = UI<Image>("PlanetIcon2", s.planetCompass2);
        s.planetIcon2.sprite = Blank();
        s.planetIndicator = UI<Text>("PlanetIndicator", hud);
        // The ship's view camera sits 50 m above the ship.
        s.shipView = Obj("ShipView", ship, new Vector3(0, 50, 0)).AddComponent<Camera>();
    }

    void BuildMap()
    {
        var venus = Planet("Venus", planet.CelestialType.PLANET, new Vector3(3000, 0, 2000), 400, 800, new Color(1, 0.8f, 0.4f));
        // Monochrome switches on within 3000 and Bleeding within 1200; both scripts start disabled
        // in BuildPlayer.
        venus.orbitEffects = new[]
        {
            new planet.OrbitEffect { script = new MonoBehaviour[] { bwEffect }, onRange = 3000, name = "Monochrome" },
            new planet.OrbitEffect { script = new MonoBehaviour[] { bleedingEffect }, onRange = 1200, name = "Bleeding" },
        };
        // Selene starts √(1200² + 600²) ≈ 1342 m from Venus.
        var moon = Planet("Selene", planet.CelestialType.MOON, new Vector3(4200, 0, 2600), 100, 300, Color.gray);
        moon.OrbitAround = venus;
        moon.OrbitSpeed = 2;
        var hole = Planet("Black Hole", planet.CelestialType.HOLE, new Vector3(-7000, 0, 6000), 900, 1500, Color.black);
        hole.noiseEffect = false;
        blackHole = hole.gameObject;
        // The black hole carries two spheres: the 1500 m approach trigger from Planet and this
        // solid 60 m core.
        var core = blackHole.AddComponent<SphereCollider>();
        core.radius = 60;
        var bh = blackHole.AddComponent<Blackhole>();
        bh.info = hole.planetinfo;
        bh.planet = hole;
        bh.mesh = Obj("Disk", blackHole).AddComponent<MeshRenderer>();
        bh.mesh.sharedMaterial = Mat("BlackHole");
        bh.singularity = Obj("Singularity", blackHole);
        bh.map = map;
        bh.player = player;
        bh.spaceship = ship;
        // Describe searches this array for the planet nearest the ship.
        planets = new[] { venus, moon, hole };

        npcShip = Obj("NPC Ship", map.transform, new Vector3(2400, 0, 1300), new Vector3(0, 45, 0), "NPCShip");
        var craft = npcShip.AddComponent<npcspacecraft>();
        craft.moveSpeed = 40;
        craft.trails = new[] { Obj("Trail", npcShip).AddComponent<TrailRenderer>() };
        var rb = npcShip.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        // The NPC ship has a 6 × 3 × 10 box on a kinematic body.
        npcShip.AddComponent<BoxCollider>().size = new Vector3(6, 3, 10);
    }

    planet Planet(string name, planet.CelestialType type, Vector3 position, float gravity, float approach, Color color)
    {
        // Planets are parented under map, so they move with it; Describe reports the map's
        // position.
        var go = Obj(name, map.transform, position, tag: "Planet");
        var p = go.AddComponent<planet>();
        var info = go.AddComponent<planetinfo>();
        info.planet = p;
        // Gravity 400 gives the line "Gravity 400".
        info.properties = new[] { "Gravity " + gravity, "Surface: unknown" };
        p.planetinfo = info;
        p.ship = spaceship;
        p.celestialType = type;
        p.gravity = gravity;
        p.planetColor = color;
        p.overlayColor = color;
        p.sigils = new[] { Blank(), Blank() };
        p.planetIcon = Blank();
        p.rotate = true;
        p.rotateSpeed = 5;
        p.rotateDir = Vector3.up;
        p.orbitEffects = new planet.OrbitEffect[0];
        p.ambientLight = Obj("AmbientLight", go).AddComponent<Light>();
        var zone = go.AddComponent<SphereCollider>();
        zone.isTrigger = true;
        // The trigger sphere's radius is the approach distance, such as 800 for Venus.
        zone.radius = approach;
        // The map icon sits 100 m above the planet.
        var icon = Obj("MapIcon", go, new Vector3(0, 100, 0));
        icon.AddComponent<MapIcon>().sprite = icon.AddComponent<SpriteRenderer>();
        return p;
    }

    /// <summary>One line of what the scene is doing.</summary>
    public string Describe()
    {
        // Prints one decimal per axis: (1.24, 0, -3) gives "(1.2, 0.0, -3.0)".
        string Vec(Vector3 v) => $"({v.x:0.0}, {v.y:0.0}, {v.z:0.0})";
        // Takes the first weapon whose object is active, or "none" if no weapon is active.
        var weapon = fps.weapons.FirstOrDefault(w => w != null && w.gameObject.activeSelf);
        // Where(p => p) uses Unity's object truth test to drop destroyed planets; the nearest to
        // the ship is printed with its distance in whole metres.
        var nearest = planets.Where(p => p).OrderBy(p => Vector3.Distance(p.transform.position, ship.transform.position)).FirstOrDefault();
        string planetText = nearest == null ? "none" : $"{nearest.name} {Vector3.Distance(nearest.transform.position, ship.transform.position):0}";
        // Time.time is padded to five characters, so 2.5 s prints "t=  2.5s", and the maze count
        // is the number of hallway components found.
        return $"t={Time.time,5:0.0}s maze {Object.FindObjectsOfType<hallway>().Length} pieces | player {Vec(player.transform.position)} {(player.GetComponent<CharacterController>().isGrounded ? "grounded" : "airborne")}"
             + $" weapon {(weapon == null ? "none" : weapon.name)} | intro {(spaceship.introDone ? "done" : "playing")}"
             + $" | lights {(spaceship.lightsOn ? "on" : "off")} | map {Vec(map.transform.position)} | nearest {planetText}"
             + $" | NPCs {GameObject.FindGameObjectsWithTag("NPC").Length}";
    }
}
