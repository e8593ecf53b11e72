/*
 * On Start, moves this object horizontally to one camera width beyond the camera's right edge,
 * keeping its y and z, and exposes that position.
 */
using UnityEngine;


public class SpawnPoint : MonoBehaviour
{
    Transform m_transform;


    public Vector3 position
    {
        get
        {
            return m_transform.position;
        }
    }


	void Start()
    {
        m_transform = transform;

        CameraController cameraController = game.GameContext.cameraController;

        Vector3 spawnPosition = m_transform.position;
        spawnPosition.x = cameraController.right + cameraController.width;
        m_transform.position = spawnPosition;
	}
}
