/*
 * Paints the whole terrain with one texture layer at startup by rewriting its alphamap so that
 * layer has full weight everywhere.
 */
using UnityEngine;

public class SetTerrainTextureIndex : MonoBehaviour
{

    public int terrainTextureIndex = 0;

    void Start()
    {
        Terrain terrainObject = gameObject.GetComponent(typeof(Terrain)) as Terrain;

        UpdateTerrainTexture(terrainObject, terrainTextureIndex);
    }


    private static void UpdateTerrainTexture(Terrain terrainObject, int textureIndex)
    {
        // Alphamap indices are [y, x, layer].
        float[, ,] alphas = terrainObject.terrainData.GetAlphamaps(0, 0, terrainObject.terrainData.alphamapWidth, terrainObject.terrainData.alphamapHeight);

        for (int i = 0; i < terrainObject.terrainData.alphamapHeight; i++)
        {
            for (int j = 0; j < terrainObject.terrainData.alphamapWidth; j++)
            {
                // Each sample gets weight 1 on the chosen layer and 0 on every other; e.g. with
                // three layers and index 1 each sample becomes (0, 1, 0), while an index outside
                // the layer range leaves all weights at 0.
                for (int k = 0; k < alphas.GetLength(2); k++)
                {
                    // Find the base terrain texture.
                    if (k == textureIndex)
                    {
                        alphas[i, j, textureIndex] = 1;
                    }

                    // Erase all other values associated with this pixel.
                    else
                    {
                        alphas[i, j, k] = 0;
                    }
                }
            }
        }

        // Changes to the array reach the terrain only when written back here from origin (0, 0).
        terrainObject.terrainData.SetAlphamaps(0, 0, alphas);
    }

}
