// The ship's part of the game scene: T_Core's materials, meshes and prefabs, and the ship prefabs Resources/Ships/Rank1..RankN
// with the children and references that Ship reads.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // Ranks a save can hold (SaveDataProfile.shipCaseHP has one entry a rank).
    const int ShipRanks = SaveDataProfile.ShipsCount;
    /// <summary>
    /// Both T_Core's case material array and its deck material array get this many entries.
    /// </summary>
    const int CaseColors = 16;
    /// <summary>
    /// Sets how many artefact prefabs T_Core gets; prefab i is named Artefact(i + 1), so slot 0
    /// holds Artefact1 and slot 15 holds Artefact16.
    /// </summary>
    const int ArtefactKinds = 16;
    /// <summary>
    /// Each of the five decoration kinds on a ship (nose, bort, aura, water, patch) gets this many
    /// hidden children.
    /// </summary>
    const int DecorKinds = 4;
    // The water's hold on a hull: a ship under full sail makes about 2 units a second and turns about 45 degrees a second.
    const float ShipDrag = 8f;
    const float ShipAngularDrag = 4f;

    /// <summary>
    /// Steps run in this order: the H_math child is added, T_Core gets its sounds, materials,
    /// meshes and prefabs, and last one ship prefab per rank is registered under Ships/Rank1 up to
    /// Ships/Rank{ShipRanks}.
    /// </summary>
    static partial void WireShip(GameObject canvas)
    {
        // The sine table of the game's angles (H_math.GRADsin/GRADcos, filled in its Awake): ships are placed and turned with it.
        Scenes.Child(canvas, "H_math", typeof(H_math));
        T_Core core = Find<T_Core>();
        core.Ship_Cases_Mtrl = Assets<Material>("Case", CaseColors);
        core.Ship_Deck_Mtrl = Assets<Material>("Deck", CaseColors);
        core.Ship_Flags_Mtrl = Assets<Material>("Flags", 2);
        core.Anim = Assets<Mesh>("FlagWave", 38);
        core.FlashSnd = Assets<AudioClip>("Flash", 2);
        core.BigExplose = Assets<AudioClip>("BigExplose", 2);
        core.TeamScreem = Assets<AudioClip>("TeamScreem", 5);
        core.HitShip = Assets<AudioClip>("HitShip", 1);
        core.WaterSplashes = Assets<AudioClip>("WaterSplash", 2);
        core.MiddleExplose = Assets<AudioClip>("MiddleExplose", 2);
        core.SmallHit = Assets<AudioClip>("SmallHit", 2);

        // Telegraph prefabs are built by WireTelegraph, the same helper that makes each ship's
        // left and right telegraphs, so every one of them has the "Telegraph" tag and a Visual
        // child.
        core._Telegraph = TelegraphPrefab();
        core.Marker = MarkerPrefab();
        core.MinePrefab = Prefab(new GameObject("Mine", typeof(MineOnWaves)));
        // Index order matters to T_Core: 0 gold, 1 barrel, 2 box. Each has three PFX particle
        // systems and one mesh.
        core.Pref_PickUp = new[] { PickUpPrefab("PickUpGold"), PickUpPrefab("PickUpBarrel"), PickUpPrefab("PickUpBox") };
        core.Pref_Artefacts = new GameObject[ArtefactKinds];
        for (int i = 0; i < ArtefactKinds; i++) core.Pref_Artefacts[i] = Prefab(new GameObject("Artefact" + (i + 1), typeof(MeshRenderer)));
        core.SinkinPFX_prefab = EffectPrefab("SinkinPFX");
        core.SinkinFast = EffectPrefab("SinkinFast");
        core.EpicBoomPFX_prefab = EffectPrefab("EpicBoomPFX");
        core.EpicBoomPFX_prefab_small = EffectPrefab("EpicBoomPFX_small");
        core.MiddleBoomPFX_prefab = EffectPrefab("MiddleBoomPFX");
        core.SmallBoomPFX_prefab = EffectPrefab("SmallBoomPFX");
        core.CollidePFX_prefab = EffectPrefab("CollidePFX");
        core.EpicWaterSplash = EffectPrefab("EpicWaterSplash");
        core.SmallWaterSplash = EffectPrefab("SmallWaterSplash");
        core.Flash = EffectPrefab("Flash");

        // Ranks start at 1 and include ShipRanks, so there is no Rank0. Each rank gets a freshly
        // built prefab, sized and equipped for that rank.
        for (int rank = 1; rank <= ShipRanks; rank++) Resources.Provide("Ships/Rank" + rank, ShipPrefab(rank));
    }

    // A prefab the scene references: an asset, outside the scene, copied by Instantiate.
    static GameObject Prefab(GameObject go)
    {
        // The resource path comes only from the object's name, so a prefab is found at
        // ScenePrefabs/ followed by its name. The same object is returned, so calls can wrap
        // construction directly.
        Resources.Provide("ScenePrefabs/" + go.name, go);
        return go;
    }

    /// <summary>
    /// An effect prefab is just a named object with a ParticleSystem and no children.
    /// </summary>
    static GameObject EffectPrefab(string name) { return Prefab(new GameObject(name, typeof(ParticleSystem))); }

    static GameObject TelegraphPrefab()
    {
        var go = new GameObject("_Telegraph");
        WireTelegraph(go);
        return Prefab(go);
    }

    static Telegraph WireTelegraph(GameObject go)
    {
        // The tag is set before the component is added and before any child is made, on both the
        // core prefab and the ship children.
        go.tag = "Telegraph";
        var telegraph = go.AddComponent<Telegraph>();
        telegraph.Visual = Scenes.Child(go, "Visual", typeof(MeshRenderer));
        return telegraph;
    }

    // A ship's marker: children 1..3 hold bars (child 0 / child 0: Image), 2 has three parts, 4 precision Image, 5 relation Renderer, 8 name Text.
    static GameObject MarkerPrefab()
    {
        // Children are made in the order the comment above numbers them: Arrow 0, Bar1..Bar3 1..3,
        // Precision 4, Relation 5, Allay 6, Quest 7, Name 8.
        var marker = new GameObject("Marker", typeof(Canvas));
        Scenes.Child(marker, "Arrow");
        for (int i = 1; i <= 3; i++)
        {
            GameObject bar = Scenes.Child(marker, "Bar" + i);
            // Every bar holds a Frame child, and the Frame holds a Fill Image.
            Scenes.Child(Scenes.Child(bar, "Frame"), "Fill", typeof(Image));
            // Only Bar2 gets two Part images, so it has Frame plus two Parts, three children in
            // all.
            if (i == 2) Scenes.Children(bar, "Part", 2, typeof(Image));
        }
        Scenes.Child(marker, "Precision", typeof(Image));
        Scenes.Child(marker, "Relation", typeof(MeshRenderer));
        Scenes.Child(marker, "Allay");
        // Quest and Name start hidden. Arrow, the bars, Precision, Relation and Allay start shown.
        Scenes.Child(marker, "Quest").SetActive(false);
        Scenes.Child(marker, "Name", typeof(Text)).SetActive(false);
        return Prefab(marker);
    }

    static GameObject PickUpPrefab(string name)
    {
        var go = new GameObject(name, typeof(PickUp));
        PickUp pickUp = go.GetComponent<PickUp>();
        // SceneFile.Set finds fields by their string names, so renaming particleSystems or meshes
        // on PickUp is not caught when compiling.
        SceneFile.Set(pickUp, "particleSystems", Many<ParticleSystem>(go, "PFX", 3));
        SceneFile.Set(pickUp, "meshes", Many<MeshRenderer>(go, "Mesh", 1));
        return Prefab(go);
    }

    // A hull's collision shape: a box of that width and length, from the waterline to a little above it.
    static Mesh HullBox(float width, float length)
    {
        // The three nested loops give 2 × 2 × 2 = 8 corner vertices, with y from -0.1 to 0.3. For
        // a width of 0.32 and a length of 1.0, x is ±0.16 and z is ±0.5.
        var mesh = new Mesh { name = "HullBox" };
        var corners = new System.Collections.Generic.List<Vector3>();
        foreach (float x in new[] { -width / 2, width / 2 })
            foreach (float y in new[] { -0.1f, 0.3f })
                foreach (float z in new[] { -length / 2, length / 2 })
                    corners.Add(new Vector3(x, y, z));
        mesh.SetVertices(corners);
        return mesh;
    }

    // Children closed at start.
    static GameObject[] Hidden(GameObject parent, string name, int count, params System.Type[] components)
    {
        // Same as Scenes.Children, but every returned child is deactivated before the list is
        // given back.
        GameObject[] list = Scenes.Children(parent, name, count, components);
        foreach (GameObject go in list) go.SetActive(false);
        return list;
    }

    // The ship of a rank: root (Ship, body, collider, sails), child 0 the model whose child 0 is the visual; case, deck, sails, flags,
    // cannons, damages, decorations and cameras under the visual; shoot points, shoot targets, artefact places and telegraphs under the root.
    static GameObject ShipPrefab(int rank)
    {
        // Integer division gives rank 1 → 2 per side, ranks 2–3 → 3, and ranks 4–5 → 4. Cannons
        // and shoot points both use perSide × 2, e.g. 6 each at rank 3.
        int perSide = 2 + rank / 2;
        var root = new GameObject("Rank" + rank, typeof(Rigidbody), typeof(MeshCollider), typeof(AudioSource), typeof(Buoyancy), typeof(BasicSails), typeof(Ship));
        root.tag = "Ship";
        // The hull grows with rank: width 0.3 + 0.02 × rank and length 0.9 + 0.1 × rank. At rank 5
        // that is 0.4 wide and 1.4 long.
        root.GetComponent<MeshCollider>().sharedMesh = HullBox(0.3f + rank * 0.02f, 0.9f + rank * 0.1f);
        var body = root.GetComponent<Rigidbody>();
        body.drag = ShipDrag;
        body.angularDrag = ShipAngularDrag;
        Ship ship = root.GetComponent<Ship>();
        ship.CaseIndex = rank;
        // One artefact slot is added every three ranks: ranks 1–3 → 1, 4–6 → 2, 7–9 → 3, capped at
        // ArtefactSlots. The two arrays below always take the full slot count, whatever the limit.
        ship.ArtefactsLimit = Mathf.Min(ShipListLoader.ArtefactSlots, 1 + (rank - 1) / 3);
        ship.ArtefactOnBoard = new int[ShipListLoader.ArtefactSlots];
        ship.ArtefactGO = new GameObject[ShipListLoader.ArtefactSlots];

        // Model must be the root's first child and Visual the model's first child, as in the
        // layout comment above.
        GameObject model = Scenes.Child(root, "Model");
        GameObject visual = Scenes.Child(model, "Visual");
        ship.CaseLOD = Scenes.Child(visual, "CaseLOD", typeof(MeshRenderer));
        ship.CaseDET = Scenes.Child(visual, "CaseDET", typeof(MeshRenderer), typeof(MeshCollider));
        // CaseDET has two Side children, and each side has two Plank renderers.
        foreach (GameObject side in Scenes.Children(ship.CaseDET, "Side", 2, typeof(MeshRenderer)))
            Scenes.Children(side, "Plank", 2, typeof(MeshRenderer));
        ship.CaseDET_Macht = Scenes.Child(visual, "Mast", typeof(MeshRenderer));
        ship.Deck = Scenes.Child(visual, "Deck", typeof(MeshRenderer)).GetComponent<Renderer>();
        ship.ParusesModel = Scenes.Child(visual, "Sails", typeof(MeshRenderer)).GetComponent<Renderer>();
        ship.ParusesModelCloth = Scenes.Child(visual, "SailsCloth", typeof(MeshRenderer)).GetComponent<Renderer>();
        // BasicSails is handed the same two renderers as Ship, so both components act on one sail
        // model.
        var sails = root.GetComponent<BasicSails>();
        sails.ParusesModel = ship.ParusesModel;
        sails.ParusesModelCloth = ship.ParusesModelCloth;
        ship.sailsController = sails;
        ship.ParusesDamage = Assets<Material>("SailsDamage", 3);
        ship.FlagsArray = new H_Flag[3];
        for (int i = 0; i < 3; i++) ship.FlagsArray[i] = Scenes.Child(visual, "Flag" + i, typeof(MeshRenderer), typeof(MeshFilter), typeof(H_Flag)).GetComponent<H_Flag>();
        // The cannon count equals the shoot point count made below, perSide × 2.
        ship.Canons = Many<Transform>(visual, "Canon", perSide * 2);
        // Damage marks and the five decoration kinds all start deactivated, via Hidden.
        ship.Damages = Hidden(visual, "Damage", 4, typeof(MeshRenderer));
        ship.DamagesDeck = Hidden(visual, "DamageDeck", 2, typeof(MeshRenderer));
        ship.Decor_NOSE = Hidden(visual, "Nose", DecorKinds, typeof(MeshRenderer));
        ship.Decor_BORT = Hidden(visual, "Bort", DecorKinds, typeof(MeshRenderer));
        ship.Decor_AURA = Hidden(visual, "Aura", DecorKinds, typeof(MeshRenderer));
        ship.Decor_WATR = Hidden(visual, "Water", DecorKinds, typeof(MeshRenderer));
        ship.Decor_PTCH = Hidden(visual, "Patch", DecorKinds, typeof(MeshRenderer));
        ship.PirateOnShip = Scenes.Child(visual, "PirateOnShip", typeof(MeshRenderer));
        ship.PirateOnShip.SetActive(false);
        ship.Wheel = Scenes.Child(visual, "Wheel").transform;
        ship.FirstPersonCampos = Scenes.Child(visual, "FirstPersonCampos").transform;
        ship.CameraOffsetGO = Scenes.Child(visual, "CameraOffset");
        ship.MapFP = Scenes.Child(ship.FirstPersonCampos.gameObject, "MapFP", typeof(MeshRenderer)).transform;
        ship.MyFirePFX = Scenes.Child(visual, "Fire", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ship.MySmokePFX = Scenes.Child(visual, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ship.MyPoison = Scenes.Child(visual, "Poison", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ship.MyBlindness = Scenes.Child(visual, "Blindness", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ship.MyNightLightsPFX = Scenes.Child(visual, "NightLights", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        ship.MyNightLight = Scenes.Child(visual, "NightLight", typeof(Light)).GetComponent<Light>();
        ship.Compass = Many<TextMesh>(Scenes.Child(visual, "Compass"), "Side", 4);
        ship.LeftRightDamageCamera = Many<Camera>(visual, "DamageCamera", 12);
        // The twelve damage cameras are kept in the prefab but start disabled.
        foreach (Camera camera in ship.LeftRightDamageCamera) camera.enabled = false;

        ship.MyShootPoints = Scenes.Child(root, "ShootPoints").transform;
        // WireMicroEvents destroys every ShootPoint but one on the tower it builds from the rank 1
        // ship, so this count only holds for real ships.
        Scenes.Children(ship.MyShootPoints.gameObject, "ShootPoint", perSide * 2, typeof(MeshRenderer));
        ship.MyShootTargets = Scenes.Child(root, "ShootTargets").transform;
        Scenes.Children(ship.MyShootTargets.gameObject, "ShootTarget", 6, typeof(MeshRenderer));
        ship.ArtefactPlacingGO = Scenes.Child(root, "ArtefactPlaces").transform;
        Scenes.Children(ship.ArtefactPlacingGO.gameObject, "ArtefactPlace", ShipListLoader.ArtefactSlots, typeof(MeshRenderer));
        // These telegraphs are children of the ship rather than separate prefabs. They get the
        // same tag and Visual child as the core's _Telegraph.
        ship.Telegraph_LEFT = WireTelegraph(Scenes.Child(root, "TelegraphLeft"));
        ship.Telegraph_RIGHT = WireTelegraph(Scenes.Child(root, "TelegraphRight"));
        ship.BoardingArea1 = Scenes.Child(root, "BoardingArea1", typeof(MeshRenderer));
        ship.BoardingArea1.SetActive(false);
        ship.BoardingArea2 = Scenes.Child(root, "BoardingArea2", typeof(MeshRenderer));
        ship.BoardingArea2.SetActive(false);
        ship.CrewSpounPoints = Scenes.Child(root, "CrewSpounPoints").transform;
        ship.BoardingSizer = Scenes.Child(root, "BoardingSizer").transform;

        ship.Officers1 = Scenes.Child(visual, "Officers", typeof(ParticleSystem), typeof(PFX_Officers)).GetComponent<PFX_Officers>();
        // These Ship fields are named by string, so a renamed field there slips past the compiler
        // just as with SceneFile.Set.
        foreach (string field in new[] { "lastHitedBy", "NearestEnemyShip", "FlameThisShip", "UnderAbordage", "OctoOnMe", "MyMarker", "MyMarkerLabel", "TargetLeft", "TargetRight" })
            SceneFile.None(ship, field);
        return root;
    }
}
