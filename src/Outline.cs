using UnityEngine;

/// <summary>
/// Highlights an object while the local player looks at it. The look-at scripts turn it on and set
/// closeTime every frame, so it turns itself off soon after the player looks away.
/// </summary>
public class Outline : MonoBehaviour
{
    public float closeTime;

    private void Update()
    {
        closeTime -= Time.deltaTime;
        if (closeTime <= 0)
        {
            enabled = false;
        }
    }
}
