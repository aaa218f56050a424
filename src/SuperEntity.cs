/*
 * Entity made by merging, which shows its point value as a stack of crown objects above itself.
 */
using UnityEngine;

public class SuperEntity : Entity
{

    public GameObject crown;
    public float distBetweenCrowns;
    public float yDirFirstCrown;

    public void MakeCrowns()
    {
        // Crown i sits yDirFirstCrown + i * distBetweenCrowns above the entity, so pointValue 3
        // gives three crowns.
        for (int i = 0; i < pointValue; ++i)
        {
            GameObject g = (GameObject)Instantiate(crown, transform.position + new Vector3(0, yDirFirstCrown + distBetweenCrowns * i, 0), Quaternion.identity);
            g.transform.parent = transform;
        }
    }
}
