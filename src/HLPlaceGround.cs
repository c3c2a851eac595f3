/*
 * Swaps the renderer's material between a normal and a visited look according to the flag given.
 */
using UnityEngine;

public class HLPlaceGround : MonoBehaviour {

    public Material MatNormal;
    public Material MatVisited;

    public void SetVisited(bool visited)
    {
        if (visited)
        {
            GetComponent<Renderer>().material = MatVisited;
        }
        else
        {
            GetComponent<Renderer>().material = MatNormal;
        }
    }
}
