/*
 * Swaps every material slot on this object's renderer for one hitbox material while the component
 * is enabled, and shows a separate indicator renderer. Disabling it puts the saved materials back
 * and hides the indicator. Each OnEnable saves the materials anew before replacing them.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class ShipHitboxDisplay : MonoBehaviour 
{
    public Material[] originalMaterials;
    public Material HitboxMaterial;
    public GameObject HitboxIndicator;

	void OnEnable () 
    {
        Material[] hitboxMaterial = new Material[renderer.materials.Length];
        // The originals must be saved before the array is replaced, because OnDisable restores
        // from exactly this array.
        originalMaterials = new Material[renderer.materials.Length];
        for (int i = 0; i < renderer.materials.Length; i++)
        {
            originalMaterials[i] = renderer.materials[i];
            hitboxMaterial[i] = HitboxMaterial;
        }
        // The whole array is assigned at once, because changing single elements of the array the
        // getter returns would not update the renderer.
        renderer.materials = hitboxMaterial;
        HitboxIndicator.renderer.enabled = true;
	}

    void OnDisable()
    {
        renderer.materials = originalMaterials;
        HitboxIndicator.renderer.enabled = false;
    }
}
