/*
 * Builds in code every object the game uses. Build resets Host, points persistent data at the save
 * folder and calls BuildScene. BuildScene creates races and weapons, the unit and base prefabs,
 * the cameras, light, clouds and scenery, two placed bases, the menu dummy and the three menus.
 * Asset makes objects registered with Host, while Obj makes plain scene objects in a parent
 * hierarchy. Component fields are assigned directly, or through Set where only reflection reaches
 * them. The GameManager and SceneManager objects are created inactive and are switched on last,
 * once every reference they hold is assigned.
 */
using System.Collections.Generic;
using System.Reflection;
using AmbientSounds;
using CymeRo;
using CymeRo.Ability;
using CymeRo.Controller;
using CymeRo.Menu;
using CymeRo.System;
using CymeRo.UI;
using FIMSpace.FOptimizing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xsolla.Demo;
using Xsolla.Login;

namespace Example
{
    /// <summary>
    /// Builds in code what the game's scene and prefabs hold, with blank placeholders for art.
    /// </summary>
    public partial class Scene
    {
        public GameManager gameManager;
        public SceneManager sceneManager;
        public XsollaLogin login;
        /// <summary>
        /// Root of the UI. Program.Screen treats objects directly under it, or one level below, as
        /// windows.
        /// </summary>
        public Transform canvas;
        /// <summary>
        /// Filled by MakeRaces. The same list object is handed to every Unit's unitRaces, and
        /// MakeMainMenu builds one race button per entry.
        /// </summary>
        public List<UnitRace> races = new List<UnitRace>();
        /// <summary>
        /// The name arrays are indexed together: typeNamesRu[t] is the second-language name for
        /// typeNames[t], and t also indexes the stat arrays in MakeRaces.
        /// </summary>
        static readonly string[] raceNames = { "Humans", "Orcs" };
        static readonly string[] typeNames = { "Swordsman", "Shieldman", "Spearman", "Archer", "Knight" };
        static readonly string[] typeNamesRu = { "Мечник", "Щитоносец", "Копейщик", "Лучник", "Рыцарь" };

        public static Scene Build(string saveFolder)
        {
            // Host is reset and the save path set before any object is created.
            Host.Reset();
            Application.persistentDataPath = saveFolder;
            var s = new Scene();
            s.BuildScene();
            return s;
        }

        // ---- helpers ----
        static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false to SetParent keeps the local values, so a new child starts at its
            // parent's origin.
            if (parent != null) go.transform.SetParent(parent, false);
            // Inactive objects are created active and then switched off.
            if (!active) go.SetActive(false);
            return go;
        }

        static GameObject Asset(string name)
        {
            var go = new GameObject(name);
            // Asset objects get no parent; they are registered through Host.Asset instead.
            Host.Asset(go);
            return go;
        }

        static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

        static TextMeshProUGUI Text(string name, Transform parent, string text = "")
        {
            var t = Add<TextMeshProUGUI>(Obj(name, parent));
            // The default text is empty, and Program.Screen skips empty texts, so a new label
            // stays silent until something fills it.
            t.text = text;
            return t;
        }

        static Image Img(string name, Transform parent) => Add<Image>(Obj(name, parent));

        /// <summary>Sets a serialized private field, as the scene file does.</summary>
        static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            FieldInfo f = null;
            // Walks up the base types, because GetField with NonPublic does not return private
            // fields declared in a base class. A name found on no type leaves f null, and SetValue
            // then throws.
            for (; f == null && type != null; type = type.BaseType)
                f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
        }

        /// <summary>
        /// Builds a Unit_Stats purely through Set. The weapon and shell each go into both slots of
        /// a two-element array.
        /// </summary>
        static Unit_Stats Stat(TypeStats typeStats, float count, Weapon weapon = null, GameObject shell = null, bool shield = false)
        {
            var stat = new Unit_Stats();
            Set(stat, "typeStats", typeStats);
            Set(stat, "countStats", count);
            Set(stat, "weapons", new[] { weapon, weapon });
            Set(stat, "shells", new[] { shell, shell });
            Set(stat, "hasShield", shield);
            return stat;
        }

        static string[] Names(string en, string ru) => new[] { en, ru };

        // ---- content: weapons, shells, races ----
        Weapon MakeWeapon(string name, WeaponType type, AttackType attackType, Weapon.UnityBone bone, float attack, float attackSpeed, float distance, float armor, GameObject audioPlayer, GameObject shell)
        {
            var go = Asset(name);
            var w = Add<Weapon>(go);
            w.weaponObject = go;
            w.weaponType = type;
            w.attackType = attackType;
            w.unityBone = bone;
            w.weaponCharacteristics = new WeaponCharacteristics { attack = attack, attackSpeed = attackSpeed, attackDistance = distance, armor = armor, shell = shell };
            w.spawnShellPoint = Obj("ShellPoint", go.transform).transform;
            w.audioPlayer = audioPlayer;
            w.audioClips = new List<AudioClip> { new AudioClip { name = "Hit1" }, new AudioClip { name = "Hit2" } };
            return w;
        }

        static List<Abilities> MakeAbilities(TypeStats first, float firstCount, TypeStats second, float secondCount)
        {
            // Levels 2..10: even steps offer two choices, odd steps one.
            var list = new List<Abilities>();
            // Nine levels, k from 0 to 8. Each level holds the first bonus with index 2k+1 and,
            // when k is even, the second bonus with index 2k+2. So k = 0 holds 1 and 2, k = 1
            // holds only 3, and k = 2 holds 5 and 6. Indexes 4, 8, 12 and 16 never occur.
            for (int k = 0; k < 9; k++)
            {
                var level = new Abilities();
                level.bonusStats.Add(Bonus(k * 2 + 1, first, firstCount));
                if (k % 2 == 0) level.bonusStats.Add(Bonus(k * 2 + 2, second, secondCount));
                list.Add(level);
            }
            return list;
        }

        static Ability_BonusStats Bonus(int index, TypeStats typeStats, float count)
        {
            // Positive counts get an explicit plus, while negative ones keep their own minus.
            // Armor with 1 gives "armor +1", and the second name adds a suffix to the same text.
            string sign = count > 0 ? "+" : "";
            return new Ability_BonusStats
            {
                indexAbility = index,
                namesAbility = Names($"{typeStats} {sign}{count}", $"{typeStats} {sign}{count} (рус.)"),
                statBonus = Stat(typeStats, count)
            };
        }

        /// <summary>
        /// Creates the audio player, arrow and four weapon assets once and shares them across both
        /// races. Each race then gets five unit types and a castle base type.
        /// </summary>
        void MakeRaces()
        {
            var audioPlayer = Asset("AudioPlayer");
            Add<AudioPlayer>(audioPlayer).audioSource = Add<AudioSource>(audioPlayer);
            var arrow = Asset("Arrow");
            Add<Shell>(Obj("ArrowBody", arrow.transform));
            // The arguments after the bone are attack, attack speed, distance and armor. Only the
            // bow has range, 12, and shoots the arrow asset. The shield carries no attack and adds
            // armor 3.
            var sword = MakeWeapon("Sword", WeaponType.sword, AttackType.melee, Weapon.UnityBone.rightHand, 12, 0.05f, 0, 0, audioPlayer, null);
            var spear = MakeWeapon("Spear", WeaponType.spear, AttackType.melee, Weapon.UnityBone.rightHand, 15, 0.075f, 0, 0, audioPlayer, null);
            var bow = MakeWeapon("Bow", WeaponType.bow, AttackType.range, Weapon.UnityBone.leftHand, 8, 0.1f, 12, 0, audioPlayer, arrow);
            var shield = MakeWeapon("Shield", WeaponType.shield, AttackType.melee, Weapon.UnityBone.leftHand, 0, 0, 0, 3, audioPlayer, null);
            // Indexed by type t. Swordsman, Shieldman and Knight hold the sword, Spearman the
            // spear and Archer the bow. Health, price and preparation follow the same order.
            Weapon[] weapons = { sword, sword, spear, bow, sword };
            float[] health = { 100, 120, 110, 70, 200 };
            float[] price = { 20, 30, 30, 25, 50 };
            float[] preparation = { 2, 3, 3, 2.5f, 5 };
            for (int r = 0; r < raceNames.Length; r++)
            {
                // A race's name is the same text in both languages.
                var race = new UnitRace { names = Names(raceNames[r], raceNames[r]) };
                race.blodEffect = Asset("Blood");
                race.baseTerrain = Asset("TerrainRace" + r);
                for (int t = 0; t < typeNames.Length; t++)
                {
                    var type = new UnitType { names = Names(typeNames[t], typeNamesRu[t]) };
                    // Every type gets its own skin asset, with mesh and material named by type and
                    // race index, for example "Archer1".
                    type.skinUnit = Add<SkinnedMeshRenderer>(Asset("Skin"));
                    type.skinUnit.sharedMesh = new Mesh { name = typeNames[t] + r };
                    type.skinUnit.sharedMaterial = new Material { name = typeNames[t] + r };
                    // Health rises by 10 per race index, so the Knight has 200 in race 0 and 210
                    // in race 1.
                    type.stats.Add(Stat(TypeStats.health, health[t] + 10 * r, weapons[t]));
                    // The Shieldman also gets an armor entry of 0 that carries the shield and sets
                    // hasShield. The Knight instead gets a flat armor of 2.
                    if (t == 1) type.stats.Add(Stat(TypeStats.armor, 0, shield, null, true));
                    if (t == 4) type.stats.Add(Stat(TypeStats.armor, 2));
                    type.stats.Add(Stat(TypeStats.dodge, 5));
                    type.stats.Add(Stat(TypeStats.speedMove, 4));
                    type.stats.Add(Stat(TypeStats.price, price[t]));
                    type.stats.Add(Stat(TypeStats.preparation, preparation[t]));
                    // All unit types level up with +2 attack and +10 health. Castles instead take
                    // +50 health and +1 armor.
                    type.abilities = MakeAbilities(TypeStats.attack, 2, TypeStats.health, 10);
                    race.unitTypes.Add(type);
                }
                // The castle is kept in baseType, not in unitTypes, so it appears in neither the
                // unit buttons nor the five-type loop.
                race.baseType = new UnitType { names = Names("Castle", "Замок") };
                race.baseType.stats.Add(Stat(TypeStats.health, 500));
                race.baseType.stats.Add(Stat(TypeStats.price, 50));
                race.baseType.stats.Add(Stat(TypeStats.preparation, 10));
                race.baseType.abilities = MakeAbilities(TypeStats.health, 50, TypeStats.armor, 1);
                races.Add(race);
            }
        }

        // ---- units and bases ----
        static void Clip(Animator animator, string name, float length, bool loop, string eventName = null, float eventTime = 0)
        {
            var clip = new AnimationClip { name = name, length = length, loop = loop };
            // A clip carries at most one event, which calls functionName at eventTime.
            if (eventName != null) clip.events.Add(new AnimationEvent { time = eventTime, functionName = eventName });
            animator.clips.Add(clip);
        }

        Unit MakeUnit(GameObject go, bool isDummy)
        {
            var unit = Add<Unit>(go);
            Add<BoxCollider>(go);
            unit.unitRaces = races;
            unit.isDummy = isDummy;
            unit.timeDead = 2;
            unit.targetFindeRadius = 15;
            var animator = Add<Animator>(go);
            Clip(animator, "idle", 1, true);
            Clip(animator, "walk", 1, true);
            // Attack and shoot fire Damage or Shoot halfway through their 0.5 seconds. The dead
            // clip fires OnDead at its very end.
            Clip(animator, "attack", 0.5f, false, "Damage", 0.25f);
            Clip(animator, "shoot", 0.5f, false, "Shoot", 0.25f);
            Clip(animator, "dead", 1, false, "OnDead", 1);
            unit.animationController = Add<AnimationController>(go);
            unit.animationController.animator = animator;
            unit.rootSkin = Add<SkinnedMeshRenderer>(Obj("Body", go.transform));
            Obj("RightHand", go.transform);
            Obj("LeftHand", go.transform);
            // A dummy gets no Rigidbody, navigation components or target zone.
            if (!isDummy)
            {
                Add<Rigidbody>(go);
                unit.navMeshAgent = Add<UnityEngine.AI.NavMeshAgent>(go);
                unit.navMeshObstacle = Add<UnityEngine.AI.NavMeshObstacle>(go);
                unit.targetFinde = Zone(go.transform);
            }
            return unit;
        }

        static TargetFinde Zone(Transform parent)
        {
            // The zone is a child object with a SphereCollider set as a trigger. Its radius is not
            // set here.
            var zone = Obj("Zone", parent);
            var finde = Add<TargetFinde>(zone);
            finde.targetFindeZone = Add<SphereCollider>(zone);
            finde.targetFindeZone.isTrigger = true;
            return finde;
        }

        /// <summary>
        /// The base object carries both a Base and a building Unit, linked both ways through
        /// thisBase. Both are disabled in the prefab. The building is marked iAmBuilding with 500
        /// health and a radius of 10.
        /// </summary>
        GameObject MakeBasePrefab(GameObject unitPrefab)
        {
            var go = Asset("Base");
            var b = Add<Base>(go);
            var building = Add<Unit>(go);
            Add<BoxCollider>(go).size = new Vector3(6, 6, 6);
            b.enabled = false;
            building.enabled = false;
            b.thisBase = building;
            building.thisBase = b;
            building.iAmBuilding = true;
            building.unitRaces = races;
            building.health = 500;
            building.targetFindeRadius = 10;
            building.targetFinde = Zone(go.transform);
            b.unitPrefab = unitPrefab;
            b.spawnPoint = Obj("SpawnPoint", go.transform).transform;
            b.spawnPoint.localPosition = new Vector3(0, 0, 5);
            // Three AI levels, each pairing a gold reward bonus with an order delay: 0.5 and 6,
            // 0.25 and 4, then 0 and 3.
            b.aIBehaviors = new[]
            {
                new AIBehavior { rewardGoldBonus = 0.5f, orderDelay = 6 },
                new AIBehavior { rewardGoldBonus = 0.25f, orderDelay = 4 },
                new AIBehavior { rewardGoldBonus = 0, orderDelay = 3 }
            };
            return go;
        }
    
        // ---- the scene ----
        void BuildScene()
        {
            // Races come first, because units share the races list and MakeMainMenu builds one
            // button per race.
            MakeRaces();
            var unitPrefab = Asset("Unit");
            MakeUnit(unitPrefab, false);
            var basePrefab = MakeBasePrefab(unitPrefab);

            canvas = Obj("Canvas").transform;
            var waiting = Obj("WaitingProgress", canvas);
            var cameraMenu = Obj("CameraMenu");
            Add<Camera>(cameraMenu);

            // Created inactive. It is switched on only after the menu prefabs are assigned, at the
            // end of BuildScene.
            var managerObject = Obj("GameManager", null, false);
            gameManager = Add<GameManager>(managerObject);
            var stateMachine = Add<MenuStateMachine>(managerObject);
            gameManager.menuStateMachine = stateMachine;
            gameManager.cameraMenu = cameraMenu;
            gameManager.waitingProgress = waiting;
            gameManager.canvasTransform = canvas;
            gameManager.gameSettings = new GameSettings { versionGame = "1.0.0-1" };
            stateMachine.canvasTransform = canvas;

            var loginObject = Obj("XsollaLogin");
            login = Add<XsollaLogin>(loginObject);
            Obj("DemoController");
            // The sign-in SDK's logout button: it signs out and brings back the sign-in page.
            var logout = Add<SimpleButton>(Obj("LogoutSDK", loginObject.transform));
            logout.onClick.AddListener(() => gameManager.ChangeMenu(MenuState.Authorization));

            // Cameras of the two bases
            var cameras = new GameObject[2];
            var controllers = new List<CameraController>();
            // Camera i sits behind base i, 30 units up and tilted down 30 degrees. Camera 0 is at
            // z −60 facing +z; camera 1 is at z +60, turned 180 degrees. The bases sit at z −30
            // and +30, and both cameras start inactive.
            for (int i = 0; i < 2; i++)
            {
                cameras[i] = Obj("CameraBase" + i);
                cameras[i].transform.position = new Vector3(0, 30, i == 0 ? -60 : 60);
                cameras[i].transform.rotation = Quaternion.Euler(30, i == 0 ? 0 : 180, 0);
                Add<Camera>(cameras[i]);
                controllers.Add(Add<CameraController>(cameras[i]));
                Add<AmbienceManager>(cameras[i]);
                cameras[i].SetActive(false);
            }

            var lightObject = Obj("DirectionalLight");
            var light = Add<Light>(lightObject);
            light.shadows = LightShadows.Soft;
            var shadows = Add<NGSS_Directional>(lightObject);

            var clouds = Obj("CloudSpawner");
            clouds.transform.position = new Vector3(-100, 35, 0);
            clouds.transform.rotation = Quaternion.Euler(0, 90, 0);
            var spawner = Add<CloudSpawner>(clouds);
            spawner.enabled = false;
            // The spawner starts disabled and uses a Cloud asset as its prefab. Two more clouds
            // are placed inactive under Clouds, at x −60 and −30.
            spawner.cloudPrefab = MakeCloud(Asset("Cloud"));
            spawner.cloudsParent = Obj("Clouds").transform;
            for (int i = 0; i < 2; i++)
            {
                var cloud = Obj("Cloud" + i, spawner.cloudsParent);
                cloud.transform.position = new Vector3(-60 + 30 * i, 35, 0);
                cloud.transform.rotation = clouds.transform.rotation;
                MakeCloud(cloud).SetActive(false);
            }
            spawner.limitSpeedClouds = new Vector2(0.2f, 0.4f);
            spawner.rateSpawn = new Vector2(3, 6);
            spawner.limitStartPosition = new Vector2(-50, 50);
            spawner.limitHeight = new Vector2(30, 40);
            spawner.spreadStartPosition = new Vector2(5, 15);
            spawner.endPosition = 100;

            var scenery = Obj("Scenery");
            // Three scenery variants start inactive, with ChildRandomSelect on their common
            // parent.
            foreach (var name in new[] { "Forest", "Rocks", "Lake" }) Obj(name, scenery.transform, false);
            Add<ChildRandomSelect>(scenery);

            var sceneObject = Obj("SceneManager", null, false);
            sceneManager = Add<SceneManager>(sceneObject);
            gameManager.sceneManager = sceneManager;
            sceneManager.cameraObjects = cameras;
            sceneManager.baseObject = basePrefab;
            sceneManager.startGold = 100;
            // The win, defeat and ad-reward factors (1, 0.5 and 2) are assigned through Set.
            Set(sceneManager, "factorWin", 1f);
            Set(sceneManager, "factorDef", 0.5f);
            Set(sceneManager, "factorRewAds", 2f);
            sceneManager.colorsLight = new[] { Color.white, new Color(1, 0.6f, 0.4f) };
            sceneManager.skyboxMaterials = new[] { new Material { name = "SkyDay" }, new Material { name = "SkyEvening" } };
            sceneManager.directionLight = light;
            // Both light fields receive the same Light.
            sceneManager.directionalLight = light;
            sceneManager.cloudSpawner = spawner;
            sceneManager.optimizersManager = Add<OptimizersManager>(Obj("Optimizers"));
            sceneManager.gameManager = gameManager;
            sceneManager.directionalShadow = shadows;
            for (int i = 0; i < 2; i++)
            {
                // Each placed base is a copy of the prefab, renamed Base0 or Base1. Base i gets
                // team number i and a terrain object at its own position. Base 1 is turned 180
                // degrees to face base 0.
                var placed = Object.Instantiate(basePrefab);
                placed.name = "Base" + i;
                placed.transform.position = new Vector3(0, 0, i == 0 ? -30 : 30);
                placed.transform.rotation = Quaternion.Euler(0, i == 0 ? 0 : 180, 0);
                var placedBase = placed.GetComponent<Base>();
                placedBase.thisBase.numberTeam = i;
                placedBase.thisBase.baseTerrain = Obj("Terrain" + i);
                placedBase.thisBase.baseTerrain.transform.position = placed.transform.position;
                sceneManager.bases.Add(placedBase);
            }

            // Menu dummy and the camera that draws it
            var renderObject = Obj("RenderObject");
            // The dummy sits at x 1000, away from the bases at x 0, and a separate camera renders
            // it.
            renderObject.transform.position = new Vector3(1000, 0, 0);
            var rotate = Add<UIRotateRenderObject>(renderObject);
            rotate.enabled = false;
            rotate.unitDummy = MakeUnit(Obj("Dummy", renderObject.transform), true);
            var renderCamera = Obj("CameraRenderObject");
            Add<UIUpdateRenderTexture>(renderCamera).renderCamera = Add<Camera>(renderCamera);

            // The array order is sign-in, main menu, battle menu. MakeMainMenu needs races and the
            // logout button, and MakeGameMenu needs the base cameras' controllers.
            stateMachine.menuPrefabs = new[] { MakeAuthorization(), MakeMainMenu(logout), MakeGameMenu(controllers) };
            managerObject.SetActive(true);
            sceneObject.SetActive(true);
        }

        static GameObject MakeCloud(GameObject cloud)
        {
            // Gives the cloud a CloudMove with a Rigidbody that has gravity off. The same object
            // is returned so the call can be used inline.
            var move = Add<CloudMove>(cloud);
            move.thisRigidbody = Add<Rigidbody>(cloud);
            move.thisRigidbody.useGravity = false;
            return cloud;
        }
    }
}
