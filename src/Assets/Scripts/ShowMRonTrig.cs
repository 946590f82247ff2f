/*
 * On each trigger entry, passes true and the entering collider to ToggleSingleLinerMR.
 */
using UnityEngine;

public class ShowMRonTrig : MonoBehaviour
{
    public SAGAdvancedSliderControl AdvancedSliderController;

    void OnTriggerEnter(Collider other) {
        AdvancedSliderController.ToggleSingleLinerMR(true, other);
    }
}
