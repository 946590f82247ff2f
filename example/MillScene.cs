// The host's part: builds the SAG mill scene in code, as the scene file would, with blank
// placeholders for its art and silent clips for its sounds, and stands in for Unity's UI,
// Inspector and physics engine when they act on it.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the three wired scripts and the behaviours that paths can reach. Make one with Build,
/// because the components array stays null otherwise and Find would fail on it.
/// </summary>
public class MillScene {
    public SAGSliderControl Main;
    public SAGAdvancedSliderControl Advanced;
    public SAGIntroController Intro;
    /// <summary>
    /// Searched by Find for Get, Set and Call. Find takes the first entry whose type name matches,
    /// and each entry here has a type of its own.
    /// </summary>
    Component[] components;

    /// <summary>
    /// Length of one simulated frame in seconds, used by Wait. The host's first frame runs with
    /// zero length instead.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Lets Member reach private and static members as well, so a path can name a script's private
    /// field or an internal one such as a GameObject's components list.
    /// </summary>
    const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// worldPositionStays is false, so the new object keeps a zero local position under its parent,
    /// and a null parent leaves it at the root. An object made inactive keeps its behaviours from
    /// starting and makes Touch refuse it.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true) {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A 3D medium gets a Rigidbody and a Collider. A 2D one gets a Rigidbody2D, a SpriteRenderer
    /// showing the sprite and a Collider2D. Collide looks up the collider of its own mode, so a
    /// medium of the other mode arrives with a null collider.
    /// </summary>
    static GameObject Medium(string name, GameObject parent, Sprite sprite, bool in_3D) {
        GameObject go = Make(name, parent);
        if (in_3D) {
            go.AddComponent<Rigidbody>();
            go.AddComponent<Collider>();
        }
        else {
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<SpriteRenderer>().sprite = sprite;
            go.AddComponent<Collider2D>();
        }
        return go;
    }

    /// <summary>
    /// min and max are set before value so that value is clamped to the final range, e.g. (0.25, 1,
    /// 0.5) ends at 0.5. The handler is added last, so none of these assignments reaches it while
    /// the scene is built.
    /// </summary>
    static Slider NewSlider(GameObject parent, (float min, float max, float value, Action<float> handler) wiring) {
        Slider slider = Make("Slider", parent).AddComponent<Slider>();
        slider.minValue = wiring.min;
        slider.maxValue = wiring.max;
        slider.value = wiring.value;
        slider.onValueChanged.AddListener(wiring.handler);
        return slider;
    }

    /// <summary>
    /// Mono at 8000 samples a second, with no data written: Clip("MillRotation", 3) holds 24000
    /// samples and lasts 3 seconds.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) {
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }

    public static MillScene Build() {
        // Behaviours register in the loop's static list as they are added. Clearing it first keeps
        // a previous scene's behaviours and coroutines from running with this one, and it restarts
        // the clocks at zero.
        PlayerLoop.Reset();
        MillScene scene = new MillScene();
        GameObject control = Make("SAGControl");
        // Both slider scripts live on the one SAGControl object. The four assignments below wire
        // each script to the others before any Start can run, since Start waits for the host's
        // first frame.
        SAGSliderControl m = scene.Main = control.AddComponent<SAGSliderControl>();
        SAGAdvancedSliderControl a = scene.Advanced = control.AddComponent<SAGAdvancedSliderControl>();
        GameObject intro = Make("Intro");
        SAGIntroController i = scene.Intro = intro.AddComponent<SAGIntroController>();
        m.IntroController = i;
        m.AdvancedSliderControl = a;
        a.MainSliderController = m;
        i.SAGSliderController = m;

        // Camera and mill
        GameObject cam = i.MainCamera = Make("Main Camera");
        m.MainCam = cam.AddComponent<Camera>();
        cam.AddComponent<Animation>();
        cam.transform.position = new Vector3(0, 1, -10);
        m.MainCamGO = cam.transform;
        m.MillRotGroup = Make("MillRotGroup");
        AudioSource mill_audio = m.MillRotGroup.AddComponent<AudioSource>();
        mill_audio.clip = Clip("MillRotation", 3);
        mill_audio.loop = true;
        // Registering the clip under "SAGRot" makes the Animation's indexer return a state for
        // that name instead of null.
        m.MillRotGroup.AddComponent<Animation>().AddClip(new AnimationClip(), "SAGRot");

        // Liners
        m.Complete2DLiner = Make("Complete2DLiner", m.MillRotGroup);
        // Starts inactive, so every 3D part made under it is inactive in the hierarchy too.
        // OOB3DGroup, the 3D UI and the advanced panels below also start inactive.
        m.Complete3DLiner = Make("Complete3DLiner", m.MillRotGroup, false);
        m.Liners2D = new Transform[8];
        m.Liners3D = new Transform[8];
        a.Liner3DMR = new MeshRenderer[8];
        a.Liner3DC = new Collider[8];
        // Index n names the same 3D liner in Liners3D, Liner3DMR and Liner3DC, since the renderer
        // and collider sit on that liner's object. Trigger picks a liner by this index, which
        // ranges from 0 to 7.
        for (int n = 0; n < 8; n++) {
            m.Liners2D[n] = Make("Liner2D", m.Complete2DLiner).transform;
            m.Liners3D[n] = Make("Liner3D", m.Complete3DLiner).transform;
            m.Liners2D[n].localScale = m.Liners3D[n].localScale = new Vector3(1, 1, 0.5f);
            a.Liner3DMR[n] = m.Liners3D[n].gameObject.AddComponent<MeshRenderer>();
            a.Liner3DC[n] = m.Liners3D[n].gameObject.AddComponent<Collider>();
        }
        m.Front3DCollider = Make("Front3DCollider", m.Complete3DLiner).transform;
        m.Front3DCollider.localPosition = new Vector3(0, 0, 0.5f);
        m.Rear3DCollider = Make("Rear3DCollider", m.Complete3DLiner).transform;
        m.Rear3DCollider.localPosition = new Vector3(0, 0, -0.5f);

        // Out of bounds
        m.OOB2DGroup = Make("OOB2DGroup");
        // Inactive, so a 3D collision makes Touch throw until something turns this group on.
        m.OOB3DGroup = Make("OOB3DGroup", null, false);
        m.OOB2DTeleportPoint = Make("OOB2DTeleportPoint").transform;
        // The point is a root object, so this local position is also its world position.
        m.OOB2DTeleportPoint.localPosition = new Vector3(0, 1.2f, 0);
        m.OOB3DTeleportPoint = Make("OOB3DTeleportPoint").transform;

        // Media
        m.WhiteDot = new Sprite { name = "WhiteDot" };
        m.WhiteDotDashed = new Sprite { name = "WhiteDotDashed" };
        m.WhiteSquare = new Texture { name = "WhiteSquare" };
        m.WhiteSquareDashed = new Texture { name = "WhiteSquareDashed" };
        m.Large3DMat = new Material { mainTexture = m.WhiteSquare };
        m.Small3DMat = new Material { mainTexture = m.WhiteSquare };
        m.SmallMatPrefab2D = Medium("SmallMat2D", null, m.WhiteDot, false);
        m.LargeMatPrefab2D = Medium("LargeMat2D", null, m.WhiteDot, false);
        m.SmallMatPrefab3D = Medium("SmallMat3D", null, null, true);
        m.LargeMatPrefab3D = Medium("LargeMat3D", null, null, true);
        m.SmallMat2DParent = Make("SmallMat2DParent");
        m.SmallMat3DParent = Make("SmallMat3DParent");
        m.LargeMat2DParent = Make("LargeMat2DParent");
        m.LargeMat3DParent = Make("LargeMat3DParent");
        // Three large 2D media start in the parent at x = 0.5n - 0.5, that is -0.5, 0 and 0.5, all
        // at y 0.5.
        for (int n = 0; n < 3; n++) {
            Medium("LargeMat2D", m.LargeMat2DParent, m.WhiteDot, false).transform.localPosition = new Vector3(0.5f * n - 0.5f, 0.5f, 0);
        }
        m.MaxSmall2DCount = 16;
        m.SmallMatRows = 4;

        // Main UI, with the sliders wired as the scene wires them: minimum, maximum, value, handler
        GameObject ui = i.MainUI = Make("MainUI", null, false);
        m.UI2DGroup = Make("UI2DGroup", ui);
        m.UI3DGroup = Make("UI3DGroup", ui, false);
        m.SceneModeButtonText = Make("SceneModeButton", ui).AddComponent<Text>();
        m.SceneModeButtonText.text = "2D";
        (float, float, float, Action<float>)[] main_sliders = {
            (0, 0, 0, m.AdjustLarge2DMaterialAmount), (0, 0, 0, m.AdjustSmall2DMaterialAmount), (0, 3, 1, m.ChangeMillSpeed),
            (0.25f, 1, 0.5f, m.SetLiner2DHeight), (0.25f, 1, 0.5f, m.SetLiner3DHeight), (0, 3, 1, m.ChangeMillSpeed),
            (0, 0, 0, m.AdjustLarge3DMaterialAmount), (0, 0, 0, m.AdjustSmall3DMaterialAmount), (0, 2, 0, m.AdjustMillDepth) };
        // Sliders 0 to 3 go to the 2D panel and 4 to 8 to the 3D one. The liner heights therefore
        // split between index 3 and index 4, and speed appears once in each panel, at 2 and 5.
        // Material amounts start with the range 0..0, which pins their value at 0. Raising
        // maxValue alone leaves that value at 0 and fires nothing.
        m.SlidersUI = new Slider[9];
        m.SlidersGO = new GameObject[9];
        m.panelInputs = new GameObject[9];
        for (int n = 0; n < 9; n++) {
            GameObject panel = n < 4 ? m.UI2DGroup : m.UI3DGroup;
            m.panelInputs[n] = Make("PanelInput", panel);
            m.SlidersUI[n] = NewSlider(panel, main_sliders[n]);
            m.SlidersGO[n] = m.SlidersUI[n].gameObject;
            // Each slider object starts inactive, beside the PanelInput of the same index.
            m.SlidersGO[n].SetActive(false);
        }

        // Advanced UI: large 0-5, small 6-11 and liner 12-13 in the subpanels, vacuum 14-16
        a.AdvancedUI = Make("AdvancedUI", ui, false);
        // Both display toggles are inactive root objects, so Trigger throws on them until they are
        // turned on.
        a.UpperMeshDisplayToggle = Make("UpperMeshDisplayToggle", null, false);
        a.UpperMeshDisplayToggle.AddComponent<HideMRonTrig>().AdvancedSliderController = a;
        a.LowerMeshDisplayToggle = Make("LowerMeshDisplayToggle", null, false);
        a.LowerMeshDisplayToggle.AddComponent<ShowMRonTrig>().AdvancedSliderController = a;
        a.VacuumUI = Make("VacuumUI", a.AdvancedUI, false);
        a.Vacuum = Make("Vacuum").transform;
        // The vacuum starts with its renderer off.
        a.Vacuum.gameObject.AddComponent<MeshRenderer>().enabled = false;
        a.Small2DPM = new PhysicsMaterial2D();
        a.Large2DPM = new PhysicsMaterial2D();
        a.Liner2DPM = new PhysicsMaterial2D();
        a.Small3DPM = new PhysicMaterial();
        a.Large3DPM = new PhysicMaterial();
        a.Liner3DPM = new PhysicMaterial();
        a.SubpanelButtonsGO = new GameObject[3];
        a.SubpanelButtonsB = new Button[3];
        a.Subpanels = new GameObject[3];
        // Each subpanel button n comes with subpanel n, which starts inactive.
        for (int n = 0; n < 3; n++) {
            a.SubpanelButtonsB[n] = Make("SubpanelButton", a.AdvancedUI).AddComponent<Button>();
            a.SubpanelButtonsB[n].colors = new ColorBlock { normalColor = new Color(1, 1, 1, 1), pressedColor = new Color(1, 1, 0, 1),
                                                            highlightedColor = new Color(0.8f, 0.8f, 0.8f, 1) };
            a.SubpanelButtonsGO[n] = a.SubpanelButtonsB[n].gameObject;
            a.Subpanels[n] = Make("Subpanel", a.AdvancedUI, false);
        }
        (float, float, float, Action<float>)[] advanced_sliders = {
            (0, 1, 0, a.AdjustLargeMatBounce), (0, 30, 0, a.ForwardLargeMatMass), (0, 5, 0, a.ForwardLargeMatLinearDrag),
            (0, 5, 0, a.ForwardLargeMatAngularDrag), (0, 1, 0, a.AdjustLargeMatFriction), (0, 5, 0, a.ForwardLargeMatGravityScale),
            (0, 1, 0, a.AdjustSmallMatBounce), (0, 30, 0, a.ForwardSmallMatMass), (0, 5, 0, a.ForwardSmallMatLinearDrag),
            (0, 5, 0, a.ForwardSmallMatAngularDrag), (0, 1, 0, a.AdjustSmallMatFriction), (0, 5, 0, a.ForwardSmallMatGravityScale),
            (0, 1, 0, a.AdjustLinerBounce), (0, 1, 0, a.AdjustLinerFriction),
            (-10, 10, 0, a.MoveVacuumX), (-10, 10, 0, a.MoveVacuumY), (-10, 10, 0, a.MoveVacuumZ) };
        // Panel by index: 0-5 give n / 6 = 0, 6-11 give 1, and 12 and 13 give 2, so the liner
        // sliders share the third subpanel. Sliders 14-16 go to VacuumUI. SliderValueDisplays[n]
        // is the Text beside slider n.
        a.Sliders = new Slider[17];
        a.SliderValueDisplays = new Text[17];
        for (int n = 0; n < 17; n++) {
            GameObject panel = n < 14 ? a.Subpanels[Math.Min(n / 6, 2)] : a.VacuumUI;
            a.Sliders[n] = NewSlider(panel, advanced_sliders[n]);
            a.SliderValueDisplays[n] = Make("ValueDisplay", panel).AddComponent<Text>();
        }

        // Intro
        intro.AddComponent<AudioSource>().clip = Clip("Fizz", 2);
        i.LightsOnSFX = Clip("LightsOn", 1);
        i.HeavySlide = Clip("HeavySlide", 5);
        i.HeavySlam = Clip("HeavySlam", 1);
        i.BGDetailObjects = new[] { Make("BGDetail"), Make("BGDetail") };
        i.SceneLights = new[] { Make("FizzingLight").AddComponent<Light>(), Make("Light").AddComponent<Light>(),
                                Make("Light").AddComponent<Light>() };

        // Only these nine can open a path, and all of them are registered in the loop as they are
        // added. The teleporter on OOB3DGroup and the two buttons under MainUI sit under inactive
        // objects, so their Start waits until those objects are turned on.
        scene.components = new Component[] { m, a, i, a.UpperMeshDisplayToggle.GetComponent<HideMRonTrig>(),
            a.LowerMeshDisplayToggle.GetComponent<ShowMRonTrig>(), m.OOB2DGroup.AddComponent<OOB2DTeleporter>(),
            m.OOB3DGroup.AddComponent<OOB3DTeleporter>(), Make("LoadSceneButton", ui).AddComponent<LoadSceneOnClick>(),
            Make("QuitButton", ui).AddComponent<QuitOnClick>() };
        return scene;
    }

    // Runs frames for that many seconds
    public static void Wait(float seconds) {
        // The frame count is seconds / FrameTime, rounded: Wait(1) runs 50 frames, and anything
        // under 0.01 seconds runs none.
        for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) {
            PlayerLoop.Frame(FrameTime);
        }
    }

    Component Find(string type) {
        // Matches on the short type name only, e.g. "SAGSliderControl". It throws
        // ArgumentException naming the type when no entry has it.
        return components.FirstOrDefault(c => c.GetType().Name == type) ?? throw new ArgumentException("no component " + type);
    }

    static MemberInfo Member(object at, string name) {
        // Takes the first member of that name of any kind, methods included. When the name matches
        // nothing, it falls back to the type's indexer, named Item, so a step can be a key such as
        // "SAGRot" on an Animation. Only a type without an indexer gives the error.
        return at.GetType().GetMember(name, AnyMember).FirstOrDefault() ?? at.GetType().GetProperty("Item")
            ?? throw new ArgumentException($"no {name} on {at.GetType().Name}");
    }

    // Follows fields, properties and indices from the scene's component of the first name's type
    public object Get(string path) {
        // For example, "SAGSliderControl.MillRotGroup.components.2.SAGRot.speed" reaches the
        // mill's Animation, which is at index 2 after its Transform and AudioSource. It then goes
        // to that Animation's SAGRot state, and then to the state's speed.
        string[] steps = path.Split('.');
        object at = Find(steps[0]);
        for (int k = 1; k < steps.Length; k++) {
            // A destroyed object is refused before it is stepped into, and the error names the
            // path so far. The final value may still be destroyed, which Describe reports.
            if (at is UnityEngine.Object held && held == null) {
                throw new InvalidOperationException(string.Join('.', steps[..k]) + " is destroyed");
            }
            string step = steps[k];
            // Lists and arrays are indexed first, so every step on them must parse as a whole
            // number. A name that is a method falls to the error branch.
            at = at is IList list ? list[int.Parse(step)] : Member(at, step) switch {
                FieldInfo field => field.GetValue(at),
                PropertyInfo { Name: "Item" } indexer => indexer.GetValue(at, new object[] { step }),
                PropertyInfo property => property.GetValue(at),
                _ => throw new ArgumentException(step + " is not a value") };
        }
        return at;
    }

    public string Describe(string path) {
        object value = Get(path);
        // held == null uses the overloaded equality, which is true for a destroyed object, so such
        // an object reads "destroyed" instead of its name. A plain null reads "null".
        return value is UnityEngine.Object held && held == null ? "destroyed" : value?.ToString() ?? "null";
    }

    // As a dragged slider or the Inspector: numbers make a vector where the member is one
    public void Set(string path, string[] values) {
        // The part before the last dot is walked by Get, and the last step names the member to
        // write, e.g. "SAGAdvancedSliderControl.Sliders.14.value".
        int last = path.LastIndexOf('.');
        object at = Get(path[..last]);
        MemberInfo member = Member(at, path[(last + 1)..]);
        Type type = member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType;
        float N(int k) => float.Parse(values[k]);
        // A Vector3 takes the first three numbers and a Vector2 the first two. Any other type
        // converts the first word alone, e.g. "20" to an int. Writing a property runs its setter,
        // so value 3 on Sliders.14 is clamped to -10..10 and calls MoveVacuumX(3) as a drag would.
        object value = type == typeof(Vector3) ? new Vector3(N(0), N(1), N(2))
                     : type == typeof(Vector2) ? (object)new Vector2(N(0), N(1)) : Convert.ChangeType(values[0], type);
        if (member is FieldInfo field) {
            field.SetValue(at, value);
        }
        else {
            ((PropertyInfo)member).SetValue(at, value);
        }
    }

    // A button or EventTrigger: the public method, given its numbers
    public void Call(string target, string[] args) {
        string[] parts = target.Split('.');
        // Only a "Type.Method" target of exactly two parts is looked up, and GetMethod finds
        // public methods only. Anything else is an unknown command.
        MethodInfo method = parts.Length == 2 ? Find(parts[0]).GetType().GetMethod(parts[1]) : null;
        if (method == null) {
            throw new ArgumentException("unknown command " + target);
        }
        // Each word is converted to its parameter's type, in order. An exception inside the method
        // comes back wrapped in TargetInvocationException, which the host loop unwraps before
        // printing.
        method.Invoke(Find(parts[0]), method.GetParameters().Select((p, k) => Convert.ChangeType(args[k], p.ParameterType)).ToArray());
    }

    // The physics engine: a medium hits the out-of-bounds boundary of the 2d or 3d mode
    public void Collide(string mode, GameObject medium) {
        // Any mode other than "2d" goes to the 3D group. The message carries a fresh collision
        // whose only field is the medium's collider of that mode.
        if (mode == "2d") {
            Touch(Main.OOB2DGroup, "OnCollisionEnter2D", new Collision2D { collider = medium.GetComponent<Collider2D>() });
        }
        else {
            Touch(Main.OOB3DGroup, "OnCollisionEnter", new Collision { collider = medium.GetComponent<Collider>() });
        }
    }

    // A 3D liner's collider enters the upper or lower display-toggle zone
    public void Trigger(string zone, int liner) {
        // Any zone other than "upper" means the lower toggle. The liner's Collider itself is the
        // argument, as OnTriggerEnter takes one.
        Touch(zone == "upper" ? Advanced.UpperMeshDisplayToggle : Advanced.LowerMeshDisplayToggle, "OnTriggerEnter", Advanced.Liner3DC[liner]);
    }

    // Inactive objects take no part in physics
    static void Touch(GameObject target, string message, object value) {
        // A target that is inactive, itself or through a parent, throws with its name. SendMessage
        // then reaches only the behaviours on the target object itself, not those on its children.
        if (!target.activeInHierarchy) {
            throw new InvalidOperationException(target.name + " is inactive");
        }
        target.SendMessage(message, value);
    }
}
