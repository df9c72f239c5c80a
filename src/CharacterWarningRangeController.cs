/*
 * Forwards each trigger entry of its range collider to the owning character.
 */
using UnityEngine;

public class CharacterWarningRangeController : MonoBehaviour
{
    public CharacterController selfCharacterController;

    void OnTriggerEnter2D(Collider2D collision)
    {
        selfCharacterController.OnWarningRangeTriggerEnter(collision);
    }
}
