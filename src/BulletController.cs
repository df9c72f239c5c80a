/*
 * Moves the bullet along attackVector each frame by speed times elapsed frame time.
 */
using Photon.Pun;
using UnityEngine;

public class BulletController : MonoBehaviourPun
{
    public Vector3 attackVector;
    public object selfPlayer;
    public float speed;
    public float damage;

    void Update()
    {
        transform.position += attackVector * speed * Time.deltaTime;
    }
}
