/*
 * Keeps a sun child of the main camera, slides it between start and end as the camera moves across
 * the loaded blocks, and spins it steadily.
 */
using UnityEngine;

public class Sun : PostLoader
{
    public float start = 640.0f;
    public float end = -640.0f;
    public float speed = 5.0f;
    private float minX;
    private float maxX;

    #region virtual functions
    public override void PostLoad(LoadedBlock[] blocks)
    {
        minX = blocks[0].minX + 640.0f;
        maxX = blocks[blocks.Length - 1].minX * Tile.TILE_SIZE * 20.0f + 640.0f;

        transform.SetParent(Camera.main.transform);
    }
    #endregion

    // Update is called once per frame
    public void Update()
    {
        // InverseLerp clamps to 0–1, so at minX the sun sits at start (640), at maxX it sits at
        // end (-640), and halfway between them it sits at 0.
        float level = Mathf.InverseLerp(minX, maxX, CameraControl.GetCameraPosition().position.x);
        transform.localPosition = new Vector3(Mathf.Lerp(start, end, level), transform.localPosition.y, transform.localPosition.z);
        // The rotation adds speed degrees per second around the z axis, independent of position.
        this.transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
    }
}
