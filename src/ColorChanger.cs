/*
 * Keeps easing the object's material colour, and the attached light's colour, toward a random
 * fully bright hue, and picks a new hue once the target is reached.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    public float changingSpeed;
    public GameObject attachedLightObject;

    private MeshRenderer meshRenderer;
    private Light attachedLight;

    private Color currentMaterialColor;
    private Color newMaterialColor;

    // Start is called before the first frame update
    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        if (attachedLightObject != null)
        {
            attachedLight = attachedLightObject.GetComponent<Light>();
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Without a light object nothing changes, not even the material colour.
        if (attachedLightObject == null)
        {
            return;
        }

        currentMaterialColor = meshRenderer.material.color;
        
        if (currentMaterialColor != newMaterialColor)
        {
            // changingSpeed is a per-frame blend fraction, not a rate: 0.1 moves the colour a
            // tenth of the remaining way each frame.
            Color newColor = Color.Lerp(currentMaterialColor, newMaterialColor, changingSpeed);
            meshRenderer.material.color = newColor;
            attachedLight.color = newColor;
        }
        else { newMaterialColor = Random.ColorHSV(0f, 1f, 0f, 1f, 1f, 1f); }
    }
}
