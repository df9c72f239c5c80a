/*
 * Holds the character an AI aims at; nothing here acts on it.
 */
using UnityEngine;

public class AIController : MonoBehaviour
{
    public CharacterController targetCharacter;
}
