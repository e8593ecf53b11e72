/*
 * Holds scene object templates as public GameObject references set on the component.
 */
using UnityEngine;

public class Prefabs : MonoBehaviour
{
    public GameObject boardTile;
    public GameObject block;
    public GameObject blockTile;
    public GameObject blockTail;
    public GameObject blockTileTail;
    public GameObject wave;
    public GameObject waveFlash;
}
