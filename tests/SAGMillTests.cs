/*
 * Builds the mill scene afresh for each test, runs one frame, then drives the main and advanced
 * controls through their methods, sliders and scene hooks, and checks the objects, bodies,
 * materials and labels that result. Several checks reach members of the main control by name
 * through scene.Get, and media state is compared as arrays of active flags built by FirstOn. Time
 * moves only through MillScene.Wait, and waits add up, so tests that need the playable mill first
 * wait 12 seconds to get past the intro handover. Time.timeScale and the two events used at the
 * end are static, so handlers are removed right after use.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One test for each thing the mill simulator does, through the example's scene as the program
// starts it, with the branches that it rests on
public class SAGMillTests {
    /// <summary>
    /// xUnit creates a new instance of the class for every test, so each test gets its own scene,
    /// built here before the constructor body runs.
    /// </summary>
    readonly MillScene scene = MillScene.Build();
    readonly SAGSliderControl main;
    readonly SAGAdvancedSliderControl advanced;

    public SAGMillTests() {
        main = scene.Main;
        advanced = scene.Advanced;
        // Every test starts after this single frame; the first test asserts the state it leaves:
        // all media inactive, the slider maxima set and the physics defaults applied.
        PlayerLoop.Frame(0);
    }

    /// <summary>
    /// Reads a member of the main control by its name after the "SAGSliderControl." prefix and
    /// casts it; asking for the wrong type throws InvalidCastException and fails the test.
    /// </summary>
    T Main<T>(string path) => (T)scene.Get("SAGSliderControl." + path);

    /// <summary>
    /// Uses activeSelf, so an object counts as on even if a parent is off.
    /// </summary>
    bool[] Active(string media) => Main<GameObject[]>(media).Select(go => go.activeSelf).ToArray();

    /// <summary>
    /// Expected active pattern: FirstOn(3, 5) gives true, true, true, false, false; FirstOn(0, n)
    /// is all off and FirstOn(n, n) all on.
    /// </summary>
    static bool[] FirstOn(int on, int count) => Enumerable.Range(0, count).Select(k => k < on).ToArray();

    /// <summary>
    /// Compares by the sum of absolute component differences, so (1, 1, 0) against (1, 1, 0.00005)
    /// passes, while any total gap of 1e-4 or more fails with both vectors in the message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) {
        Vector3 d = expected - actual;
        Assert.True(Math.Abs(d.x) + Math.Abs(d.y) + Math.Abs(d.z) < 1e-4, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void Start_creates_the_media_sets_the_slider_maxima_and_applies_the_physics_defaults() {
        // The four pools hold 16 and 64 small and 3 and 9 large media, and none is active yet.
        Assert.Equal(FirstOn(0, 16), Active("SmallMat2DGO"));
        Assert.Equal(FirstOn(0, 64), Active("SmallMat3DGO"));
        Assert.Equal(FirstOn(0, 3), Active("LargeMat2DGO"));
        Assert.Equal(FirstOn(0, 9), Active("LargeMat3DGO"));
        Transform[] small2D = Main<Transform[]>("SmallMat2DTF"), small3D = Main<Transform[]>("SmallMat3DTF");
        // The small 2D grid steps 0.2 left per index, so index 3 sits at 1.6 - 3 × 0.2 = 1.0, and
        // index 4 starts again at x 1.6 one row lower, 0.225 down at y 0.835.
        Near(new Vector3(1.6f, 1.06f, 0), small2D[0].localPosition);
        Near(new Vector3(1.0f, 1.06f, 0), small2D[3].localPosition);
        Near(new Vector3(1.6f, 0.835f, 0), small2D[4].localPosition);
        // Small 3D indices 17 and 49 share x and y and differ only in z, 0.25 against -0.5.
        Near(new Vector3(1.4f, 1.06f, 0.25f), small3D[17].localPosition);
        Near(new Vector3(1.4f, 1.06f, -0.5f), small3D[49].localPosition);
        Near(new Vector3(-0.5f, 0.5f, -0.25f), Main<Transform[]>("LargeMat3DTF")[6].localPosition);
        // Sliders 0, 1, 6 and 7 set the amounts of large 2D, small 2D, large 3D and small 3D
        // media, so their maxima equal the pool sizes 3, 16, 9 and 64.
        Assert.Equal(new[] { 3f, 16f, 9f, 64f }, new[] { 0, 1, 6, 7 }.Select(k => main.SlidersUI[k].maxValue));

        // Each body checked is the last of its pool, so the defaults are shown to reach the end of
        // every pool.
        Assert.Equal(13.55f, Main<Rigidbody2D[]>("LargeMatRB2D")[2].mass);
        Assert.Equal(13.55f, Main<Rigidbody[]>("LargeMatRB3D")[8].mass);
        Assert.Equal(0.05f, Main<Rigidbody[]>("SmallMatRB3D")[63].angularDrag);
        Assert.Equal(1f, Main<Rigidbody2D[]>("SmallMatRB2D")[15].gravityScale);
        Assert.Equal(0.4f, advanced.Small3DPM.staticFriction);
        // The mass label shows two decimals and a unit; label 0 shows ".10" with no leading zero.
        Assert.Equal("13.55 kg", advanced.SliderValueDisplays[1].text);
        Assert.Equal(".10", advanced.SliderValueDisplays[0].text);
        Near(new Vector3(0.02f, -1, -6.25f), advanced.Vacuum.localPosition);
    }

    [Fact]
    public void Intro_flickers_the_light_with_the_fizz_then_hands_over_a_paused_2D_mill() {
        // A two-level clip of 16000 samples, 0.2 for the first half and -0.1 for the second, set
        // on the intro's AudioSource before any time passes.
        AudioClip fizz = MillScene.Clip("Fizz", 2);
        fizz.SetData(Enumerable.Range(0, 16000).Select(k => k < 8000 ? 0.2f : -0.1f).ToArray(), 0);
        scene.Intro.GetComponent<AudioSource>().clip = fizz;
        Light[] lights = scene.Intro.SceneLights;
        GameObject[] details = scene.Intro.BGDetailObjects;
        // Waits add up, so the three light checks fall at 0.6, 1.6 and 5 seconds of scene time.
        MillScene.Wait(0.6f);
        Assert.Equal(1f, lights[0].intensity, 4);
        MillScene.Wait(1);
        Assert.Equal(0.5f, lights[0].intensity, 4);
        MillScene.Wait(3.4f);
        Assert.All(lights, light => Assert.Equal(1f, light.intensity));
        // At 5 seconds the mill and camera animations run and the BGDetailObjects still exist.
        Assert.True(main.MillRotGroup.GetComponent<Animation>().isPlaying);
        Assert.True(main.MainCamGO.GetComponent<Animation>().isPlaying);
        Assert.False(details[0] == null);

        // After 12 seconds in all the intro has handed over: details and the intro are destroyed,
        // the camera animation has stopped and the 2D mill sits paused with 12 small and 1 large
        // medium active.
        MillScene.Wait(7);
        // Unity's overloaded == treats a destroyed object as null, which is how these checks see
        // the destruction.
        Assert.True(details[0] == null && details[1] == null);
        Assert.False(main.MainCamGO.GetComponent<Animation>().isPlaying);
        Assert.True(main.UI2DGroup.activeInHierarchy);
        Assert.Equal(0, Time.timeScale);
        Assert.True(main.MainCam.orthographic);
        Assert.Equal(FirstOn(12, 16), Active("SmallMat2DGO"));
        Assert.Equal(FirstOn(1, 3), Active("LargeMat2DGO"));
        Assert.All(main.Liners2D, liner => Near(new Vector3(1, 1, 1), liner.localScale));
        Assert.True(scene.Intro == null);
    }

    [Fact]
    public void StartGame_and_PauseGame_set_the_time_scale_and_the_mill_audio() {
        AudioSource mill_audio = main.MillRotGroup.GetComponent<AudioSource>();
        // Twelve seconds clear the intro, which leaves the time scale at 0; StartGame then sets it
        // to 1 and starts the mill audio.
        MillScene.Wait(12);
        main.StartGame();
        MillScene.Wait(5);
        Assert.Equal(1, Time.timeScale);
        Assert.True(mill_audio.isPlaying);
        main.PauseGame();
        Assert.Equal(0, Time.timeScale);
        Assert.False(mill_audio.isPlaying);
    }

    [Fact]
    public void Amount_sliders_activate_the_next_media_and_put_the_removed_ones_back_in_place() {
        // Slider 1 at 5 turns on small 2D media 0 to 4, and slider 0 at 2 turns on large media 0
        // and 1.
        main.SlidersUI[1].value = 5;
        main.SlidersUI[0].value = 2;
        Assert.Equal(FirstOn(5, 16), Active("SmallMat2DGO"));
        Assert.Equal(FirstOn(2, 3), Active("LargeMat2DGO"));
        Transform[] small2D = Main<Transform[]>("SmallMat2DTF");
        // Medium 3 is moved off its place so that lowering the slider from 5 to 3, which turns off
        // media 3 and 4, can be seen to put it back at its start position (1.0, 1.06, 0).
        small2D[3].localPosition = new Vector3(9, 9, 0);
        main.SlidersUI[1].value = 3;
        Assert.Equal(FirstOn(3, 16), Active("SmallMat2DGO"));
        Near(new Vector3(1.0f, 1.06f, 0), small2D[3].localPosition);

        main.SwitchGameMode();
        main.SlidersUI[7].value = 20;
        main.SlidersUI[6].value = 5;
        Assert.Equal(FirstOn(20, 64), Active("SmallMat3DGO"));
        Assert.Equal(FirstOn(5, 9), Active("LargeMat3DGO"));
        Transform small3D = Main<Transform[]>("SmallMat3DTF")[18], large3D = Main<Transform[]>("LargeMat3DTF")[4];
        // Index 18 lies in the range 17 to 19 that goes off when slider 7 falls from 20 to 17, and
        // index 4 in the range 3 to 4 when slider 6 falls from 5 to 3; both return to their start
        // positions.
        small3D.localPosition = large3D.localPosition = new Vector3(9, 9, 9);
        main.SlidersUI[7].value = 17;
        main.SlidersUI[6].value = 3;
        Assert.Equal(FirstOn(17, 64), Active("SmallMat3DGO"));
        Near(new Vector3(1.2f, 1.06f, 0.25f), small3D.localPosition);
        Near(new Vector3(0, 0.5f, 0.25f), large3D.localPosition);
    }

    [Fact]
    public void Mill_sliders_set_the_speed_liner_heights_and_depth() {
        Animation mill = main.MillRotGroup.GetComponent<Animation>();
        // Sliders 2 and 5 both write the speed of the SAGRot clip, and the later write wins: 2.5,
        // then 0.5.
        main.SlidersUI[2].value = 2.5f;
        Assert.Equal(2.5f, mill["SAGRot"].speed);
        main.SlidersUI[5].value = 0.5f;
        Assert.Equal(0.5f, mill["SAGRot"].speed);
        // Slider 3 sets the z scale of the 2D liners and slider 4 that of the 3D liners, leaving x
        // and y at 1.
        main.SlidersUI[3].value = 0.75f;
        main.SlidersUI[4].value = 0.3f;
        Assert.All(main.Liners2D, liner => Near(new Vector3(1, 1, 0.75f), liner.localScale));
        Assert.All(main.Liners3D, liner => Near(new Vector3(1, 1, 0.3f), liner.localScale));
        // Slider 8 sets the mill depth: at 1 the complete 3D liner is 2 on y, the colliders sit at
        // z ±0.75 and the teleport point at z 0.25; at 2 the out-of-bounds test finds that point
        // at z 0.5.
        main.SlidersUI[8].value = 1;
        Near(new Vector3(1, 2, 1), main.Complete3DLiner.transform.localScale);
        Near(new Vector3(0, 0, 0.75f), main.Front3DCollider.localPosition);
        Near(new Vector3(0, 0, -0.75f), main.Rear3DCollider.localPosition);
        Near(new Vector3(0, 0, 0.25f), main.OOB3DTeleportPoint.localPosition);
    }

    [Fact]
    public void SwitchGameMode_carries_the_media_over_while_running_and_caps_them_on_the_way_back() {
        // StartGame runs the mill, so this switch happens at time scale 1, the case where media
        // state is carried across.
        MillScene.Wait(12);
        main.StartGame();
        Transform small2D = Main<Transform[]>("SmallMat2DTF")[0], small3D = Main<Transform[]>("SmallMat3DTF")[0];
        Rigidbody2D body2D = Main<Rigidbody2D[]>("SmallMatRB2D")[0];
        Rigidbody body3D = Main<Rigidbody[]>("SmallMatRB3D")[0];
        // Position, z rotation and both velocities of small medium 0 are set so each can be traced
        // into its 3D counterpart.
        small2D.localPosition = new Vector3(0.3f, 0.4f, 0);
        small2D.eulerAngles = new Vector3(0, 0, 30);
        body2D.velocity = new Vector2(1, 2);
        body2D.angularVelocity = 45;
        main.SwitchGameMode();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("3D", main.SceneModeButtonText.text);
        Assert.True(main.UI3DGroup.activeSelf && main.OOB3DGroup.activeSelf && main.Complete3DLiner.activeSelf);
        Assert.False(main.UI2DGroup.activeSelf || main.OOB2DGroup.activeSelf || main.Complete2DLiner.activeSelf);
        Assert.Equal(FirstOn(0, 16), Active("SmallMat2DGO"));
        Assert.Equal(FirstOn(12, 64), Active("SmallMat3DGO"));
        Assert.Equal(FirstOn(1, 9), Active("LargeMat3DGO"));
        // 2D values map to 3D with z at 0: velocity (1, 2) becomes (1, 2, 0) and angular velocity
        // 45 becomes (0, 0, 45), while the 2D body is left still.
        Near(new Vector3(0.3f, 0.4f, 0), small3D.localPosition);
        Assert.Equal(30, small3D.eulerAngles.z, 3);
        Near(new Vector3(1, 2, 0), body3D.velocity);
        Near(new Vector3(0, 0, 45), body3D.angularVelocity);
        Near(new Vector3(0, 0, 0), body2D.velocity);
        // Slider 7 takes the carried count 12, and the 3D liner height slider takes the 2D one's
        // value.
        Assert.Equal(12, main.SlidersUI[7].value);
        Assert.Equal(main.SlidersUI[3].value, main.SlidersUI[4].value);

        // 30 small 3D media exceed the 16 the 2D pool holds, so on the way back the count is
        // capped at 16, all 2D media turn on and slider 1 shows 16; velocity (3, 4, 0) returns as
        // (3, 4).
        main.SlidersUI[7].value = 30;
        body3D.velocity = new Vector3(3, 4, 0);
        main.SwitchGameMode();
        Assert.Equal("2D", main.SceneModeButtonText.text);
        Assert.Equal(16, Main<int>("SmallMatCount"));
        Assert.Equal(FirstOn(0, 64), Active("SmallMat3DGO"));
        Assert.Equal(FirstOn(16, 16), Active("SmallMat2DGO"));
        Assert.Equal(16, main.SlidersUI[1].value);
        Near(new Vector3(3, 4, 0), body2D.velocity);
    }

    [Fact]
    public void SwitchGameMode_a_second_time_while_paused_only_swaps_the_media() {
        // Without StartGame the mill stays paused after the intro, so the time scale is 0 at each
        // switch.
        MillScene.Wait(12);
        Transform small2D = Main<Transform[]>("SmallMat2DTF")[0], small3D = Main<Transform[]>("SmallMat3DTF")[0];
        main.SwitchGameMode();
        Assert.Equal(0, Time.timeScale);
        Near(small2D.localPosition, small3D.localPosition);
        // The 3D medium is moved before switching back, yet the 2D one returns to its start place
        // (1.6, 1.06, 0) rather than taking the moved position.
        small3D.localPosition = new Vector3(0.7f, 0.8f, 0);
        main.SwitchGameMode();
        Assert.Equal(FirstOn(12, 16), Active("SmallMat2DGO"));
        Near(new Vector3(1.6f, 1.06f, 0), small2D.localPosition);
    }

    [Fact]
    public void SwitchCamera_moves_to_the_angled_perspective_preset_and_back_to_the_front() {
        MillScene.Wait(12);
        // Camera 2 is a perspective view at a fixed preset position and angles; camera 1 returns
        // to the orthographic front at (0, 1, -10).
        main.SwitchCamera(2);
        Assert.False(main.MainCam.orthographic);
        Near(new Vector3(-3.94f, 2.56f, -1.11f), main.MainCamGO.position);
        Near(new Vector3(23.78f, 135.96f, 0), main.MainCamGO.eulerAngles);
        main.SwitchCamera(1);
        Assert.True(main.MainCam.orthographic);
        Near(new Vector3(0, 1, -10), main.MainCamGO.position);
    }

    [Fact]
    public void Main_panel_input_shows_the_slider_while_the_mouse_is_over() {
        main.SetActiveInput(3);
        Assert.False(main.panelInputs[3].activeSelf);
        Assert.True(main.SlidersGO[3].activeSelf);
        // Calling the clear twice checks that a second clear leaves the cleared state in place
        // instead of toggling it back.
        main.ClearActiveInput();
        main.ClearActiveInput();
        Assert.True(main.panelInputs[3].activeSelf);
        Assert.False(main.SlidersGO[3].activeSelf);
    }

    [Fact]
    public void Rotation_guide_lines_switch_the_textures_and_sprites() {
        // The first call swaps in the dashed texture on both 3D materials and the dashed sprite on
        // every 2D renderer; Assert.Same checks these are the very same asset objects.
        main.ToggleRotationGuideLines();
        Assert.Same(main.WhiteSquareDashed, main.Large3DMat.mainTexture);
        Assert.Same(main.WhiteSquareDashed, main.Small3DMat.mainTexture);
        Assert.All(Main<SpriteRenderer[]>("SmallMat2DSR").Concat(Main<SpriteRenderer[]>("LargeMat2DSR")),
                   renderer => Assert.Same(main.WhiteDotDashed, renderer.sprite));
        main.ToggleRotationGuideLines();
        Assert.Same(main.WhiteSquare, main.Small3DMat.mainTexture);
        Assert.Same(main.WhiteDot, Main<SpriteRenderer[]>("LargeMat2DSR")[2].sprite);
    }

    [Fact]
    public void Advanced_sliders_set_the_physics_and_labels_and_reset_to_the_defaults() {
        // Sliders 0 to 5 set large media bounciness, mass, drag, angular drag, friction and
        // gravity scale, 6 to 11 the same for small media, and 12 and 13 liner bounciness and
        // friction; the 14 values all differ, so a slider wired to the wrong property fails an
        // assert.
        float[] values = { 0.5f, 2, 1, 0.7f, 0.3f, 3, 0.6f, 4, 1.5f, 0.8f, 0.9f, 2.5f, 0.35f, 0.45f };
        for (int k = 0; k < values.Length; k++) {
            advanced.Sliders[k].value = values[k];
        }
        Rigidbody2D large2D = Main<Rigidbody2D[]>("LargeMatRB2D")[2], small2D = Main<Rigidbody2D[]>("SmallMatRB2D")[15];
        Rigidbody large3D = Main<Rigidbody[]>("LargeMatRB3D")[8], small3D = Main<Rigidbody[]>("SmallMatRB3D")[63];
        // Each 2D and 3D material pair gets the same value, and on 3D materials friction goes to
        // both static and dynamic friction.
        Assert.Equal(new[] { 0.5f, 0.5f, 0.3f, 0.3f, 0.3f }, new[] { advanced.Large2DPM.bounciness, advanced.Large3DPM.bounciness,
                                                              advanced.Large2DPM.friction, advanced.Large3DPM.staticFriction, advanced.Large3DPM.dynamicFriction });
        Assert.Equal(new[] { 0.6f, 0.6f, 0.9f, 0.9f, 0.9f }, new[] { advanced.Small2DPM.bounciness, advanced.Small3DPM.bounciness,
                                                              advanced.Small2DPM.friction, advanced.Small3DPM.staticFriction, advanced.Small3DPM.dynamicFriction });
        Assert.Equal(new[] { 0.35f, 0.35f, 0.45f, 0.45f, 0.45f }, new[] { advanced.Liner2DPM.bounciness, advanced.Liner3DPM.bounciness,
                                                                  advanced.Liner2DPM.friction, advanced.Liner3DPM.staticFriction, advanced.Liner3DPM.dynamicFriction });
        Assert.Equal(new[] { 2f, 1, 0.7f, 3 }, new[] { large2D.mass, large2D.drag, large2D.angularDrag, large2D.gravityScale });
        Assert.Equal(new[] { 2f, 1, 0.7f }, new[] { large3D.mass, large3D.drag, large3D.angularDrag });
        Assert.Equal(new[] { 4f, 1.5f, 0.8f, 2.5f }, new[] { small2D.mass, small2D.drag, small2D.angularDrag, small2D.gravityScale });
        Assert.Equal(new[] { 4f, 1.5f, 0.8f }, new[] { small3D.mass, small3D.drag, small3D.angularDrag });
        // Mass labels show two decimals with " kg"; the other labels show two decimals alone, as
        // "2.50".
        Assert.Equal("4.00 kg", advanced.SliderValueDisplays[7].text);
        Assert.Equal("2.50", advanced.SliderValueDisplays[11].text);

        // SetPhysicsDefaults puts bodies, materials and labels back to their defaults, among them
        // liner bounciness 0.2 and small drag 0.05.
        advanced.SetPhysicsDefaults();
        Assert.Equal(13.55f, large3D.mass);
        Assert.Equal(0.05f, small2D.drag);
        Assert.Equal(0.2f, advanced.Liner3DPM.bounciness);
        Assert.Equal("13.55 kg", advanced.SliderValueDisplays[1].text);
    }

    [Fact]
    public void ToggleAdvancedUI_shows_and_hides_the_panel() {
        advanced.ToggleAdvancedUI();
        Assert.True(advanced.AdvancedUI.activeSelf);
        advanced.ToggleAdvancedUI();
        Assert.False(advanced.AdvancedUI.activeSelf);
    }

    [Fact]
    public void Vacuum_shows_moves_and_returns_to_its_defaults() {
        MeshRenderer vacuum = advanced.Vacuum.GetComponent<MeshRenderer>();
        // The toggle shows both the vacuum mesh and its controls; sliders 14, 15 and 16 then set
        // its x, y and z.
        advanced.ToggleVacuumControls();
        Assert.True(vacuum.enabled && advanced.VacuumUI.activeSelf);
        advanced.Sliders[14].value = 1;
        advanced.Sliders[15].value = 2;
        advanced.Sliders[16].value = 3;
        Near(new Vector3(1, 2, 3), advanced.Vacuum.localPosition);
        Assert.Equal("3.00", advanced.SliderValueDisplays[16].text);
        // SetPhysicsDefaults also returns the vacuum to the default position checked in the first
        // test.
        advanced.SetPhysicsDefaults();
        Near(new Vector3(0.02f, -1, -6.25f), advanced.Vacuum.localPosition);
        advanced.ToggleVacuumControls();
        Assert.False(vacuum.enabled || advanced.VacuumUI.activeSelf);
    }

    [Fact]
    public void Advanced_subpanel_under_the_mouse_is_selected_and_the_previous_one_cleared() {
        Color white = new Color(1, 1, 1, 1), yellow = new Color(1, 1, 0, 1), light_gray = new Color(0.8f, 0.8f, 0.8f, 1);
        Assert.Equal(yellow, advanced.SubpanelButtonsB[0].colors.normalColor);
        Assert.True(advanced.Subpanels[0].activeSelf);
        // Selecting 2 twice checks a repeated selection keeps it selected; button 0 falls back to
        // white with a light gray highlight and button 2 turns yellow in both states.
        advanced.SetActiveInput(2);
        advanced.SetActiveInput(2);
        Assert.Equal((white, light_gray), (advanced.SubpanelButtonsB[0].colors.normalColor, advanced.SubpanelButtonsB[0].colors.highlightedColor));
        Assert.Equal((yellow, yellow), (advanced.SubpanelButtonsB[2].colors.normalColor, advanced.SubpanelButtonsB[2].colors.highlightedColor));
        Assert.False(advanced.Subpanels[0].activeSelf);
        Assert.True(advanced.Subpanels[2].activeSelf);
    }

    [Fact]
    public void Liner_hiding_works_only_in_3D_with_camera_2() {
        MillScene.Wait(12);
        // In 2D this call turns the liner hiding on, yet the toggles stay hidden, and they stay
        // hidden in 3D while camera 1 is in use.
        advanced.ToggleLinerTriggerObjects();
        Assert.False(advanced.UpperMeshDisplayToggle.activeSelf);
        main.SwitchGameMode();
        Assert.False(advanced.UpperMeshDisplayToggle.activeSelf);
        main.SwitchCamera(2);
        Assert.True(advanced.UpperMeshDisplayToggle.activeSelf && advanced.LowerMeshDisplayToggle.activeSelf);
        // Upper triggers 3 and 5 hide the renderers of 3D liners 3 and 5 out of 8; the lower
        // trigger for 3 shows liner 3 again.
        scene.Trigger("upper", 3);
        scene.Trigger("upper", 5);
        Assert.Equal(new[] { true, true, true, false, true, false, true, true }, advanced.Liner3DMR.Select(mr => mr.enabled));
        scene.Trigger("lower", 3);
        Assert.True(advanced.Liner3DMR[3].enabled);
        // Going back to camera 1 hides the toggles and shows every liner.
        main.SwitchCamera(1);
        Assert.False(advanced.UpperMeshDisplayToggle.activeSelf || advanced.LowerMeshDisplayToggle.activeSelf);
        Assert.All(advanced.Liner3DMR, mr => Assert.True(mr.enabled));
        main.SwitchCamera(2);
        // The hiding turned on at the start is still on, so this second call turns it off and the
        // toggle disappears.
        advanced.ToggleLinerTriggerObjects();
        Assert.False(advanced.UpperMeshDisplayToggle.activeSelf);
    }

    [Fact]
    public void Out_of_bounds_media_are_stopped_and_put_back_at_the_teleport_point() {
        MillScene.Wait(12);
        GameObject small2D = Main<GameObject[]>("SmallMat2DGO")[0];
        // Medium 0 is moved and set spinning so the collision can be seen to zero both velocities
        // and place it at the 2D teleport point (0, 1.2, 0).
        small2D.transform.localPosition = new Vector3(5, 5, 0);
        small2D.GetComponent<Rigidbody2D>().velocity = new Vector2(1, 1);
        small2D.GetComponent<Rigidbody2D>().angularVelocity = 5;
        scene.Collide("2d", small2D);
        Near(new Vector3(0, 1.2f, 0), small2D.transform.localPosition);
        Near(new Vector3(0, 0, 0), small2D.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(0, small2D.GetComponent<Rigidbody2D>().angularVelocity);

        main.SwitchGameMode();
        main.SlidersUI[8].value = 2;
        GameObject small3D = Main<GameObject[]>("SmallMat3DGO")[0];
        small3D.GetComponent<Rigidbody>().velocity = new Vector3(1, 1, 1);
        scene.Collide("3d", small3D);
        Near(new Vector3(0, 0, 0.5f), small3D.transform.localPosition);
        Near(new Vector3(0, 0, 0), small3D.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void LoadSceneOnClick_asks_the_host_for_the_build_index() {
        int loaded = -1;
        Action<int> record = index => loaded = index;
        // The handler is removed before asserting, so it is not left on the static event for later
        // tests.
        SceneManager.loadRequested += record;
        ((LoadSceneOnClick)scene.Get("LoadSceneOnClick")).LoadByIndex(2);
        SceneManager.loadRequested -= record;
        Assert.Equal(2, loaded);
    }

    [Fact]
    public void QuitOnClick_quits() {
        bool quit = false;
        Action record = () => quit = true;
        // Same pattern with the static quitting event.
        Application.quitting += record;
        ((QuitOnClick)scene.Get("QuitOnClick")).Quit();
        Application.quitting -= record;
        Assert.True(quit);
    }
}
