/*
 * Builds scene 0 in code and registers it so the host can load it by index. Register names the
 * terrain's layer and hands Build to SceneManager under index 0; Program calls it before
 * LoadScene(0). Build creates the camera, sound, main menu, level, match UI, building buttons,
 * terrain switcher and pause menu. It wires them by writing private fields by name through Set and
 * by adding button listeners. Each field is set right after the object it points at exists. The
 * main menu and the match root are switched off at once, so everything built under them starts
 * inactive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELDATOR.Core;
using PELDATOR.Helpers;
using PELDATOR.InGameResources;
using PELDATOR.Structures;
using PELDATOR.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PELDATOR.Example
{
    /// <summary>
    /// Scene 0 built in code, as Unity's scene file would build it: the objects, their components,
    /// the fields that the inspector sets and the button listeners. Art and sound are blank.
    /// </summary>
    public static class Scene0
    {
        /// <summary>
        /// Sets both the number of bell clips (bells1 to bells5) and the match's totalDays, so the
        /// two stay in step.
        /// </summary>
        private const int Days = 5;
        /// <summary>
        /// Used twice: the layer named "Level" in Register and the layer given to the terrain in
        /// Build; both must stay the same number.
        /// </summary>
        private const int LevelLayer = 8;

        public static void Register()
        {
            LayerMask.SetLayerName(LevelLayer, "Level");
            // Build does not run here; it is only handed over under index 0, the index Program
            // loads next.
            SceneManager.AddScene(0, Build);
        }

        private static void Build()
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 50, 0);

            SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
            // Only non-public instance fields are visited. An AudioClip field gets a blank clip
            // named after the field, and an AudioSource field gets its own source on the
            // SoundManager object. Fields of any other type, such as the bells array, are left for
            // later.
            foreach (FieldInfo field in typeof(SoundManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(sound, Clip(field.Name));
                }
                else if (field.FieldType == typeof(AudioSource))
                {
                    // One new AudioSource for each field, so no two fields share a source.
                    field.SetValue(sound, sound.gameObject.AddComponent<AudioSource>());
                }
            }
            // The AudioClip[] field is not of type AudioClip, so the loop skipped it. Index 0
            // holds bells1 and index 4 holds bells5.
            Set(sound, "bells", Enumerable.Range(1, Days).Select(day => Clip("bells" + day)).ToArray());

            GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();

            MainMenu mainMenu = Ui("MainMenu", null).AddComponent<MainMenu>();
            // Switched off before its panels and buttons are added, so they are all created under
            // an inactive parent.
            mainMenu.gameObject.SetActive(false);
            GameObject menuPanel = Ui("MenuPanel", mainMenu.transform);
            GameObject objectivesPanel = Ui("ObjectivesPanel", mainMenu.transform);
            GameObject creditsPanel = Ui("CreditsPanel", mainMenu.transform);
            Set(mainMenu, "mainMenuPanel", menuPanel);
            Set(mainMenu, "objectivesPanel", objectivesPanel);
            Set(mainMenu, "creditsPanel", creditsPanel);
            // Each listener calls a MainMenu method directly. The Start button sits on the
            // objectives panel and the Back button on the credits panel, not on the menu panel.
            UiButton("Play", menuPanel, mainMenu.PlayGame);
            UiButton("Credits", menuPanel, mainMenu.Credits);
            UiButton("Quit", menuPanel, mainMenu.Quit);
            UiButton("Start", objectivesPanel, mainMenu.StartGame);
            UiButton("Back", creditsPanel, mainMenu.ReturnToMainMenu);

            // The centre is at y -0.5 and the height is 1, so the box spans y -1 to 0 and its top
            // face is the ground at y 0.
            GameObject terrain = Box("Terrain", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
            terrain.layer = LevelLayer;
            terrain.AddComponent<PlayableDirector>().enabled = false;
            // The box spans x 20 to 40, z 20 to 40 and y -5 to 5; only its tag marks it.
            Box("EnvironmentLimit", new Vector3(30, 0, 30), new Vector3(20, 10, 20)).tag = "EnvironmentLimit";
            // Despite its name this is a box, spanning x -40 to -10, z -40 to -10 and y -10 to 10.
            Box("WorldSphere", new Vector3(-25, 0, -25), new Vector3(30, 20, 30)).tag = "WorldSphere";
            // At x -25 and z -15 this tree falls within the WorldSphere box. TreeOutside, at x 25,
            // falls outside it, so the two trees test both cases.
            Tree("TreeInside", new Vector3(-25, 0, -15));
            Tree("TreeOutside", new Vector3(25, 0, -25));
            autoRotationEnvironment clouds = new GameObject("Clouds").AddComponent<autoRotationEnvironment>();
            clouds.direction = new Vector3(0, 1, 0);
            clouds.speed = 10;

            BuilderManager builder = Ui("Match", null).AddComponent<BuilderManager>();
            // The whole match UI that follows is built under this inactive root.
            builder.gameObject.SetActive(false);
            Set(gameManager, "mainMenu", mainMenu);
            Set(gameManager, "builderManager", builder);
            // The field name is spelt as the field itself is declared; Set needs the exact name.
            Set(builder, "soulsNeeedToWin", 50);
            Set(builder, "totalDays", Days);
            Set(builder, "realSecondsAsDays", 6f);
            // The two citadels stand 20 units apart on the z axis: heaven at z 10, hell at z -10.
            Set(builder, "heavenCitadel", Citadel("HeavenCitadel", StructureTypeEnum.Heaven, new Vector3(0, 0, 10)));
            Set(builder, "hellCitadel", Citadel("HellCitadel", StructureTypeEnum.Hell, new Vector3(0, 0, -10)));

            StatsPanel stats = Ui("StatsPanel", builder.transform).AddComponent<StatsPanel>();
            // No prefix is given, so each label object is named after the word alone, e.g. "Días".
            Labels(stats, "", ("daysText", "Días"), ("soulsText", "Almas"), ("rocksText", "Rocas"), ("energyText", "Energía"), ("emphatyText", "Empatía"), ("instinctText", "Instinto"), ("purityText", "Pureza"));
            Set(stats, "sliderEquilibrium", Ui("Equilibrio", stats.transform).AddComponent<Slider>());
            Set(builder, "statsPanel", stats);
            Set(builder, "victoryPanel", ResultPanel("Victoria", builder.transform));
            Set(builder, "defeatPanel", ResultPanel("Derrota", builder.transform));
            Set(builder, "importantNotificationPanel", Ui("ImportantNotificationPanel", builder.transform).AddComponent<ImportantNotificationPanel>());
            MinorNotificationPanel minorNotificationPanel = Ui("MinorNotificationPanel", builder.transform).AddComponent<MinorNotificationPanel>();
            Labels(minorNotificationPanel, "", ("notification", "Aviso"));
            Set(builder, "minorNotificationPanel", minorNotificationPanel);

            // One tooltip object and one text are shared by every building button on both panels.
            // The tooltip is hidden after its text is added.
            GameObject tooltip = Ui("Tooltip", builder.transform);
            TextMeshProUGUI tooltipText = Label("TooltipText", tooltip.transform);
            tooltip.SetActive(false);
            // The heaven panel's buttons sit at x 0. The arguments to Data, after name and type,
            // are construction time, production time, equilibrium, cost, resources given and
            // qualities given.
            Set(builder, "heavenButtons", ButtonsPanel(builder, "heavenPanel", "HeavenPanel", 0, tooltip, tooltipText,
                Prefab(Data("Santuario", StructureTypeEnum.Heaven, 3, 5, 3,
                    new List<ResourcesData> { new(ConstructionResourcesEnum.Rocks, 100), new(ConstructionResourcesEnum.Energy, 50) },
                    new List<ResourcesData> { new(ConstructionResourcesEnum.Souls, 10) },
                    new List<QualityData> { new(QualityEnum.Emphaty, 2) })),
                Prefab(Data("Capilla", StructureTypeEnum.Heaven, 2, 10, 2,
                    new List<ResourcesData> { new(ConstructionResourcesEnum.Rocks, 120), new(ConstructionResourcesEnum.Energy, 100) },
                    new List<ResourcesData> { new(ConstructionResourcesEnum.Souls, 5) },
                    new List<QualityData> { new(QualityEnum.Purity, 3) }))));
            // The hell panel's buttons sit at x 400 with the same layout, so its single button
            // stands at (400, 100).
            Set(builder, "hellButtons", ButtonsPanel(builder, "hellPanel", "HellPanel", 400, tooltip, tooltipText,
                Prefab(Data("Forja", StructureTypeEnum.Hell, 3, 5, 3,
                    new List<ResourcesData> { new(ConstructionResourcesEnum.Energy, 150) },
                    new List<ResourcesData> { new(ConstructionResourcesEnum.Rocks, 50) },
                    new List<QualityData> { new(QualityEnum.PrimalInstinct, 2) }))));

            TerrainSwitcher terrainSwitcher = new GameObject("TerrainSwitcher").AddComponent<TerrainSwitcher>();
            // Parented under the inactive match root, so it starts inactive with the rest of the
            // match.
            terrainSwitcher.transform.SetParent(builder.transform);
            Set(terrainSwitcher, "terrain", terrain);
            Set(terrainSwitcher, "heavenToHell", Asset("HeavenToHell"));
            Set(terrainSwitcher, "hellToHeaven", Asset("HellToHeaven"));
            Set(builder, "terrainSwitcher", terrainSwitcher);

            ingameMenu inGameMenu = Ui("InGameMenu", builder.transform).AddComponent<ingameMenu>();
            // Only the Pause button is stored in the BuilderManager; Resume and Restart are
            // reached only through their listeners.
            Set(builder, "inGameButton", UiButton("Pause", inGameMenu.gameObject, inGameMenu.SetPause));
            UiButton("Resume", inGameMenu.gameObject, inGameMenu.UnPause);
            UiButton("Restart", inGameMenu.gameObject, inGameMenu.ResetScene);
        }

        /// <summary>
        /// Sets a field as Unity's loader does, private or not.
        /// </summary>
        private static void Set(object target, string field, object value)
        {
            // GetField returns null for a misspelt or missing name, and SetValue then throws
            // NullReferenceException. A private field declared on a base class is not found
            // either, so every name here must be declared on the target's own type or be public or
            // protected.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static GameObject Ui(string name, Transform parent)
        {
            // Passing RectTransform makes it the object's transform, as UI objects need. A null
            // parent leaves the object at the root.
            var o = new GameObject(name, typeof(RectTransform));
            o.transform.SetParent(parent);
            return o;
        }

        private static TextMeshProUGUI Label(string name, Transform parent) => Ui(name, parent).AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// Each pair is (field on the owner, label name). Each label becomes a child of the owner
        /// named prefix + name; for example ResultPanel("Victoria") gives "Victoria Años".
        /// </summary>
        private static void Labels(Component owner, string prefix, params (string field, string name)[] labels)
        {
            foreach ((string field, string name) in labels)
            {
                Set(owner, field, Label(prefix + name, owner.transform));
            }
        }

        /// <summary>
        /// Building buttons pass null, since their BuildingButton component handles clicks. The
        /// button is returned so callers can store it, as the Pause button is.
        /// </summary>
        private static Button UiButton(string name, GameObject parent, System.Action call)
        {
            GameObject o = Ui(name, parent.transform);
            o.AddComponent<Image>();
            Button button = o.AddComponent<Button>();
            if (call != null)
            {
                button.onClick.AddListener(call);
            }
            return button;
        }

        private static GameResultPanel ResultPanel(string name, Transform parent)
        {
            GameResultPanel panel = Ui(name, parent).AddComponent<GameResultPanel>();
            // The prefix keeps the victory and defeat labels apart by name.
            Labels(panel, name + " ", ("totalYears", "Años"), ("souls", "Almas"), ("emphaty", "Empatía"), ("purity", "Pureza"), ("instinct", "Instinto"));
            Set(panel, "slider", Ui(name + " Equilibrio", panel.transform).AddComponent<Slider>());
            return panel;
        }

        /// <summary>
        /// One BuildingButton a building, each named after it, with its label and its overlay.
        /// </summary>
        private static BuildingButton[] ButtonsPanel(BuilderManager builder, string field, string name, float x, GameObject tooltip, TextMeshProUGUI tooltipText, params StructureView[] buildings)
        {
            ButtonsPanel panel = Ui(name, builder.transform).AddComponent<ButtonsPanel>();
            Set(panel, "title", Label(name + "Title", panel.transform));
            var buildingButtons = new List<BuildingButton>();
            foreach (StructureView building in buildings)
            {
                Button button = UiButton(building.GetBuildingName(), panel.gameObject, null);
                ((RectTransform)button.transform).sizeDelta = new Vector2(160, 60);
                // The position is read before the Add below, so the count is this button's index.
                // Buttons stack 70 apart from y 100: the heaven panel's two sit at y 100 and 170.
                button.transform.position = new Vector3(x, 100 + 70 * buildingButtons.Count);
                BuildingButton buildingButton = button.gameObject.AddComponent<BuildingButton>();
                Set(buildingButton, "button", button);
                Set(buildingButton, "tooltip", tooltip);
                Set(buildingButton, "tooltipText", tooltipText);
                Set(buildingButton, "buildingView", building);
                // This label is a legacy UI Text, unlike the TextMeshPro labels used elsewhere.
                Set(buildingButton, "buttonName", Ui(button.name + "Label", button.transform).AddComponent<Text>());
                GameObject overlay = Ui(button.name + "Overlay", button.transform);
                Set(buildingButton, "underConstructionEffect", overlay.AddComponent<Image>());
                // The overlay image is hidden until something switches it on.
                overlay.SetActive(false);
                buildingButtons.Add(buildingButton);
            }
            // The panel's Button array follows the same order as the returned BuildingButtons.
            Set(panel, "buttons", buildingButtons.Select(b => b.GetComponent<Button>()).ToArray());
            // The panel goes into the builder field named by the caller ("heavenPanel" or
            // "hellPanel"). The caller stores the returned array under heavenButtons or
            // hellButtons.
            Set(builder, field, panel);
            return buildingButtons.ToArray();
        }

        private static StructureData Data(string name, StructureTypeEnum type, float constructionTime, float productionTime, int equilibrium, List<ResourcesData> cost, List<ResourcesData> resources, List<QualityData> qualities)
        {
            StructureData data = ScriptableObject.CreateInstance<StructureData>();
            Set(data, "buildingName", name);
            Set(data, "structureType", type);
            Set(data, "constructionTime", constructionTime);
            Set(data, "timeToProduceResources", productionTime);
            // Only the field for the building's own side is set; the other equilibrium keeps its
            // default. For example, Forja (Hell, 3) sets hellEquilibrium to 3.
            Set(data, type == StructureTypeEnum.Heaven ? "heavenEquilibrium" : "hellEquilibrium", equilibrium);
            Set(data, "constructionResources", cost);
            Set(data, "resourcesGiven", resources);
            Set(data, "qualitiesGiven", qualities);
            return data;
        }

        private static StructureView Citadel(string name, StructureTypeEnum type, Vector3 position)
        {
            // The lists are empty rather than null: no cost, nothing produced and no qualities.
            // Construction time is 0 and production time 10.
            StructureData data = Data(name, type, 0, 10, 0, new List<ResourcesData>(), new List<ResourcesData>(), new List<QualityData>());
            // Marks the citadel as not placeable, unlike the building prefabs.
            Set(data, "isPlaceable", false);
            GameObject citadel = Box(name, position, new Vector3(6, 6, 6));
            // Shares the "Building" tag with the prefabs.
            citadel.tag = "Building";
            StructureView view = citadel.AddComponent<StructureView>();
            Set(view, "buildingData", data);
            return view;
        }

        /// <summary>
        /// A building prefab, kept out of the scene: inactive, and only its clones play.
        /// </summary>
        private static StructureView Prefab(StructureData data)
        {
            string name = data.GetBuildingName();
            GameObject building = Box(name, Vector3.zero, new Vector3(4, 4, 4));
            building.tag = "Building";
            // Hierarchy: building > render > preview, model and effect. Only the preview starts
            // active.
            GameObject render = Child(name + "Render", building);
            GameObject preview = Child(name + "Preview", render);
            GameObject model = Child(name + "Model", render);
            GameObject effect = Child(name + "Effect", render);
            model.SetActive(false);
            effect.SetActive(false);
            var deploy = new Material { name = "Deploy" };
            // The green colour is stored under the property "deployColor" of a shared material
            // named "Deploy".
            deploy.SetColor("deployColor", new Color(0, 1, 0));
            preview.AddComponent<Renderer>().sharedMaterial = deploy;
            StructureView view = building.AddComponent<StructureView>();
            Set(view, "buildingData", data);
            Set(view, "buildingWhenPlacing", preview);
            Set(view, "buildingPlaced", model);
            Set(view, "createBuildingEffect", effect);
            worldChangeScript world = building.AddComponent<worldChangeScript>();
            // The side comes from the data, so heaven and hell prefabs differ only by their
            // StructureData.
            world.isHeaven = data.GetBuildingType() == StructureTypeEnum.Heaven;
            world.render = render;
            // Deactivated only after all its components and fields are in place.
            building.SetActive(false);
            return view;
        }

        private static GameObject Box(string name, Vector3 position, Vector3 size)
        {
            var o = new GameObject(name);
            o.transform.position = position;
            // The position is in world space. The size is the collider's full extent, so the box
            // spans half of it on each side of the position.
            o.AddComponent<BoxCollider>().size = size;
            return o;
        }

        private static GameObject Child(string name, GameObject parent)
        {
            var o = new GameObject(name);
            o.transform.SetParent(parent.transform);
            // Zeroed so the child sits exactly at its parent's position.
            o.transform.localPosition = Vector3.zero;
            return o;
        }

        /// <summary>
        /// A tree whose render shows only inside the world sphere.
        /// </summary>
        private static void Tree(string name, Vector3 position)
        {
            worldChangeScript tree = Box(name, position, new Vector3(1, 4, 1)).AddComponent<worldChangeScript>();
            tree.tree = true;
            tree.render = Child(name + "Render", tree.gameObject);
            // The render starts hidden.
            tree.render.SetActive(false);
        }

        /// <summary>
        /// 44100 mono samples at 44100 Hz make a clip one second long, with no sound data.
        /// </summary>
        private static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

        private static PlayableAsset Asset(string name)
        {
            PlayableAsset asset = ScriptableObject.CreateInstance<PlayableAsset>();
            asset.name = name;
            return asset;
        }
    }
}
