// The game's scene, built in code as the scene file would hold it: objects, components and their wiring,
// with blank placeholders for art and sound. The README gives the layout of the first path piece.
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public static GameObject canvas, player;
    static GameObject managers;

    public static void Build()
    {
        // Reset first destroys whatever an earlier Build left in the scene, so Build can run more
        // than once.
        Engine.Reset();
        canvas = Go("Canvas");
        managers = Go("Managers");
        // Every panel starts inactive, so Screen lists none of them until game code activates one.
        GameObject Panel(string name) => Go(name, canvas.transform, active: false);

        var game = managers.AddComponent<_GameManager>();
        game._MainMenu = Panel("MainMenu");
        game._Gameplay = Panel("Gameplay");
        game._PauseMenu = Panel("Pause");
        game._Revive = Panel("Revive");
        game._InApp = Panel("InApp");
        game._GameOver = Panel("GameOver");
        game._Store = Panel("Store");
        game._Stats = Panel("Stats");
        game._Upgrades = Panel("Upgrades");
        game.timer = Go("Timer", game._Revive.transform).AddComponent<Image>();
        // Each manager's Text and Image fields become objects on the panel given here:
        // StatsManager's go on Stats and _StoreManagers' on Upgrades.
        Wire<StatsManager>(game._Stats);
        Wire<_StoreManagers>(game._Upgrades);
        Wire<InAppPurchases>(Go("Currency", canvas.transform));
        GameObject loading = Go("Loading", canvas.transform);
        loading.AddComponent<CanvasGroup>().alpha = 0;
        loading.AddComponent<FadingScript>();
        managers.AddComponent<PathColor>().Lit = new Material { name = "Path" };

        // Passing no panel holds only while SoundManager has no public Text or Image field. Its
        // AudioClip fields still get blank clips.
        var sound = Wire<SoundManager>(null);
        sound.music = managers.AddComponent<AudioSource>();
        sound.soundOne = managers.AddComponent<AudioSource>();
        sound.musicOn = Go("MusicOn", game._MainMenu.transform);
        sound.musicOff = Go("MusicOff", game._MainMenu.transform, active: false);
        sound.soundOn = Go("SoundOn", game._MainMenu.transform);
        sound.soundOff = Go("SoundOff", game._MainMenu.transform, active: false);

        // The Player tag is what Coin checks to tell the player's own collider apart from the
        // magnet field.
        game.player = player = Go("Player", tag: "Player");
        Box(player, 1, 1, 1);
        // The Rigidbody makes the player a body in Engine.Touch, which reports an overlap only
        // where one of the two colliders belongs to a body.
        player.AddComponent<Rigidbody>();
        player.AddComponent<PlayerMovement>();
        player.AddComponent<SwipeInput>();
        var pickUp = player.AddComponent<_PickUpManager>();
        // Every public field whose name contains Tag gets a tag built from that name: a field
        // coinTag would become Coin, and doubleCoinTag would become DoubleCoin, matching the tags
        // Thing gives below. Each such field must be a string.
        foreach (var f in typeof(_PickUpManager).GetFields().Where(f => f.Name.Contains("Tag")))
            f.SetValue(pickUp, char.ToUpper(f.Name[0]) + f.Name.Substring(1).Replace("Tag", ""));
        pickUp.shield = Go("Shield", player.transform, active: false);
        // The magnet field is an 8 by 2 by 8 box that starts disabled, so coins ignore it until
        // something enables it. Its own Rigidbody makes it a body separate from the player in
        // Engine.Touch.
        pickUp.follow = Go("MagnetField", player.transform);
        Box(pickUp.follow, 8, 2, 8).enabled = false;
        pickUp.follow.AddComponent<Rigidbody>();
        // The score texts go on the Gameplay panel, and distance is measured from this player's
        // movement.
        Wire<_ScoreManager>(game._Gameplay).player = player.transform;
        GameObject magnetIcon = Go("MagnetIcon", game._Gameplay.transform, active: false);

        // The MainCamera tag is what lets Camera.main find this camera, which stands 9.5 up and
        // 14.9 along z.
        GameObject camera = Go("Main Camera", null, 0, 9.5f, 14.9f, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<VehicleCameraController>();

        // PathManager's pieces: the first carries the fixed row, the others random hurdles and pickups.
        GameObject Low(GameObject piece, float z) => Box(Go("LowHurdle", piece?.transform, 0, 0.4f, z, "Obstacle"), 3, 0.8f, 0.5f).gameObject;
        // A low hurdle spans y 0 to 0.8 and a high one y 0.6 to 3.0. Both are 3 wide and 0.5 deep,
        // tagged Obstacle and Obstacle2.
        GameObject High(GameObject piece, float z) => Box(Go("HighHurdle", piece?.transform, 0, 1.8f, z, "Obstacle2"), 3, 2.4f, 0.5f).gameObject;
        GameObject[] hurdles = { Low(null, 0), High(null, 0) };
        GameObject[] pickUps = new[] { "Coin", "DoubleCoin", "Shield", "SpeedUp", "Halo" }.Select(t => Thing(t, null, 0, 0)).ToArray();
        pickUps[0].AddComponent<Coin>();
        // As prefabs these objects leave the scene: they get no Awake, Update or triggers and
        // serve only as originals to copy. The hurdles are the ones handed to every Obstacles.
        foreach (GameObject prefab in hurdles.Concat(pickUps)) Engine.AsPrefab(prefab);
        var paths = managers.AddComponent<PathManager>();
        // There are 25 pieces, all starting at z -750. The first is 200 long and the rest are 100
        // long.
        paths.path = new Paths[25];
        for (int i = 0; i < paths.path.Length; i++)
        {
            float length = i == 0 ? 200 : 100;
            GameObject piece = Go("Path" + i, null, 0, 0, -750);
            paths.path[i] = piece.AddComponent<Paths>();
            // NextSpawnPoint marks the piece's end, and the Recycle box sits 5 before it: at z 195
            // on the first piece and 95 on the others.
            paths.path[i].nextSpawnPoint = Go("NextSpawnPoint", piece.transform, 0, 0, length).transform;
            Box(Go("Recycle", piece.transform, 0, 1, length - 5, "Recycle"), 10, 4, 1);
            // The first piece gets no random content; its fixed row is added after the loop.
            if (i == 0) continue;
            foreach (int z in new[] { 15, 20, 25 }) Thing("Coin", piece, 0, z).AddComponent<Coin>();
            var obstacles = piece.AddComponent<Obstacles>();
            obstacles.hurdles = hurdles;
            // Each other piece gets two hurdle positions, at 45 and 80, and pickup spawn points at
            // 30, 60 and 70.
            obstacles.hurdlesPositions = new[] { Go("HurdlePosition", piece.transform, 0, 0, 45), Go("HurdlePosition", piece.transform, 0, 0, 80) };
            var show = piece.AddComponent<ObjectShowUp>();
            show.objects = pickUps;
            show.spawn = new[] { 30, 60, 70 }.Select(z => Go("Spawn", piece.transform, 0, 0, z).transform).ToArray();
        }
        GameObject first = paths.path[0].gameObject;
        // Each pair is x then z: coins sit at 110, 115, 120, 162 and 172, with the two at 120 and
        // 162 shifted 2.5 to the side.
        foreach (float[] c in new[] { new[] { 0, 110f }, new[] { 0, 115f }, new[] { 2.5f, 120 }, new[] { 2.5f, 162 }, new[] { 0, 172f } })
            Thing("Coin", first, c[0], c[1]).AddComponent<Coin>();
        Low(first, 130);
        High(first, 145);
        // The magnet's Rigidbody makes its Magnet-tagged child's box a body of its own in
        // Engine.Touch, so overlaps with that box reach MagnetController on this parent.
        GameObject magnet = Go("Magnet", first.transform, 0, 0, 155);
        magnet.AddComponent<Rigidbody>();
        var magnetController = magnet.AddComponent<MagnetController>();
        magnetController.CollectionSound = magnet.AddComponent<AudioSource>();
        magnetController.CollectionSound.clip = sound.magnetSound;
        magnetController.image = magnetIcon;
        magnetController.thisMagnet = Thing("Magnet", magnet, 0, 0);
        Thing("DoubleCoin", first, 0, 167);
        Thing("Shield", first, 0, 177);
        Low(first, 182);
        Thing("SpeedUp", first, 0, 187);
        Thing("Halo", first, 0, 192);

        // The path generator: a chain of 50 m pieces from z = 100, each with a trigger in its middle.
        var generator = Go("PathGeneration", null, 0, 0, 100).AddComponent<PathGeneration>();
        // The chain starts at z 100. Each piece is 50 long, with its trigger at 25, its middle,
        // and maxOnScreen is 4.
        generator.maxOnScreen = 4;
        generator.pathLenght = 50;
        // Each piece prefab is a root with an End child at its own origin and a 10 by 4 box at 25
        // that carries PathTrigger.
        GameObject Piece(string name)
        {
            GameObject g = Go(name);
            Go("End", g.transform);
            Box(Go("Trigger", g.transform, 0, 1, 25), 10, 4, 1).gameObject.AddComponent<PathTrigger>();
            Engine.AsPrefab(g);
            return g;
        }
        generator.straightPath = new[] { Piece("Straight1"), Piece("Straight2") };
        generator.leftTurn = new[] { Piece("Left1"), Piece("Left2") };
        generator.rightTurn = new[] { Piece("Right1"), Piece("Right2") };

        // Until Load, Engine.Wake does nothing, so no Awake or Start ran while the wiring above
        // was incomplete. Load runs them all now.
        Engine.Load();
    }

    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged", bool active = true)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent);
        // The parent is set before the position, so x, y and z are local to the parent, or world
        // coordinates when there is none.
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    static BoxCollider Box(GameObject g, float x, float y, float z)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        return box;
    }

    // A pickup of one metre, tagged by its kind, standing on a piece.
    static GameObject Thing(string tag, GameObject piece, float x, float z)
    {
        // At y 0.5, the 1 m box stands from 0 to 1 on the piece. Name and tag are both the kind of
        // pickup.
        GameObject g = Go(tag, piece?.transform, x, 0.5f, z, tag);
        Box(g, 1, 1, 1);
        return g;
    }

    // Adds a manager and gives each of its Text and Image fields an object of that name on the panel,
    // each of its AudioClip fields a blank clip of that name.
    static T Wire<T>(GameObject panel) where T : Component
    {
        T c = managers.AddComponent<T>();
        // GetFields sees only public fields, so private Text, Image or AudioClip fields stay
        // unset.
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(c, new AudioClip { name = f.Name });
            else if (f.FieldType == typeof(Text) || f.FieldType == typeof(Image)) f.SetValue(c, Go(f.Name, panel.transform).AddComponent(f.FieldType));
        return c;
    }
}
