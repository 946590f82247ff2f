/*
 * Drives an advanced settings panel: each slider callback writes its value either straight into
 * shared 2D and 3D physics materials or through MainSliderController, then shows it in the text
 * display at a fixed index. Slider indices 0–13 hold physics values and 14–16 hold the vacuum's
 * local x, y and z, which are cached so each axis slider can rebuild the whole position. Subpanel
 * buttons stay yellow while their panel is open. The liner toggles show or hide trigger objects
 * that switch individual liner mesh renderers off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SAGAdvancedSliderControl : MonoBehaviour
{
    public SAGSliderControl MainSliderController;
    public GameObject AdvancedUI;
    /// <summary>
    /// Starts false and is flipped by ToggleAdvancedUI, so the flag and AdvancedUI agree only if
    /// the panel starts inactive.
    /// </summary>
    bool advanced_UI_on;
    public GameObject UpperMeshDisplayToggle;
    public GameObject LowerMeshDisplayToggle;
    /// <summary>
    /// Parallel to Liner3DC: the renderer at index i belongs to the collider at index i, and the
    /// loops below read indices 0 through 7.
    /// </summary>
    public MeshRenderer[] Liner3DMR;
    public Collider[] Liner3DC;
    /// <summary>
    /// True while liner-hiding mode is on; TemporarilyStopMeshDisplayToggling and
    /// ReenableMeshDisplayToggling act only in that case.
    /// </summary>
    bool hide_liners = false;

    [Header("Vacuum Slider Control")]
    public GameObject VacuumUI;
    bool vacuum_UI_on;
    public Transform Vacuum;
    MeshRenderer VacuumMR;
    /// <summary>
    /// Cached vacuum position components, so a single-axis slider can rebuild the full Vector3
    /// without reading the transform.
    /// </summary>
    float vX, vY, vZ;

    [Header("All Other Slider Controls")]
    public GameObject[] SubpanelButtonsGO;
    ColorBlock ActiveColorBlock;
    /// <summary>
    /// Taken from the first subpanel button's ColorBlock in Start; yellow is its pressed colour,
    /// reused as the normal and highlight colour of the active button.
    /// </summary>
    Color white, yellow, light_gray;
    public Button[] SubpanelButtonsB;
    public GameObject[] Subpanels;
    GameObject ActiveSubpanel, ActiveSubpanelButtonGO;
    Button ActiveSubpanelButtonB;
    /// <summary>
    /// Tracks whether a subpanel is shown; active_input indexes the parallel arrays
    /// SubpanelButtonsGO, Subpanels and SubpanelButtonsB.
    /// </summary>
    bool input_active;
    int active_input;

    public PhysicsMaterial2D Small2DPM;
    public PhysicMaterial Small3DPM;

    public PhysicsMaterial2D Large2DPM;
    public PhysicMaterial Large3DPM;

    public PhysicsMaterial2D Liner2DPM;
    public PhysicMaterial Liner3DPM;

    public Slider[] Sliders;
    public Text[] SliderValueDisplays;

    // Start is called before the first frame update
    void Start()
    {
        // Runs first because it caches VacuumMR, which ToggleVacuumControls needs; the colours are
        // read before SetActiveInput(0), which paints the first button yellow.
        SetVacuumDefaults();
        ColorBlock _block = SubpanelButtonsB[0].colors;
        white = _block.normalColor;
        yellow = _block.pressedColor;
        light_gray = _block.highlightedColor;
        SetActiveInput(0);
    }

    void SetVacuumDefaults()
    {
        vX = 0.02f;
        vY = -1;
        vZ = -6.25f;
        VacuumMR = Vacuum.gameObject.GetComponent<MeshRenderer>();
        // Slider indices 14–16 are the vacuum's x, y and z, matching the label indices used by
        // MoveVacuumX, MoveVacuumY and MoveVacuumZ.
        Sliders[14].value = vX;
        Sliders[15].value = vY;
        Sliders[16].value = vZ;
    }

    public void SetPhysicsDefaults()
    {
        // Indices 0–5 are the large material's bounce, mass, linear drag, angular drag, friction
        // and gravity scale, 6–11 the same for the small material, 12–13 liner bounce and
        // friction. Assigning Slider.value raises onValueChanged only when the value actually
        // changes.
        Sliders[0].value = 0.1f; Sliders[1].value = 13.55f; Sliders[2].value = 0.1f; Sliders[3].value = 0.25f; Sliders[4].value = 0.6f;
        Sliders[5].value = 2f; Sliders[6].value = 0.2f; Sliders[7].value = 0.1f; Sliders[8].value = 0.05f; Sliders[9].value = 0.05f;
        Sliders[10].value = 0.4f; Sliders[11].value = 1f; Sliders[12].value = 0.2f; Sliders[13].value = 0.4f;
        SetVacuumDefaults();
    }
    
    public void ToggleAdvancedUI()
    {
        advanced_UI_on = !advanced_UI_on;
        AdvancedUI.SetActive(advanced_UI_on);
    }

    public void AdjustLargeMatBounce(float new_val)
    {
        // The 2D and 3D materials get the same value so both simulations behave alike.
        Large2DPM.bounciness = new_val;
        Large3DPM.bounciness = new_val;
        UpdateLabel(0, new_val, string.Empty);
    }

    public void AdjustSmallMatBounce(float new_val)
    {
        Small2DPM.bounciness = new_val;
        Small3DPM.bounciness = new_val;
        UpdateLabel(6, new_val, string.Empty);
    }

    public void ForwardLargeMatMass(float new_val)
    {
        // Mass, drag and gravity scale go through the main controller; this class only updates the
        // label.
        MainSliderController.AdjustLargeMat_Mass(new_val);
        UpdateLabel(1, new_val, " kg");
    }

    public void ForwardSmallMatMass(float new_val)
    {
        MainSliderController.AdjustSmallMat_Mass(new_val);
        UpdateLabel(7, new_val, " kg");
    }

    public void ForwardLargeMatLinearDrag(float new_val)
    {
        MainSliderController.AdjustLargeMat_LinearDrag(new_val);
        UpdateLabel(2, new_val, string.Empty);
    }

    public void ForwardSmallMatLinearDrag(float new_val)
    {
        MainSliderController.AdjustSmallMat_LinearDrag(new_val);
        UpdateLabel(8, new_val, string.Empty);
    }

    public void ForwardLargeMatAngularDrag(float new_val)
    {
        MainSliderController.AdjustLargeMat_AngularDrag(new_val);
        UpdateLabel(3, new_val, string.Empty);
    }

    public void ForwardSmallMatAngularDrag(float new_val)
    {
        MainSliderController.AdjustSmallMat_AngularDrag(new_val);
        UpdateLabel(9, new_val, string.Empty);
    }

    public void ForwardLargeMatGravityScale(float new_val)
    {
        MainSliderController.AdjustLargeMat_GravityScale(new_val);
        UpdateLabel(5, new_val, string.Empty);
    }

    public void ForwardSmallMatGravityScale(float new_val)
    {
        MainSliderController.AdjustSmallMat_GravityScale(new_val);
        UpdateLabel(11, new_val, string.Empty);
    }



    public void AdjustLargeMatFriction(float new_val)
    {
        Large2DPM.friction = new_val;
        // PhysicMaterial splits friction into static and dynamic, so both take the one slider
        // value to match the single 2D friction.
        Large3DPM.staticFriction = new_val;
        Large3DPM.dynamicFriction = new_val;
        UpdateLabel(4, new_val, string.Empty);
    }

    public void AdjustSmallMatFriction(float new_val)
    {
        Small2DPM.friction = new_val;
        Small3DPM.staticFriction = new_val;
        Small3DPM.dynamicFriction = new_val;
        UpdateLabel(10, new_val, string.Empty);
    }

    public void AdjustLinerBounce(float new_val)
    {
        Liner2DPM.bounciness = new_val;
        Liner3DPM.bounciness = new_val;
        UpdateLabel(12, new_val, string.Empty);
    }

    public void AdjustLinerFriction(float new_val)
    {
        Liner2DPM.friction = new_val;
        Liner3DPM.staticFriction = new_val;
        Liner3DPM.dynamicFriction = new_val;
        UpdateLabel(13, new_val, string.Empty);
    }

    public void ToggleVacuumControls()
    {
        vacuum_UI_on = !vacuum_UI_on;
        // The vacuum mesh is shown only while its controls are open; both start hidden because the
        // flag starts false.
        VacuumMR.enabled = vacuum_UI_on;
        VacuumUI.SetActive(vacuum_UI_on);
    }

    public void MoveVacuumX(float new_val)
    {
        // Cache first, then rebuild the position from all three cached axes.
        vX = new_val;
        UpdateVacuumPosition();
        UpdateLabel(14, new_val, string.Empty);
    }

    public void MoveVacuumY(float new_val)
    {
        vY = new_val;
        UpdateVacuumPosition();
        UpdateLabel(15, new_val, string.Empty);
    }

    public void MoveVacuumZ(float new_val)
    {
        vZ = new_val;
        UpdateVacuumPosition();
        UpdateLabel(16, new_val, string.Empty);
    }

    void UpdateVacuumPosition()
    {
        Vacuum.localPosition = new Vector3(vX, vY, vZ);
    }

    public void UpdateLabel(int index, float new_value, string extra)
    {
        // "#.00" drops a zero integer part: 0.25 shows as ".25", 13.55 as "13.55", 0 as ".00"; the
        // decimal separator follows the current culture.
        string label_text = new_value.ToString("#.00");
        SliderValueDisplays[index].text = label_text + extra;
    }
    
    public void SetActiveInput(int mousedOverIndex)
    {
        // Moving to a different index first restores the previous button and hides its panel;
        // re-entering the active index skips that and only repaints.
        if (input_active && mousedOverIndex != active_input)
        {
            ClearActiveInput();
        }
        active_input = mousedOverIndex;
        ActiveSubpanelButtonGO = SubpanelButtonsGO[mousedOverIndex];
        ActiveSubpanel = Subpanels[mousedOverIndex];
        ActiveSubpanelButtonB = SubpanelButtonsB[mousedOverIndex];
        SetButtonNormalColor(yellow, yellow);
        ToggleSubPanels(true);
    }

    public void ClearActiveInput()
    {
        SetButtonNormalColor(white, light_gray);
        // Disabling and re-enabling the Button clears its current transition state, so the
        // restored colours show at once.
        ActiveSubpanelButtonB.enabled = false;
        ActiveSubpanelButtonB.enabled = true;
        ToggleSubPanels(false);
    }

    void SetButtonNormalColor(Color new_normal, Color new_highlight)
    {
        // ColorBlock is a struct, so it is copied, edited and written back; editing Button.colors
        // in place would not compile.
        ActiveColorBlock = ActiveSubpanelButtonB.colors;
        ActiveColorBlock.normalColor = new_normal;
        ActiveColorBlock.highlightedColor = new_highlight;
        ActiveSubpanelButtonB.colors = ActiveColorBlock;
    }

    void ToggleSubPanels(bool on)
    {
        input_active = on;
        ActiveSubpanel.SetActive(on);
    }

    public void ToggleSingleLinerMR(bool on, Collider C)
    {
        // Sets only the renderer whose collider matches C; a collider absent from indices 0–7
        // changes nothing.
        for (int iC = 7; iC >= 0; iC--)
        {
            if(Liner3DC[iC] == C)
            {
                Liner3DMR[iC].enabled = on;
            }
        }
    }
    
    public void ToggleLinerTriggerObjects()
    {
        hide_liners = !hide_liners;

        // Turning the mode off always hides the triggers and restores every liner; turning it on
        // shows them only if CheckLinerToggleConditions returns true, otherwise the flag is set
        // but the triggers wait for ReenableMeshDisplayToggling.
        if (!hide_liners)
        {
            ToggleMeshDisplayObjects(false);
        }
        else
        {
            if (MainSliderController.CheckLinerToggleConditions())
            {
                ToggleMeshDisplayObjects(true);
            }
        }
    }

    public void TemporarilyStopMeshDisplayToggling()
    {
            // Hides the triggers and restores the liners but keeps hide_liners, so
            // ReenableMeshDisplayToggling can bring the triggers back.
            if (hide_liners)
            {
                ToggleMeshDisplayObjects(false);
            }
    }

    public void ReenableMeshDisplayToggling()
    {
            if (hide_liners)
            {
                ToggleMeshDisplayObjects(true);
            }
    }

    void ToggleMeshDisplayObjects(bool on)
    {
        UpperMeshDisplayToggle.SetActive(on);
        LowerMeshDisplayToggle.SetActive(on);
        // Restoring every renderer when the triggers go away keeps a liner from staying hidden
        // after hiding mode ends.
        if (!on)
        {
            ForceLinerMRsOn();
        }
    }

    void ForceLinerMRsOn()
    {
        for (int iMR = 7; iMR >= 0; iMR--)
        {
            MeshRenderer thisMR = Liner3DMR[iMR];
            if (!thisMR.enabled)
            {
                thisMR.enabled = true;
            }
        }
    }
}
