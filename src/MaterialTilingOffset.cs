/*
 * Sets a renderer's material texture offset and tint once on Awake, using this GameObject's
 * Renderer if none is assigned.
 */
using UnityEngine;

public class MaterialTilingOffset : MonoBehaviour
{
    public float xOffset;
    public float yOffset;
    public Renderer r;

    void Awake()
    {
        if(r == null)
        {
            r = GetComponent<Renderer>();
        }
        if (r != null)
        {
            InitMaterial();
        }
    }

    void InitMaterial()
    {

        // Reading material gives this renderer its own material instance, so shared materials stay
        // unchanged.
        Material m = r.material;

        m.mainTextureOffset = new Vector2(xOffset, yOffset);

        m.color = color;

    }

    public Color color = Color.white;
}
