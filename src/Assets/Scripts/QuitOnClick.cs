/*
 * Quits the application; in the Unity editor the call does nothing.
 */
using UnityEngine;

public class QuitOnClick : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
