/*
 * Drives a rotating-mill simulation that switches between a 2D and a 3D version of the same scene.
 * Start builds pooled arrays of small and large material bodies for both modes, all inactive; the
 * small ones are placed on a grid and the 3D ones are stacked in depth layers. Slider callbacks
 * then turn pooled bodies on or off by a shared count per material type and set their physics
 * values. SwitchGameMode swaps the active set between 2D and 3D, carrying over positions and
 * velocities. Pause state decides how that swap is done.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SAGSliderControl : MonoBehaviour {
    // Primary Controllers
    public Camera MainCam;
    public Transform MainCamGO;
    public SAGIntroController IntroController;
    public SAGAdvancedSliderControl AdvancedSliderControl;
    public Text SceneModeButtonText;

    // Important game variables
        // STATES 
    bool SceneIn2DMode = true;
        // Liners
    int current_cam_preset;               
    public GameObject Complete2DLiner;
    public GameObject Complete3DLiner;
        // OOBs
            // 2D
    public GameObject OOB2DGroup;
    public Transform OOB2DTeleportPoint;
    public static Vector3 OOB2DTeleportPos;
            // 3D
    public GameObject OOB3DGroup;
    public Transform OOB3DTeleportPoint;
    public static Vector3 OOB3DTeleportPos;
        // Liner State Control    
    Vector3 active_teleport_point;    
        // Liners
    public Transform[] Liners2D;           
    public Transform[] Liners3D;
    public Transform Front3DCollider;
    public Transform Rear3DCollider;

    // Materials
        // 2D
    public GameObject SmallMatPrefab2D;
    public GameObject SmallMatPrefab3D;
    public GameObject LargeMatPrefab2D;
    public GameObject LargeMatPrefab3D;
        // 3D
    private Transform[] SmallMat2DTF;
    private Transform[] SmallMat3DTF;
    private Transform[] LargeMat2DTF;
    private Transform[] LargeMat3DTF;
        // GameObjects
    private GameObject[] SmallMat2DGO;
    private GameObject[] SmallMat3DGO;
    private GameObject[] LargeMat3DGO;
    public GameObject[] LargeMat2DGO;
    private Vector3[] SmallMatDefaultPos;
    private Vector3[] LargeMatDefaultPos;
        // Visualization Materials
    public Material Large3DMat;
    public Material Small3DMat;
    public Texture WhiteSquare;
    public Texture WhiteSquareDashed;
    public Sprite WhiteDot;
    public Sprite WhiteDotDashed;
        // Material Control
    SpriteRenderer[] SmallMat2DSR;
    SpriteRenderer[] LargeMat2DSR;
    Rigidbody[] SmallMatRB3D;
    Rigidbody2D[] SmallMatRB2D;
    Rigidbody[] LargeMatRB3D;
    Rigidbody2D[] LargeMatRB2D;
        // Material GameObject Parents
    public GameObject SmallMat2DParent;
    public GameObject SmallMat3DParent;
    public GameObject LargeMat2DParent;
    public GameObject LargeMat3DParent;

    // UI Groups
    public GameObject UI2DGroup;
    public GameObject UI3DGroup;

    // Material Maximums
    public int MaxSmall2DCount;
    int MaxSmall3DCount;
    int d_multiple;                     
    public int SmallMatRows;
    int SmallMatModulo;
    int MaxLarge2DCount;
    int MaxLarge3DCount;

    // Material Counting
    int LargeMatCount;
    int SmallMatCount;

    // Material Creation Help
    int c;
    int r;
    int depth_layer;
    float depth_offset;
    float depth_offset_scaler;
    int total_depth_layers;

    // Pause Controls
    bool game_paused;
    bool switched_while_paused;

    // Temporary Panel Game Objects
    GameObject SliderButton;
    GameObject ActiveSliderGO;
    public GameObject[] panelInputs;
    public GameObject[] SlidersGO;
    public Slider[] SlidersUI;
    bool show_lines;

    // Main Spinning Mill/Camera
    List<Vector3> CamPosPresets = new List<Vector3>();                                     // Used for normal positions
    List<Quaternion> CamRotPresets = new List<Quaternion>();                               // Used for normal rotations
    public GameObject MillRotGroup;
    Animation MillRotAnim;
    AudioSource MillRotAudio;

    
    bool inputActive;

    /// <summary>
    /// The order of steps matters: the max counts must exist before SetupArrayLengths,
    /// SmallMatModulo before any small placement, and the large 2D pass before the large 3D pass,
    /// because the 3D pass reads the positions the 2D pass recorded.
    /// </summary>
    void Start() {
        MillRotAudio = MillRotGroup.GetComponent<AudioSource>();
        
        MillRotAnim = MillRotGroup.GetComponent<Animation>();

        // Setup
        RecordCamPosition(new Vector3(-3.94f, 2.56f, -1.11f),Quaternion.Euler(23.78f, 135.96f, 0f), 2);   // ANIM SAG
        d_multiple = MaxSmall2DCount;
        depth_offset_scaler = 0.25f;
        total_depth_layers = 4;

        MaxLarge2DCount = LargeMat2DParent.transform.childCount;
        // Four depth layers of small 3D bodies, so the 3D pool is four times the 2D pool.
        MaxSmall3DCount = MaxSmall2DCount * total_depth_layers;
        // The factor 3 matches the total_depth_layers value set before the large 3D pass.
        MaxLarge3DCount = MaxLarge2DCount * 3;
        SetupArrayLengths();
        // Integer division gives the column count per row; for example, 40 bodies in 4 rows gives
        // 10 columns.
        SmallMatModulo = MaxSmall2DCount / SmallMatRows;
        SetSliderMaxValues();

        // Small 2D bodies are instantiated from the prefab, unlike the large 2D ones.
        IndexCreate2DMaterial(true, SmallMat2DParent.transform, MaxSmall2DCount, d_multiple,
                                SmallMatPrefab2D, ref SmallMat2DTF, ref SmallMat2DGO, ref SmallMatRB2D, ref SmallMat2DSR);
        total_depth_layers = 4;
        IndexCreate3DMaterial(true, SmallMat3DParent.transform, MaxSmall2DCount, d_multiple, 
                                SmallMatPrefab3D, ref SmallMat3DTF, ref SmallMat3DGO, ref SmallMatRB3D);

        // Large 2D bodies are not instantiated: they are the existing children of
        // LargeMat2DParent, which is why MaxLarge2DCount comes from its child count.
        IndexCreate2DMaterial(false, LargeMat2DParent.transform, MaxLarge2DCount, MaxLarge2DCount,
                                LargeMatPrefab2D, ref LargeMat2DTF, ref LargeMat2DGO, ref LargeMatRB2D, ref LargeMat2DSR);
        total_depth_layers = 3;
        IndexCreate3DMaterial(false, LargeMat3DParent.transform, MaxLarge2DCount, MaxLarge2DCount, 
                                LargeMatPrefab3D, ref LargeMat3DTF, ref LargeMat3DGO, ref LargeMatRB3D);
        
        AdvancedSliderControl.SetPhysicsDefaults();

        SmallMatCount = 0; 
        LargeMatCount = 0;

        // These static positions are read by code outside this class; AdjustMillDepth later
        // overwrites the 3D one.
        OOB2DTeleportPos = OOB2DTeleportPoint.localPosition;
        OOB3DTeleportPos = OOB3DTeleportPoint.localPosition;

        IntroController.TriggerSequence();
    }

    /* INTERNAL GAME SECTION */

    public void RotateMillForIntro() {
        MillRotAnim.Play();
    }

    /// <summary>
    /// Preset 1 makes the camera orthographic; the slider values are assigned while time is
    /// stopped.
    /// </summary>
    public void PrepInternalEnvironment() {   
        PauseGame();
        SwitchCamera(1);
        SlidersUI[1].value = 12;
        SlidersUI[0].value = 1; 
        SlidersUI[3].value = SlidersUI[3].maxValue;
    }

    /// <summary>
    /// Also clears switched_while_paused, so the next mode switch does a full swap again.
    /// </summary>
    public void StartGame() {
        Time.timeScale = 1;
        MillRotAudio.Play();
        game_paused = false;
        switched_while_paused = false;
    }


    /* STATE CONTROL */

    public void PauseGame() {
        Time.timeScale = 0;
        MillRotAudio.Stop();
        game_paused = true;
    }
    /// <summary>
    /// Default-position arrays use the 3D length because 2D and 3D bodies share indices, and the 3D
    /// arrays are the larger ones.
    /// </summary>
    void SetupArrayLengths() {
        SmallMatRB2D = new Rigidbody2D[MaxSmall2DCount];
        SmallMatRB3D = new Rigidbody[MaxSmall3DCount];
        SmallMat2DGO = new GameObject[MaxSmall2DCount];
        SmallMat3DGO = new GameObject[MaxSmall3DCount];
        SmallMat2DSR = new SpriteRenderer[MaxSmall2DCount];
        SmallMat2DTF = new Transform[MaxSmall2DCount];
        SmallMat3DTF = new Transform[MaxSmall3DCount];
        SmallMatDefaultPos = new Vector3[MaxSmall3DCount];

        LargeMatRB2D = new Rigidbody2D[MaxLarge2DCount];
        LargeMatRB3D = new Rigidbody[MaxLarge3DCount];
        LargeMat2DGO = new GameObject[MaxLarge2DCount];
        LargeMat3DGO = new GameObject[MaxLarge3DCount];
        LargeMat2DSR = new SpriteRenderer[MaxLarge2DCount];
        LargeMat2DTF = new Transform[MaxLarge2DCount];
        LargeMat3DTF = new Transform[MaxLarge3DCount];
        LargeMatDefaultPos = new Vector3[MaxLarge3DCount];
    }

    /// <summary>
    /// Slider indices 0 and 1 hold the 2D counts, and 6 and 7 hold the 3D counts.
    /// </summary>
    void SetSliderMaxValues() {
        SlidersUI[0].maxValue = MaxLarge2DCount;
        SlidersUI[1].maxValue = MaxSmall2DCount;
        SlidersUI[6].maxValue = MaxLarge3DCount;
        SlidersUI[7].maxValue = MaxSmall3DCount;
    }

    /* START MATERIAL CREATION SECTION */

    void IndexCreate2DMaterial(bool create_small_mat, Transform ParentTF, int MaxCount, int multiple, GameObject Prefab,
                                    ref Transform[] TFs, ref GameObject[] GOs, ref Rigidbody2D[] RB2Ds, ref SpriteRenderer[] SRs) {
        // A 2D pool uses only layer 0, so depth_offset is 0.
        depth_layer = 0;
        SetDepthOffset();
        // Every indexed body is left inactive; slider changes turn on a prefix of the array later.
        for (int i=0; i<MaxCount; i++) {
            GameObject instantiated_GO;
            Transform material_transform;
            if (create_small_mat) {
                instantiated_GO = Instantiate(Prefab); 
                material_transform = instantiated_GO.transform;
                material_transform.SetParent(ParentTF, true);
                material_transform.localPosition = DefaultSmallMatPlacement(i);
            }
            else {
                material_transform = ParentTF.GetChild(i);
                instantiated_GO = material_transform.gameObject;
                // The scene position of each large 2D body becomes its reset position and the
                // template for the 3D layers.
                LargeMatDefaultPos[i] = material_transform.localPosition;
            }
            TFs[i] = material_transform;
            GOs[i] = instantiated_GO; 
            RB2Ds[i] = instantiated_GO.GetComponent<Rigidbody2D>();
            SRs[i] = instantiated_GO.GetComponent<SpriteRenderer>();
            instantiated_GO.SetActive(false);
        }
        // Resets the grid cursor that DefaultSmallMatPlacement advanced, so the next pool starts
        // again at the first column and row.
        r = 0;
        c = 0;
    }

    /// <summary>
    /// Fills the pool layer by layer, so layer L occupies indices MaxCount*L to
    /// MaxCount*L+multiple-1. For example, with MaxCount 40 and 4 layers, layer 2 fills indices 80
    /// to 119.
    /// </summary>
    void IndexCreate3DMaterial(bool CreateSmallMat, Transform ParentTF, int MaxCount, int multiple, GameObject Prefab, 
                                        ref Transform[] TFs, ref GameObject[] GOs, ref Rigidbody[] RBs) {
        int i = 0;
        depth_layer = 0;
        while (depth_layer < total_depth_layers) {
            SetDepthOffset();
            int material_index_modifier = MaxCount * depth_layer;
            // i is declared outside the loop and reset to 0 at the end of each layer, so every
            // layer counts 0 to multiple-1 again.
            for (; i<multiple; i++) {
                GameObject instantiated_GO = Instantiate(Prefab);
                Transform material_transform = instantiated_GO.transform;
                int instantiated_index = material_index_modifier + i;
                material_transform.SetParent(ParentTF, true);
                if (CreateSmallMat) {
                    material_transform.localPosition = DefaultSmallMatPlacement(instantiated_index);
                }
                else {
                    // Layer bodies copy x and y from the large 2D body with the same in-layer
                    // index, then take their z from the layer's depth offset.
                    Vector3 localPos = LargeMatDefaultPos[i];
                    localPos = new Vector3(localPos.x, localPos.y, depth_offset);
                    material_transform.localPosition = localPos;
                    LargeMatDefaultPos[instantiated_index] = localPos;
                }
                TFs[instantiated_index] = material_transform;
                GOs[instantiated_index] = instantiated_GO; 
                RBs[instantiated_index] = instantiated_GO.GetComponent<Rigidbody>();
                instantiated_GO.SetActive(false);
            }
            // Each layer restarts the grid, so all layers share the same x/y pattern and differ
            // only in z.
            r = 0;
            c = 0;
            i = 0;
            depth_layer += 1;
        }
    }

    /// <summary>
    /// The offset grows every second layer, and its sign flips after each odd layer. Starting from
    /// a scaler of 0.25, layers 0 to 3 get 0, 0.25, -0.25 and -0.5. The flipped sign is kept in
    /// depth_offset_scaler, so it carries into later calls.
    /// </summary>
    void SetDepthOffset() {    
        depth_offset = Mathf.Floor((depth_layer+1)/2f) * depth_offset_scaler;
        if ((depth_layer % 2) == 1) {
            depth_offset_scaler *= -1;
        }
    }

    /// <summary>
    /// Places bodies on a grid that runs right to left and top to bottom, 0.2 apart in x and 0.225
    /// apart in y. With 10 columns, i=0 lands at (1.6, 1.06) and i=9 at (-0.2, 1.06). After i=9 the
    /// cursor moves to row 1, column 0. The position is also stored as the body's reset position.
    /// </summary>
    Vector3 DefaultSmallMatPlacement(int i) {
        double x = 1.6 - (0.2 * c);
        double y = 1.06 - (0.225 * r);
        if ((i+1)%SmallMatModulo != 0) {      // i starts at 0
            c += 1;
        }
        else {
            r += 1;
            c = 0;
        }
        Vector3 position = new Vector3((float)x, (float)y, depth_offset);
        SmallMatDefaultPos[i] = position;
        return position;
    }

    // Camera Setup
    public void RecordCamPosition(Vector3 CamPos, Quaternion CamRot, int PresetID) {   
        int current_size = CamPosPresets.Count, total_entries_needed = PresetID + 1;
        if (total_entries_needed > current_size) {
            int iterations_necessary = total_entries_needed - current_size;
            for (int i=0; i<(iterations_necessary-1); i++) {
                CamPosPresets.Add(new Vector3());
                CamRotPresets.Add(new Quaternion());
            }
            CamPosPresets.Add(CamPos);
            CamRotPresets.Add(CamRot);
        }
        else {
            CamPosPresets[PresetID] = CamPos;
            CamRotPresets[PresetID] = CamRot;
        }
    }

    /* INCOMING SLIDER FUNCTIONS */

    // Other Mill Controls
    public void ChangeMillSpeed(float newSpeed) {
        // Sets the playback speed of the SAGRot clip that RotateMillForIntro plays.
        MillRotAnim["SAGRot"].speed = newSpeed;
    }
    public void SetLiner2DHeight(float newHeight) {
        // Only the first eight liners are scaled, along their local z axis.
        for (int i=0; i<8; i++) {
            Liners2D[i].localScale = new Vector3(1, 1, newHeight);
        }
    }
    public void SetLiner3DHeight(float newHeight) {
        for (int i=0; i<8; i++) {
            Liners3D[i].localScale = new Vector3(1, 1, newHeight);
        }
    }
    /// <summary>
    /// Lengthens the 3D liner and moves the end colliders outward by a quarter of the depth. For
    /// example, depth 2 gives a y scale of 3, colliders at z 1.0 and -1.0, and a teleport point at
    /// z 0.5.
    /// </summary>
    public void AdjustMillDepth(float newDepth) {
        Complete3DLiner.transform.localScale = new Vector3(1, 1 + newDepth, 1);
        float new_z_offset = newDepth/4;
        Front3DCollider.localPosition = new Vector3(0, 0, 0.5f + new_z_offset);
        Rear3DCollider.localPosition = new Vector3(0, 0, -0.5f - new_z_offset);
        OOB3DTeleportPos = new Vector3(0, 0, new_z_offset);
        OOB3DTeleportPoint.localPosition = OOB3DTeleportPos;
    }

    // Adjust 3D Materials
    public void AdjustSmall3DMaterialAmount(float newAmountFloat) {
        GeneralAdjustMaterialAmount((int)newAmountFloat, ref SmallMatCount, ref SmallMat3DTF, ref SmallMatDefaultPos);
    }
    public void AdjustLarge3DMaterialAmount(float newAmountFloat) {
        GeneralAdjustMaterialAmount((int)newAmountFloat, ref LargeMatCount, ref LargeMat3DTF, ref LargeMatDefaultPos);
    }

    // Adjust 2D Materials
    public void AdjustSmall2DMaterialAmount(float newAmountFloat) {
        GeneralAdjustMaterialAmount((int)newAmountFloat, ref SmallMatCount, ref SmallMat2DTF, ref SmallMatDefaultPos);
    }
    public void AdjustLarge2DMaterialAmount(float newAmountFloat) {
        GeneralAdjustMaterialAmount((int)newAmountFloat, ref LargeMatCount, ref LargeMat2DTF, ref LargeMatDefaultPos);
    }

    // General Adjust Material Amount For Any Material 
    public void GeneralAdjustMaterialAmount(int newAmount, ref int RefedCurrentCount, ref Transform[] RefedTransforms,
                                                                ref Vector3[] RefedPositions) {
        int difference, offset, index_pos_modifier;
        bool active;
        ReturnDifferenceParams(newAmount, RefedCurrentCount, out difference, out offset, out active, out index_pos_modifier);
        while (difference != 0) {
            int final_index = RefedCurrentCount + index_pos_modifier;
            Transform obj = RefedTransforms[final_index];
            obj.gameObject.SetActive(active);
            if (!active) {
                obj.localPosition = RefedPositions[final_index];
            }
            RefedCurrentCount += offset;
            difference -= offset;
        }
    }

    // General Adjust Material Amount For Any Material
    void ReturnDifferenceParams(int NewCount, int CurrentCount, out int NewDifference, out int NewDirection, 
                                                                out bool NewToggle, out int index_pos_modifier) {
        NewDifference = NewCount - CurrentCount;
        if (NewDifference > 0) {
            NewDirection = 1;
            NewToggle = true;
            index_pos_modifier = 0;
        }
        else {
            NewDirection = -1;
            NewToggle = false;
            index_pos_modifier = -1;
        }
    }

    /// <summary>
    /// Does nothing when the preset is already active, and current_cam_preset starts at 0. Preset 1
    /// is orthographic and pauses mesh display toggling in 3D mode; every other preset is
    /// perspective and turns that toggling back on.
    /// </summary>
    public void SwitchCamera(int cam) {
        if (cam != current_cam_preset) {
            current_cam_preset = cam;
            MainCamGO.position = CamPosPresets[cam];
            MainCamGO.rotation = CamRotPresets[cam];
            if (cam == 1) {
                MainCam.orthographic = true;
                if (!SceneIn2DMode) {
                    AdvancedSliderControl.TemporarilyStopMeshDisplayToggling();
                }
            }
            else {
                MainCam.orthographic = false;
                if (!SceneIn2DMode) {
                    AdvancedSliderControl.ReenableMeshDisplayToggling();
                }
            }
        }
    }
    
    /// <summary>
    /// Time is stopped during the swap only when the game was running. When paused, the first
    /// switch still does the full swap because the flag is set after it; later switches made while
    /// still paused only flip which objects are active.
    /// </summary>
    public void SwitchGameMode() {
        
        if (!game_paused) {
            Time.timeScale = 0;
        }

        if (SceneIn2DMode) {
            Activate3DMode();
        }
        else {
            Activate2DMode();
        }

        SceneIn2DMode = !SceneIn2DMode;

        if (!game_paused) {
            Time.timeScale = 1;
        }
        else if (!switched_while_paused) {
            switched_while_paused = true;
        }
    }

    void Activate3DMode() {
        SceneModeButtonText.text = "3D";
        ToggleModeGroupVisibilities(true);
        Set3DSliderValuesFrom2DSliders();
        // Mesh toggling is turned back on only for preset 2, the same condition as
        // CheckLinerToggleConditions.
        if (current_cam_preset == 2) {
            AdvancedSliderControl.ReenableMeshDisplayToggling();
        }
        // A full swap copies the x/y position and z rotation of each 2D body and adds its velocity
        // to the matching 3D body, by index.
        if (!switched_while_paused) {
            SwapGameObjectsAdvanced(SmallMatCount, ref SmallMat2DGO, ref SmallMat3DGO);
            SwapGameObjectsAdvanced(LargeMatCount, ref LargeMat2DGO, ref LargeMat3DGO);
            TransferVelocity2Dto3D(SmallMatCount, ref SmallMatRB2D, ref SmallMatRB3D);
            TransferVelocity2Dto3D(LargeMatCount, ref LargeMatRB2D, ref LargeMatRB3D);
        }
        else {
            SwapGameObjectsBasic(SmallMatCount, ref SmallMat2DGO, ref SmallMat3DGO);
            SwapGameObjectsBasic(LargeMatCount, ref LargeMat2DGO, ref LargeMat3DGO);
        }
    }

    void Activate2DMode() {
        SceneModeButtonText.text = "2D";
        ToggleModeGroupVisibilities(false);
        AdvancedSliderControl.TemporarilyStopMeshDisplayToggling();

        // Disable Excess Materials
        if (SmallMatCount > MaxSmall2DCount) {
            DisableExcessiveMaterial(MaxSmall2DCount, ref SmallMatCount, ref SmallMat3DGO);
            SmallMatCount = MaxSmall2DCount;
        }
        if (LargeMatCount > MaxLarge2DCount) {
            DisableExcessiveMaterial(MaxLarge2DCount, ref LargeMatCount, ref LargeMat3DGO);
            LargeMatCount = MaxLarge2DCount;
        }

        // Runs after the clamp so the 2D sliders show the reduced counts.
        Set2DSliderValuesBasedOn3DSliders();

        if (!switched_while_paused) {
            SwapGameObjectsAdvanced(SmallMatCount, ref SmallMat3DGO, ref SmallMat2DGO);
            SwapGameObjectsAdvanced(LargeMatCount, ref LargeMat3DGO, ref LargeMat2DGO);
            TransferVelocity3Dto2D(SmallMatCount, ref SmallMatRB3D, ref SmallMatRB2D);
            TransferVelocity3Dto2D(LargeMatCount, ref LargeMatRB3D, ref LargeMatRB2D);
        }
        else {
            SwapGameObjectsBasic(SmallMatCount, ref SmallMat3DGO, ref SmallMat2DGO);
            SwapGameObjectsBasic(LargeMatCount, ref LargeMat3DGO, ref LargeMat2DGO);
        }
    }

    // Toggle UI, Flip-Flop 3D/2D, CHANGING BOTH Liners
    void ToggleModeGroupVisibilities(bool in_3D_mode) {
        UI2DGroup.SetActive(!in_3D_mode);
        OOB2DGroup.SetActive(!in_3D_mode);
        UI3DGroup.SetActive(in_3D_mode);
        OOB3DGroup.SetActive(in_3D_mode);
        Complete3DLiner.SetActive(in_3D_mode);
        Complete2DLiner.SetActive(!in_3D_mode);
    }


    // Used in 2D; Updates 2D sliders based on 3D sliders
    void Set2DSliderValuesBasedOn3DSliders() {
        SlidersUI[0].value = LargeMatCount;
        SlidersUI[1].value = SmallMatCount;
        // Slider 3 is the 2D partner of slider 4; the two are copied into each other on each
        // switch.
        SlidersUI[3].value = SlidersUI[4].value;
    }
    // Used in 3D; Updates 3D sliders based on 2D sliders
    void Set3DSliderValuesFrom2DSliders() {
        SlidersUI[6].value = LargeMatCount;
        SlidersUI[7].value = SmallMatCount;
        SlidersUI[4].value = SlidersUI[3].value;
    }

    /* SWAP MODE FUNCTIONS */
    void SwapGameObjectsAdvanced(int i, ref GameObject[] OldGO, ref GameObject[] NewGO) {
        while (i > 0) {
            i -= 1;
            Transform OldTF = OldGO[i].transform;
            Transform NewTF = NewGO[i].transform;
            Vector3 oldVec = OldTF.localPosition;
            NewTF.localPosition = new Vector3(oldVec.x, oldVec.y, 0);
            NewTF.eulerAngles = new Vector3(0, 0, OldTF.rotation.eulerAngles.z);
            NewTF.gameObject.SetActive(true);
            OldTF.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// VelocityChange adds the 2D velocity to the 3D body's current velocity, ignoring mass. The
    /// Vector2 becomes a Vector3 with z 0, and the 2D spin becomes spin about z. The 2D body is
    /// then stopped.
    /// </summary>
    void TransferVelocity2Dto3D(int i, ref Rigidbody2D[] OldMatRB, ref Rigidbody[] NewMatRB) {
        while (i > 0) {
            i -= 1;
            Rigidbody2D OldRB = OldMatRB[i];
            Rigidbody NewRB = NewMatRB[i];
            NewRB.AddForce(OldRB.velocity, ForceMode.VelocityChange);
            NewRB.angularVelocity = new Vector3(0, 0, OldRB.angularVelocity);
            OldRB.velocity = new Vector2(0, 0);
            OldRB.angularVelocity = 0;
        }
    }

    /// <summary>
    /// Drops the z velocity and the x/y spin, since a 2D body holds only x/y velocity and z spin,
    /// then stops the 3D body.
    /// </summary>
    void TransferVelocity3Dto2D(int i, ref Rigidbody[] OldMatRB, ref Rigidbody2D[] NewMatRB) {
        while (i > 0) {
            i -= 1;
            Rigidbody OldRB = OldMatRB[i];
            Rigidbody2D NewRB = NewMatRB[i];
            NewRB.velocity = OldRB.velocity;
            NewRB.angularVelocity = OldRB.angularVelocity.z;
            OldRB.velocity = new Vector3(0, 0, 0);
            OldRB.angularVelocity = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Toggles activity only; positions and velocities stay as they were in each set.
    /// </summary>
    void SwapGameObjectsBasic(int i, ref GameObject[] OldGO, ref GameObject[] NewGO) {
        while (i > 0) {
            i -= 1;
            NewGO[i].SetActive(true);
            OldGO[i].SetActive(false);
        }
    }

    /// <summary>
    /// Decrements the referenced count itself, so on return it equals max_count_allowed.
    /// </summary>
    void DisableExcessiveMaterial(int max_count_allowed, ref int current_count, ref GameObject[] ExcessiveObjects) {
        while (current_count > max_count_allowed) {
            current_count -= 1;
            ExcessiveObjects[current_count].SetActive(false);
        }
    }


    
    /* SLIDER INPUTS */

    public bool CheckLinerToggleConditions(){
        // True only in 3D mode with camera preset 2.
        if (!SceneIn2DMode && (current_cam_preset == 2)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides the placeholder button at this index and shows its real slider. The pair is remembered
    /// so that ClearActiveInput can reverse it.
    /// </summary>
    public void SetActiveInput(int mousedOverIndex) {
        SliderButton = panelInputs[mousedOverIndex];
        ActiveSliderGO = SlidersGO[mousedOverIndex];
        toggleInputButtons(true);
    }

    /// <summary>
    /// The inputActive check makes a second call after the input is already cleared do nothing.
    /// </summary>
    public void ClearActiveInput() {
        // Checks to see if still mousing over to prevent clearing next input if exited to quickly
        if (inputActive){
            toggleInputButtons(false);
        }
    }

    void toggleInputButtons(bool on) {
        // Toggled because onAfter and onBefore events in Slider EventTriggers methods were not being called after mouse exit if virtual keyboard was activated to input value
        inputActive = on;
        SliderButton.SetActive(!on);
        ActiveSliderGO.SetActive(on);
    }

    /* AESTHETIC BUTTONS */
    public void ToggleRotationGuideLines() {
        // Switches the shared 3D materials and every 2D sprite between the dashed and plain
        // versions, whether or not the body is active.
        show_lines = !show_lines;

        Sprite line_sprite;
        if (show_lines) {
            Large3DMat.mainTexture = WhiteSquareDashed;
            Small3DMat.mainTexture = WhiteSquareDashed;
            line_sprite = WhiteDotDashed;
        }
        else {
            Large3DMat.mainTexture = WhiteSquare;
            Small3DMat.mainTexture = WhiteSquare;
            line_sprite = WhiteDot;
        }
        ToggleSpriteRotationGuideLine(line_sprite, ref SmallMat2DSR, MaxSmall2DCount-1);
        ToggleSpriteRotationGuideLine(line_sprite, ref LargeMat2DSR, MaxLarge2DCount-1);
    }

    void ToggleSpriteRotationGuideLine(Sprite NewSprite, ref SpriteRenderer[] AllSprites, int i) {
        // Counts down from the given last index to 0.
        for (;i >= 0; i--) {
            AllSprites[i].sprite = NewSprite;
        }
    }

    /* MATERIAL PHYSICS ADJUSTMENTS */
        // Angular Drag

    public void AdjustSmallMat_AngularDrag(float new_value) {
        ApplyNewADrag(new_value, MaxSmall2DCount, MaxSmall3DCount, 
                            ref SmallMatRB2D, ref SmallMatRB3D);
    }

    public void AdjustLargeMat_AngularDrag(float new_value) {           
        ApplyNewADrag(new_value, MaxLarge2DCount, MaxLarge3DCount,
                            ref LargeMatRB2D, ref LargeMatRB3D);
    }

    /// <summary>
    /// The first loop covers indices present in both pools, and the second covers the indices that
    /// exist only in 3D. Every body in both pools gets the value, whether active or not.
    /// </summary>
    void ApplyNewADrag(float new_value, int iMax2D, int iMax3D,
                                ref Rigidbody2D[] RB2Ds, ref Rigidbody[] RB3Ds) {
        for (int i=0; i<iMax2D; i++) {
            RB2Ds[i].angularDrag = new_value;
            RB3Ds[i].angularDrag = new_value;
        }
        for (int i=iMax2D; i<iMax3D; i++) {
            RB3Ds[i].angularDrag = new_value;
        }
    }
        // Linear Drag

    public void AdjustSmallMat_LinearDrag(float new_value) {
        ApplyNewLDrag(new_value, MaxSmall2DCount, MaxSmall3DCount, 
                            ref SmallMatRB2D, ref SmallMatRB3D);
    }

    public void AdjustLargeMat_LinearDrag(float new_value) {           
        ApplyNewLDrag(new_value, MaxLarge2DCount, MaxLarge3DCount, 
                            ref LargeMatRB2D, ref LargeMatRB3D);
    }

    void ApplyNewLDrag(float new_value, int iMax2D, int iMax3D, 
                                ref Rigidbody2D[] RB2Ds, ref Rigidbody[] RB3Ds) {
        for (int i=0; i<iMax2D; i++) {
            RB2Ds[i].drag = new_value;
            RB3Ds[i].drag = new_value;
        }
        for (int i=iMax2D; i<iMax3D; i++) {
            RB3Ds[i].drag = new_value;
        }
    }
        // Mass

    public void AdjustSmallMat_Mass(float new_value) {
        ApplyNewMass(new_value, MaxSmall2DCount, MaxSmall3DCount, ref SmallMatRB2D, ref SmallMatRB3D);
    }

    public void AdjustLargeMat_Mass(float new_value) {           
        ApplyNewMass(new_value, MaxLarge2DCount, MaxLarge3DCount, ref LargeMatRB2D, ref LargeMatRB3D);
    }

    /// <summary>
    /// Mass is applied the same way as drag: shared indices first, then the 3D-only ones.
    /// </summary>
    void ApplyNewMass(float new_value, int iMax2D, int iMax3D, ref Rigidbody2D[] RB2Ds, ref Rigidbody[] RB3Ds) {
        for (int i=0; i<iMax2D; i++) {
            RB2Ds[i].mass = new_value;
            RB3Ds[i].mass = new_value;
        }
        for (int i=iMax2D; i<iMax3D; i++) {
            RB3Ds[i].mass = new_value;
        }
    }
        // 2D Only -- Gravity Scale

    public void AdjustSmallMat_GravityScale(float new_value) {
        ApplyNewGravityScale(new_value, MaxSmall2DCount, ref SmallMatRB2D);
    }

    public void AdjustLargeMat_GravityScale(float new_value) {           
        ApplyNewGravityScale(new_value, MaxLarge2DCount, ref LargeMatRB2D);
    }

    /// <summary>
    /// Gravity scale exists only on Rigidbody2D, so the 3D pool is left unchanged.
    /// </summary>
    void ApplyNewGravityScale(float new_value, int max_count, ref Rigidbody2D[] RB2Ds) {
        for (int i=0; i<max_count; i++) {
            RB2Ds[i].gravityScale = new_value;
        }
    }
}
