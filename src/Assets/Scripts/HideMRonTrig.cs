/*
 * Hides the liner mesh renderer paired with whichever collider enters this trigger.
 */
using UnityEngine;

public class HideMRonTrig : MonoBehaviour
{
    public SAGAdvancedSliderControl AdvancedSliderController;

    private void OnTriggerEnter(Collider other)
    {
        AdvancedSliderController.ToggleSingleLinerMR(false, other);
    }
}
